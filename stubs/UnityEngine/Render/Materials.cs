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
        private static readonly List<string> s_PropertyNames = new List<string>();
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        // Built-in shaders and the colour/texture/float properties they declare.
        private static readonly Color s_Grey = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        private static readonly Dictionary<string, Action<Shader>> s_BuiltIn = new Dictionary<string, Action<Shader>>
        {
            { "Standard", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); s.Flt("_Glossiness", 0.5f); s.Flt("_Metallic", 0f); } },
            { "Diffuse", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); } },
            { "Legacy Shaders/Diffuse", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); } },
            { "Unlit/Color", s => s.Col("_Color", Color.white) },
            { "Unlit/Texture", s => s.Tex("_MainTex") },
            { "Unlit/Transparent", s => s.Tex("_MainTex") },
            { "Sprites/Default", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); } },
            { "UI/Default", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); } },
            { "GUI/Text Shader", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); } },
            { "Particles/Additive", s => { s.Col("_TintColor", s_Grey); s.Tex("_MainTex"); } },
            { "Particles/Alpha Blended", s => { s.Col("_TintColor", s_Grey); s.Tex("_MainTex"); } },
            { "Legacy Shaders/Particles/Additive", s => { s.Col("_TintColor", s_Grey); s.Tex("_MainTex"); } },
            { "Legacy Shaders/Particles/Alpha Blended", s => { s.Col("_TintColor", s_Grey); s.Tex("_MainTex"); } },
            { "Particles/Standard Unlit", s => { s.Col("_Color", Color.white); s.Tex("_MainTex"); } },
        };

        internal readonly Dictionary<int, Color> DefaultColors = new Dictionary<int, Color>();
        internal readonly Dictionary<int, float> DefaultFloats = new Dictionary<int, float>();
        internal readonly HashSet<int> TextureProperties = new HashSet<int>();

        private Shader(string name)
        {
            this.name = name;
        }

        private void Col(string property, Color value) { DefaultColors[PropertyToID(property)] = value; }
        private void Flt(string property, float value) { DefaultFloats[PropertyToID(property)] = value; }
        private void Tex(string property) { TextureProperties.Add(PropertyToID(property)); }

        /// <summary>The built-in shader of that name, or null when there is none.</summary>
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            lock (s_Lock)
            {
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
        }

        /// <summary>A stable number per property name, the same for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            lock (s_Lock)
            {
                int id;
                if (!s_PropertyIds.TryGetValue(name, out id))
                {
                    id = s_PropertyNames.Count;
                    s_PropertyNames.Add(name);
                    s_PropertyIds[name] = id;
                }
                return id;
            }
        }

        internal static string PropertyName(int id)
        {
            lock (s_Lock)
            {
                return id >= 0 && id < s_PropertyNames.Count ? s_PropertyNames[id] : "#" + id;
            }
        }

        internal bool Declares(int id)
        {
            return DefaultColors.ContainsKey(id) || DefaultFloats.ContainsKey(id) || TextureProperties.Contains(id);
        }
    }

    /// <summary>
    /// A shader plus property values. Values start at the shader's defaults; values set by scripts
    /// are kept even when the shader does not declare them.
    /// </summary>
    public class Material : Object
    {
        private static readonly int s_Color = Shader.PropertyToID("_Color");
        private static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        private Shader m_Shader;
        private Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        private Dictionary<int, Vector2> m_TextureOffsets = new Dictionary<int, Vector2>();
        private Dictionary<int, Vector2> m_TextureScales = new Dictionary<int, Vector2>();

        // The renderer that made this material as its own copy (Renderer.material).
        internal Renderer InstanceOwner;

        public Material(Shader shader)
        {
            if (shader == null)
                throw new ArgumentNullException(nameof(shader));
            m_Shader = shader;
            name = "";
            foreach (KeyValuePair<int, Color> p in shader.DefaultColors)
                m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<int, float> p in shader.DefaultFloats)
                m_Floats[p.Key] = p.Value;
        }

        /// <summary>A copy of source with the same shader, name and values.</summary>
        public Material(Material source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            m_Shader = source.m_Shader;
            name = source.name;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Textures = new Dictionary<int, Texture>(source.m_Textures);
            m_TextureOffsets = new Dictionary<int, Vector2>(source.m_TextureOffsets);
            m_TextureScales = new Dictionary<int, Vector2>(source.m_TextureScales);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set
            {
                if (value == null)
                    return;
                m_Shader = value;
                // Properties the new shader declares and the material lacks get their defaults.
                foreach (KeyValuePair<int, Color> p in value.DefaultColors)
                    if (!m_Colors.ContainsKey(p.Key))
                        m_Colors[p.Key] = p.Value;
                foreach (KeyValuePair<int, float> p in value.DefaultFloats)
                    if (!m_Floats.ContainsKey(p.Key))
                        m_Floats[p.Key] = p.Value;
            }
        }

        /// <summary>The main colour (_Color).</summary>
        public Color color
        {
            get { return GetColor(s_Color); }
            set { SetColor(s_Color, value); }
        }

        /// <summary>The main texture (_MainTex).</summary>
        public Texture mainTexture
        {
            get { return GetTexture(s_MainTex); }
            set { SetTexture(s_MainTex, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset(s_MainTex); }
            set { m_TextureOffsets[s_MainTex] = value; }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(s_MainTex); }
            set { m_TextureScales[s_MainTex] = value; }
        }

        public bool HasProperty(string name)
        {
            return HasProperty(Shader.PropertyToID(name));
        }

        public bool HasProperty(int nameID)
        {
            return m_Shader.Declares(nameID) || m_Colors.ContainsKey(nameID) || m_Floats.ContainsKey(nameID)
                || m_Textures.ContainsKey(nameID);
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

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }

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

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }

        public void SetTexture(int nameID, Texture value)
        {
            m_Textures[nameID] = value;
        }

        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }

        public Texture GetTexture(int nameID)
        {
            Texture value;
            return m_Textures.TryGetValue(nameID, out value) ? value : null;
        }

        private Vector2 GetTextureOffset(int nameID)
        {
            Vector2 value;
            return m_TextureOffsets.TryGetValue(nameID, out value) ? value : new Vector2(0f, 0f);
        }

        private Vector2 GetTextureScale(int nameID)
        {
            Vector2 value;
            return m_TextureScales.TryGetValue(nameID, out value) ? value : new Vector2(1f, 1f);
        }

        /// <summary>Short description for the state dump: name and the alpha of its main colour.</summary>
        internal string StateText()
        {
            string s = UiStateText.Quote(name);
            Color c;
            if (m_Colors.TryGetValue(s_Color, out c))
                s += " color=" + UiStateText.Rgba(c);
            int tint = Shader.PropertyToID("_TintColor");
            if (m_Colors.TryGetValue(tint, out c))
                s += " tint=" + UiStateText.Rgba(c);
            return s;
        }
    }
}
