using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Brarelio.App.Shopfloor.Api.Interface.Model;


namespace Brarelio.App.Shopfloor.Api.Interface.Container
{
    /// <summary>
    /// Container with current <see cref="Order"/> information.
    /// </summary>
    public class OrderContainer
    {
        /// <summary>
        /// Gets and sets the timestamp of the new orders.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// Gets and sets the quality rate.
        /// </summary>
        public int QualityRate { get; set; }

        /// <summary>
        /// Gets and sets the current orders of the device.
        /// </summary>
        public List<Order> Orders { get; set; }

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as OrderContainer);
        }

        /// <inheritdoc />
        public bool Equals(OrderContainer other)
        {
            if (other == null)
            {
                return false;
            }

            // The Timestamp is ignored. Orders are compared as a set by id only, with no field
            // values, together with the quality rate.
            return Equals(QualityRate, other.QualityRate) && ((Orders == null && other.Orders == null) || (Orders != null && other.Orders != null && !Orders.Except(other.Orders).Any() && !other.Orders.Except(Orders).Any()));
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var hash = QualityRate * 397;

            foreach (var order in Orders ?? Enumerable.Empty<Order>())
            {
                // A sum ignores element order, as equality does, and a null order adds 0.
                hash += order?.GetHashCode() ?? default(int);
            }

            return hash;
        }
    }
}
