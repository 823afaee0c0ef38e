// Stand-in for the licensing client library, a licence server's client, which no package
// registry serves. It always refuses a checkout and never contacts any network address.

namespace Lgs.Licensing.Clm
{
    /// <summary>
    /// Whether a ClmFactory has been initialised.
    /// </summary>
    public enum ClmFactoryState
    {
        Uninitialized,
        Initialized
    }
}
