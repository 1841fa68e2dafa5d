/*
 * Shows an alert through the Acr.UserDialogs shared instance, behind an interface so callers can
 * depend on IDialogService rather than the library.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Brarelio.App.Shopfloor.Common.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
    }

    [ExcludeFromCodeCoverage]
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            // The task is returned without awaiting, so the caller awaits the dialog itself.
            return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }
    }
}
