using Brarelio.Common.Api.Interface;

namespace Brarelio.App.Shopfloor.BusinessLogic
{
    /// <summary>
    /// Turns failed server answers into the exceptions the app handles.
    /// </summary>
    public interface IBrarelioShopFloorResponseHandler
    {
        void CheckResponse(HttpResponse response);
    }
}
