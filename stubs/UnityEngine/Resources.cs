// Stand-in for the Unity engine (UnityEngine): Resources.Load from the project's src/Assets/Resources folder; the file ending gives the asset type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets from a Resources folder found by walking up parent folders, caching each file's
	/// asset; the file extension picks the type, and a .prefab is a text list of component type
	/// names.
	/// </summary>
	public static class Resources
	{
		static string root;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// The project's Resources folder: found above the program, the current folder, or this source file as it was built.
		public static string Root
		{
			get
			{
				if (root != null) return root;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), SourceDir() })
					for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
					{
						string p = Path.Combine(dir.FullName, "src", "Assets", "Resources");
						if (Directory.Exists(p)) return root = p;
					}
				return root = "";
			}
			set { root = value; cache.Clear(); }
		}
		static string SourceDir([CallerFilePath] string file = "") => Path.GetDirectoryName(file) ?? "";

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				if (!cache.TryGetValue(file, out Object asset)) cache[file] = asset = Read(file, stem);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object Read(string file, string stem)
		{
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				// Gives a blank 1x1 texture without reading the file, unlike Unity, which loads
				// the image's pixels.
				case ".png": case ".jpg": asset = new Texture2D(1, 1); break;
				case ".wav": case ".mp3": case ".ogg": asset = new AudioClip(); break;
				case ".mat": asset = new Material(); break;
				case ".ttf": case ".otf": asset = new Font(); break;
				case ".txt": case ".json": case ".xml": case ".bytes":
					asset = new TextAsset { content = File.ReadAllText(file) };
					break;
				case ".prefab": asset = ReadPrefab(file, stem); break;
				default: return null;
			}
			asset.name = stem;
			return asset;
		}

		// One component type name a line; "child/Type" (or "a/b/Type") puts the component on a child object of that name.
		static GameObject ReadPrefab(string file, string stem)
		{
			var go = new GameObject(stem, true);
			foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
			{
				string[] parts = line.Split('/');
				Type t = FindType(parts[parts.Length - 1]);
				if (t == null) { Debug.LogWarning("Prefab " + stem + ": unknown component type " + line); continue; }
				GameObject target = go;
				foreach (string child in parts.Take(parts.Length - 1))
				{
					Transform found = target.transform.Find(child);
					if (found == null)
					{
						var made = new GameObject(child, true);
						made.transform.SetParentRaw(target.transform);
						found = made.transform;
					}
					target = found.gameObject;
				}
				if (t != typeof(Transform)) target.AddComponent(t);
			}
			return go;
		}

		internal static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}
	}
}
