using Brarelio.Common.Core.Logging;

namespace Brarelio.Common.Core.Logging
{
    /// <summary>
    /// Provides an interface to implement on a class that can initialize the client log.
    /// </summary>
    public interface IClientLogInitializer
    {
        /// <summary>
        /// Initializes the client log.
        /// </summary>
        /// <param name="loggerFactory">An <see cref="ILimitedLoggerFactory"/> instance.</param>
        /// <param name="instanceIdentifier">The instance identifier, or <code>null</code> when not available.</param>
        /// <param name="processIdentifier">The process identifier, typically the name of the process.</param>
        /// <param name="isStandaloneClient">True when the client is running stand-alone; false when running embedded.</param>
        void InitializeClientLog(ILimitedLoggerFactory loggerFactory, string? instanceIdentifier, string processIdentifier, bool isStandaloneClient);
    }
}
