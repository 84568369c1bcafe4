namespace NahimicTools.Helpers
{
    /// <summary>
    /// Position of the radar on the screen, as ratios of the screen's width and height.
    /// </summary>
    public struct SMPosition
    {
        public float XRatio;
        public float YRatio;
    }
}
