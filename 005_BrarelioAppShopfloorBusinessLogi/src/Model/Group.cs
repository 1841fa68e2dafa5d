/*
 * Bindable group model copied from an API group. The constructor copies DeviceIds and
 * ProductionCountHistory into new ObservableCollections, so later changes to the API lists do not
 * reach this model. Null lists stay null.
 */
using System.Collections.ObjectModel;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// A group of machines with the number of its machines in production, hour by hour.
    /// </summary>
    public class Group : UpdateModelBase
    {
        private string _Name;
        private ObservableCollection<string> _DeviceIds;
        private ObservableCollection<int> _ProductionCountHistory;

        public Group()
        {
        }

        /// <summary>
        /// group must not be null, since its members are read without a check.
        /// </summary>
        public Group(Api.Interface.Model.Group group)
        {
            this.Id = group.Id;
            this.Name = group.Name;
            this.DeviceIds = group.DeviceIds != null ? new ObservableCollection<string>(group.DeviceIds) : null;
            this.ProductionCountHistory = group.ProductionCountHistory != null ? new ObservableCollection<int>(group.ProductionCountHistory) : null;
        }

        public string Name
        {
            get { return _Name; }
            set { if (value == _Name) return; _Name = value; OnPropertyChanged(nameof(Name)); }
        }

        public ObservableCollection<string> DeviceIds
        {
            get { return _DeviceIds; }
            // Collection setters compare by reference. Assigning a new collection with equal
            // contents still raises PropertyChanged, while adding or removing items inside the
            // current one raises only the collection's own CollectionChanged.
            set { if (ReferenceEquals(value, _DeviceIds)) return; _DeviceIds = value; OnPropertyChanged(nameof(DeviceIds)); }
        }

        /// <summary>
        /// Oldest value first; the last value is the current count.
        /// </summary>
        public ObservableCollection<int> ProductionCountHistory
        {
            get { return _ProductionCountHistory; }
            set { if (ReferenceEquals(value, _ProductionCountHistory)) return; _ProductionCountHistory = value; OnPropertyChanged(nameof(ProductionCountHistory)); }
        }
    }
}
