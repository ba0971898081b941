using Plugin.Connectivity.Abstractions;
using System;
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  /// <summary>
  /// Provides services relating to network connectivity and reachability interrogation.
  /// </summary>
  public interface INetworkReachabilityService
  {
    /// <summary>
    /// Occurs when the network reachability changes for a given host.
    /// </summary>
    event EventHandler<ConnectivityChangedEventArgs> ReachabilityChanged;

    /// <summary>
    /// Gets a value indicating whether the device is physically connected to a network.
    /// Note: This does not provide any indication about whether internet service is provided nor if the internet service is functioning.
    /// </summary>
    /// <value><c>true</c> if device is physically connected to a network; otherwise, <c>false</c>.</value>
    bool IsNetworkAvailable { get; }

    /// <summary>
    /// Gets the IP address or cellular.
    /// </summary>
    /// <returns>The IP address or cellular.</returns>
    Task<string> GetIpAddressOrCellularAsync();
  }
}
