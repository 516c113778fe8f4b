/// <summary>
/// JSON shape of the time response: a code and a time limit.
/// </summary>
[System.Serializable]
public class AuthInput  {
    public int code;
    public int time;
}
