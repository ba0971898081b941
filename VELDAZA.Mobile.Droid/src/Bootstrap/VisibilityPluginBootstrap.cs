/*
 * Registers the MvvmCross Visibility plugin's loader for bootstrapping at startup.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Visibility;

namespace VELDAZA.Mobile.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
