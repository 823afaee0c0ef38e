namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// Up to six axis values, convertible between the native and the rotated axis frames.
    /// </summary>
    public interface IPosition
    {
        double PosX { get; set; }
        double PosY { get; set; }
        double PosZ { get; set; }
        double PosW { get; set; }
        double PosA { get; set; }
        double PosB { get; set; }
        IPosition NativeToRotated();
        IPosition RotatedToNative();
    }
}
