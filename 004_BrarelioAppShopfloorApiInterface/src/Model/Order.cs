using System;

namespace Brarelio.App.Shopfloor.Api.Interface.Model
{
    /// <summary>
    /// Details of a Shopviewer BRARELIO order.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Gets and sets the order id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets and sets the order name/description.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the timestamp since the current order is active.
        /// </summary>
        public DateTimeOffset OrderBegin { get; set; }

        /// <summary>
        /// Gets and sets the timestamp till the current order is active. 
        /// Missing timestamp = DateTimeOffset.Max, because the order is indefinitely running (might be ended by following orders).
        /// </summary>
        public DateTimeOffset OrderEnd { get; set; }

        /// <summary>
        /// Gets and sets the tool name/id.
        /// </summary>
        public string Tool { get; set; }

        /// <summary>
        /// Gets and sets the targeted quantity of the current order.
        /// </summary>
        public double TargetQuantity { get; set; }

        /// <summary>
        /// Gets and sets the quantity of the current order.
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Gets and sets the remaining quantity of the current order.
        /// </summary>
        public double RemainingQuantity { get; set; }

        /// <summary>
        /// Gets and sets the scrap of the current order.
        /// </summary>
        public double Scrap { get; set; }

        /// <summary>
        /// Gets and sets the number of multi cavity tools.
        /// </summary>
        public int Cavity { get; set; }

        /// <summary>
        /// Gets and sets the configured speed.
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// Gets and sets the configured cycle time.
        /// </summary>
        public double TargetCycleTime { get; set; }

        /// <summary>
        /// Gets and sets remaining material.
        /// </summary>
        public double RemainingMaterial { get; set; }

        /// <summary>
        /// Gets and sets production output.
        /// </summary>
        public double ProductionOutput { get; set; }

        /// <summary>
        /// Gets and sets target output.
        /// </summary>
        public double TargetOutput { get; set; }

        /// <summary>
        /// Gets and sets product.
        /// </summary>
        public string Product { get; set; }

        #region Constructors

        /// <summary>
        /// Order constructor with following parameters.
        /// </summary>
        /// <param name="id">Order id.</param>
        public Order(string id)
        {
            Id = id;
        }

        #endregion // Constructors

        #region Operators

        /// <inheritdoc />
        public override bool Equals(object other)
        {
            return Equals(other as Order, false);
        }

        /// <inheritdoc />
        public bool Equals(Order other, bool validateAllProperties = false)
        {
            if (other == null)
            {
                return false;
            }

            // Matching ids alone make two orders equal unless all properties are asked for.
            var result = Equals(Id, other.Id);

            if (validateAllProperties)
            {
                result = result && Equals(Name, other.Name);
                // Begin and end are compared as instants, so equal moments with different offsets
                // match. An open order end stored as the maximum value compares equal to another
                // open end.
                result = result && Equals(OrderBegin, other.OrderBegin);
                result = result && Equals(OrderEnd, other.OrderEnd);
                result = result && Equals(Tool, other.Tool);
                // Doubles are compared exactly through boxed Equals, so tiny rounding differences
                // in quantities make orders unequal. Double.Equals treats NaN as equal to NaN.
                result = result && Equals(TargetQuantity, other.TargetQuantity);
                result = result && Equals(Quantity, other.Quantity);
                result = result && Equals(RemainingQuantity, other.RemainingQuantity);
                result = result && Equals(Scrap, other.Scrap);
                result = result && Equals(Cavity, other.Cavity);
                result = result && Equals(Speed, other.Speed);
                result = result && Equals(TargetCycleTime, other.TargetCycleTime);
                result = result && Equals(RemainingMaterial, other.RemainingMaterial);
                result = result && Equals(ProductionOutput, other.ProductionOutput);
                result = result && Equals(TargetOutput, other.TargetOutput);
                result = result && Equals(Product, other.Product);
            }

            return result;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash follows the id only and throws on a null id. OrderContainer depends on this
            // hash and on the default id equality when it applies Except.
            return Id.GetHashCode();
        }

        #endregion // Operators
    }
}
