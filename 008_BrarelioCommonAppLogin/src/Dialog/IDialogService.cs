/*
 * Abstracts showing an alert and an OK/cancel confirmation whose task yields the user's choice.
 */
using System.Threading.Tasks;

namespace Brarelio.Common.App.Login.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
        Task<bool> ShowConfirmAsync(string message, string title, string okText, string cancelText);
    }
}
