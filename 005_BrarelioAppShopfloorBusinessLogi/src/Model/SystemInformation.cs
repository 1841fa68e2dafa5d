/*
 * Holds a system information snapshot, made of two timestamps and a queue size, as a
 * change-notifying model. The mapping constructor writes the backing fields directly and raises no
 * change notifications. Each setter notifies only when the new value differs.
 */
using System;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model
{
    public class SystemInformation : ModelBase
    {
        private DateTimeOffset _Timestamp;
        private DateTimeOffset _ReceivedTimestamp;
        private int _QueueSize;

        public SystemInformation()
        {
        }

        public SystemInformation(Api.Interface.Model.SysInfo sysInfo)
        {
            this._Timestamp = sysInfo.Timestamp;
            this._ReceivedTimestamp = sysInfo.ReceivedTimestamp;
            this._QueueSize = sysInfo.QueueSize;
        }

        public DateTimeOffset Timestamp
        {
            get { return _Timestamp; }
            set
            {
                // object.Equals defers to DateTimeOffset.Equals, which compares the instant, so
                // the same moment given with another offset counts as unchanged and is not stored.
                if (Equals(_Timestamp, value)) return;
                _Timestamp = value;
                OnPropertyChanged(nameof(Timestamp));
            }
        }

        public DateTimeOffset ReceivedTimestamp
        {
            get { return _ReceivedTimestamp; }
            set
            {
                if (Equals(_ReceivedTimestamp, value)) return;
                _ReceivedTimestamp = value;
                OnPropertyChanged(nameof(ReceivedTimestamp));
            }
        }

        public int QueueSize
        {
            get { return _QueueSize; }
            set
            {
                if (Equals(_QueueSize, value)) return;
                _QueueSize = value;
                OnPropertyChanged(nameof(QueueSize));
            }
        }
    }
}
