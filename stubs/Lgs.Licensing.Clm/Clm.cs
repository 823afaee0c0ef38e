// Stand-in for the licensing client library, a licence server's client, which no package
// registry serves. It always refuses a checkout and never contacts any network address.
using System;

namespace Lgs.Licensing.Clm
{
    /// <summary>
    /// Licence operations. Every checkout is refused.
    /// </summary>
    public class Clm
    {
        /// <summary>
        /// Handle to a named feature; it carries no licence.
        /// </summary>
        private class FeatureHandle : IClmHandle
        {
            public string Name;
        }

        /// <summary>
        /// Returns a handle naming the feature.
        /// </summary>
        public IClmHandle CreateFeature(string name, string version)
        {
            return new FeatureHandle { Name = name };
        }

        /// <summary>
        /// Always refuses: returns false and leaves license null.
        /// </summary>
        public bool Checkout(object a, IClmHandle feature, int count, object b, ClmCheckoutDup dup, ref IClmHandle license)
        {
            license = null;
            return false;
        }

        /// <summary>
        /// No licence is ever checked out, so there is no property to read.
        /// </summary>
        public string QueryProperty(IClmHandle h, string name)
        {
            throw new InvalidOperationException("No licence is checked out.");
        }

        /// <summary>
        /// Nothing to check in.
        /// </summary>
        public void Checkin(IClmHandle h)
        {
        }

        /// <summary>
        /// Nothing to free.
        /// </summary>
        public void FreeFeature(IClmHandle h)
        {
        }
    }
}
