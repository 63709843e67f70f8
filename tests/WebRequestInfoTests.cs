/*
 * Tests that pin down the value semantics of WebRequestInfo: which fields count for Equals, that
 * equal requests share a hash code, and the total order that CompareTo imposes. Each case builds
 * requests through the helper, then copies one and changes a single field to isolate that field's
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sos;
using Xunit;

public class WebRequestInfoTests
{
    // Headers are written "key=value"; a null array leaves Headers null.
    static WebRequestInfo Req(string url, params string[] headers) => new WebRequestInfo
    {
        Url = url,
        Headers = headers?.Select((h) => new KeyValuePair<string, string>(h.Split('=')[0], h.Split('=')[1])).ToList(),
    };

    [Fact]
    public void EqualityIgnoresHeaderOrderRepeatsAndByteRange()
    {
        var a = Req("u", "a=1", "b=2");
        // Headers that are reordered and repeated, plus a byte range, still compare equal to a, so
        // equality treats the headers as a set.
        var b = Req("u", "b=2", "a=1", "a=1");
        b.XRGWebRequestInfo = new XRGWebRequestInfo { isXRGRequest = true, StartPosition = 5, EndPosition = 9 };
        var post = a;
        post.Method = WebRequestInfo.MethodEnum.POST;
        var body = a;
        body.Body = "x";

        Assert.True(a.Equals(b));
        Assert.False(a.Equals(Req("v", "a=1", "b=2")));
        Assert.False(a.Equals(Req("u", "a=1", "b=3")));
        Assert.False(a.Equals(post));
        Assert.False(a.Equals(body));
    }

    [Fact]
    public void EqualRequestsHashAlikeAndAreFoundInAHashSet()
    {
        var a = Req("u", "Accept=json", "k=1");
        var b = Req("u", "k=1", "Accept=json", "Accept=json");

        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.Contains(b, new HashSet<WebRequestInfo> { a });
    }

    [Fact]
    public void CompareToOrdersByUrlMethodBodyThenHeaders()
    {
        var body = Req("a");
        body.Body = "x";
        var post = Req("a");
        post.Method = WebRequestInfo.MethodEnum.POST;
        // Req("a") gets an empty params array and so an empty list, not null. The expected order
        // therefore puts null headers first and the empty list after the non-empty ones.
        var expected = new[] { Req(null), Req("a", null), Req("a", "k=1"), Req("a", "k=2"), Req("a"), body, post, Req("b") };

        var sorted = expected.ToList();
        sorted.Sort();
        Assert.Equal(expected, sorted);
        // Sorting again from the reversed order checks that the result doesn't depend on the
        // starting order.
        sorted.Reverse();
        sorted.Sort();
        Assert.Equal(expected, sorted);
        foreach (var x in expected)
        {
            foreach (var y in expected)
            {
                // Swapping the operands must flip the sign, and comparing a request with itself
                // must give zero.
                Assert.Equal(Math.Sign(x.CompareTo(y)), -Math.Sign(y.CompareTo(x)));
            }
        }
    }

    [Fact]
    public void NullHeadersAndOtherObjects()
    {
        Assert.True(Req("u", null).Equals(Req("u", null)));
        Assert.Equal(0, Req("u", null).CompareTo(Req("u", null)));
        // An empty header list must not equal a null one, in either direction.
        Assert.False(Req("u", null).Equals(Req("u")));
        Assert.False(Req("u").Equals(Req("u", null)));
        // Equals(object) must reject an object that isn't a request and accept an equal request
        // passed as object.
        Assert.False(Req("u").Equals((object)"u"));
        Assert.True(Req("u").Equals((object)Req("u")));
    }
}
