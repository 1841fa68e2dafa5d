/*
 * Holds a machine's orders with a quality rate and compares by value. Two containers are equal
 * when QualityRate matches and both Orders lists are null, or hold equal orders in the same
 * sequence. Id takes no part in Equals or the hash.
 */
using System;
using System.Collections.ObjectModel;
using Brarelio.App.Shopfloor.BusinessLogic.Helper;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// The orders of a machine with the quality rate of the current shift.
    /// </summary>
    public class OrderContainer : UpdateModelBase, IEquatable<OrderContainer>
    {
        public int QualityRate { get; set; }

        public ObservableCollection<Order> Orders { get; set; }

        public bool Equals(OrderContainer other)
        {
            if (other == null) return false;
            return QualityRate == other.QualityRate && ObservableCollectionComparer<Order>.Equal(Orders, other.Orders);
        }

        public override bool Equals(object obj) => Equals(obj as OrderContainer);

        /// <summary>
        /// Equal containers always share QualityRate, so this hash is consistent, though containers
        /// with the same rate and different orders collide.
        /// </summary>
        public override int GetHashCode() => QualityRate;
    }
}
