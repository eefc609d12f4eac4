// Stand-in for the Unity engine's Texture2D and Sprite (UnityEngine): RGBA pixels in memory; PNG/JPG decoding by StbImageSharp, PNG encoding by StbImageWriteSharp.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>A texture whose pixels live in memory as RGBA bytes, rows from the top.</summary>
    public class Texture2D : Object
    {
        private int m_Width;
        private int m_Height;
        private byte[] m_Pixels;

        /// <summary>A new texture of the given size, filled opaque white.</summary>
        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture2D size must be positive: " + width + "x" + height);
            m_Width = width;
            m_Height = height;
            m_Pixels = new byte[width * height * 4];
            Array.Fill(m_Pixels, (byte)255);
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        /// <summary>
        /// Replaces size and pixels with the decoded PNG or JPG image. Returns false and keeps the
        /// texture as it was when the bytes are no image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return false;
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null || image.Width <= 0 || image.Height <= 0)
                return false;
            m_Width = image.Width;
            m_Height = image.Height;
            m_Pixels = image.Data;
            return true;
        }

        /// <summary>The pixels as a PNG file.</summary>
        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                StbImageWriteSharp.ImageWriter writer = new StbImageWriteSharp.ImageWriter();
                writer.WritePng(m_Pixels, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    /// <summary>A rectangle of a texture used as a 2D picture.</summary>
    public class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;

        private Sprite()
        {
        }

        /// <summary>A sprite over rect of texture; pivot is given relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null)
                throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
                throw new ArgumentException("Could not create sprite: the rect lies outside the texture.");
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            sprite.name = texture.name;
            return sprite;
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>Texture pixels per world unit: the engine's default, as Sprite.Create(texture, rect, pivot) gives.</summary>
        public float pixelsPerUnit
        {
            get { return 100f; }
        }
    }
}
