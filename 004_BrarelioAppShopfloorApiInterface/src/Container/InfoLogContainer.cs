using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Brarelio.App.Shopfloor.Api.Interface.Model;

namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// Container with current <see cref="InfoLog"/> information.
    /// </summary>
    public class InfoLogContainer
    {
        /// <summary>
        /// Gets and sets the timestamp of added infologs.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Gets and sets current device infologs.
        /// </summary>
        public List<InfoLog> InfoLogs { get; set; }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as InfoLogContainer);
        }

        /// <inheritdoc />
        public bool Equals(InfoLogContainer other)
        {
            if (other == null)
            {
                return false;
            }

            // The Timestamp is ignored. Logs are compared as a set by id, so containers holding
            // the same ids in any order are equal.
            return ((InfoLogs == null && other.InfoLogs == null) || (InfoLogs != null && other.InfoLogs != null && !InfoLogs.Except(other.InfoLogs).Any() && !other.InfoLogs.Except(InfoLogs).Any()));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var hash = 397;

            foreach(var infoLog in InfoLogs ?? Enumerable.Empty<InfoLog>())
            {
                // A sum ignores element order, as equality does, and a null element adds 0.
                hash += infoLog?.GetHashCode() ?? default(int);
            }

            return hash;
        }
    }
}
