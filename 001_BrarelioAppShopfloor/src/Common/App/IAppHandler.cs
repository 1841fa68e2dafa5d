/*
 * Launches a linked app of a given kind, passing optional string key-value parameters that are
 * also held as a settable property.
 */
using Brarelio.App.Shopfloor.Common.AppHandler;
using System.Collections.Generic;

namespace Brarelio.App.Shopfloor.Common.App
{
    public interface IAppHandler
    {
        Dictionary<string, string> LinkingParams { get; set; }
        void LaunchApp(
            AppLinkingType appLinkingType,
            Dictionary<string, string> linkingParams = default);
    }
}
