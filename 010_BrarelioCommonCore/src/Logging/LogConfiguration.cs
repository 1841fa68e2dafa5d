/*
 * Plain settings object that groups logging options: console and file output switches, an
 * Elasticsearch target, a default minimum level with per-name overrides, raw Serilog key/value
 * pairs, two enrichment flags that default to on, and limited-logging settings. It holds no
 * behaviour; the Required attributes only mark members for data-annotation validation.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brarelio.Common.Core.Logging
{
    public class LogConfiguration
    {
        public ConsoleConfiguration Console { get; set; }
        public FileConfiguration File { get; set; }
        public ElasticsearchConfiguration Elasticsearch { get; set; }
        public LogLevelConfiguration MinimumLevel { get; set; }
        /// <summary>
        /// A list of pairs rather than a dictionary, so entry order is kept and duplicate keys are
        /// allowed.
        /// </summary>
        public List<KeyValuePair<string, string>> Serilog { get; set; }
        public bool WithExceptionDetails { get; set; } = true;
        public bool WithContext { get; set; } = true;
        public LimitedLoggingConfiguration LimitedLog { get; set; }

        public class ConsoleConfiguration
        {
            public bool DisableConsoleLogging { get; set; }
        }

        public class ElasticsearchConfiguration
        {
            [Required]
            public string Url { get; set; }
        }

        public class FileConfiguration
        {
            public bool DisableFileLogging { get; set; }

            [Required]
            public string Directory { get; set; } = "BRARELIO/Logging/{Application}/{Instance}/{Process}_.log";
            /// <summary>
            /// 524288000 bytes is 500 × 1024 × 1024, i.e. 500 MiB in total.
            /// </summary>
            public int TotalLogLimitBytes { get; set; } = 524288000;
            /// <summary>
            /// 5242880 bytes is 5 × 1024 × 1024, i.e. 5 MiB per file.
            /// </summary>
            public int FileSizeLimitBytes { get; set; } = 5242880;
        }

        public class LogLevelConfiguration
        {
            public LogLevel Default { get; set; }
            public Dictionary<string, LogLevel> Override { get; set; }
        }
    }
}
