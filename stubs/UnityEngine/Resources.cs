// Stand-in for the Unity engine: Resources, read from the Resources folder beside the built assemblies.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }

		internal TextAsset (string name, string text)
		{
			this.name = name;
			this.text = text;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A TextAsset with the text of Resources/&lt;path&gt;.* (any extension but .meta); null when there is none or another type is asked.
		/// </summary>
		public static Object Load (string path, Type systemTypeInstance)
		{
			if (!systemTypeInstance.IsAssignableFrom (typeof(TextAsset)))
				return null;
			string dir = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path) ?? "");
			string file = Path.GetFileName (path);
			if (!Directory.Exists (dir))
				return null;
			foreach (string found in Directory.GetFiles (dir, file + ".*"))
				if (Path.GetFileNameWithoutExtension (found) == file && Path.GetExtension (found) != ".meta")
					return new TextAsset (file, File.ReadAllText (found));
			return null;
		}
	}
}
