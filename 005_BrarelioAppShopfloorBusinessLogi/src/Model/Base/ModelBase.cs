using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model.Base
{
    /// <summary>
    /// Change notification for models and view models, with the busy and loaded flags the views
    /// and refresh logic share.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        private bool _IsBusy;

        /// <summary>
        /// False until the first load has finished.
        /// </summary>
        protected bool _DataLoaded;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                if (value == _IsBusy) return;
                _IsBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
