/*
 * Bindable entry for one production state within a group. Scalar setters skip equal values.
 * ProductionCountHistory compares by reference, so a fresh collection always notifies, while edits
 * inside it raise only CollectionChanged. MachinesCount and TotalMachinesCount are independent
 * fields: nothing here keeps the count at or below the total or derives a share from them.
 */
using System.Collections.ObjectModel;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// One production state of a group; Id is the production state's id.
    /// </summary>
    public class SingleGroupItem : UpdateModelBase
    {
        private string _ProductionStateName;
        private int _MachinesCount;
        private int _TotalMachinesCount;
        private bool _ProductionStateProduction;
        private ObservableCollection<int> _ProductionCountHistory;

        public string ProductionStateName
        {
            get { return _ProductionStateName; }
            set { if (value == _ProductionStateName) return; _ProductionStateName = value; OnPropertyChanged(nameof(ProductionStateName)); }
        }

        public int MachinesCount
        {
            get { return _MachinesCount; }
            set { if (value == _MachinesCount) return; _MachinesCount = value; OnPropertyChanged(nameof(MachinesCount)); }
        }

        /// <summary>
        /// Set separately from the SingleGroup's own TotalMachinesCount; nothing here keeps the two
        /// in step.
        /// </summary>
        public int TotalMachinesCount
        {
            get { return _TotalMachinesCount; }
            set { if (value == _TotalMachinesCount) return; _TotalMachinesCount = value; OnPropertyChanged(nameof(TotalMachinesCount)); }
        }

        /// <summary>
        /// True for the production state itself.
        /// </summary>
        public bool ProductionStateProduction
        {
            get { return _ProductionStateProduction; }
            set { if (value == _ProductionStateProduction) return; _ProductionStateProduction = value; OnPropertyChanged(nameof(ProductionStateProduction)); }
        }

        public ObservableCollection<int> ProductionCountHistory
        {
            get { return _ProductionCountHistory; }
            // Unlike Group, nothing here copies an incoming list, so the instance passed in is
            // stored as is.
            set { if (ReferenceEquals(value, _ProductionCountHistory)) return; _ProductionCountHistory = value; OnPropertyChanged(nameof(ProductionCountHistory)); }
        }
    }
}
