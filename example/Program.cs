// Example program: does Windows Live Writer's part with the File Plugin and no more.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FilesForWLW;
using WindowsLive.Writer.Api;

namespace FilesForWLW.Example
{
	static class Program
	{
		static void Main(string[] args)
		{
			WriterPluginAttribute about = (WriterPluginAttribute)Attribute.GetCustomAttribute(typeof(FilePlugin), typeof(WriterPluginAttribute));
			InsertableContentSourceAttribute source = (InsertableContentSourceAttribute)Attribute.GetCustomAttribute(typeof(FilePlugin), typeof(InsertableContentSourceAttribute));
			// The plug-in compresses when "--compress" appears anywhere among the arguments. Any
			// other argument is ignored, and without that flag the parameterless constructor is
			// used.
			FilePlugin plugin = Array.IndexOf(args, "--compress") >= 0 ? new FilePlugin(true) : new FilePlugin();
			List<ISmartContent> contents = new List<ISmartContent>();

			Form form = new Form();
			form.Text = about.Name;
			form.Size = new Size(700, 300);
			ListBox post = new ListBox();
			post.Dock = DockStyle.Fill;
			// One editor is created with no site and shared by every content; the list's selection
			// switches which content it shows.
			SmartContentEditor editor = plugin.CreateEditor(null);
			editor.Dock = DockStyle.Right;
			editor.Width = 210;
			Button insert = new Button();
			insert.Text = "Insert " + source.MenuText;
			insert.Image = Image.FromStream(typeof(FilePlugin).Assembly.GetManifestResourceStream("FilesForWLW." + about.ImagePath));
			insert.TextImageRelation = TextImageRelation.ImageBeforeText;
			insert.Dock = DockStyle.Top;
			// WinForms docks the controls that come later in the collection first. So the button
			// takes the top, the editor takes the right, and the list, added first, fills what is
			// left.
			form.Controls.AddRange(new Control[] { post, editor, insert });

			//the post shows each content as it would be published
			Func<ISmartContent, string> publish = content =>
			{
				// No publishing context is passed; the HTML goes to the console and becomes the
				// list line.
				string html = plugin.GeneratePublishHtml(content, null);
				Console.WriteLine(html);
				return html;
			};
			insert.Click += delegate
			{
				// Each insert gets its own new folder under the temp path, named by a new GUID, so
				// the supporting files of different contents never share a folder.
				ISmartContent content = new SmartContent(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
				// Only an OK result records the content; on Cancel its folder stays behind but
				// nothing is listed.
				if (plugin.CreateContent(form, content) == DialogResult.OK)
				{
					// contents and post.Items are appended together so that their indexes match.
					// The two handlers below depend on that match.
					contents.Add(content);
					post.Items.Add(publish(content));
				}
			};
			post.SelectedIndexChanged += delegate
			{
				editor.SelectedContent = contents[post.SelectedIndex];
			};
			editor.ContentEdited += delegate
			{
				// The edited content is found in the list by reference, and its line is replaced
				// with freshly published HTML.
				int index = contents.IndexOf(editor.SelectedContent);
				post.Items[index] = publish(editor.SelectedContent);
			};
			Application.Run(form);
		}
	}
}
