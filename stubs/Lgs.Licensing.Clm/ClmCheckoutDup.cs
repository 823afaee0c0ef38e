// Stand-in for the licensing client library, a licence server's client, which no package
// registry serves. It always refuses a checkout and never contacts any network address.

namespace Lgs.Licensing.Clm
{
    /// <summary>
    /// Duplicate grouping of a checkout.
    /// </summary>
    public enum ClmCheckoutDup
    {
        ISV
    }
}
