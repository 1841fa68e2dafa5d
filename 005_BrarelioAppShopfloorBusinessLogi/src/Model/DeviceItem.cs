/*
 * Bindable list-tile model of one machine, filled from an API device, its production state
 * (possibly null) and an info count. Each setter returns early on an equal value, so
 * PropertyChanged fires only on a real change; setting Oee also notifies its two derived
 * properties. Equals compares every stored field while the hash uses Id alone, so items sharing an
 * Id but differing in values are unequal yet hash alike.
 */
using System;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// One machine as a list tile shows it.
    /// </summary>
    public class DeviceItem : UpdateModelBase, IEquatable<DeviceItem>
    {
        private string _Name;
        private string _GroupNames;
        private int _Oee;
        private string _ProductionStateId;
        private string _ProductionStateName;
        private string _ProductionStateColor;
        private double _TargetQuantity;
        private double _Quantity;
        private int _NumberOfInfos;

        /// <summary>
        /// Leaves every field at its default: null strings and zero numbers.
        /// </summary>
        public DeviceItem()
        {
        }

        /// <summary>
        /// The production state may be null; its fields then stay null.
        /// </summary>
        public DeviceItem(Api.Interface.Model.Device device, Api.Interface.Model.ProductionState productionState, int numberOfInfos)
        {
            // The constructor assigns through the setters, so each one raises PropertyChanged,
            // though nothing can have subscribed yet.
            this.Id = device.Id;
            this.Name = device.Name;
            // Joins the values in the dictionary's enumeration order. For example, "Press" and
            // "Paint" give "Press, Paint". A null Groups gives null; an empty one gives an empty
            // string.
            this.GroupNames = device.Groups != null ? String.Join(", ", device.Groups.Values) : null;
            this.Oee = device.Oee;
            this.ProductionStateId = productionState?.Id;
            this.ProductionStateName = productionState?.Name;
            this.ProductionStateColor = productionState?.Color;
            this.TargetQuantity = device.TargetQuantity;
            this.Quantity = device.Quantity;
            this.NumberOfInfos = numberOfInfos;
        }

        public string Name
        {
            get { return _Name; }
            set { if (value == _Name) return; _Name = value; OnPropertyChanged(nameof(Name)); }
        }

        public string GroupNames
        {
            get { return _GroupNames; }
            set { if (value == _GroupNames) return; _GroupNames = value; OnPropertyChanged(nameof(GroupNames)); }
        }

        public int Oee
        {
            get { return _Oee; }
            set
            {
                if (value == _Oee) return;
                _Oee = value;
                OnPropertyChanged(nameof(Oee));
                // OeeCorrected and OeeText are computed from _Oee and have no setters, so they
                // need their own notifications whenever Oee changes.
                OnPropertyChanged(nameof(OeeCorrected));
                OnPropertyChanged(nameof(OeeText));
            }
        }

        /// <summary>
        /// Clamped into 0..100 for the gauge, as Device.OeeCorrected.
        /// </summary>
        public int OeeCorrected => _Oee < 0 ? 0 : _Oee > 100 ? 100 : _Oee;

        /// <summary>
        /// A negative Oee shows "-", so -1 gives "-" and 87 gives "87%". Values above 100 are not
        /// clamped here: 120 shows "120%" while OeeCorrected gives 100.
        /// </summary>
        public string OeeText => _Oee < 0 ? "-" : _Oee + "%";

        public string ProductionStateId
        {
            get { return _ProductionStateId; }
            set { if (value == _ProductionStateId) return; _ProductionStateId = value; OnPropertyChanged(nameof(ProductionStateId)); }
        }

        public string ProductionStateName
        {
            get { return _ProductionStateName; }
            set { if (value == _ProductionStateName) return; _ProductionStateName = value; OnPropertyChanged(nameof(ProductionStateName)); }
        }

        /// <summary>
        /// Hex colour of the production state, e.g. "#4CAF50".
        /// </summary>
        public string ProductionStateColor
        {
            get { return _ProductionStateColor; }
            set { if (value == _ProductionStateColor) return; _ProductionStateColor = value; OnPropertyChanged(nameof(ProductionStateColor)); }
        }

        public double TargetQuantity
        {
            get { return _TargetQuantity; }
            // Doubles are compared with Equals rather than ==, so NaN counts as equal to NaN and
            // setting NaN again raises no event.
            set { if (value.Equals(_TargetQuantity)) return; _TargetQuantity = value; OnPropertyChanged(nameof(TargetQuantity)); }
        }

        public double Quantity
        {
            get { return _Quantity; }
            set { if (value.Equals(_Quantity)) return; _Quantity = value; OnPropertyChanged(nameof(Quantity)); }
        }

        public int NumberOfInfos
        {
            get { return _NumberOfInfos; }
            set { if (value == _NumberOfInfos) return; _NumberOfInfos = value; OnPropertyChanged(nameof(NumberOfInfos)); }
        }

        public bool Equals(DeviceItem other)
        {
            if (other == null) return false;
            // Compares all ten stored fields, not only Id. The derived Oee properties follow from
            // Oee, and the doubles use Equals, so NaN matches NaN.
            return Id == other.Id
                && Name == other.Name
                && GroupNames == other.GroupNames
                && Oee == other.Oee
                && ProductionStateId == other.ProductionStateId
                && ProductionStateName == other.ProductionStateName
                && ProductionStateColor == other.ProductionStateColor
                && TargetQuantity.Equals(other.TargetQuantity)
                && Quantity.Equals(other.Quantity)
                && NumberOfInfos == other.NumberOfInfos;
        }

        public override bool Equals(object obj) => Equals(obj as DeviceItem);

        /// <summary>
        /// The hash stays consistent with Equals because equal items always share Id. A null Id
        /// hashes to 0.
        /// </summary>
        public override int GetHashCode() => Id?.GetHashCode() ?? 0;
    }
}
