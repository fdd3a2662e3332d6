// Stand-in for Unity's rendering data classes (Material, renderers, meshes, sprites, lights, GUIText); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        internal Renderer m_Owner; // renderer whose per-renderer instance this is

        public Material() { m_Colors["_Color"] = Color.white; }
        /// <summary>
        /// Only the name, colors and render queue are copied here, while Unity's copy also takes
        /// the shader and every other property.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            renderQueue = source.renderQueue;
        }

        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared != null && ReferenceEquals(shared.m_Owner, this)) return shared;
                Material m = shared != null ? new Material(shared) : new Material { name = "Default-Material" };
                m.name += " (Instance)";
                m.m_Owner = this;
                sharedMaterial = m;
                return m;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { } // no trail points are recorded: nothing is drawn
    }

    public sealed class Mesh : Object
    {
        internal MeshFilter m_Owner; // filter whose per-filter copy this is
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && ReferenceEquals(sharedMesh.m_Owner, this)) return sharedMesh;
                return sharedMesh = new Mesh { name = sharedMesh != null ? sharedMesh.name + " Instance" : "", m_Owner = this };
            }
            set { sharedMesh = value; }
        }
    }

    public sealed class Sprite : Object { }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }
}
