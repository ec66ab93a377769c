// Stand-in for the Unity 3.5 engine (UnityEngine): Renderer, MeshRenderer, Material, Texture, Mesh, GUIText; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        [System.NonSerialized] bool own; // an Instantiate'd copy shares the material until it first reads .material

        // Like Unity, the first read gives this renderer its own copy of the material.
        public Material material
        {
            get
            {
                if (!own)
                {
                    mat = new Material { name = (mat != null ? mat.name : "Default-Diffuse") + " (Instance)", mainTextureOffset = mat != null ? mat.mainTextureOffset : default(Vector2) };
                    own = true;
                }
                return mat;
            }
            set { mat = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    // The game hides a GUIText through guiText.renderer, so here it is its own renderer.
    public class GUIText : Renderer
    {
        public string text = "";
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Texture : Object { }

    public class Mesh : Object
    {
        public int vertexCount { get; set; }
    }
}
