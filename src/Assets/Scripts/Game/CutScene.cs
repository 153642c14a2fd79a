// A scripted sequence is running: Controll.IsBlocked refuses taps and swipes meanwhile.
public static class CutScene
{
    /// <summary>
    /// Set and cleared by callers. Nothing here resets it.
    /// </summary>
    public static bool IsPlaying;
}
