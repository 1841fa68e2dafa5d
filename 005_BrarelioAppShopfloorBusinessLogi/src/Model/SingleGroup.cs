using System.Collections.ObjectModel;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// A group with one item per production state and the number of its machines in it.
    /// </summary>
    public class SingleGroup
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int TotalMachinesCount { get; set; }

        public ObservableCollection<SingleGroupItem> SingleGroupItem { get; set; }
    }
}
