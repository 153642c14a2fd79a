// Switch for debug drawing.
public static class DRAW
{
    public static bool Enabled;
}
