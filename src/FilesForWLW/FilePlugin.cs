using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using System.Text;

namespace FilesForWLW
{
	[WriterPlugin("319f1f53-542f-444f-ae89-0eac3a6adcc9", "File Plugin",
		Description = "This plugin helps with adding files to blogs/pages.",
		HasEditableOptions = false,
		Name = "File Plugin",
		PublisherUrl = "http://www.publisher.example",
		ImagePath = "page_add.png")]
	[InsertableContentSource("a File")]

	public class FilePlugin : SmartContentSource
	{
		bool _compress = false;
		
		public FilePlugin(bool compress)
		{
			_compress = compress;
		}

		/// <summary>
		/// The parameterless constructor never compresses.
		/// </summary>
		public FilePlugin():
			this(false)
		{
		}

		/// <summary>
		/// returns the editor to use. 
		/// </summary>
		public override SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite)
		{
			return new FileContentEditor(editorSite);
		}

		/// <summary>
		/// Called everytime the user wants to insert new content into the post, eg.
		/// </summary>
		public override System.Windows.Forms.DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
		{
			//need to select a file
			OpenFileDialog dialog = new OpenFileDialog();
			DialogResult result = dialog.ShowDialog();
			// Yes is handled like OK. Every other result attaches nothing and is returned
			// unchanged.
			switch (result)
			{
				case DialogResult.Yes:
				case DialogResult.OK:
					{
						//add a setting to store the file name
						Settings s = new Settings(newContent);
						s.Compress = _compress;
						// SafeFileName has no directory, so the file is stored in the content
						// under its bare name, e.g. "report.pdf".
						s.FileName = dialog.SafeFileName;

						if (_compress)
						{
							//update the file name to .gz
							s.FileName += ".gz";
							
							//get then compress the file into the content's files
							FileInfo srcFile = new FileInfo(dialog.FileName);
							using (FileStream source = srcFile.OpenRead())
							{
								using (Stream compressed = newContent.Files.Open(s.FileName, true))
								{
									using (GZipStream compressionStream = new GZipStream(compressed,
										CompressionMode.Compress, true))
									{
										byte[] buff = new byte[4096];
										int len = 0;
										// Read returns 0 only at end of file. Each pass copies at
										// most 4096 bytes.
										while ((len = source.Read(buff, 0, buff.Length)) != 0)
										{
											compressionStream.Write(buff, 0, len);
										}
									}
									// This runs after the GZipStream is disposed, so the length
									// includes the trailer. It is stored as text, for example
									// "1234".
									s.CompressFileSize = compressed.Length.ToString();
								}
							}
						}
						else
						{
							//copy the file to the blog (not compressed)
							newContent.Files.Add(s.FileName, dialog.FileName);
						}

						//let the command run to completion
						break;
					}
				case DialogResult.Abort:
				case DialogResult.Cancel:
				case DialogResult.No:
				default:
					break;
			}
			return result;
		}

