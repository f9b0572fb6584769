// Stand-in for Unity's Resources and TextAsset: assets are the files in the "Resources" folder
// beside the running assembly; "Texts/Table" is any file Texts/Table.* there.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		internal TextAsset(byte[] data)
		{
			this.data = data;
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd(); }
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// A found file is a TextAsset when one is asked for (or any asset), else a new object of the
		// asked type with the file's name.
		private static Object Load(string path, Type type)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string name = Path.GetFileName(path);
			if (!Directory.Exists(folder))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Path.GetFileNameWithoutExtension(file) == name)
				{
					Object asset = type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) : (Object)Activator.CreateInstance(type);
					asset.name = name;
					return asset;
				}
			}
			return null;
		}
	}
}
