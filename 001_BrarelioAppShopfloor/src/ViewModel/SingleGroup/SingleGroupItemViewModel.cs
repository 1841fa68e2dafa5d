/*
 * Wraps one production-state row of a group as a bindable item. Update copies a fresh model's
 * fields into the held item. It raises the derived properties only when the production history
 * changes. Those properties compute the last-hour change, its colour and a bar chart from that
 * history.
 */
using Microcharts;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Helper;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Controls;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.SingleGroup
{
    public class SingleGroupItemViewModel : ModelBase, IUpdateable
    {
        private readonly IResourceManager _ResourceManager;

        /// <summary>
        /// Starts with an empty item, so SingleGroupItem is non-null before the first Update.
        /// </summary>
        private UpdateModelBase _Item = new SingleGroupItem();

        public SingleGroupItemViewModel(IResourceManager resourceManager)
        {
            _ResourceManager = resourceManager;
        }

        public UpdateModelBase Item
        {
            get => _Item;
            set
            {
                // This is a reference comparison; assigning a new instance always notifies, and
                // the typed SingleGroupItem view is re-announced with it.
                if (value == _Item) return;
                _Item = value;

                OnPropertyChanged(nameof(Item));
                OnPropertyChanged(nameof(SingleGroupItem));
            }
        }

        public SingleGroupItem SingleGroupItem => _Item as SingleGroupItem;

        public int MachinesChangeProductionLastHourCount => GetMachinesChangeProductionLastHourCount();

        public Color ColorOfMachineProductionChanges => GetColorOfMachineProductionChanges();

        public BarChart Chart => GetChart();

        public void Update(UpdateModelBase item)
        {
            // Inputs that are not SingleGroupItem are ignored.
            if (item is SingleGroupItem details)
            {
                _Item ??= new SingleGroupItem();

                SingleGroupItem.Id = details.Id;

                // Each field is written only when it differs, so unchanged values cause no
                // assignment.
                if (SingleGroupItem.ProductionStateName != details.ProductionStateName)
                    SingleGroupItem.ProductionStateName = details.ProductionStateName;

                if (SingleGroupItem.MachinesCount != details.MachinesCount)
                    SingleGroupItem.MachinesCount = details.MachinesCount;

                if (SingleGroupItem.TotalMachinesCount != details.TotalMachinesCount)
                    SingleGroupItem.TotalMachinesCount = details.TotalMachinesCount;

                if (SingleGroupItem.ProductionStateProduction != details.ProductionStateProduction)
                    SingleGroupItem.ProductionStateProduction = details.ProductionStateProduction;

                // Only a changed history recomputes the count, colour and chart; the other fields
                // do not raise them here.
                if (!ObservableCollectionComparer<int>.Equal(SingleGroupItem.ProductionCountHistory, details.ProductionCountHistory))
                {
                    SingleGroupItem.ProductionCountHistory = details.ProductionCountHistory;

                    OnPropertyChanged(nameof(MachinesChangeProductionLastHourCount));
                    OnPropertyChanged(nameof(ColorOfMachineProductionChanges));
                    OnPropertyChanged(nameof(Chart));
                }
            }
        }

        private int GetMachinesChangeProductionLastHourCount()
        {
            // Needs at least two samples. With history [10, 14, 11], the result is 11 - 14 = -3;
            // with fewer than two samples, or no history, it is 0.
            if (SingleGroupItem.ProductionCountHistory != null && SingleGroupItem.ProductionCountHistory.Count > 1)
            {
                int actualValue = SingleGroupItem.ProductionCountHistory.Last();
                int prevValue = SingleGroupItem.ProductionCountHistory[SingleGroupItem.ProductionCountHistory.Count - 2];
                return actualValue - prevValue;
            }

            return 0;
        }

        private Color GetColorOfMachineProductionChanges()
        {
            // Zero counts as positive, so an unchanged count uses the positive colour.
            return MachinesChangeProductionLastHourCount >= 0 ? _ResourceManager.GetItem<Color>("TextColorPositiveValue") : _ResourceManager.GetItem<Color>("TextColorNegativeValue");
        }

        private BarChart GetChart()
        {
            // Built anew on every read of Chart, from the current history and the total machine
            // count.
            return MicrochartsHelper.GetBarChart(SingleGroupItem.ProductionCountHistory, 12, SingleGroupItem.TotalMachinesCount, _ResourceManager.GetItem<Color>("AppColor"));
        }
    }
}
