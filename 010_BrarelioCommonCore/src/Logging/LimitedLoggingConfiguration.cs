using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel.DataAnnotations;

namespace Brarelio.Common.Core.Logging
{
    /// <summary>
    /// Interval is required by validation; MinLogLevel defaults to Information when not configured.
    /// </summary>
    public class LimitedLoggingConfiguration
    {

        /// <summary>
        ///     Interval for limited logging
        /// </summary>
        [Required]
        public TimeSpan Interval { get; set; }

        /// <summary>
        ///     Min log level for limited logging
        /// </summary>
        public LogLevel MinLogLevel { get; set; } = LogLevel.Information;

        /// <summary>
        ///     Limited logging logger names
        /// </summary>
        public string[] LoggerNames { get; set; }
    }
}
