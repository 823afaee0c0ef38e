// Stand-in for the licensing client library, a licence server's client, which no package
// registry serves. It always refuses a checkout and never contacts any network address.
using System;

namespace Lgs.Licensing.Clm
{
    /// <summary>
    /// Entry point of the licensing client. Initialising only records the state.
    /// </summary>
    public class ClmFactory : IDisposable
    {
        private readonly Clm clm = new Clm();

        public ClmFactory()
        {
            FactoryState = ClmFactoryState.Uninitialized;
        }

        public ClmFactoryState FactoryState { get; private set; }

        public Clm Clm
        {
            get { return clm; }
        }

        /// <summary>
        /// Marks the factory initialised; the configuration is not used.
        /// </summary>
        public void InitializeLocal(Conf conf, bool flag)
        {
            FactoryState = ClmFactoryState.Initialized;
        }

        /// <summary>
        /// Marks the factory not initialised.
        /// </summary>
        public void Uninitialize()
        {
            FactoryState = ClmFactoryState.Uninitialized;
        }

        public void Dispose()
        {
            Uninitialize();
        }
    }
}
