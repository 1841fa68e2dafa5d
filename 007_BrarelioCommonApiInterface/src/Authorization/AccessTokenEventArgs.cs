/*
 * Event payload that hands an AccessTokenData instance to subscribers, such as handlers of token
 * refresh events.
 */
using System;

namespace Brarelio.Common.Api.Interface.Authorization
{
    public class AccessTokenEventArgs : EventArgs
    {
        public AccessTokenData AccessTokenData { get; set; }

        public AccessTokenEventArgs(AccessTokenData accessTokenData)
        {
            AccessTokenData = accessTokenData;
        }
    }
}
