// Stand-in for the Unity engine (UnityEngine): Resources (text files under <dataPath>/Resources), TextAsset and AssetBundle.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>Loads TextAssets from files under "&lt;Application.dataPath&gt;/Resources".</summary>
	public sealed class Resources
	{
		/// <summary>
		/// A TextAsset with the content of "&lt;dataPath&gt;/Resources/&lt;path&gt;.*" (the first file with that
		/// name, any extension), or null.
		/// </summary>
		public static Object Load(string path)
		{
			var full = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path);
			var folder = Path.GetDirectoryName(full);
			var baseName = Path.GetFileName(full);
			if (!Directory.Exists(folder))
				return null;
			var files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (var file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) == baseName)
					return new TextAsset(File.ReadAllText(file)) { name = baseName };
			}
			return null;
		}

		/// <summary>Nothing to unload; the operation is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		/// <summary>The live GameObjects or components of the type, inactive ones too.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.FindObjects(type, true);
		}
	}

	/// <summary>The text of a resource file.</summary>
	public class TextAsset : Object
	{
		private readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text ?? "";
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	/// <summary>A loaded bundle of assets; nothing to hold here.</summary>
	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
