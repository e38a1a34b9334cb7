/*
 * Checks the HelloWorld and GetNum1 SOAP replies and the Api.ashx functions over plain HTTP
 * through Site's helpers.
 */
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The ping and echo calls of the web service and Api.ashx.</summary>
    public class PingTests
    {
        [Fact]
        public void ImageServiceAnswersHelloWorldAndEchoesTheEnvelope()
        {
            Assert.Equal("Hello World", Site.SoapResult("HelloWorld"));
            // GetNum1 returns the request envelope itself as text, so it contains both the method
            // element and the envelope namespace.
            string echoed = Site.SoapResult("GetNum1");
            Assert.Contains("<GetNum1 xmlns=\"http://tempuri.org/\"", echoed);
            Assert.Contains("<Envelope xmlns=\"http://schemas.xmlsoap.org/soap/envelope/\"", echoed);
        }

        [Fact]
        public void ApiHandlerEchoesPostedBodyAndAcknowledges()
        {
            Assert.Equal("订单 42 paid", Site.Send("Api.ashx?Function=PostMessage", "text/plain; charset=utf-8", "订单 42 paid"));
            Assert.Equal("{\"success\":\"OK\"}", Site.Send("Api.ashx?Function=GetMessage", null, null));
            // An unknown Function, or none at all, yields an empty body rather than an error.
            Assert.Equal("", Site.Send("Api.ashx?Function=Unknown", null, null));
            Assert.Equal("", Site.Send("Api.ashx", null, null));
        }
    }
}
