using System;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    /// <summary>
    /// One entry of a machine's info log.
    /// </summary>
    public class InfoItem : UpdateModelBase
    {
        private string _Name;
        private string _Type;
        private DateTimeOffset _TimeStamp;

        public string Name
        {
            get { return _Name; }
            set { if (value == _Name) return; _Name = value; OnPropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// The info type as the server names it, e.g. "Alarms".
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { if (value == _Type) return; _Type = value; OnPropertyChanged(nameof(Type)); }
        }

        public DateTimeOffset TimeStamp
        {
            get { return _TimeStamp; }
            set { if (value == _TimeStamp) return; _TimeStamp = value; OnPropertyChanged(nameof(TimeStamp)); }
        }
    }
}
