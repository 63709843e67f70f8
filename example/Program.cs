/*
 * Derives variants of one request by changing a single field in each copy, deduplicates them
 * through a HashSet, then sorts the survivors and prints their method and URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sos;

var accept = new KeyValuePair<string, string>("Accept", "json");
var language = new KeyValuePair<string, string>("Accept-Language", "en");
var a = new WebRequestInfo { Url = "/items/2", Headers = new[] { accept, language } };
var reordered = a;
reordered.Headers = new[] { language, accept };
var ranged = a;
// The tests expect equality to ignore the byte range and header order, so this variant and the
// reordered one should fold into a.
ranged.XRGWebRequestInfo = new XRGWebRequestInfo { isXRGRequest = true, StartPosition = 0, EndPosition = 1023 };
var post = a;
post.Method = WebRequestInfo.MethodEnum.POST;
var other = a;
other.Url = "/items/1";

// ToList is needed because HashSet has no Sort, and Sort relies on the request's own CompareTo.
var requests = new HashSet<WebRequestInfo> { a, reordered, ranged, post, other }.ToList();
requests.Sort();
Console.WriteLine($"{requests.Count} distinct requests:");
foreach (var request in requests)
{
    Console.WriteLine($"{request.Method} {request.Url}");
}
