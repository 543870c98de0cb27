// Stand-in for the 2D Toolkit (tk2d) plug-in (not the real library): the chosen sprite-resolution platform.
public static class tk2dSystem
{
    public static string CurrentPlatform { get; set; }
}
