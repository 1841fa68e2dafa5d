/*
 * Turns an info item into display values for a list template: a text, an icon path and, for
 * alarms, a name. The constructor builds a fixed table that maps each known info type key to its
 * localized text and icon resource key. SetItemDependentValues reads that table when the item is
 * replaced through Item, and when Update sees a new type or name. Update copies fields from an
 * incoming InfoItem onto the held one instead of swapping it, so bindings to InfoItem keep the
 * same object while Text, PathToIcon, Name and IsNameAvailable are raised as changed.
 */
using System;
using System.Collections.Generic;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using InfoItemTypeHelper = Brarelio.App.Shopfloor.Helper.InfoItemTypeHelper;
using InfoTypeKey = Brarelio.App.Shopfloor.Helper.InfoTypeKey;

namespace Brarelio.App.Shopfloor.ViewModel.ItemTemplates
{
    public class InfoItemTemplateViewModel : ModelBase, IUpdateable
    {
        private readonly IResourceManager _ResourceManager = default;
        /// <summary>
        /// Keyed by the string form of each InfoTypeKey. Item1 is the shown text and Item2 is the
        /// icon resource key name that IResourceManager turns into a path. For example,
        /// CycleTimeSlow maps to the PRODUCTION_SLOWER text and the IconInfoCycleTimeSlow key.
        /// DeviceState51 and Alarms share the warning icon.
        /// </summary>
        private readonly Dictionary<string, Tuple<string, string>> _InfoTypeResources = default;
        /// <summary>
        /// Starts as an empty InfoItem rather than null, so InfoItem is non-null until Item is set
        /// to something else.
        /// </summary>
        private UpdateModelBase _Item = new InfoItem();

        public InfoItemTemplateViewModel(IResourceManager resourceManager)
        {
            _ResourceManager = resourceManager;

            _InfoTypeResources = new Dictionary<string, Tuple<string, string>>
                {
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.CycleTimeSlow), new Tuple<string, string>(AppResources.PRODUCTION_SLOWER, nameof(ResourceKeys.IconInfoCycleTimeSlow))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.CycleTimeFast), new Tuple<string, string>(AppResources.PRODUCTION_FASTER, nameof(ResourceKeys.IconInfoCycleTimeFast))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.DeviceState51), new Tuple<string, string>(AppResources.DEVICE_STATE, nameof(ResourceKeys.IconInfoWarning))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.Downreason), new Tuple<string, string>(AppResources.DOWNTIME_REASON, nameof(ResourceKeys.IconInfoDownreason))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.MachineLockTrigger), new Tuple<string, string>(AppResources.MACHINE_LOCK, nameof(ResourceKeys.IconInfoMachineLockTrigger))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.OrderDeliveryDateExceeds), new Tuple<string, string>(AppResources.DELIVERY_DATE_EXCEEDED, nameof(ResourceKeys.IconInfoOrderDeliveryExceed))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.ProgressOfOrder), new Tuple<string, string>(AppResources.PROGRESS_OF_ORDER, nameof(ResourceKeys.IconInfoProgressOfOrder))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.ProductionStatusTrigger), new Tuple<string, string>(AppResources.PRODUCTION_STOPPED, nameof(ResourceKeys.IconInfoProductionStatusTrigger))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.ProcessValues), new Tuple<string, string>(AppResources.PROCESS_VALUES, nameof(ResourceKeys.IconInfoProcessValues))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.Alarms), new Tuple<string, string>(AppResources.ALARMS, nameof(ResourceKeys.IconInfoWarning))},
                    {InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.DummyForUnitTesting), new Tuple<string, string>("Dummy", nameof(ResourceKeys.IconInfoDummy))}
                };
        }

        public string Text { get; private set; }

        public string Name { get; private set; }

        public bool IsNameAvailable { get; private set; }

        public string PathToIcon { get; private set; }

        public UpdateModelBase Item
        {
            get => _Item;
            set
            {
                // Reference comparison, so setting the same instance again skips the recalculation
                // and the notifications.
                if (value == _Item)
                    return;

                _Item = value;
                // Derived values are recalculated before the change is raised, so bindings that
                // react to Item or InfoItem already see the matching Text and icon.
                SetItemDependentValues();
                OnPropertyChanged();
                OnPropertyChanged(nameof(InfoItem));
            }
        }

        /// <summary>
        /// Null when Item holds an UpdateModelBase that is not an InfoItem, and in that case
        /// SetItemDependentValues does nothing.
        /// </summary>
        public InfoItem InfoItem => _Item as InfoItem;

        public void Update(UpdateModelBase item)
        {
            // Inputs of any other type are ignored.
            if (!(item is InfoItem details)) return;
            // Setting through the property runs SetItemDependentValues, which does nothing while
            // the new item's Type is null.
            if (Item == null)
                Item = new InfoItem();
            // Id is copied unconditionally because no derived value depends on it.
            InfoItem.Id = details.Id;
            bool nameChanged = InfoItem.Name != details.Name;
            if (nameChanged)
                InfoItem.Name = details.Name;
            if (InfoItem.TimeStamp != details.TimeStamp)
                InfoItem.TimeStamp = details.TimeStamp;
            // Text and icon depend only on the type, and an alarm's shown name on its name, so
            // they are recalculated, once, when either changes.
            if (InfoItem.Type != details.Type || nameChanged)
            {
                InfoItem.Type = details.Type;
                SetItemDependentValues();
            }
        }

        private void SetItemDependentValues()
        {
            // With no item or no type, the previous Text, icon, Name and flag are kept and nothing
            // is raised.
            if (InfoItem?.Type != null)
            {
                Name = null;
                IsNameAvailable = false;
                if (!_InfoTypeResources.ContainsKey(InfoItem.Type))
                {
                    // An unknown type key is shown as its raw string with the generic warning
                    // icon.
                    Text = InfoItem.Type;
                    PathToIcon = _ResourceManager.GetPathToIcon(nameof(ResourceKeys.IconInfoWarning));
                }
                else
                {
                    Text = _InfoTypeResources[InfoItem.Type].Item1;
                    PathToIcon = _ResourceManager.GetPathToIcon(_InfoTypeResources[InfoItem.Type].Item2);

                    // Name and IsNameAvailable are set only for Alarms; any other type clears them
                    // above.
                    if (InfoItem.Type.Equals(InfoItemTypeHelper.GetKeyOfEnum(InfoTypeKey.Alarms)))
                    {
                        Name = InfoItem.Name;
                        IsNameAvailable = true;
                    }
                }

                // All four are raised on each recalculation, including any that kept their value.
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(PathToIcon));
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(IsNameAvailable));
            }
        }
    }
}
