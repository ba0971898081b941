// Replacement for ModernHttpClient: on a phone it hands requests to the platform's own HTTP
// stack; here that stack is .NET's, so the handler is the framework's HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler { }
}
