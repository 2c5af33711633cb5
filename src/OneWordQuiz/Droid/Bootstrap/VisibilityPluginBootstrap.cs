/*
 * Has MvvmCross load the Visibility plugin through its PluginLoader, and the empty class body adds
 * nothing else.
 */
using MvvmCross.Core;
using MvvmCross.Plugins;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Visibility;

namespace OneWordQuiz.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap
        : MvxPluginBootstrapAction<MvvmCross.Plugins.Visibility.PluginLoader>
    {
    }
}
