/*
 * Holds one device's production figures and state labels as a change-notifying model. The mapping
 * constructor flattens an API device, plus an optional device state, downtime reason, production
 * state and order container, into string and number properties, and turns each API order into a
 * local Order. Each setter skips an unchanged value and otherwise raises change notification. The
 * OEE, quality rate, cycle time deviation, utilization and groups setters also announce the
 * derived read-only properties computed from the same field. Equals compares the devices field by
 * field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// Raw values live in private backing fields. The Corrected and Text properties read those
    /// fields directly and are recomputed on every get, so bound readers see new values only
    /// because the matching setter also raises notifications for them.
    /// </summary>
    public class Device : UpdateModelBase, IEquatable<Device>
    {
        /// <summary>
        /// Leaves all strings and Groups null, all numbers zero and OrderContainer null, unlike the
        /// mapping constructor, which always creates a container.
        /// </summary>
        public Device()
        {

        }

        /// <summary>
        /// device is dereferenced directly and must not be null. The other four arguments may be
        /// null, and then the related ids, names and colors stay null.
        /// </summary>
        public Device(Api.Interface.Model.Device device, Api.Interface.Model.DeviceState deviceState, Api.Interface.Model.DowntimeReason downtimeReason,
            Api.Interface.Model.ProductionState productionState, Api.Interface.Container.OrderContainer orderContainer)
        {
            // Values go through the public properties rather than into the fields, so each value
            // that differs from the default passes the setter's change check and raises its
            // notification.
            this.Id = device.Id;
            this.DataSet = device.Dataset;
            this.Name = device.Name;
            this.Quantity = device.Quantity;
            this.Scrap = device.Scrap;
            this.Speed = device.Speed;
            this.TargetCycleTime = device.TargetCycleTime;
            this.TargetQuantity = device.TargetQuantity;
            this.Oee = device.Oee;
            this.QualityRate = device.QualityRate;
            this.CycleTimeDeviation = device.CycleTimeDeviation;
            this.Utilization = device.Utilization;
            // Groups takes the same dictionary reference as the API device, so later changes to
            // that dictionary show through here without any notification.
            this.Groups = device.Groups;

            this.DeviceStateName = deviceState?.Name;
            this.DeviceStateId = deviceState?.Id;

            this.DownTimeReasonName = downtimeReason?.Name;
            this.DownReasonId = downtimeReason?.Id;

            this.ProductionStateId = productionState?.Id;
            this.ProductionStateName = productionState?.Name;
            this.ProductionStateColor = productionState?.Color;
            this.ProductionStateFontColor = productionState?.FontColor;

            // A missing container or a null Orders list yields an empty collection and a
            // QualityRate of 0, so OrderContainer is never null after this constructor.
            ObservableCollection<Order> orders = new ObservableCollection<Order>();
            if (orderContainer?.Orders != null)
                foreach (Api.Interface.Model.Order order in orderContainer.Orders)
                {
                    // Each API order is wrapped in a new local Order, and the source order of the
                    // list is kept.
                    orders.Add(new Order(order));
                }

            this.OrderContainer = new OrderContainer()
            {
                QualityRate = orderContainer?.QualityRate ?? 0,
                Orders = orders,
            };
        }

        /// <summary>
        /// Written only through the property setters below; the derived read-only properties read
        /// these fields directly.
        /// </summary>
        private double _TargetCycleTime;
        private double _Speed;
        private double _Scrap;
        private double _Quantity;
        private int _Oee;
        private double _QualityRate;
        private double _CycleTimeDeviation;
        private int _Utilization;
        private Dictionary<string, string> _Groups;
        private double _TargetQuantity;
        private string _DownTimeReasonName;
        private string _ProductionStateColor;
        private string _ProductionStateFontColor;
        private string _ProductionStateName;
        private string _DataSet;
        private string _DeviceStateName;
        private string _Name;

        private OrderContainer _OrderContainer;
        private string _ProductionStateId;
        private string _DeviceStateId;
        private string _DownReasonId;

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // String setters compare by value with ==, so assigning an equal string, or null
                // over null, raises no notification.
                if (value == _Name) return;
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string DeviceStateId
        {
            get
            {
                return _DeviceStateId;
            }
            set
            {
                if (value == _DeviceStateId) return;
                _DeviceStateId = value;
                OnPropertyChanged(nameof(DeviceStateId));
            }
        }

        public string DeviceStateName
        {
            get
            {
                return _DeviceStateName;
            }
            set
            {
                if (value == _DeviceStateName) return;
                _DeviceStateName = value;
                OnPropertyChanged(nameof(DeviceStateName));
            }
        }

        public string DataSet
        {
            get
            {
                return _DataSet;
            }
            set
            {
                if (value == _DataSet) return;
                _DataSet = value;
                OnPropertyChanged(nameof(DataSet));
            }
        }

        public string ProductionStateId
        {
            get
            {
                return _ProductionStateId;
            }
            set
            {
                if (value == _ProductionStateId) return;
                _ProductionStateId = value;
                OnPropertyChanged(nameof(ProductionStateId));
            }
        }

        public string ProductionStateName
        {
            get
            {
                return _ProductionStateName;
            }
            set
            {
                if (value == _ProductionStateName) return;
                _ProductionStateName = value;
                OnPropertyChanged(nameof(ProductionStateName));
            }
        }

        public string ProductionStateFontColor
        {
            get
            {
                return _ProductionStateFontColor;
            }
            set
            {
                if (value == _ProductionStateFontColor) return;
                _ProductionStateFontColor = value;
                OnPropertyChanged(nameof(ProductionStateFontColor));
            }
        }

        public string ProductionStateColor
        {
            get
            {
                return _ProductionStateColor;
            }
            set
            {
                if (value == _ProductionStateColor) return;
                _ProductionStateColor = value;
                OnPropertyChanged(nameof(ProductionStateColor));
            }
        }

        public string DownReasonId
        {
            get
            {
                return _DownReasonId;
            }
            set
            {
                if (value == _DownReasonId) return;
                _DownReasonId = value;
                OnPropertyChanged(nameof(DownReasonId));

            }
        }

        public string DownTimeReasonName
        {
            get
            {
                return _DownTimeReasonName;
            }
            set
            {
                if (value == _DownTimeReasonName) return;
                _DownTimeReasonName = value;
                OnPropertyChanged(nameof(DownTimeReasonName));
            }
        }

        public double TargetQuantity
        {
            get
            {
                return _TargetQuantity;
            }
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN repeatedly notifies
                // only once, where the == operator would report a change every time.
                if (value.Equals(_TargetQuantity)) return;
                _TargetQuantity = value;
                OnPropertyChanged(nameof(TargetQuantity));
            }
        }

        public double Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                if (value.Equals(_Quantity)) return;
                _Quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public double Scrap
        {
            get
            {
                return _Scrap;
            }
            set
            {
                if (value.Equals(_Scrap)) return;
                _Scrap = value;
                OnPropertyChanged(nameof(Scrap));
            }
        }

        public double Speed
        {
            get
            {
                return _Speed;
            }
            set
            {
                if (value.Equals(_Speed)) return;
                _Speed = value;
                OnPropertyChanged(nameof(Speed));
            }
        }

        public double TargetCycleTime
        {
            get
            {
                return _TargetCycleTime;
            }
            set
            {
                if (value.Equals(_TargetCycleTime)) return;
                _TargetCycleTime = value;
                OnPropertyChanged(nameof(TargetCycleTime));
            }
        }

        public int Oee
        {
            get
            {
                return _Oee;
            }
            set
            {
                if (value.Equals(_Oee)) return;
                _Oee = value;
                // OeeCorrected and OeeText have no field or setter of their own, so they are
                // announced here whenever the raw value changes.
                OnPropertyChanged(nameof(Oee));
                OnPropertyChanged(nameof(OeeCorrected));
                OnPropertyChanged(nameof(OeeText));
            }
        }

        public int OeeCorrected
        {
            get
            {
                // Clamps into 0..100: -5 gives 0, 120 gives 100, and 75 stays 75.
                if (_Oee < 0) return 0;
                if (_Oee > 100) return 100;
                return _Oee;
            }
        }

        public string OeeText
        {
            get
            {
                // Only negative values show as a dash; values above 100 still display, so 120
                // gives "120%".
                if (_Oee < 0) return "-";
                return _Oee.ToString() + "%";
            }
        }

        public double QualityRate
        {
            get
            {
                return _QualityRate;
            }
            set
            {
                if (value.Equals(_QualityRate)) return;
                _QualityRate = value;
                OnPropertyChanged(nameof(QualityRate));
                OnPropertyChanged(nameof(QualityRateCorrected));
                OnPropertyChanged(nameof(QualityRateText));
            }
        }

        public double QualityRateCorrected
        {
            get
            {
                // Unlike OeeCorrected, out-of-range values are reset to 0 instead of clamped: 120
                // gives 0, not 100, and -3 also gives 0.
                if (_QualityRate < 0) return 0;
                if (_QualityRate > 100) return 0;
                return _QualityRate;
            }
        }

        public string QualityRateText
        {
            get
            {
                if (_QualityRate < 0 || _QualityRate > 100) return "-";
                // ToString uses the current culture, so 97.5 may render as "97,5%" where the
                // decimal separator is a comma.
                return _QualityRate.ToString() + "%";
            }
        }

        public double CycleTimeDeviation
        {
            get
            {
                return _CycleTimeDeviation;
            }
            set
            {
                if (value.Equals(_CycleTimeDeviation)) return;
                _CycleTimeDeviation = value;
                OnPropertyChanged(nameof(CycleTimeDeviation));
                OnPropertyChanged(nameof(CycleTimeDeviationCorrected));
                OnPropertyChanged(nameof(CycleTimeDeviationText));
            }
        }

        public double CycleTimeDeviationCorrected
        {
            get
            {
                // Comes to 100 minus the absolute deviation inside -100..100, and 0 outside it: 20
                // gives 80, -20 gives 100 - 20 = 80, 100 and -100 both give 0, and 150 gives 0.
                var value = 100 - _CycleTimeDeviation;
                if (_CycleTimeDeviation < -100 || _CycleTimeDeviation > 100) value = 0;
                else if (_CycleTimeDeviation < 0) value = 100 - (_CycleTimeDeviation * -1);
                return value;
            }
        }

        public string CycleTimeDeviationText {
            get
            {
                // Only deviations below -100 become a dash; above 100 the number is kept with a
                // ">" prefix, so 150 gives ">150%" and 20 gives "20%".
                if (_CycleTimeDeviation < -100) return "-";
                var value = _CycleTimeDeviation.ToString() + "%";
                if(_CycleTimeDeviation > 100) {
                    value = ">" + value;
                }
                return value;
            } 
        }

        public int Utilization
        {
            get
            {
                return _Utilization;
            }
            set
            {
                if (value.Equals(_Utilization)) return;
                _Utilization = value;
                OnPropertyChanged(nameof(Utilization));
                OnPropertyChanged(nameof(UtilizationCorrected));
                OnPropertyChanged(nameof(UtilizationText));
            }
        }

        public double UtilizationCorrected
        {
            get
            {
                // Returns double although the source is an int. Out-of-range values such as 130 or
                // -1 yield 0 rather than the nearest bound.
                if (_Utilization < 0) return 0;
                if (_Utilization > 100) return 0;
                return _Utilization;
            }
        }

        public string UtilizationText
        {
            get
            {
                // Uses the same range as UtilizationCorrected, so 130 gives "-".
                if (_Utilization < 0 || _Utilization > 100) return "-";
                return _Utilization.ToString() + "%";
            }
        }

        public OrderContainer OrderContainer
        {
            get
            {
                return this._OrderContainer;
            }
            set
            {
                // Compares references only, so assigning a distinct container with identical
                // content still replaces the current one and notifies.
                if (ReferenceEquals(value, this._OrderContainer)) return;
                this._OrderContainer = value;
                OnPropertyChanged(nameof(OrderContainer));
            }
        }

        public Dictionary<string, string> Groups
        {
            get
            {
                return this._Groups;
            }
            set
            {
                // Dictionary does not override Equals, so this is a reference check. A new
                // dictionary with the same entries still notifies, and assigning null over null
                // notifies again because null is never short-circuited.
                if (value != null && value.Equals(this._Groups)) return;
                this._Groups = value;
                OnPropertyChanged(nameof(Groups));
                // GroupNames is built from Groups, so it is announced together with it.
                OnPropertyChanged(nameof(GroupNames));
            }
        }

        public string GroupNames {  get {
                // Joins only the values, in the dictionary's enumeration order: entries with
                // values "X" and "Y" give "X, Y". An empty dictionary gives an empty string and
                // null Groups gives null.
                if (Groups != null)
                {
                    return String.Join(", ", Groups.Values);
                }
                return null;
            } }

        /// <summary>
        /// Groups is not part of the comparison, so two devices differing only in groups count as
        /// equal. Device does not override GetHashCode, so equal devices may still hash
        /// differently.
        /// </summary>
        public bool Equals(Device other)
        {
            // A null argument is never equal. Doubles are compared with Equals, so two NaN values
            // match.
            if (other == null) return false;
            // The final clause calls OrderContainer.Equals when this side has a container, and
            // otherwise matches only when neither side has one.
            return Id == other.Id
                && Name == other.Name
                && DataSet == other.DataSet
                && Quantity.Equals(other.Quantity)
                && Scrap.Equals(other.Scrap)
                && Speed.Equals(other.Speed)
                && TargetCycleTime.Equals(other.TargetCycleTime)
                && TargetQuantity.Equals(other.TargetQuantity)
                && QualityRate.Equals(other.QualityRate)
                && CycleTimeDeviation.Equals(other.CycleTimeDeviation)
                && Oee == other.Oee
                && Utilization == other.Utilization
                && DeviceStateName == other.DeviceStateName
                && DeviceStateId == other.DeviceStateId
                && DownTimeReasonName == other.DownTimeReasonName
                && DownReasonId == other.DownReasonId
                && ProductionStateId == other.ProductionStateId
                && ProductionStateName == other.ProductionStateName
                && ProductionStateColor == other.ProductionStateColor
                && ProductionStateFontColor == other.ProductionStateFontColor
                && ((this.OrderContainer != null && this.OrderContainer.Equals(other.OrderContainer))
                    || (this.OrderContainer == null && other.OrderContainer == null));
        }

    }
}
