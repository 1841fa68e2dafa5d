/*
 * Extends token handling with a password login, resuming from saved token data, and a refresh
 * notification event.
 */
using System;

namespace Brarelio.Common.Api.Interface.Authorization {
    public interface IOAuth2AuthorizationHandler : IAccessTokenAuthorizationHandler {
        void Login (string username, string password, string scope = null);

        void ResumeOAuthSession (AccessTokenData accessTokenData);

        event EventHandler<AccessTokenEventArgs> AccessTokenRefreshed;
    }
}