		/// <summary>
		/// Called anytime the content is published to a blog
		/// This code does not care of the content is being saved to local
		/// disk or published to a blog, Windows Live Writer handles that
		/// </summary>
		public override string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
		{
			//get our settings
			Settings s = new Settings(content);
			//build a html tag
			StringBuilder result = new StringBuilder();
			
			//a href to get the path to the blog post time
			result.AppendFormat("<a href=\"{0}\"", content.Files.GetUri(content.Files.Filenames[0]));

			//if we have a class name, then set it
			string className = s.ClassName;
			// The class attribute is left out when no class name is set.
			if (!String.IsNullOrEmpty(className))
				result.AppendFormat(" class=\"{0}\"", className);

			string linkName = s.FileName;
			// An emptied Link Text box stores "", which the ?? in Settings.FileName does not
			// catch, so the attached file's name is used instead.
			if (String.IsNullOrEmpty(linkName))
				linkName = content.Files.Filenames[0];

			result.Append(">");
			result.Append(linkName);
			result.Append("</a>");
			
			// return the html we generated
			return result.ToString();
		}
	}

	/// <summary>
	/// This is a user editable section for this 'plugin'
	/// </summary>
	public class FileContentEditor : SmartContentEditor
	{
		System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtClass;
		ISmartContentEditorSite EditorSite;

		public FileContentEditor(ISmartContentEditorSite editorSite)
		{
			InitializeComponent();
			EditorSite = editorSite;
			txtClass.TextChanged += new EventHandler(txtClass_TextChanged);
			txtFileName.TextChanged += new EventHandler(txtFileName_TextChanged);
		}

		void txtFileName_TextChanged(object sender, EventArgs e)
		{
			ISmartContent selectedContent = SelectedContent;
			if (selectedContent == null)
				return;

			Settings s = new Settings(selectedContent);
			s.FileName = txtFileName.Text;
			OnContentEdited();
		}

		void txtClass_TextChanged(object sender, EventArgs e)
		{
			ISmartContent selectedContent = SelectedContent;
			if (selectedContent == null)
				return;

			Settings s = new Settings(selectedContent);
			s.ClassName = txtClass.Text;
			OnContentEdited();
		}
		/// <summary>
		/// indicates that user has selected some content to edit 
		///	this function will provide the content that was selected
		/// </summary>
		protected override void OnSelectedContentChanged()
		{
			//unhook the changed events to prevent update the content
			txtClass.TextChanged -= new EventHandler(txtClass_TextChanged);
			// Handlers are removed while the boxes are filled from Settings. Otherwise setting
			// Text would write the same values back and raise OnContentEdited for an edit the user
			// never made.
			txtFileName.TextChanged -= new EventHandler(txtFileName_TextChanged);

			Settings s = new Settings(SelectedContent);
			txtFileName.Text = s.FileName;
			txtClass.Text = s.ClassName;

			//re-hook the events
			txtClass.TextChanged += new EventHandler(txtClass_TextChanged);
			txtFileName.TextChanged += new EventHandler(txtFileName_TextChanged);
			base.OnSelectedContentChanged();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtClass = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Link Text";
			// 
			// txtFileName
			// 
			this.txtFileName.Location = new System.Drawing.Point(6, 29);
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.Size = new System.Drawing.Size(191, 20);
			this.txtFileName.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(55, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Link Class";
			// 
			// txtClass
			// 
			this.txtClass.Location = new System.Drawing.Point(7, 73);
			this.txtClass.Name = "txtClass";
			this.txtClass.Size = new System.Drawing.Size(190, 20);
			this.txtClass.TabIndex = 5;
			// 
			// FileContentEditor
			// 
			this.Controls.Add(this.txtClass);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFileName);
			this.Controls.Add(this.label1);
			this.Name = "FileContentEditor";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
	/// <summary>
	/// Helper class to store our settings
	/// </summary>
	public class Settings
	{
		ISmartContent _content;
		/// <summary>
		/// Every property reads or writes the content's property bag directly, so separate Settings
		/// instances see each other's changes.
		/// </summary>
		public Settings(ISmartContent content)
		{
			_content = content;
		}

		public string FileName
		{
			get
			{
				// With no "fileName" property, this falls back to the first attached file's name.
				// That name already ends in ".gz" when the file was compressed.
				return _content.Properties.GetString("fileName", null) ?? _content.Files.Filenames[0];
			}
			set
			{
				_content.Properties.SetString("fileName", value);
			}
		}

		public string ClassName
		{
			get
			{
				return _content.Properties.GetString("className", "");
			}
			set
			{
				_content.Properties.SetString("className", value);
			}
		}

		public bool Compress
		{
			get
			{
				return _content.Properties.GetBoolean("compress", false);
			}
			set
			{
				_content.Properties.SetBoolean("compress", value);
			}
		}

		public string CompressFileSize
		{
			get
			{
				return _content.Properties.GetString("compressedSize", "0");
			}
			set
			{
				_content.Properties.SetString("compressedSize", value);
			}
		}

	}
}
