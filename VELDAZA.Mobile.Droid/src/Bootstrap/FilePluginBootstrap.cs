/*
 * Registers the MvvmCross File plugin's loader for bootstrapping at startup.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.File;

namespace VELDAZA.Mobile.Droid.Bootstrap
{
    public class FilePluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
