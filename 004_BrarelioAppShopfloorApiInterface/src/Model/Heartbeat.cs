using System;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Heartbeat send periodically to the server host to signal this notification device is online and without problem.
    /// </summary>
    public class Heartbeat
    {
        /// <summary>
        /// Gets and sets the timestamp of the heartbeat.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Gets and sets the number of payloads in the heartbeat queue.
        /// </summary>
        public int QueueSize { get; set; }
    }
}
