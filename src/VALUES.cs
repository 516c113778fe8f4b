/// <summary>
/// One static flag shared by all scripts; Player.IsShowWait reads it.
/// </summary>
public class VALUES {
    //全屏播放器正在显示
    public static bool IS_SHOW_FULL_VIDEO = false;
}
