/*
 * Keeps a list of info item view models and derives from it a capped set of distinct icon images
 * and two empty-state flags. Both the collection's CollectionChanged handler and the collection
 * setter raise change notifications for every derived property, so bindings re-read them when
 * items are added or removed and when the whole collection is replaced. InfoIcons is rebuilt from
 * scratch on every read, so each read yields new Image objects.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.ItemTemplates;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.MachineDetailTab
{
    public class InfosViewViewModel : ModelBase
    {
        /// <summary>
        /// Upper bound on icons returned by InfoIcons; any extra ones are dropped from the front.
        /// </summary>
        private const int MAX_INFO_ICONS = 9;
        
        private ObservableCollection<InfoItemTemplateViewModel> _InfoItemTemplateViewModels =
            new ObservableCollection<InfoItemTemplateViewModel>();

        public InfosViewViewModel()
        {
            // Hooks the initial collection so its changes reach the derived properties; the setter
            // moves this hook to each replacement collection.
            _InfoItemTemplateViewModels.CollectionChanged += _InfoItemTemplateViewModels_CollectionChanged;
        }

        private void _InfoItemTemplateViewModels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(InfoIcons));
            OnPropertyChanged(nameof(IsNoDataAvailable));
            OnPropertyChanged(nameof(InfoIconsAvailable));
        }

        public ObservableCollection<InfoItemTemplateViewModel> InfoItemTemplateViewModels
        {
            get => _InfoItemTemplateViewModels;
            set
            {
                if (Equals(value, _InfoItemTemplateViewModels))
                {
                    return;
                }

                // Unhooks the old collection first, so later changes to it no longer raise
                // notifications on this object.
                _InfoItemTemplateViewModels.CollectionChanged -= _InfoItemTemplateViewModels_CollectionChanged;
                _InfoItemTemplateViewModels = value;
                _InfoItemTemplateViewModels.CollectionChanged += _InfoItemTemplateViewModels_CollectionChanged;

                OnPropertyChanged(nameof(InfoItemTemplateViewModels));
                OnPropertyChanged(nameof(InfoIcons));
                OnPropertyChanged(nameof(IsNoDataAvailable));
                OnPropertyChanged(nameof(InfoIconsAvailable));
            }
        }

        public ObservableCollection<Image> InfoIcons
        {
            get
            {
                var icons = new ObservableCollection<Image>();

                // Duplicate icon paths produce one image; for example, paths A, B, A, C give three
                // images in the order A, B, C.
                foreach (string path in InfoItemTemplateViewModels.Select(x => x.PathToIcon).Distinct())
                {
                    var image = new Image {Source = (ImageSource) path};
                    icons.Add(image);
                }

                // Keeps the last nine in first-seen order; for example, 12 distinct paths skip the
                // first 3.
                if (icons.Count > MAX_INFO_ICONS)
                {
                    return new ObservableCollection<Image>(icons.Skip(icons.Count - MAX_INFO_ICONS).ToList());
                }

                return icons;
            }
        }

        /// <summary>
        /// True when the collection is null or empty.
        /// </summary>
        public bool IsNoDataAvailable => !(_InfoItemTemplateViewModels?.Count > 0);
        /// <summary>
        /// Reads InfoIcons, which builds the images again just to count them.
        /// </summary>
        public bool InfoIconsAvailable => InfoIcons?.Count > 0;
    }
}
