/*
 * Gives simple view models a refresh command that runs the overridable RefreshData on a background
 * task with IsBusy set, and turns known exceptions into alerts. Unlike the paged base it keeps no
 * paging state, and an unauthorized error also logs the user out on the main thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.Base
{
    public class RefreshModelBase : ModelBase
    {
		#region Attributes

		private ICommand _RefreshCommand;
		private readonly IDialogService _DialogService;
		private readonly ILoginManager _LoginManager;

		#endregion

		public RefreshModelBase(ILoginManager loginManager, IDialogService dialogService)
		{
			_LoginManager = loginManager;
			_DialogService = dialogService;
		}

		/// <summary>
		/// Cached on first use; any command parameter is passed through but
		/// ExecuteRefreshCommandAsync ignores it.
		/// </summary>
		public ICommand RefreshCommand => _RefreshCommand ?? (_RefreshCommand = new Command(ExecuteRefreshCommandAsync));

		/// <summary>
		/// Returns early while a refresh runs. RefreshDataHandler is async void, so the awaited
		/// task ends when that handler returns or reaches its first await, which can set IsBusy
		/// false while an alert is still open.
		/// </summary>
		protected async void ExecuteRefreshCommandAsync(object parameter)
		{
			if (IsBusy)
			{
				return;
			}

			IsBusy = true;

			await Task.Factory.StartNew(RefreshDataHandler);

			IsBusy = false;
		}

		/// <summary>
		/// Override point that runs on the background thread; exceptions thrown here are turned
		/// into alerts by RefreshDataHandler.
		/// </summary>
		protected virtual void RefreshData()
        {
		}

        private async void RefreshDataHandler()
		{
			try
			{
				RefreshData();
			}
			catch (NotFoundException ex)
			{
				var incident = !string.IsNullOrEmpty(ex.Incident) ? $" ({ex.Incident})" : string.Empty;
				// Each catch clears IsBusy before its alert, the same value the command sets again
				// once the started task ends.
				IsBusy = false;
				await _DialogService.ShowAlertAsync(Localization.AppResources.THE_SERVICE_IS_NOT_REACHABLE + incident, Localization.AppResources.NOT_FOUND, Localization.AppResources.OK);
			}
			catch (UnauthorizedException ex)
			{
				var incident = !string.IsNullOrEmpty(ex.Incident) ? $" ({ex.Incident})" : string.Empty;
				IsBusy = false;
				await _DialogService.ShowAlertAsync(Localization.AppResources.YOUR_ARE_NOT_AUTHORIZED + incident, Localization.AppResources.NOT_AUTHORIZED, Localization.AppResources.OK);
                Device.BeginInvokeOnMainThread(() =>
                {
                    _LoginManager.LogoutApp();
                });
            }
			catch (InternalErrorException ex)
			{
				var incident = !string.IsNullOrEmpty(ex.Incident) ? $" ({ex.Incident})" : string.Empty;
				IsBusy = false;
				await _DialogService.ShowAlertAsync(Localization.AppResources.THE_SERVER_IS_NOT_AVAILABLE + incident, Localization.AppResources.INTERNAL_SERVER_ERROR, Localization.AppResources.OK);
			}
			catch (Exception e)
			{
				IsBusy = false;
				await _DialogService.ShowAlertAsync(Localization.AppResources.ERROR_OCCURRED, Localization.AppResources.ERROR, Localization.AppResources.OK);
			}
		}
	}
}
