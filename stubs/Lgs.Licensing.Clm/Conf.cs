// Stand-in for the licensing client library, a licence server's client, which no package
// registry serves. It always refuses a checkout and never contacts any network address.
using System;

namespace Lgs.Licensing.Clm
{
    /// <summary>
    /// Application settings handed to ClmFactory.InitializeLocal. The stand-in only stores them.
    /// </summary>
    public class Conf
    {
        public string AppProduct { get; set; }
        public string AppVersion { get; set; }
        public DateTime AppBuildDate { get; set; }
        public ClmOperation VMPermittedOperations { get; set; }
        public ConfJob DefaultJob { get; set; }
        public string UrlFNOServices { get; set; }
    }
}
