using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using FilesForWLW;
using WindowsLive.Writer.Api;
using Xunit;

namespace FilesForWLW.Tests
{
	public class FilePluginTests : IDisposable
	{
		string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// The bytes are compared after a plain insert and again after gzip decompression.
		/// </summary>
		byte[] _bytes = { 1, 2, 3, 1, 2, 3, 1, 2, 3 };
		string _path;
		SmartContent _content;

		//a file to insert, and a new content for it as Writer hands one to the plug-in
		public FilePluginTests()
		{
			// The content folder lies inside _folder, so Dispose removes it along with the source
			// file.
			_content = new SmartContent(Path.Combine(_folder, "content"));
			_path = Path.Combine(_folder, "notes.txt");
			File.WriteAllBytes(_path, _bytes);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Walks depth-first, yielding each control before its own descendants, at any depth.
		/// </summary>
		static IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control child in All(c))
					yield return child;
			}
		}

		//answers the open-file dialog that CreateContent shows: types the path, then presses the button
		static DialogResult Insert(FilePlugin plugin, ISmartContent content, string path, string button)
		{
			// A Forms Timer ticks through the UI message loop, so the handler runs only once the
			// modal dialog is pumping messages. It stops first so that it answers only one dialog.
			Timer timer = new Timer();
			timer.Tick += delegate
			{
				timer.Stop();
				// The most recently opened form is taken to be the dialog.
				Form dialog = Application.OpenForms[Application.OpenForms.Count - 1];
				// The first editable combo box is taken as the file-name box, and setting its Text
				// types the path.
				All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				// The button is matched by its exact text, such as "Open" or "Cancel".
				All(dialog).OfType<Button>().First(b => b.Text == button).PerformClick();
			};
			timer.Start();
			return plugin.CreateContent(null, content);
		}

		[Fact]
		public void WriterFindsThePlugin()
		{
			WriterPluginAttribute plugin = (WriterPluginAttribute)Attribute.GetCustomAttribute(typeof(FilePlugin), typeof(WriterPluginAttribute));
			InsertableContentSourceAttribute source = (InsertableContentSourceAttribute)Attribute.GetCustomAttribute(typeof(FilePlugin), typeof(InsertableContentSourceAttribute));
			Assert.Equal("File Plugin", plugin.Name);
			Assert.Equal("a File", source.MenuText);

			//Writer loads the menu image from the plug-in's resources
			using (Stream image = typeof(FilePlugin).Assembly.GetManifestResourceStream("FilesForWLW." + plugin.ImagePath))
				Assert.Equal(new Size(20, 18), Image.FromStream(image).Size);
		}

		[Fact]
		public void InsertsTheFileAsItIs()
		{
			FilePlugin plugin = new FilePlugin();

			Assert.Equal(DialogResult.OK, Insert(plugin, _content, _path, "Open"));
			// The file is added under its own name and only once.
			Assert.Equal(new[] { "notes.txt" }, _content.Filenames);
			Assert.Equal(_bytes, File.ReadAllBytes(_content.GetUri("notes.txt").LocalPath));
			// With no class and no edited text, the link holds the href and the file name.
			Assert.Equal("<a href=\"" + _content.GetUri("notes.txt") + "\">notes.txt</a>", plugin.GeneratePublishHtml(_content, null));
		}

		[Fact]
		public void InsertsTheFileCompressed()
		{
			FilePlugin plugin = new FilePlugin(true);

			Assert.Equal(DialogResult.OK, Insert(plugin, _content, _path, "Open"));
			// Compression appends ".gz" to the name, which gives notes.txt.gz.
			Assert.Equal(new[] { "notes.txt.gz" }, _content.Filenames);
			string gz = _content.GetUri("notes.txt.gz").LocalPath;
			MemoryStream unzipped = new MemoryStream();
			using (GZipStream stream = new GZipStream(File.OpenRead(gz), CompressionMode.Decompress))
				stream.CopyTo(unzipped);
			Assert.Equal(_bytes, unzipped.ToArray());
			Assert.True(_content.GetBoolean("compress", false));
			// compressedSize holds the .gz file's length in bytes, written as a decimal string.
			Assert.Equal(new FileInfo(gz).Length.ToString(), _content.GetString("compressedSize", null));
			Assert.EndsWith(">notes.txt.gz</a>", plugin.GeneratePublishHtml(_content, null));
		}

		[Fact]
		public void CancelInsertsNothing()
		{
			Assert.Equal(DialogResult.Cancel, Insert(new FilePlugin(), _content, _path, "Cancel"));
			// Cancelling adds no supporting file.
			Assert.Empty(_content.Filenames);
		}

		[Fact]
		public void EditorEditsTheLink()
		{
			FilePlugin plugin = new FilePlugin();
			Insert(plugin, _content, _path, "Open");
			SmartContentEditor editor = plugin.CreateEditor(null);
			int edited = 0;
			editor.ContentEdited += delegate { edited++; };
			editor.SelectedContent = _content;
			// The editor's text boxes are looked up by name among its direct children.
			Control fileName = editor.Controls["txtFileName"];
			Control className = editor.Controls["txtClass"];
			Assert.Equal("notes.txt", fileName.Text);
			Assert.Equal("", className.Text);

			className.Text = "download";
			fileName.Text = "Get the notes";
			// Each of the two Text changes raised ContentEdited once.
			Assert.Equal(2, edited);
			// Once a class is set, it follows the href as a class attribute.
			string link = "<a href=\"" + _content.GetUri("notes.txt") + "\" class=\"download\">";
			Assert.Equal(link + "Get the notes</a>", plugin.GeneratePublishHtml(_content, null));

			//an empty link text publishes the file name
			fileName.Text = "";
			Assert.Equal(link + "notes.txt</a>", plugin.GeneratePublishHtml(_content, null));
		}
	}
}
