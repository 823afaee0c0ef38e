namespace ChameleonCmmLib.Interfaces
{
    /// <summary>
    /// A position with a direction vector.
    /// </summary>
    public interface IPoint : IPosition
    {
        double VectorI { get; set; }
        double VectorJ { get; set; }
        double VectorK { get; set; }
    }
}
