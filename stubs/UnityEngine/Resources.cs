// Stand-in for the Unity engine: Resources.Load and TextAsset. Text files come from the folder
// EngineHost.ResourcesPath; art, sound and fonts are blank placeholders named after the path.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>
		/// path + ".txt", ".bytes" or nothing under ResourcesPath gives a TextAsset; otherwise an
		/// AudioClip for "Sound/...", a Font for paths naming a font, else a Texture2D. The same path
		/// gives the same object until it is destroyed.
		/// </summary>
		public static Object Load(string path)
		{
			lock (cache)
			{
				Object hit;
				if (cache.TryGetValue(path, out hit) && !hit.destroyed)
					return hit;
				hit = ReadText(path);
				if ((object)hit == null)
				{
					if (path.StartsWith("Sound/"))
						hit = new AudioClip();
					else if (path.Contains("Font") || path.Contains("font"))
						hit = new Font();
					else
						hit = new Texture2D();
					hit.name = path;
				}
				cache[path] = hit;
				return hit;
			}
		}

		static TextAsset ReadText(string path)
		{
			if (string.IsNullOrEmpty(EngineHost.ResourcesPath))
				return null;
			string baseName = Path.Combine(EngineHost.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
			foreach (string ext in new string[] { ".txt", ".bytes", "" })
			{
				if (!File.Exists(baseName + ext))
					continue;
				TextAsset asset = new TextAsset(File.ReadAllText(baseName + ext, Encoding.UTF8));
				asset.name = Path.GetFileName(path);
				return asset;
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;

		internal TextAsset(string content)
		{
			this.content = content;
		}

		public string text { get { return content; } }
	}
}
