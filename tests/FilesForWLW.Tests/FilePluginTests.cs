using System;
using System.Drawing;
using System.IO;
using FilesForWLW;
using WindowsLive.Writer.Api;
using Xunit;

namespace FilesForWLW.Tests
{
	public class FilePluginTests
	{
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
	}
}
