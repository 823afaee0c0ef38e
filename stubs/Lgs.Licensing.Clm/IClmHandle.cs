// Stand-in for the licensing client library, a licence server's client, which no package
// registry serves. It always refuses a checkout and never contacts any network address.

namespace Lgs.Licensing.Clm
{
    /// <summary>
    /// Opaque handle to a feature or a checked-out licence.
    /// </summary>
    public interface IClmHandle
    {
    }
}
