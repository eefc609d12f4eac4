// Stand-in for the Unity engine's renderers, TextMesh and Font (UnityEngine Renderer, MeshRenderer, SpriteRenderer, ParticleSystemRenderer, TextMesh, Font): materials and sizes as scripts read them, no drawing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Draws its object with a material. Reading material gives the renderer its own copy of the
    /// shared material the first time, like the engine.
    /// </summary>
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            get
            {
                if (m_SharedMaterial == null)
                    return null;
                if (!ReferenceEquals(m_SharedMaterial.InstanceOwner, this))
                {
                    Material copy = new Material(m_SharedMaterial);
                    copy.name = m_SharedMaterial.name + " (Instance)";
                    copy.InstanceOwner = this;
                    m_SharedMaterial = copy;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; }
        }

        /// <summary>
        /// World-space box around what the renderer draws (LocalSize), sized by the object's lossy scale
        /// (rotation ignored).
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = LocalSize();
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position,
                    new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), size.z * Math.Abs(scale.z)));
            }
        }

        /// <summary>Unscaled size of what this renderer draws: a unit mesh unless a subclass knows better.</summary>
        internal virtual Vector3 LocalSize()
        {
            return new Vector3(1f, 1f, 1f);
        }

        protected internal override string EngineState()
        {
            // Renderers are no Behaviours, so the dump does not mark them disabled itself.
            return UiStateText.Join(RendererState(), m_SharedMaterial != null ? "material=" + m_SharedMaterial.StateText() : "",
                m_Enabled ? "" : "disabled");
        }

        internal virtual string RendererState()
        {
            return "";
        }
    }

    /// <summary>Draws the object's mesh, or the text of a TextMesh beside it.</summary>
    public class MeshRenderer : Renderer
    {
        internal override Vector3 LocalSize()
        {
            TextMesh textMesh = GetComponent<TextMesh>();
            return textMesh != null ? textMesh.LocalSize() : base.LocalSize();
        }
    }

    /// <summary>The renderer of a ParticleSystem on the same object.</summary>
    public class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>Draws a sprite tinted by color.</summary>
    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        internal override Vector3 LocalSize()
        {
            if (m_Sprite == null)
                return new Vector3(0f, 0f, 0f);
            Rect r = m_Sprite.rect;
            return new Vector3(r.width / m_Sprite.pixelsPerUnit, r.height / m_Sprite.pixelsPerUnit, 0f);
        }

        internal override string RendererState()
        {
            return "sprite=" + UiStateText.Name(m_Sprite) + " " + UiStateText.Tint(m_Color);
        }
    }

    /// <summary>A font asset; only its name and material matter here.</summary>
    public class Font : Object
    {
        private Material m_Material;

        public Font(string name)
        {
            this.name = name;
        }

        /// <summary>The material text in this font draws with (made on first use).</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find("GUI/Text Shader"));
                    m_Material.name = "Font Material";
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    /// <summary>
    /// 3D text drawn by the MeshRenderer beside it. Its drawn size (Renderer.bounds) follows the
    /// text: a line is characterSize * fontSize / 10 units high, a character half as wide.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        // Font size used when fontSize is 0 (the font's own size).
        private const int DefaultFontSize = 13;

        private string m_Text = "";
        private Font m_Font;
        private int m_FontSize;
        private float m_CharacterSize = 1f;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        /// <summary>Unscaled width and height of the text (no depth).</summary>
        internal Vector3 LocalSize()
        {
            string[] lines = m_Text.Replace("\r\n", "\n").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            float lineHeight = m_CharacterSize * (m_FontSize > 0 ? m_FontSize : DefaultFontSize) / 10f;
            return new Vector3(longest * lineHeight * 0.5f, (m_Text.Length == 0 ? 0 : lines.Length) * lineHeight, 0f);
        }

        protected internal override string EngineState()
        {
            return UiStateText.Label(m_Text, m_Font, m_FontSize);
        }
    }
}
