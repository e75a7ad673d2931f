// Stand-in for Windows Live Writer's own side: the content it hands the plug-in.
// Properties are kept in memory, supporting files in a folder of the content's own.
using System;
using System.Collections.Generic;
using System.IO;

namespace WindowsLive.Writer.Api
{
	public class SmartContent : ISmartContent, IProperties, ISupportingFiles
	{
		string _folder;
		Dictionary<string, object> _properties = new Dictionary<string, object>();
		List<string> _filenames = new List<string>();

		public SmartContent(string folder)
		{
			_folder = folder;
			Directory.CreateDirectory(folder);
		}

		public IProperties Properties
		{
			get
			{
				return this;
			}
		}

		public ISupportingFiles Files
		{
			get
			{
				return this;
			}
		}

		T Get<T>(string name, T defaultValue)
		{
			object value;
			return _properties.TryGetValue(name, out value) ? (T)value : defaultValue;
		}

		public string GetString(string name, string defaultValue)
		{
			return Get(name, defaultValue);
		}

		public void SetString(string name, string value)
		{
			_properties[name] = value;
		}

		public bool GetBoolean(string name, bool defaultValue)
		{
			return Get(name, defaultValue);
		}

		public void SetBoolean(string name, bool value)
		{
			_properties[name] = value;
		}

		public string[] Filenames
		{
			get
			{
				return _filenames.ToArray();
			}
		}

		public Uri GetUri(string fileName)
		{
			return new Uri(Path.Combine(_folder, fileName));
		}

		public void Add(string fileName, string sourceFilePath)
		{
			File.Copy(sourceFilePath, Path.Combine(_folder, fileName), true);
			_filenames.Add(fileName);
		}

		public Stream Open(string fileName, bool create)
		{
			if (create)
				_filenames.Add(fileName);
			return new FileStream(Path.Combine(_folder, fileName), create ? FileMode.Create : FileMode.Open);
		}
	}
}
