/*
 * Model of one API order with value equality. Its properties are plain auto-properties that raise
 * no PropertyChanged, so changing one after construction does not update a bound view; only the
 * inherited Id notifies. The only constructor takes an API order, which must not be null.
 */
using System;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// An order running on a machine.
    /// </summary>
    public class Order : UpdateModelBase, IEquatable<Order>
    {
        public Order(Api.Interface.Model.Order order)
        {
            this.Id = order.Id;
            this.Name = order.Name;
            this.Product = order.Product;
            this.Tool = order.Tool;
            this.Cavity = order.Cavity;
            this.Quantity = order.Quantity;
            this.TargetQuantity = order.TargetQuantity;
            this.Scrap = order.Scrap;
            this.RemainingQuantity = order.RemainingQuantity;
            this.RemainingMaterial = order.RemainingMaterial;
        }

        public string Name { get; set; }

        public string Product { get; set; }

        public string Tool { get; set; }

        public int Cavity { get; set; }

        public double Quantity { get; set; }

        public double TargetQuantity { get; set; }

        public double Scrap { get; set; }

        public double RemainingQuantity { get; set; }

        public double RemainingMaterial { get; set; }

        /// <summary>
        /// Compares every field, doubles through Equals. ObservableCollectionComparer's
        /// SequenceEqual reaches this method through the default equality comparer when
        /// OrderContainer compares its lists.
        /// </summary>
        public bool Equals(Order other)
        {
            if (other == null) return false;
            return Id == other.Id
                && Name == other.Name
                && Product == other.Product
                && Tool == other.Tool
                && Cavity == other.Cavity
                && Quantity.Equals(other.Quantity)
                && TargetQuantity.Equals(other.TargetQuantity)
                && Scrap.Equals(other.Scrap)
                && RemainingQuantity.Equals(other.RemainingQuantity)
                && RemainingMaterial.Equals(other.RemainingMaterial);
        }

        public override bool Equals(object obj) => Equals(obj as Order);

        /// <summary>
        /// Hash from Id alone, consistent with Equals, which also requires equal Ids. A null Id
        /// hashes to 0.
        /// </summary>
        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }
}
