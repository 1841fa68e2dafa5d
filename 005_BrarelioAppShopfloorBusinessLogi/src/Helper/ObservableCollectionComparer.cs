using System.Collections.ObjectModel;
using System.Linq;

namespace Brarelio.App.Shopfloor.BusinessLogic.Helper
{
    public static class ObservableCollectionComparer<T>
    {
        /// <summary>
        /// Element-wise comparison in order; two null collections are equal, null and empty are not.
        /// </summary>
        public static bool Equal(ObservableCollection<T> first, ObservableCollection<T> second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }
            return first.SequenceEqual(second);
        }
    }
}
