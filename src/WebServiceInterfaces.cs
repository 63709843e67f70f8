/*
 * Declares an asynchronous HTTP-sending contract and value types for a request and its response.
 * WebRequestInfo defines equality, hashing and ordering over URL, method, body and the header set,
 * all using ordinal string rules. This lets requests serve as dictionary keys or be sorted. Its
 * XRGWebRequestInfo field takes no part in any of these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Sos
{
    public interface IHttpProvider : IDisposable
    {
        Task<WebRequestResponse> SendRequestAsync(WebRequestInfo requestInfo, CancellationToken ct);
    }

    public struct WebRequestInfo : IEquatable<WebRequestInfo>, IComparable<WebRequestInfo>
    {
        public enum MethodEnum
        {
            GET,
            POST,
            PUT,
            DELETE,
            HEAD,
            OPTIONS,
            PATCH,
            TRACE
        }

        public XRGWebRequestInfo XRGWebRequestInfo;
        public string Url;
        public MethodEnum Method;
        public IEnumerable<KeyValuePair<string, string>> Headers;
        public string Body;
        
        /// <summary>
        /// Url and Body compare ordinally, so requests that differ only in letter case are unequal.
        /// Headers go through CompareHeaders, so two null header lists are equal, but a null list
        /// and an empty list are not.
        /// </summary>
        public bool Equals(WebRequestInfo other)
        {
            return string.Equals(Url, other.Url, StringComparison.Ordinal)
                   && Method == other.Method
                   && string.Equals(Body, other.Body, StringComparison.Ordinal)
                   && CompareHeaders(Headers, other.Headers) == 0;
        }

        public override bool Equals(object obj)
        {
            if (obj is WebRequestInfo other)
            {
                return Equals(other);
            }
            
            return false;
        }

        public override int GetHashCode()
        {
            // HashCode.Combine is seeded per process, so these hash values should not be stored or
            // compared across runs.
            var hashCode = HashCode.Combine(Url, Method, Body);
            if (Headers is not null)
            {
                // XOR folding over the distinct pairs ignores their order and repeats,
                // matching the set comparison in Equals.
                foreach (var header in Headers.Distinct())
                {
                    hashCode ^= HashCode.Combine(header.Key, header.Value);
                }
            }
            return hashCode;
        }
        
        /// <summary>
        /// Returns 0 when both are null or hold the same pairs, ignoring order and duplicates. Null
        /// sorts first; otherwise the side holding the smallest pair (ordinal by key, then value)
        /// that only one side holds sorts first.
        /// </summary>
        private int CompareHeaders(IEnumerable<KeyValuePair<string, string>> headers, IEnumerable<KeyValuePair<string, string>> otherHeaders)
        {
            if (headers is null && otherHeaders is null)
            {
                return 0;
            }
            
            if (headers is null || otherHeaders is null)
            {
                return headers is null ? -1 : 1;
            }
            
            var set = new HashSet<KeyValuePair<string, string>>(headers);
            var otherSet = new HashSet<KeyValuePair<string, string>>(otherHeaders);

            if (!set.SetEquals(otherSet))
            {
                // Example: {a=1, b=2} against {b=2, c=3} differ in a=1 and c=3. a=1 sorts first
                // and belongs to the first set, so the result is -1.
                var smallest = set.Except(otherSet).Concat(otherSet.Except(set))
                    .OrderBy((h) => h.Key, StringComparer.Ordinal).ThenBy((h) => h.Value, StringComparer.Ordinal).First();
                return set.Contains(smallest) ? -1 : 1;
            }

            return 0;
        }

        /// <summary>
        /// Orders by Url, then Method, then Body, then headers, returning the first nonzero result.
        /// Each step reaches zero exactly when the matching check in Equals holds, so CompareTo
        /// returns 0 exactly when Equals is true.
        /// </summary>
        public int CompareTo(WebRequestInfo other)
        {
            // A null string sorts before any non-null string here, including the empty string.
            int urlCompare = string.Compare(Url, other.Url, StringComparison.Ordinal);
            if (urlCompare != 0)  return urlCompare;

            // Enum comparison uses the underlying values, so methods sort in declaration order,
            // from GET first to TRACE last.
            int methodCompare = Method.CompareTo(other.Method);
            if (methodCompare != 0)  return methodCompare;

            int bodyCompare = string.Compare(Body, other.Body, StringComparison.Ordinal);
            if (bodyCompare != 0) return bodyCompare;

            return CompareHeaders(Headers, other.Headers);
        }
    }

    public struct XRGWebRequestInfo
    {
        public bool isXRGRequest;
        public long StartPosition;
        public long EndPosition;
    }
    
    public struct WebRequestResponse
    {
        public IEnumerable<byte> attachment;
        public HttpStatusCode statusCode;
        public bool success;
        public Exception exception;
    }
}
