// Stand-in for Windows Live Writer's plug-in API: only what the File Plugin calls.
// Writer itself is the host program and is not rebuilt here.
using System;
using System.IO;
using System.Windows.Forms;

namespace WindowsLive.Writer.Api
{
	/// <summary>
	/// tells Writer who the plug-in is
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class WriterPluginAttribute : Attribute
	{
		public string Id;
		public string Name;
		public string Description;
		public string PublisherUrl;
		public string ImagePath;
		public bool HasEditableOptions;

		public WriterPluginAttribute(string id, string name)
		{
			Id = id;
			Name = name;
		}
	}

	/// <summary>
	/// the text of the plug-in's "Insert ..." menu entry
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class InsertableContentSourceAttribute : Attribute
	{
		public string MenuText;

		public InsertableContentSourceAttribute(string menuText)
		{
			MenuText = menuText;
		}
	}

	public abstract class SmartContentSource
	{
		public abstract DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent);

		public abstract string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext);

		public abstract SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite);
	}

	/// <summary>
	/// the sidebar that edits the selected content
	/// </summary>
	public class SmartContentEditor : UserControl
	{
		ISmartContent _selectedContent;

		//Writer listens to this to show the edited content again
		public event EventHandler ContentEdited;

		public ISmartContent SelectedContent
		{
			get
			{
				return _selectedContent;
			}
			set
			{
				_selectedContent = value;
				OnSelectedContentChanged();
			}
		}

		protected virtual void OnSelectedContentChanged()
		{
		}

		protected void OnContentEdited()
		{
			if (ContentEdited != null)
				ContentEdited(this, EventArgs.Empty);
		}
	}

	public interface ISmartContent
	{
		IProperties Properties { get; }
		ISupportingFiles Files { get; }
	}

	public interface IProperties
	{
		string GetString(string name, string defaultValue);
		void SetString(string name, string value);
		bool GetBoolean(string name, bool defaultValue);
		void SetBoolean(string name, bool value);
	}

	/// <summary>
	/// the files that go with the content when it is published
	/// </summary>
	public interface ISupportingFiles
	{
		string[] Filenames { get; }
		Uri GetUri(string fileName);
		void Add(string fileName, string sourceFilePath);
		Stream Open(string fileName, bool create);
	}

	public interface IPublishingContext
	{
	}

	public interface ISmartContentEditorSite
	{
	}
}
