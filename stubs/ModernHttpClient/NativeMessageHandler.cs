// Stand-in for the ModernHttpClient package (NativeMessageHandler), which has no build for
// net10.0: it hands every request on to .NET's own HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
