// Stand-in for the Unity 3.5 engine (UnityEngine): GameObject (components, per-object active flag, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        internal bool prefab;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = (Transform)Attach(typeof(Transform), false);
        }

        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) { return this.tag == tag; }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        // A prefab (Host.Prefab) and everything under it is an asset: outside the scene, no messages.
        internal bool IsAsset { get { return tr.root.gameObject.prefab; } }

        // Unity 3.5: the object's own flag; parents do not deactivate children.
        public bool active
        {
            get { return activeFlag; }
            set
            {
                if (activeFlag == value || destroyed) return;
                activeFlag = value;
                if (IsAsset) return;
                foreach (Component c in components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    if (value) Loop.Wake(b);
                    else { if (b.awoken && b.enabledFlag) Loop.Call(b, "OnDisable"); Loop.StopCoroutines(b, null); }
                }
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in tr.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        internal Component Attach(Type type, bool wake)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (wake && c is MonoBehaviour b && activeFlag && !IsAsset) Loop.Wake(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Attach(componentType, true); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal void Collect<T>(List<T> list, bool includeInactive)
        {
            if (includeInactive || activeFlag)
                foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform child in tr.children) child.gameObject.Collect(list, includeInactive);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            var list = new List<T>();
            Collect(list, false);
            return list.Count > 0 ? list[0] : default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeFlag && !destroyed)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed && Loop.Call(b, methodName, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active scene object by name, or by path "root/child/..." (a leading '/' means a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (Object o in Host.objects.ToArray())
            {
                if (!(o is GameObject go) || go.destroyed || !go.activeFlag || go.IsAsset || go.name != parts[parts.Length - 1]) continue;
                if (parts.Length == 1 && !name.StartsWith("/")) return go;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
    }
}
