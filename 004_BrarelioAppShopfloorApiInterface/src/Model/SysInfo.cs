using System;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// System info which is only send locally.
    /// </summary>
    public class SysInfo : Heartbeat
    {
        /// <summary>
        /// Gets and sets the received timestamp of the heartbeat.
        /// </summary>
        public DateTimeOffset ReceivedTimestamp { get; set; }
    }
}
