/*
 * Wraps the Connectivity plugin's connection state and change event, and looks up the device's
 * public IP address through a JSON web service. The constructor subscribes to the plugin's
 * ConnectivityChanged event, and each change is passed on through ReachabilityChanged with this
 * service as sender. GetIpAddressOrCellularAsync returns the address. It returns "unknown" when
 * the reply cannot be deserialized, and "offline" when there is no connection, the request fails
 * or the status is not a success.
 */
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Services
{
    public class NetworkReachabilityService : INetworkReachabilityService
    {
        ISerializationHelper _serializationHelper;
        public NetworkReachabilityService(ISerializationHelper serializationHelper)
        {
            _serializationHelper = serializationHelper;
            CrossConnectivity.Current.ConnectivityChanged += HandleReachabilityChanged;
        }

        public void HandleReachabilityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot cause a null reference.
            var handler = ReachabilityChanged;
            if(handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<ConnectivityChangedEventArgs> ReachabilityChanged;

        public bool IsNetworkAvailable
        {
            // Asks the plugin on every access; the value is not cached.
            get { return CrossConnectivity.Current.IsConnected; }
        }

        public async Task<string> GetIpAddressOrCellularAsync()
        { 
			if (IsNetworkAvailable)
			{
				using (var client = new HttpClient())
				{
					try
					{
						var response = await client.GetAsync("http://jsonip.com/").ConfigureAwait(false);
						if (response.IsSuccessStatusCode)
						{
							try
							{
							var data = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
							// Only the Ip property of the JSON reply is used.
							var ipAddress = _serializationHelper.DeserializeObject<JsonIpResponse>(data).Ip;
							return ipAddress;
							}
							catch (JsonSerializationException e)
							{
								e.Data["Handled"] = true;
								Mvx.Resolve<IMvxMessenger>().Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
								// Only a JsonSerializationException gives "unknown". Any other
								// exception falls through to the outer catch and ends in
								// "offline".
								return "unknown";
							}
						}
					}
					catch (Exception e)
					{
						e.Data["Handled"] = true;
						Mvx.Resolve<IMvxMessenger>().Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
					}
				}
			}
            return "offline";
        }
    }

    /// <summary>
    /// The shape of the IP service's JSON reply; only Ip is mapped.
    /// </summary>
    internal class JsonIpResponse
    {
        public string Ip { get; set; }
    }
}
