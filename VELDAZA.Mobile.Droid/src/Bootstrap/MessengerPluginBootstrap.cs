/*
 * Registers the MvvmCross Messenger plugin's loader for bootstrapping at startup.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Droid.Bootstrap
{
    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
