/*
 * Holds one device for the machine tab and turns its raw fields into display values: localized
 * state names, a production state color parsed from hex, a capped progress percentage and
 * threshold colors for four key figures. The parent page calls Update with a freshly fetched
 * device; Update copies field by field into the instance already held instead of replacing it, and
 * raises change notifications for the derived properties whose inputs changed. The derived getters
 * read Device without a null check, so they need the held item to be a Device.
 */
using System;
using System.Runtime.CompilerServices;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Xamarin.Forms;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using Device = Brarelio.App.Shopfloor.BusinessLogic.Model.Device;

namespace Brarelio.App.Shopfloor.ViewModel.MachineDetailTab
{
    public class MachineViewViewModel : ModelBase, IUpdateable
    {
        private readonly IResourceManager _ResourceManager;
        /// <summary>
        /// Starts as an empty Device so the derived getters have an instance to read before the
        /// first Update.
        /// </summary>
        private UpdateModelBase _Item = new Device();

        public MachineViewViewModel(IResourceManager resourceManager)
        {
            _ResourceManager = resourceManager;
        }

        /// <summary>
        /// Replacing the item notifies both Item and Device, since Device is only a typed view of
        /// the same reference; Update writes _Item directly and changes fields in place, so it does
        /// not go through this setter.
        /// </summary>
        public UpdateModelBase Item
        {
            get => _Item;
            set
            {
                if (value == _Item)
                {
                    return;
                }

                _Item = value;
                OnPropertyChanged();
                OnPropertyChanged("Device");
            }
        }

        public Color ProductionStateColor
        {
            get
            {
                // ThemeColor is the fallback: if FromHex throws on the device's color string, the
                // exception is swallowed and this value is returned.
                Color newColor = _ResourceManager.GetItem<Color>("ThemeColor");

                try
                {
                    newColor = Color.FromHex(Device.ProductionStateColor);
                }
                catch (Exception e)
                {
                    //just for better debugging
                }

                return newColor;
            }
        }

        /// <summary>
        /// Each name is built by ResourceHelper from the device's id together with its own name
        /// text.
        /// </summary>
        public string ProductionStateName => ResourceHelper.GetProductionStateNameById(Device.ProductionStateId, Device.ProductionStateName);
        public string DeviceStateName => ResourceHelper.GetDeviceStateNameById(Device.DeviceStateId, Device.DeviceStateName);
        public string DownReasonStateName => ResourceHelper.GetDownReasonNameById(Device.DownReasonId, Device.DownTimeReasonName);

        /// <summary>
        /// Null when Item holds some other UpdateModelBase type.
        /// </summary>
        public Device Device => Item as Device;

        public string OrderName
        {
            get
            {
                // The null-conditional chain yields null, which compares as false, when the
                // device, container or order list is missing, so an empty string is returned
                // instead; otherwise only the first order's name is shown.
                if (Device?.OrderContainer?.Orders?.Count > 0)
                {
                    return Device.OrderContainer.Orders[0].Name;
                }

                return string.Empty;
            }
        }

        public double ProductionProgress
        {
            get
            {
                // A zero target returns 0 so no division by zero is attempted.
                if (Device.TargetQuantity.Equals(0))
                {
                    return 0;
                }

                // Quantity over target times 100, capped below at this point: a quantity of 50
                // against a target of 25 gives 200, which the next check turns into 100.
                var progress = (Device.Quantity / Device.TargetQuantity) * 100;

                if (progress > 100)
                {
                    progress = 100;
                }

                return progress;
            }
        }

        public Color OeeProgressColor
        {
            get
            {
                // The top limit is checked first, so a value at or above it is shown as top even
                // if the limits overlap; at or below the low limit is low, and anything strictly
                // between is middle. The three color properties below repeat this rule for their
                // own figure.
                if (Device.OeeCorrected >= Constants.CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorTopValue");
                }
                else if (Device.OeeCorrected <= Constants.CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorLowValue");
                }
                else
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorMiddleValue");
                }
            }
        }

