/*
 * JSON shape of an issue response: a code and the issue in obj.
 */
using Wellerix;

[System.Serializable]
public class IssueInput  {
    public int code;
    public Issue obj;

}
