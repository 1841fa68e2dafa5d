/*
 * Builds a query string from name-value pairs, URL-encoding each value's ToString() and skipping
 * null values.
 */
using System.Net;

namespace Brarelio.Common.Api.Client {
	public static class StringExt {
		public static string AppendNamedParameters(this string baseUrl, params (string name, object? value)[] namedParameters) {
			var concatenatedParameters = "";
			foreach (var (parameterName, parameterValue) in namedParameters) {
				if (parameterValue is not null) {
					concatenatedParameters += $"&{parameterName}={WebUtility.UrlEncode(parameterValue.ToString())}";
				}
			}

			if (string.IsNullOrEmpty(concatenatedParameters)) {
				return baseUrl;
			}

			// Drops the leading &: ("page", 2), ("q", null) turns "items" into "items?page=2".
			return $"{baseUrl}?{concatenatedParameters.Substring(1)}";
		}
	}
}
