/// <summary>
/// JSON shape of one issue entry in the history list response.
/// </summary>
[System.Serializable]
public class HistoryIssue  {
    public int issue_number;
    public int issue_id;
    public string issue_name;
    public long create_time;
    public long modify_time;

}
