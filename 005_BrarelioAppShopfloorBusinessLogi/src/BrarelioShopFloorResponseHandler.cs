/*
 * Maps a failed HttpResponse to an exception chosen by status code, taking the incident from the
 * body read as a problem report. Successful answers return before the body is touched.
 */
using System.Net;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Serialization;

namespace Brarelio.App.Shopfloor.BusinessLogic
{
    public class BrarelioShopFloorResponseHandler : IBrarelioShopFloorResponseHandler
    {
        /// <summary>
        /// 401 and 403 throw UnauthorizedException, 404 NotFoundException and 5xx
        /// InternalErrorException, each with the incident of the problem report in the body; any
        /// other answer passes.
        /// </summary>
        public void CheckResponse(HttpResponse response)
        {
            if (response.IsSuccessful)
            {
                return;
            }

            // The success flag is ignored. If the body does not read as a ProblemJson, the
            // null-conditional below turns a null problem into a null incident.
            Serialize.Json.ToObject(response.RawBody, out ProblemJson problem);
            string incident = problem?.Incident;
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    throw new UnauthorizedException(response.StatusMessage, incident);
                case HttpStatusCode.NotFound:
                    throw new NotFoundException(response.StatusMessage, incident);
            }
            // The int cast catches every 5xx, including codes HttpStatusCode has no name for. For
            // example, 503 throws InternalErrorException, while 400 or 409 fall through and the
            // method returns without throwing.
            if ((int)response.StatusCode >= 500)
            {
                throw new InternalErrorException(response.StatusMessage, incident);
            }
        }
    }
}
