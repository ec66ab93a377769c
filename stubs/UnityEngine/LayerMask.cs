// Stand-in for the Unity 3.5 engine (UnityEngine): LayerMask, layer names looked up in Host.Layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && Host.Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
