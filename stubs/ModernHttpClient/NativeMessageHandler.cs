// Stand-in for ModernHttpClient's NativeMessageHandler (the package is not served here):
// it hands every request on to the platform's HttpClientHandler, which honours the default proxy.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
