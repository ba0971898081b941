using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Makes the feed call return canned data read from a JSON resource embedded in the assembly
    /// instead of calling the network. Only GetFeedAsync is overridden, so every other call runs
    /// the JGApiClient implementation unchanged. The take and skip arguments are ignored: the whole
    /// resource is deserialised every time.
    /// </summary>
    public class JGApiClientThatMocksFeedData : JGApiClient
    {
        public JGApiClientThatMocksFeedData(
            IMvxMessenger messenger,
            IEnvironmentConfigurationSettings configurationSettings,
            ITokenService tokenService,
            ISerializationHelper serializationHelper,
            IJGHttpClient httpClient
        ) : base(messenger, configurationSettings, tokenService, serializationHelper, httpClient)
        { }

        #region Feed

        public async override Task<IHttpClientResponse<Feed>> GetFeedAsync(int take, int skip)
        {
            try
            {
                var assembly = typeof(JGApiClientThatMocksFeedData).GetTypeInfo().Assembly;
                // The name must match the embedded resource's manifest name exactly. If no
                // resource matches, the stream is null and the StreamReader constructor throws,
                // which the catch below absorbs.
                var stream = assembly.GetManifestResourceStream("VELDAZA.Mobile.Core.feed_exampleJSON28Apr.txt");
                string json = "";
                using (var reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                }
                // _serializer is inherited from JGApiClient.
                var feed = _serializer.DeserializeObject<Feed>(json);
                return new HttpClientResponse<Feed>(feed);
            }
            catch (Exception)
            {
            }
            // Any exception while reading or deserialising ends here, so callers receive null
            // instead of a failed response object.
            return null;
        }

        #endregion

    }
}
