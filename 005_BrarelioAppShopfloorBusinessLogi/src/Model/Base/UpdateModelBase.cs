namespace Brarelio.App.Shopfloor.BusinessLogic.Model.Base
{
    /// <summary>
    /// A model that lists match by Id when they are updated with fresh data.
    /// </summary>
    public class UpdateModelBase : ModelBase
    {
        private string _Id;

        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (value == _Id) return;
                _Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
    }
}
