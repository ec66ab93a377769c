// Stand-in for the device plug-ins' part of the host hooks: Host.Reset() also resets every plug-in stand-in.
namespace UnityEngine
{
    public static partial class Host
    {
        static partial void ResetPlugins() { PluginStandIns.Reset(); }
    }
}
