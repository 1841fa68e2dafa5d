/*
 * Gives list view models a paged cycle of pull-to-refresh and load-more. RefreshCommand takes a
 * RefreshType, either restarts at page 1 or advances one page, sets IsBusy and hands RefreshData
 * to a background task. RefreshData runs the overridable LoadData through LoadDataHandlerAsync,
 * then passes the result to the overridable UpdateUI, and clears IsBusy at the end. A failed load
 * shows an alert that matches the exception type and cancels the load so UpdateUI is skipped, and
 * a later page is stepped back. Page, Size and _AllLoaded are shared with subclasses, which hand
 * them to their data source.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.Base
{
    public class InfiniteRefreshModelBase<T> : ModelBase
    {
        #region Attributes

        /// <summary>
        /// Counted in rows; RemainingItemsThreshold multiplies it by Span to get an item count.
        /// </summary>
        private const int REMAINING_LINES_THRESHOLD = 3;
        /// <summary>
        /// Factor applied to ItemsPerPage whenever Page is set to 1; the resulting Size stays for
        /// every later page until the next restart.
        /// </summary>
        private const int LOAD_PAGES_COUNT = 2;

		private ICommand _RefreshCommand;
        private readonly IDialogService _DialogService;
		private readonly ILoginManager _LoginManager;
		private int _Page;
        /// <summary>
        /// Starts true, so a busy state before any scroll report shows the top indicator.
        /// </summary>
        private bool _CollectionViewOnTopScrollPosition = true;
        /// <summary>
        /// Written by subclasses; while it is true, Next refuses to advance, and Start or setting
        /// Page to 1 clears it.
        /// </summary>
        protected bool _AllLoaded;

		#endregion

		#region Constructor

		public InfiniteRefreshModelBase(ILoginManager loginManager, IDialogService dialogService)
		{
			_LoginManager = loginManager;
			_DialogService = dialogService;

			// Listens to its own notifications so each IsBusy change also refreshes both indicator
			// properties, which are derived from it.
			PropertyChanged += InfiniteRefreshModelBase_PropertyChanged;
		}

		private void InfiniteRefreshModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IsBusy))
			{
				OnPropertyChanged(nameof(IsBusyTopIndicator));
				OnPropertyChanged(nameof(IsBusyBottomIndicator));
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Created on first access and cached, so bindings always get the same command instance.
		/// </summary>
		public ICommand RefreshCommand => _RefreshCommand ?? (_RefreshCommand = new Command(ExecuteRefreshCommand));

        /// <summary>
        /// While busy exactly one indicator is true: the top one when the list is at its top
        /// position, the bottom one otherwise.
        /// </summary>
        public bool IsBusyTopIndicator => IsBusy && CollectionViewOnTopScrollPosition;
		public bool IsBusyBottomIndicator => IsBusy && !CollectionViewOnTopScrollPosition;

		public int Span { get; set; }
		public int ItemsPerPage { get; set; }

        /// <summary>
        /// Item count, not rows: with Span 2 this is 2 * 3 = 6 items.
        /// </summary>
        public int RemainingItemsThreshold => Span * REMAINING_LINES_THRESHOLD;
        public bool CollectionViewOnTopScrollPosition
        {
            get => _CollectionViewOnTopScrollPosition;
            set
            {
                // An unchanged value returns early, so repeated scroll reports raise no
                // notifications.
                if (_CollectionViewOnTopScrollPosition == value)
                {
                    return;
                }

                _CollectionViewOnTopScrollPosition = value;
                OnPropertyChanged(nameof(CollectionViewOnTopScrollPosition));
                OnPropertyChanged(nameof(IsBusyTopIndicator));
                OnPropertyChanged(nameof(IsBusyBottomIndicator));
            }
        }

        protected int Page
        {
            get => _Page;

            // Each assignment of 1 resets Size and _AllLoaded, and other values change only the
            // page number. Example: ItemsPerPage 15 gives Size 30 for page 1, and that size is
            // kept for pages 2, 3 and so on.
            set
            {
                _Page = value;

                if (_Page == 1)
                {
                    Size = ItemsPerPage * LOAD_PAGES_COUNT;
                    _AllLoaded = false;
                }
            }
        }

        protected int Size { get; private set; }

        /// <summary>
        /// Restarts paging; setting Page to 1 also recomputes Size.
        /// </summary>
        protected void Start()
        {
            Page = 1;
            _AllLoaded = false;
        }

        /// <summary>
        /// Returns false and leaves Page alone once everything is loaded; otherwise it moves to the
        /// next page and returns true.
        /// </summary>
        protected bool Next()
        {
            if (_AllLoaded)
            {
                return false;
            }

            ++Page;
            return true;
        }

        protected void ExecuteRefreshCommand(object parameter)
        {
            // Commands are ignored while a load is running.
            if (IsBusy)
            {
                return;
            }

            // A parameter that is not a RefreshType does nothing.
            if (parameter is RefreshType refreshType)
            {
                // A forced restart, or a pull-down while at the top, reloads from page 1. Any
                // other type, including a pull-down while scrolled away from the top, loads the
                // next page.
                if (refreshType == RefreshType.ForceRestart ||
                    (refreshType == RefreshType.Pulldown && CollectionViewOnTopScrollPosition))
                {
                    // IsBusy is set on the calling thread before the background task starts, so a
                    // repeated command is turned away at once.
                    IsBusy = true;
                    Start();
                }
                else if (Next())
                {
                    IsBusy = true;
                }
                else
                {
                    return;
                }

                // Nothing awaits this task; completion shows only as IsBusy turning false.
                Task.Factory.StartNew(RefreshData);
            }
        }

        /// <summary>
        /// Blocks its background thread until both loading and the UI update are done. The
        /// continuation runs UpdateUI only when the load task was not canceled, which means
        /// LoadData returned normally.
        /// </summary>
        private void RefreshData()
        {
			try
			{
                var cts = new CancellationTokenSource();
                var ct = cts.Token;

                // An OperationCanceledException from LoadDataHandlerAsync leaves this task
                // canceled, and the continuation's NotOnCanceled option depends on that.
                var loadDataTask = Task.Run(async () => { return await LoadDataHandlerAsync(cts); }, ct);
                var taskUpdateUi = loadDataTask.ContinueWith(x => { UpdateUI(loadDataTask.Result).Wait(); }, TaskContinuationOptions.NotOnCanceled);

                loadDataTask.Wait();
                taskUpdateUi.Wait();
            }
            catch (AggregateException ex)
			{
				// The cancellation from a failed load surfaces here as an AggregateException; the
				// finally block still clears IsBusy. A failed later page is taken back, so the next
				// continue-loading asks for it again.
				Console.WriteLine(ex);
				if (Page > 1)
				{
					// Stepping from 2 back to 1 goes through the Page setter, so Size is
					// recomputed and _AllLoaded cleared.
					--Page;
				}
			}
			finally
			{
				// Runs on every path, so IsBusy goes false after success, failure or cancellation.
				IsBusy = false;
			}
        }

		/// <summary>
		/// Subclasses override this to fetch the items for Page and Size. It runs on a background
		/// thread, and the base version returns null.
		/// </summary>
		protected virtual ObservableCollection<T> LoadData()
		{
			return null;
		}

        /// <summary>
        /// Receives LoadData's result after a successful load. It is called from the background
        /// thread, so overrides have to move UI changes to the main thread themselves.
        /// </summary>
        protected virtual async Task UpdateUI(ObservableCollection<T> collection)
        {
        }

        /// <summary>
        /// On success it returns LoadData's collection. On an exception it shows an alert picked by
        /// type, with the exception's incident appended as " (incident)" when one is present, then
        /// throws through the canceled token so the caller skips UpdateUI.
        /// </summary>
        private async Task<ObservableCollection<T>> LoadDataHandlerAsync(CancellationTokenSource cts)
        {
			try
			{
                return LoadData();
            }
			catch (NotFoundException ex)
			{
				var incident = !string.IsNullOrEmpty(ex.Incident) ? $" ({ex.Incident})" : string.Empty;
				await _DialogService.ShowAlertAsync(Localization.AppResources.THE_SERVICE_IS_NOT_REACHABLE + incident, Localization.AppResources.NOT_FOUND, Localization.AppResources.OK);
                cts.Cancel();
                cts.Token.ThrowIfCancellationRequested();
			}
			catch (UnauthorizedException ex)
			{
				var incident = !string.IsNullOrEmpty(ex.Incident) ? $" ({ex.Incident})" : string.Empty;
				await _DialogService.ShowAlertAsync(Localization.AppResources.YOUR_ARE_NOT_AUTHORIZED + incident, Localization.AppResources.NOT_AUTHORIZED, Localization.AppResources.OK);
                // Logout is posted to the main thread after the alert has been awaited.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _LoginManager.LogoutApp();
                });
                cts.Cancel();
                cts.Token.ThrowIfCancellationRequested();
            }
			catch (InternalErrorException ex)
			{
				var incident = !string.IsNullOrEmpty(ex.Incident) ? $" ({ex.Incident})" : string.Empty;
				await _DialogService.ShowAlertAsync(Localization.AppResources.THE_SERVER_IS_NOT_AVAILABLE + incident, Localization.AppResources.INTERNAL_SERVER_ERROR, Localization.AppResources.OK);
                cts.Cancel();
                cts.Token.ThrowIfCancellationRequested();
			}
			catch (Exception ex)
			{
				// Catch-all for other exception types: a generic alert with no incident text, and
				// the exception is written to the console.
				await _DialogService.ShowAlertAsync(Localization.AppResources.ERROR_OCCURRED, Localization.AppResources.ERROR,
					Localization.AppResources.OK);
				Console.WriteLine(ex);
                cts.Cancel();
                cts.Token.ThrowIfCancellationRequested();
            }

            return default;
        }

		#endregion
	}
}
