// Stand-in for the Unity engine's Resources and TextAsset (UnityEngine): host-registered prefab builders first, then files
// under EngineHost.ResourcesRoot (text -> TextAsset, .ttf/.otf -> Font, .png/.jpg -> Texture2D or Sprite). Paths have no extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			m_name = name;
			m_bytes = bytes;
		}

		/// <summary>The file as UTF-8 text.</summary>
		public string text => Decode(m_bytes);

		/// <summary>UTF-8 text without a byte order mark (also WWW.text).</summary>
		internal static string Decode(byte[] bytes)
		{
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

		static readonly string[] s_imageExt = { ".png", ".jpg", ".jpeg" };
		static readonly string[] s_fontExt = { ".ttf", ".otf" };

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// <summary>The asset at path (no extension) of the requested type, or null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			path = Normalize(path);
			Type type = systemTypeInstance ?? typeof(Object);

			GameObject template = LoadPrefab(path);
			if (template != null)
			{
				if (type.IsInstanceOfType(template))
					return template;
				if (typeof(Component).IsAssignableFrom(type))
					return template.GetComponent(type);
			}

			if (s_cache.TryGetValue((path, type), out Object cached) && !Object.IsNull(cached))
				return cached;
			Object asset = LoadFile(path, type);
			if (asset != null)
				s_cache[(path, type)] = asset;
			return asset;
		}

		static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

		internal static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_prefabBuilders[Normalize(path)] = build;
			Reset();
		}

		public static Object GetBuiltinResource(Type type, string path)
		{
			// Only Font requests give an object in this stub: a new Font named after the path
			// without its extension. Unity's built-in resources also include other types, such as
			// meshes.
			if (typeof(Font).IsAssignableFrom(type))
				return new Font(Path.GetFileNameWithoutExtension(path));
			return null;
		}

		static GameObject LoadPrefab(string path)
		{
			if (s_templates.TryGetValue(path, out GameObject t) && !Object.IsNull(t))
				return t;
			if (!s_prefabBuilders.TryGetValue(path, out Func<GameObject> build))
				return null;
			GameObject built = null;
			Engine.s_templateDepth++;
			try
			{
				built = build();
			}
			finally
			{
				Engine.s_templateDepth--;
			}
			if (built == null)
				return null;
			s_templates[path] = built;
			return built;
		}

		static Object LoadFile(string path, Type type)
		{
			string root = EngineHost.ResourcesRoot;
			if (root == null || !Directory.Exists(root))
				return null;
			string dir = Path.GetDirectoryName(Path.Combine(root, path)) ?? root;
			string baseName = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				dir = FindDirIgnoreCase(root, Path.GetDirectoryName(path));
			if (dir == null)
				return null;
			var candidates = new List<string>();
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				if (string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.Ordinal))
					candidates.Insert(0, f);
				else if (string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase))
					candidates.Add(f);
			}
			foreach (string f in candidates)
			{
				Object o = MakeAsset(f, baseName, type);
				if (o != null)
					return o;
			}
			return null;
		}

		static string FindDirIgnoreCase(string root, string rel)
		{
			string cur = root;
			if (string.IsNullOrEmpty(rel))
				return cur;
			foreach (string part in rel.Split('/', '\\'))
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(cur))
				{
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						break;
					}
				}
				if (next == null)
					return null;
				cur = next;
			}
			return cur;
		}

		static bool Has(string[] exts, string ext) => Array.IndexOf(exts, ext) >= 0;

		static Object MakeAsset(string file, string name, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (Has(s_imageExt, ext))
			{
				bool wantSprite = type == typeof(Sprite);
				if (!wantSprite && !type.IsAssignableFrom(typeof(Texture2D)))
					return null;
				var tex = new Texture2D(2, 2);
				if (!tex.LoadImage(File.ReadAllBytes(file)))
					return null;
				tex.name = name;
				if (!wantSprite)
					return tex;
				Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				s.name = name;
				return s;
			}
			if (Has(s_fontExt, ext))
			{
				if (!type.IsAssignableFrom(typeof(Font)))
					return null;
				// The font file's bytes are never read; the stub builds a Font from the name
				// alone, whereas a font loaded by Unity carries the file's glyph data.
				return new Font(name);
			}
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			return new TextAsset(name, File.ReadAllBytes(file));
		}

		internal static void Reset()
		{
			s_templates.Clear();
			s_cache.Clear();
		}
	}

	/// <summary>The engine's download cache: the stand-in keeps no downloads, so cleaning always succeeds.</summary>
	public static class Caching
	{
		public static bool CleanCache() => true;
	}
}
