using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;

namespace Brarelio.Common.Core.Logging
{
    public static class LimitedLoggerExtensions
    {
        private static readonly LimitedLoggingConfiguration Configuration = new LimitedLoggingConfiguration { Interval = TimeSpan.FromMinutes(1) };
        private static readonly ConcurrentDictionary<string, DateTime> LastWritten = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// Logs like <see cref="LoggerExtensions.Log(ILogger, LogLevel, string, object[])"/>, but writes the same
        /// message template at the same level at most once per interval.
        /// </summary>
        public static void LimitedLog(this ILogger logger, LogLevel logLevel, string messageTemplate, params object[] args)
        {
            DateTime now = DateTime.UtcNow;
            string key = logLevel + messageTemplate;
            if (LastWritten.TryGetValue(key, out DateTime last) && now - last < Configuration.Interval)
            {
                return;
            }

            LastWritten[key] = now;
            logger.Log(logLevel, messageTemplate, args);
        }
    }
}
