/*
 * Abstracts checking the camera permission, returning a Plugin.Permissions PermissionStatus
 * asynchronously.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Brarelio.Common.App.Login.Permissions
{
    public interface IPermissionHandler
    {
        /// <summary>
        /// Check permission for camera 
        /// </summary>
        Task<PermissionStatus> CheckPermissionForCamera();
    }
}
