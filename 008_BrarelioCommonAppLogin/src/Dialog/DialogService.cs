/*
 * Implements the dialog service by passing alerts and confirmations to the Acr.UserDialogs
 * singleton and returning its tasks unchanged.
 */
#nullable disable
using System.Diagnostics.CodeAnalysis;
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace Brarelio.Common.App.Login.Dialog
{
    [ExcludeFromCodeCoverage]
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
			return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }

        public Task<bool> ShowConfirmAsync(string message, string title, string okText, string cancelText)
        {
            // The result is true when the user picks okText and false when they pick cancelText.
            return UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText);
        }
    }
}
