using System.Collections.Generic;
using System.Linq;
using Brarelio.App.Shopfloor.Api.Interface.Model;

namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// A container for <see cref="InfoLog"/>s that associates info logs to one device.
    /// </summary>
    public class DeviceInfoLogs
    {
        /// <summary>
        /// Gets and sets the device id.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets and sets the collection of info logs.
        /// </summary>
        public List<InfoLog> InfoLogs { get; set; } = new List<InfoLog>();

        /// <summary>
        /// DeviceInfoLogs constructor with following parameters.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        public DeviceInfoLogs(string deviceId)
        {
            DeviceId = deviceId;
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as DeviceInfoLogs, false);
        }

        /// <inheritdoc />
        public bool Equals(DeviceInfoLogs other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Only the device id decides equality unless all properties are asked for.
            var result = Equals(DeviceId, other.DeviceId);

            if (validateAllProperties)
            {
                // Except uses InfoLog's default equality, so logs are matched by id only and a
                // changed log with the same id still counts as present.
                result = result && ((InfoLogs == null && other.InfoLogs == null) || (InfoLogs != null && other.InfoLogs != null && !InfoLogs.Except(other.InfoLogs).Any() && !other.InfoLogs.Except(InfoLogs).Any()));
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash follows the device id only and throws when it is null.
            return DeviceId.GetHashCode();
        }
    }
}
