/*
 * Summarizes the orders in a machine's order container for a detail tab. Name, cavity, tool and
 * product come from the first order, while quantities, scrap and remaining material are summed
 * over all orders. Every value is computed on read from OrderContainer, and a missing container or
 * an empty order list gives null, 0 or "-". Update copies the quality rate and the order
 * collection from an incoming OrderContainer and raises the properties derived from whichever of
 * them changed.
 */
using System;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Helper;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.MachineDetailTab
{
    public class OrderViewViewModel : ModelBase, IUpdateable
    {
        private readonly IResourceManager _ResourceManager = default;
        private UpdateModelBase _Item = new OrderContainer();

        public OrderViewViewModel(IResourceManager resourceManager)
        {
            _ResourceManager = resourceManager;
        }

        public UpdateModelBase Item
        {
            get => _Item;
            set
            {
                // Uses Equals, so an override on the container type decides whether a new instance
                // counts as the same. None of the derived properties are raised here.
                if (Equals(value, _Item))
                    return;

                _Item = value;
                OnPropertyChanged();
            }
        }

        public OrderContainer OrderContainer => _Item as OrderContainer;

        public string Name => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders[0].Name : null;

        /// <summary>
        /// For example, orders with quantities 30 and 20 and targets 50 and 50 give Quantity 50 and
        /// TargetQuantity 100, so ProductionProgress is 50.
        /// </summary>
        public double Quantity => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders.Sum(x => x.Quantity) : 0;

        public double TargetQuantity => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders.Sum(x => x.TargetQuantity) : 0;

        public double ProductionProgress
        {
            get
            {
                if (TargetQuantity.Equals(0)) return 0;

                var result = (Quantity / TargetQuantity) * 100;
                // Only the upper bound is capped, at 100; there is no lower bound here.
                if (result > 100)
                    result = 100;
                return result;
            }
        }

        public double QualityRateCorrected
        {
            get
            {
                // A rate counts only if it is above 0 and at most 100, and only when there is at
                // least one order. Otherwise the value is 0, which QualityRateColor then bands
                // like any other value.
                if (OrderContainer?.Orders?.Count > 0 && OrderContainer.QualityRate > 0 && OrderContainer.QualityRate <= 100)
                    return OrderContainer.QualityRate;

                return 0;
            }
        }

        public string QualityRateText
        {
            get
            {
                // Uses the same validity test as QualityRateCorrected, so an invalid or missing
                // rate shows "-" rather than "0%".
                if (OrderContainer?.Orders?.Count > 0 && OrderContainer.QualityRate > 0 && OrderContainer.QualityRate <= 100)
                    return OrderContainer.QualityRate + "%";

                return "-";
            }
        }

        public Color QualityRateColor
        {
            get
            {
                if (QualityRateCorrected >= Constants.CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT)
                    return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.ProgressColorTopValue));
                if (QualityRateCorrected <= Constants.CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT)
                    return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.ProgressColorLowValue));
                return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.ProgressColorMiddleValue));
            }
        }

        public double Scrap => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders.Sum(x => x.Scrap) : 0;

        public double RemainingQuantity => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders.Sum(x => x.RemainingQuantity) : 0;

        public int Cavity => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders[0].Cavity : 0;

        public double RemainingMaterial => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders.Sum(x => x.RemainingMaterial) : 0;

        public string Tool => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders[0].Tool : null;

        public string Product => OrderContainer?.Orders?.Count > 0 ? OrderContainer.Orders[0].Product : null;
        
        public void Update(UpdateModelBase item)
        {
            if (!(item is OrderContainer details)) return;
            if (_Item == null)
                _Item = new OrderContainer();

            if (!OrderContainer.QualityRate.Equals(details.QualityRate))
            {
                OrderContainer.QualityRate = details.QualityRate;
                OnPropertyChanged(nameof(QualityRateCorrected));
                OnPropertyChanged(nameof(QualityRateText));
                OnPropertyChanged(nameof(QualityRateColor));
            }

            // Compares the elements through ObservableCollectionComparer. On a difference the
            // incoming collection itself is stored, so the held container and details then share
            // the same collection.
            if (!ObservableCollectionComparer<Order>.Equal(OrderContainer.Orders, details.Orders))
            {
                OrderContainer.Orders = details.Orders;
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Cavity));
                OnPropertyChanged(nameof(ProductionProgress));
                OnPropertyChanged(nameof(Quantity));
                OnPropertyChanged(nameof(RemainingMaterial));
                OnPropertyChanged(nameof(RemainingQuantity));
                OnPropertyChanged(nameof(Scrap));
                OnPropertyChanged(nameof(TargetQuantity));
                OnPropertyChanged(nameof(Tool));
                OnPropertyChanged(nameof(Product));
                // The quality values are raised again because their validity test also depends on
                // the order count.
                OnPropertyChanged(nameof(QualityRateCorrected));
                OnPropertyChanged(nameof(QualityRateText));
                OnPropertyChanged(nameof(QualityRateColor));
            }
        }
    }
}
