/*
 * Checks the two ways a server's trouble reaches the client. An ExceptionSdk chain goes through
 * Serialise and then DeSerialise and keeps its outer and inner messages. A LoggerCache drops
 * entries below its Severity threshold, reports HasErrors once an Error is logged, and can be
 * rebuilt exactly from its ToString text.
 */
using System;
using OpenWeb.Sdk;
using Xunit;

namespace OpenWeb.Tests
{
    /// <summary>
    /// How a server's errors and log reach the client.
    /// </summary>
    public class ServerMessagesTests
    {
        [Fact]
        public void ExceptionSdkRoundTripKeepsMessageAndInner()
        {
            var sent = new ExceptionSdk("outer", new ExceptionSdk("inner"));

            ExceptionSdk got = ExceptionSdk.DeSerialise(ExceptionSdk.Serialise(sent));

            Assert.Equal("outer", got.Message);
            Assert.Equal("inner", got.InnerException.Message);
        }

        [Fact]
        public void LoggerCacheFiltersBySeverityAndRoundTrips()
        {
            var cache = new LoggerCache();
            cache.Severity = "Warning";
            // Status ranks below the Warning threshold, so this entry is not kept and does not
            // count as an error.
            cache.Log(ELogSeverity.Status, "dropped");
            Assert.False(cache.HasErrors);
            cache.Log(ELogSeverity.Warning, "kept");
            cache.Log(ELogSeverity.Error, "failed");

            Assert.True(cache.HasErrors);
            string text = cache.ToString();
            Assert.DoesNotContain("dropped", text);

            var copy = new LoggerCache();
            copy.FromString(text);
            Assert.Equal(text, copy.ToString());
            Assert.True(copy.HasErrors);
        }
    }
}
