/*
 * Models an OAuth-style token reply and the stored token state built from it. AccessTokenResponse
 * maps the snake_case JSON fields through Newtonsoft attributes, and AccessTokenData copies those
 * fields and derives absolute UTC expiry times from expires_in at the moment of construction.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace Brarelio.Common.Api.Interface.Authorization {
    public class AccessTokenResponse {
        /// <summary>
        /// The Required attributes take effect only when a DataAnnotations validator is run on the
        /// object; JSON deserialization alone does not enforce them.
        /// </summary>
        [Required(ErrorMessage = "Token type is required")]
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [Required(ErrorMessage = "Access token is required")]
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty(PropertyName = "scope")]
        public string Scope { get; set; }
    }

    public class AccessTokenData : AccessTokenResponse {
        public DateTime? AccessTokenExpirationTime { get; set; }
        public DateTime? RefreshTokenExpirationTime { get; set; }

        public AccessTokenData () : base() {
        }

        /// <summary>
        /// Both expiry times stay null when the access token is null or empty, or when ExpiresIn is
        /// zero or negative.
        /// </summary>
        public AccessTokenData (AccessTokenResponse response) {
            TokenType = response.TokenType;
            AccessToken = response.AccessToken;
            RefreshToken = response.RefreshToken;
            ExpiresIn = response.ExpiresIn;
            Scope = response.Scope;
            if (!string.IsNullOrEmpty(AccessToken)) {
                int expiresIn = response.ExpiresIn;
                if (expiresIn > 0) {
                    // For example, with expires_in 3600 built at 12:00 UTC, the access token
                    // expires at 13:00. The refresh expiry adds the same interval again, giving
                    // 14:00.
                    AccessTokenExpirationTime = System.DateTime.UtcNow.AddSeconds(expiresIn);
                    RefreshTokenExpirationTime = AccessTokenExpirationTime?.AddSeconds(expiresIn);
                } else {
                    AccessTokenExpirationTime = null;
                    RefreshTokenExpirationTime = null;
                }
            }
        }
    }
}
