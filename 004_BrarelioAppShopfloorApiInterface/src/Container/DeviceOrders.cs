using System;
using Brarelio.App.Shopfloor.Api.Interface.Model;

namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// Container for <see cref="Order"/>s associated with the device id.
    /// </summary>
    public class DeviceOrders
    {
        /// <summary>
        /// Gets and sets the device id.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets and sets the collection of orders.
        /// </summary>
        public OrderContainer Orders { get; set; }

        /// <summary>
        /// DeviceOrders constructor with following parameters.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        public DeviceOrders(string deviceId)
        {
            DeviceId = deviceId;
        }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as DeviceOrders, false);
        }

        /// <inheritdoc />
        public bool Equals(DeviceOrders other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Only the device id decides equality unless all properties are asked for.
            var result = Equals(DeviceId, other.DeviceId);

            if (validateAllProperties)
            {
                // Null orders equal only null orders. Otherwise OrderContainer equality decides,
                // and it ignores the container timestamps.
                result = result && (Orders == null && other.Orders == null || (Orders != null && Orders.Equals(other.Orders)));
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
