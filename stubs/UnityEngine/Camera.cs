// Stand-in for the Unity 3.5 engine (UnityEngine): Camera (orthographic, the size of the screen).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool isOrthoGraphic = true;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged "MainCamera", else the first camera.
        public static Camera main
        {
            get
            {
                Object[] cams = FindObjectsOfType(typeof(Camera));
                foreach (Object o in cams)
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return cams.Length > 0 ? (Camera)cams[0] : null;
            }
        }
    }
}
