/*
 * JSON shape of the history response: a code and the issue list in model.
 */
using System.Collections.Generic;

[System.Serializable]
public class HistoryIssueInput  {
    public int code;
    public List<HistoryIssue> model;
}
