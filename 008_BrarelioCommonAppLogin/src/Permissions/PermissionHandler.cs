/*
 * Requests camera permission through the injected IPermissions plugin and returns the resulting
 * status. Any exception becomes Unknown and is logged at debug level instead of being passed to
 * the caller.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Brarelio.Common.App.Login.Permissions
{
    /// <summary>
    /// Permission Handler
    /// </summary>
    public class PermissionHandler : IPermissionHandler
    {
        private readonly IPermissions _Permissions;
        private readonly ILogger _Logger;
      
        /// <summary>
        /// Holds the result of the latest CheckPermissionForCamera call; the DefaultValue attribute
        /// is metadata only and assigns nothing itself.
        /// </summary>
        [DefaultValue(PermissionStatus.Unknown)]
        private PermissionStatus Status { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="permission"></param>
       public PermissionHandler(IPermissions permission, ILogger logger = null)
        {
            _Permissions = permission;
            // A missing logger is replaced by NullLogger, so the catch block can log without a
            // null check.
            _Logger = logger ?? NullLogger.Instance;
        }

        /// <summary>
        /// Check permission (handler for camera)
        /// </summary>
        /// <returns></returns>
        public async Task<PermissionStatus> CheckPermissionForCamera()
        {
            try
            {
                // Each call asks for the permission again rather than returning a cached Status.
                Status = await _Permissions.RequestPermissionAsync<CameraPermission>();
        }
            catch (Exception ex)
            {
                Status = PermissionStatus.Unknown;
                _Logger.LogDebug(ex, "Exception during request of permission for {Permission}", "Camera Permission");
            }

            return Status;
        }
    }
}