        public Color QualityRateColor
        {
            get
            {
                if (Device.QualityRateCorrected >= Constants.CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorTopValue");
                }
                else if (Device.QualityRateCorrected <= Constants.CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorLowValue");
                }
                else
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorMiddleValue");
                }
            }
        }

        public Color CycleTimeDeviationColor
        {
            get
            {
                if (Device.CycleTimeDeviationCorrected >= Constants.CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorTopValue");
                }
                else if (Device.CycleTimeDeviationCorrected <= Constants.CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorLowValue");
                }
                else
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorMiddleValue");
                }
            }
        }

        public Color UtilizationColor
        {
            get
            {
                if (Device.UtilizationCorrected >= Constants.CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorTopValue");
                }
                else if (Device.UtilizationCorrected <= Constants.CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT)
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorLowValue");
                }
                else
                {
                    return _ResourceManager.GetItem<Color>("ProgressColorMiddleValue");
                }
            }
        }

        /// <summary>
        /// for design purpose, check if the downstate label shows something due to the german designer
        /// </summary>
        public bool ShowDownreason =>
            !string.IsNullOrEmpty(DownReasonStateName) && 
            !(Device.ProductionStateId == "2" && (Device.DownReasonId == "-1" || Device.DownReasonId == "0"));

        /// <summary>
        /// Input that is not a Device is ignored. A null held item is replaced by a fresh Device
        /// first so the copies below have a target.
        /// </summary>
        public void Update(UpdateModelBase item)
        {
            var newDevice = item as Device;
            if (newDevice != null)
            {
                if (_Item == null)
                {
                    _Item = new Device();
                }

                // Copied on every call and raises no notification.
                Device.Id = newDevice.Id;

                if (Device.Name != newDevice.Name)
                {
                    Device.Name = newDevice.Name;
                }

                if (Device.DataSet != newDevice.DataSet)
                {
                    Device.DataSet = newDevice.DataSet;
                }

                if (Device.DeviceStateName != newDevice.DeviceStateName)
                {
                    Device.DeviceStateName = newDevice.DeviceStateName;
                }

                if (Device.DeviceStateId != newDevice.DeviceStateId)
                {
                    // A changed state id renews the localized device state name.
                    Device.DeviceStateId = newDevice.DeviceStateId;
                    OnPropertyChanged("DeviceStateName");
                }

                if (Device.DownTimeReasonName != newDevice.DownTimeReasonName)
                {
                    Device.DownTimeReasonName = newDevice.DownTimeReasonName;
                    // The reason name feeds both the down reason text and ShowDownreason.
                    OnPropertyChanged("DownReasonStateName");
                    OnPropertyChanged("ShowDownreason");
                }

                if (Device.DownReasonId != newDevice.DownReasonId)
                {
                    Device.DownReasonId = newDevice.DownReasonId;
                    OnPropertyChanged("DownReasonStateName");
                    OnPropertyChanged("ShowDownreason");
                }

                // A null current container is replaced even when the new one is also null, and
                // OrderName is re-raised; otherwise Equals decides whether to replace it.
                if (Device.OrderContainer == null || !Device.OrderContainer.Equals(newDevice.OrderContainer))
                {
                    Device.OrderContainer = newDevice.OrderContainer;
                    OnPropertyChanged("OrderName");
                }

                if (Device.ProductionStateColor != newDevice.ProductionStateColor)
                {
                    Device.ProductionStateColor = newDevice.ProductionStateColor;
                    // Re-raised so the getter parses the new hex string, falling back to the theme
                    // color if that fails.
                    OnPropertyChanged("ProductionStateColor");
                }

                if (Device.ProductionStateFontColor != newDevice.ProductionStateFontColor)
                {
                    Device.ProductionStateFontColor = newDevice.ProductionStateFontColor;
                }

                if (Device.ProductionStateName != newDevice.ProductionStateName)
                {
                    Device.ProductionStateName = newDevice.ProductionStateName;
                }

                // The production state id feeds both the localized state name and the
                // ShowDownreason rule, so both are re-raised.
                if (Device.ProductionStateId != newDevice.ProductionStateId)
                {
                    Device.ProductionStateId = newDevice.ProductionStateId;
                    OnPropertyChanged("ProductionStateName");
                    OnPropertyChanged("ShowDownreason");
                }

                if (!Device.TargetQuantity.Equals(newDevice.TargetQuantity))
                {
                    // A change to either the target or the quantity re-raises ProductionProgress,
                    // because the percentage is derived from both.
                    Device.TargetQuantity = newDevice.TargetQuantity;
                    OnPropertyChanged("ProductionProgress");
                }

                if (!Device.Quantity.Equals(newDevice.Quantity))
                {
                    Device.Quantity = newDevice.Quantity;
                    OnPropertyChanged("ProductionProgress");
                }

                if (!Device.Scrap.Equals(newDevice.Scrap))
                {
                    Device.Scrap = newDevice.Scrap;
                }

                if (!Device.Speed.Equals(newDevice.Speed))
                {
                    Device.Speed = newDevice.Speed;
                }

                if (!Device.TargetCycleTime.Equals(newDevice.TargetCycleTime))
                {
                    Device.TargetCycleTime = newDevice.TargetCycleTime;
                }

                // A changed Oee re-raises OeeProgressColor; quality rate, cycle time deviation and
                // utilization follow the same pattern with their own color property.
                if (Device.Oee != newDevice.Oee)
                {
                    Device.Oee = newDevice.Oee;
                    OnPropertyChanged("OeeProgressColor");
                }

                if (!Device.QualityRate.Equals(newDevice.QualityRate))
                {
                    Device.QualityRate = newDevice.QualityRate;
                    OnPropertyChanged("QualityRateColor");
                }

                if (!Device.CycleTimeDeviation.Equals(newDevice.CycleTimeDeviation))
                {
                    Device.CycleTimeDeviation = newDevice.CycleTimeDeviation;
                    OnPropertyChanged("CycleTimeDeviationColor");
                }

                if (!Device.Utilization.Equals(newDevice.Utilization))
                {
                    Device.Utilization = newDevice.Utilization;
                    OnPropertyChanged("UtilizationColor");
                }

                // Groups are replaced only by a non-null list, so a device arriving without groups
                // keeps the previous ones.
                if (Device.Groups == null 
                    || !Device.Groups.Equals(newDevice.Groups))
                {
                    if (newDevice.Groups != null)
                    {
                        Device.Groups = newDevice.Groups;
                    }
                }
            }
        }
    }
}
