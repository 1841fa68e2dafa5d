using System;
using System.Collections.Generic;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO device.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Gets and sets the device id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the timestamp since the status is active.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Gets and sets the <see cref="DeviceTypes" /> of the device.
        /// </summary>
        public DeviceTypes DeviceType { get; set; }

        /// <summary>
        /// Gets and sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the production state id.
        /// </summary>  
        public string ProductionStateId { get; set; }

        /// <summary>
        /// Gets and sets the status id (downtime reason id).
        /// </summary>
        public string DeviceStatusId { get; set; }

        /// <summary>
        /// Gets and sets a string representation of <see cref="DeviceStatusId" />
        /// </summary>
        public string DownreasonId { get; set; }

        /// <summary>
        /// Gets and sets the order id.
        /// </summary>
        public string DatasetId { get; set; }

        /// <summary>
        /// Gets and sets the order name
        /// </summary>
        public string Dataset { get; set; }

        /// <summary>
        /// Gets and sets the targeted cycle time.
        /// </summary>
        public double TargetCycleTime { get; set; }

        /// <summary>
        /// Gets and sets the actual speed.
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// Gets and sets the targeted quantity of the current order.
        /// </summary>
        public double TargetQuantity { get; set; }

        /// <summary>
        /// Gets and sets the quantity of the current order.
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Gets and sets the scrap of the current order.
        /// </summary>
        public double Scrap { get; set; }

        /// <summary>
        /// Gets and sets the current OEE overall-equipment-effectiveness.
        /// </summary>
        public int Oee { get; set; }

        /// <summary>
        /// Gets and sets the quality rate of produced parts.
        /// </summary>
        public int QualityRate { get; set; }

        /// <summary>
        /// Gets and sets the deviation between the targeted cycle time and the actual cycle time.
        /// </summary>
        public int CycleTimeDeviation { get; set; }

        /// <summary>
        /// Gets and sets how productive the device was.
        /// </summary>
        public int Utilization { get; set; }

        /// <summary>
        /// Gets and sets the group information (type/value) .
        /// </summary>
        /// <value> Type/Id of the group </value>
        public Dictionary<string, string> Groups { get; set; }

        /// <summary>
        /// Gets and sets the number of infologs since the last hour.
        /// </summary>
        public Dictionary<string, int> InfoLogs { get; set; }

        /// <summary>
        /// Device constructor with following parameters.
        /// </summary>
        /// <param name="id">Device id.</param>
        public Device(string id)
        {
            Id = id;
        }

        #region Operators

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            // Any object that is not a Device, including null, yields false through the cast.
            return Equals(other as Device, false);
        }

        /// <inheritdoc />
        public bool Equals(Device other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Only the id decides equality by default, so two snapshots of the same device with
            // different live values compare equal; pass true to compare the listed fields as well.
            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                // Timestamp, DeviceType, Groups and InfoLogs are never compared, so devices
                // differing only there still count as equal in full mode.
                result = result && Equals(Name, other.Name);
                result = result && Equals(ProductionStateId, other.ProductionStateId);
                result = result && Equals(DeviceStatusId, other.DeviceStatusId);
                result = result && Equals(DownreasonId, other.DownreasonId);
                result = result && Equals(DatasetId, other.DatasetId);
                result = result && Equals(Dataset, other.Dataset);
                // Doubles are compared exactly, so a speed of 0.1 + 0.2 does not equal 0.3 and
                // makes the devices unequal.
                result = result && TargetCycleTime.Equals(other.TargetCycleTime);
                result = result && Speed.Equals(other.Speed);
                result = result && TargetQuantity.Equals(other.TargetQuantity);
                result = result && Quantity.Equals(other.Quantity);
                result = result && Scrap.Equals(other.Scrap);
                result = result && Oee.Equals(other.Oee);
                result = result && QualityRate.Equals(other.QualityRate);
                result = result && CycleTimeDeviation.Equals(other.CycleTimeDeviation);
                result = result && Utilization.Equals(other.Utilization);
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses only the id, matching the default equality; it throws when Id is null,
            // so a device without an id cannot go into a hash set or dictionary.
            return Id.GetHashCode();
        }

        #endregion // Operators

        #region Enumerations

        /// <summary>
        /// Type of device
        /// </summary>
        public enum DeviceTypes
        {
            /// <summary>
            /// Device
            /// </summary>
            Device,
            /// <summary>
            /// Workstation
            /// </summary>
            Workstation,
            /// <summary>
            /// Machine
            /// </summary>
            Machine,
            /// <summary>
            /// Other
            /// </summary>
            Other
        }

        #endregion // Enumerations
    }

    /// <summary>
    /// A notification device.
    /// </summary>
    public class NotificationDevice
    {
        /// <summary>
        /// Gets and sets the device id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the device name.
        /// </summary>
        public string Name { get; set; }
    }
}
