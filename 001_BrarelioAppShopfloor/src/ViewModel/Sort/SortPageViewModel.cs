/*
 * Backs a sort options page: three mutually exclusive sort types, an ascending/descending switch,
 * and a flag that decides whether choices are persisted. The constructor restores state from
 * settings. Each change marks the settings as changed and writes the new choice. Without the
 * persist flag, those writes pass an extra true argument. Turning the persist flag on or off
 * writes or removes the stored sort type and order.
 */
using System;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.ViewModel.Enumeration;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.App.Shopfloor.ViewModel.Sort
{
    public class SortPageViewModel : ModelBase
    {
        public const string KEY_SORT_TYPE = "KEY_SORT_TYPE";

        public const string KEY_SORT_ORDER_INVERSE = "KEY_SORT_ORDER_INVERSE";

        /// <summary>
        /// The key string differs from the constant name; both the constructor and the setter use
        /// this constant, so they stay consistent.
        /// </summary>
        public const string KEY_SAVE_SORT_SETTINGS = "KEY_SORT_SAVE_SETTINGS";

        public const string KEY_SORT_SETTINGS_CHANGED = "KEY_SORT_SETTINGS_CHANGED";

        private bool _SortTypeAlphabetically;

        private bool _SortTypeProductionState;

        private bool _SortTypeOEE;

        private bool _SortOrderInverse;

        private bool _SaveSortSettings;

        private readonly ISettingsService _SettingsService;

        public SortPageViewModel(ISettingsService settingsService)
        {
            _SettingsService = settingsService;
            // The stored value goes through ToString and TryParse, so an unparsable value leaves
            // type at the enum's default. A value matching none of the three cases leaves all
            // three flags false.
            Enum.TryParse(_SettingsService.GetPreference(KEY_SORT_TYPE, SortType.Alphabetically).ToString(), out SortType type);

            switch (type)
            {
                case SortType.Alphabetically:
                    _SortTypeAlphabetically = true;
                    _SortTypeProductionState = false;
                    _SortTypeOEE = false;
                    break;

                case SortType.ProductionState:
                    _SortTypeAlphabetically = false;
                    _SortTypeProductionState = true;
                    _SortTypeOEE = false;
                    break;

                case SortType.OEE:
                    _SortTypeAlphabetically = false;
                    _SortTypeProductionState = false;
                    _SortTypeOEE = true;
                    break;
            }

            // Both default to false when nothing is stored.
            _SortOrderInverse = _SettingsService.GetPreference(KEY_SORT_ORDER_INVERSE, false);
            _SaveSortSettings = _SettingsService.GetPreference(KEY_SAVE_SORT_SETTINGS, false);
        }

        public bool SortTypeAlphabetically
        {
            get => _SortTypeAlphabetically;
            set
            {
                if (Equals(value, _SortTypeAlphabetically)) return;
                _SortTypeAlphabetically = value;
                OnPropertyChanged(nameof(SortTypeAlphabetically));

                // Set on every change, including clearing this option.
                _SettingsService.SavePreference(KEY_SORT_SETTINGS_CHANGED, true, true);

                // Only selecting a type writes it; clearing one writes nothing, because the option
                // being selected writes its own type.
                if (_SortTypeAlphabetically)
                {
                    // When saving is off, the same key is written through the overload with an
                    // extra true argument.
                    if (SaveSortSettings)
                        _SettingsService.SavePreference(KEY_SORT_TYPE, SortType.Alphabetically);
                    else
                        _SettingsService.SavePreference(KEY_SORT_TYPE, SortType.Alphabetically, true);
                }
            }
        }

        public bool SortTypeProductionState
        {
            get => _SortTypeProductionState;
            set
            {
                if (Equals(value, _SortTypeProductionState)) return;
                _SortTypeProductionState = value;
                OnPropertyChanged(nameof(SortTypeProductionState));

                _SettingsService.SavePreference(KEY_SORT_SETTINGS_CHANGED, true, true);

                if (_SortTypeProductionState)
                {
                    if (SaveSortSettings)
                        _SettingsService.SavePreference(KEY_SORT_TYPE, SortType.ProductionState);
                    else
                        _SettingsService.SavePreference(KEY_SORT_TYPE, SortType.ProductionState, true);
                }

            }
        }

        public bool SortTypeOEE
        {
            get => _SortTypeOEE;
            set
            {
                if (Equals(value, _SortTypeOEE)) return;
                _SortTypeOEE = value;
                OnPropertyChanged(nameof(SortTypeOEE));

                _SettingsService.SavePreference(KEY_SORT_SETTINGS_CHANGED, true, true);

                if (_SortTypeOEE)
                {
                    if (SaveSortSettings)
                        _SettingsService.SavePreference(KEY_SORT_TYPE, SortType.OEE);
                    else
                        _SettingsService.SavePreference(KEY_SORT_TYPE, SortType.OEE, true);
                }

            }
        }

        public bool SortOrderInverse
        {
            get => _SortOrderInverse;
            set
            {
                if (Equals(value, _SortOrderInverse)) return;

                _SortOrderInverse = value;
                OnPropertyChanged(nameof(SortOrderInverse));
                OnPropertyChanged(nameof(SortOrderInverseText));

                _SettingsService.SavePreference(KEY_SORT_SETTINGS_CHANGED, true, true);

                // The order is written on every toggle, with the same split as the sort types
                // depending on SaveSortSettings.
                if (SaveSortSettings)
                    _SettingsService.SavePreference(KEY_SORT_ORDER_INVERSE, SortOrderInverse);
                else
                    _SettingsService.SavePreference(KEY_SORT_ORDER_INVERSE, SortOrderInverse, true);
            }
        }

        public string SortOrderInverseText
        {
            get
            {
                // Derived from SortOrderInverse; its setter raises this property too, so the label
                // stays in step.
                return (SortOrderInverse) ? AppResources.DESCENDING : AppResources.ASCENDING;
            }
        }

        public bool SaveSortSettings
        {
            get => _SaveSortSettings;

            set
            {
                if (Equals(value, _SaveSortSettings)) return;

                _SaveSortSettings = value;

                OnPropertyChanged(nameof(SaveSortSettings));
                // The persist flag itself is always saved with the two-argument call, whatever its
                // new value.
                _SettingsService.SavePreference(KEY_SAVE_SORT_SETTINGS, _SaveSortSettings);

                if (_SaveSortSettings)
                {
                    //save sort order setting to storage
                    SortType type = SortType.Alphabetically;

                    // Later checks win if more than one flag is set; with ProductionState and OEE
                    // both true, OEE is stored. If none is set, Alphabetically is stored.
                    if (SortTypeAlphabetically)
                        type = SortType.Alphabetically;

                    if (SortTypeProductionState)
                        type = SortType.ProductionState;

                    if (SortTypeOEE)
                        type = SortType.OEE;

                    _SettingsService.SavePreference(KEY_SORT_TYPE, type);
                    _SettingsService.SavePreference(KEY_SORT_ORDER_INVERSE, SortOrderInverse);

                }
                else
                {
                    // Turning saving off removes the stored type and order, so a new instance of
                    // this view model falls back to Alphabetically, ascending.
                    _SettingsService.Remove(KEY_SORT_TYPE);
                    _SettingsService.Remove(KEY_SORT_ORDER_INVERSE);
                }
            }
        }
    }
}
