/// <summary>
/// 1 start screen, 2 an issue is open and nothing plays, 3 a video floats, 4 a video plays on a
/// scanned picture.
/// </summary>
public class TimeUpdate {
    public static int Status = 1;
}
