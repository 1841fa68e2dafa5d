using Microsoft.Extensions.Logging;

namespace Brarelio.Common.Core.Logging
{
    /// <summary>
    /// A logger factory whose loggers write through <see cref="LimitedLoggerExtensions.LimitedLog"/>.
    /// </summary>
    public interface ILimitedLoggerFactory : ILoggerFactory
    {
    }
}
