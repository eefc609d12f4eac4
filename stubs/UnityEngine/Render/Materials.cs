// Stand-in for the Unity engine's Shader and Material (UnityEngine): shader names with their default properties, materials as property dictionaries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A shader known by name. Find knows the engine's built-in shaders; each declares the
    /// properties (with defaults) a material of it starts with.
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        // Built-in shaders and the colour properties they declare.
        private static readonly Color s_Grey = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        private static readonly Dictionary<string, Action<Shader>> s_BuiltIn = new Dictionary<string, Action<Shader>>
        {
            { "Standard", s => s.Col("_Color", Color.white) },
            { "GUI/Text Shader", s => s.Col("_Color", Color.white) },
            { "Particles/Additive", s => s.Col("_TintColor", s_Grey) },
        };

        internal readonly Dictionary<int, Color> DefaultColors = new Dictionary<int, Color>();

        private Shader(string name)
        {
            this.name = name;
        }

        private void Col(string property, Color value) { DefaultColors[PropertyToID(property)] = value; }

        /// <summary>The built-in shader of that name, or null when there is none.</summary>
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            Shader shader;
            if (s_Shaders.TryGetValue(name, out shader) && shader != null)
                return shader;
            Action<Shader> declare;
            if (!s_BuiltIn.TryGetValue(name, out declare))
                return null;
            shader = new Shader(name);
            declare(shader);
            s_Shaders[name] = shader;
            return shader;
        }

        /// <summary>A stable number per property name, the same for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id))
            {
                id = s_PropertyIds.Count;
                s_PropertyIds[name] = id;
            }
            return id;
        }
    }

    /// <summary>
    /// Property values of a shader. Values start at the shader's defaults; values set by scripts
    /// are kept even when the shader does not declare them.
    /// </summary>
    public class Material : Object
    {
        private static readonly int s_Color = Shader.PropertyToID("_Color");
        private static readonly int s_TintColor = Shader.PropertyToID("_TintColor");

        private Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Vector2 m_MainTextureOffset = new Vector2(0f, 0f);
        private Vector2 m_MainTextureScale = new Vector2(1f, 1f);

        // The renderer that made this material as its own copy (Renderer.material).
        internal Renderer InstanceOwner;

        public Material(Shader shader)
        {
            if (shader == null)
                throw new ArgumentNullException(nameof(shader));
            name = "";
            foreach (KeyValuePair<int, Color> p in shader.DefaultColors)
                m_Colors[p.Key] = p.Value;
        }

        /// <summary>A copy of source with the same name and values.</summary>
        public Material(Material source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            name = source.name;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_MainTextureOffset = source.m_MainTextureOffset;
            m_MainTextureScale = source.m_MainTextureScale;
        }

        /// <summary>The main colour (_Color).</summary>
        public Color color
        {
            get { return GetColor(s_Color); }
            set { SetColor(s_Color, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return m_MainTextureOffset; }
            set { m_MainTextureOffset = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return m_MainTextureScale; }
            set { m_MainTextureScale = value; }
        }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }

        public void SetColor(int nameID, Color value)
        {
            m_Colors[nameID] = value;
        }

        /// <summary>The colour property; one never set and not declared by the shader reads as clear black.</summary>
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        public Color GetColor(int nameID)
        {
            Color value;
            return m_Colors.TryGetValue(nameID, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(int nameID, float value)
        {
            m_Floats[nameID] = value;
        }

        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            float value;
            return m_Floats.TryGetValue(nameID, out value) ? value : 0f;
        }

        /// <summary>Short description for the state dump: name, main colour and tint colour (those it has).</summary>
        internal string StateText()
        {
            string s = UiStateText.Quote(name);
            Color c;
            if (m_Colors.TryGetValue(s_Color, out c))
                s += " color=" + UiStateText.Rgba(c);
            if (m_Colors.TryGetValue(s_TintColor, out c))
                s += " tint=" + UiStateText.Rgba(c);
            return s;
        }
    }
}
