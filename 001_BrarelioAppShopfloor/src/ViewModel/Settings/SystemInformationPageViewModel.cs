/*
 * Shows the backend's system information together with a heartbeat animation whose file reflects
 * health. RefreshData overrides the base refresh hook: it fetches the data, then on the main
 * thread assigns SystemInfo, reveals the animation and clears IsBusy. Health is the worse of two
 * checks: how long ago the data was received and how large the reported queue is.
 */
using System;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.Settings
{
    public class SystemInformationPageViewModel : RefreshModelBase
    {
        private readonly IBusinessService _BusinessService;
        private readonly IResourceManager _ResourceManager;
        private SystemInformation _SystemInfo;
        private bool _IsAnimationVisible;

        public SystemInformationPageViewModel(
            IBusinessService businessService,
            IDialogService dialogService,
            IResourceManager resourceManager,
            ILoginManager loginManager) : base(loginManager, dialogService)
        {
            // The animation stays hidden until the first refresh has delivered data.
            IsAnimationVisible = false;

            _BusinessService = businessService;
            _ResourceManager = resourceManager;
        }

        public SystemInformation SystemInfo
        {
            get => _SystemInfo;
            set
            {
                if (Equals(_SystemInfo, value))
                    return;

                _SystemInfo = value;
                OnPropertyChanged(nameof(SystemInfo));
                // The derived properties have no fields of their own, so their changes are raised
                // whenever SystemInfo changes.
                OnPropertyChanged(nameof(HeartbeatAnimation));
                OnPropertyChanged(nameof(DisplayTimestamp));
                OnPropertyChanged(nameof(DisplayReceivedTimestamp));
            }
        }

        public DateTime DisplayTimestamp
        {
            // With no data yet, DateTime.MinValue is shown instead of throwing.
            get { return SystemInfo?.Timestamp.LocalDateTime ?? DateTime.MinValue; }
        }

        public DateTime DisplayReceivedTimestamp
        {
            get { return SystemInfo?.ReceivedTimestamp.LocalDateTime ?? DateTime.MinValue; }
        }

        public bool IsAnimationVisible
        {
            get => _IsAnimationVisible;
            set
            {
                if (Equals(_IsAnimationVisible, value))
                    return;

                _IsAnimationVisible = value;
                OnPropertyChanged(nameof(IsAnimationVisible));
            }
        }

        public string HeartbeatAnimation
        {
            get
            {
                var state = AnalyseSystemInfo();

                switch (state)
                {
                    case SystemInfoState.Ok:
                        return "heartbeat_blue.json";
                    case SystemInfoState.Warning:
                        return "heartbeat_orange.json";
                    case SystemInfoState.Bad:
                        return "heartbeat_red.json";
                    default:
                        return "heartbeat_red.json";
                }
            }
        }

        private SystemInfoState AnalyseTimestamp()
        {
            // Minutes since reception. For example, 7 minutes gives Warning. Exactly 5 is still
            // Ok, and 10 or more is Bad. Missing data uses DateTime.MinValue, which gives a huge
            // difference and so Bad.
            var diff = (DateTime.Now - (SystemInfo?.ReceivedTimestamp.LocalDateTime ?? DateTime.MinValue)).TotalMinutes;

            if (diff <= 5)
                return SystemInfoState.Ok;
            if (diff < 10)
                return SystemInfoState.Warning;
            return SystemInfoState.Bad;
        }

        private SystemInfoState AnalyseQueueSize()
        {
            // Nullable int, so comparisons with null are false and missing data counts as Ok. 150
            // gives Warning, 200 still gives Warning, and 201 gives Bad.
            var queueSize = SystemInfo?.QueueSize;

            if (queueSize > 200)
            {
                return SystemInfoState.Bad;
            }

            if (queueSize > 100)
                return SystemInfoState.Warning;
            return SystemInfoState.Ok;
        }

        private SystemInfoState AnalyseSystemInfo()
        {
            var timestampState = AnalyseTimestamp();
            var queueSizeState = AnalyseQueueSize();

            // Returns whichever state has the greater enum value; on a tie the queue state is
            // returned, which is the same value.
            if (timestampState > queueSizeState)
                return timestampState;

            return queueSizeState;
        }

        protected override void RefreshData()
        {
            // Fetched on the calling thread; only the property updates are posted to the main
            // thread, because the UI binds to them.
            var result = _BusinessService.GetSystemInformation();

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                SystemInfo = result;

                IsAnimationVisible = true;

                // IsBusy is cleared only after the data is assigned, so a busy indicator stays
                // until the new values are in place.
                this.IsBusy = false;
            });
        }
    }
}
