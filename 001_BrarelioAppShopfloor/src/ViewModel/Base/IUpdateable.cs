/*
 * Contract for an object that holds an update model and applies a new one.
 */
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.ViewModel.Base
{
    public interface IUpdateable
    {
        UpdateModelBase Item { get; set; }

        void Update(UpdateModelBase item);
    }
}
