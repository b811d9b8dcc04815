/*
 * Exercises ImageFileCollector and TaggingLogic against copies of a sample picture in a temporary
 * folder unique to each test instance. xUnit creates a new instance for each test and calls
 * Dispose after it. Each test therefore starts with an empty folder, which is deleted with all its
 * files afterwards.
 */
using System;
using System.IO;
using ImageLoader2;
using Xunit;

namespace SimplePhotoTagger.Tests
{
	public class ImageLoaderTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "spt-" + Guid.NewGuid().ToString("N"));
		readonly TaggingLogic tl = new TaggingLogic();

		public ImageLoaderTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		string[] CopyPictures(int count)
		{
			string[] files = new string[count];
			for (int i = 0; i < count; i++)
			{
				files[i] = Path.Combine(folder, "picture" + i + ".jpg");
				// Every copy comes from the same test.jpg beside the test assembly, which the
				// tests expect to carry no captions or keywords.
				File.Copy(Path.Combine(AppContext.BaseDirectory, "test.jpg"), files[i]);
			}
			return files;
		}

		[Fact]
		public void WithoutLicenceOnlyFivePicturesLoad()
		{
			CopyPictures(7);
			// Seven pictures without a licence: loading stops at five while the folder count still
			// reports seven, and the cursor at -1 can still move forward.
			ImageFileCollector collector = new ImageFileCollector(folder, tl, false);
			Assert.Equal(5, collector.ImageFiles.Count);
			Assert.Equal(7, collector.TotalNumberOfImagesInFolder);
			Assert.True(collector.CanGoNext);
			foreach (ImageData data in collector.ImageFiles)
			{
				Assert.Empty(data.Comments);
				Assert.Empty(data.Keywords);
			}
		}

		[Fact]
		public void CaptionAndKeywordsAreWrittenIntoThePicture()
		{
			string file = CopyPictures(1)[0];
			ImageData data = tl.ReadTags(file);
			Assert.False(data.IsDirty);
			data.Keywords.Add("beach");
			// The collection change alone flips IsDirty.
			Assert.True(data.IsDirty);

			ImageData saved = tl.SetAllComments(data, "Sunset at the beach");
			foreach (ImageData read in new[] { saved, tl.ReadTags(file) })
			{
				Assert.Equal(new[] { "Sunset at the beach" }, read.Comments);
				Assert.Equal(new[] { "beach" }, read.Keywords);
				Assert.False(read.IsDirty);
			}

			// a keyword change alone keeps the caption
			saved.Keywords.Remove("beach");
			saved.Keywords.Add("family");
			// An empty caption leaves the comment fields untouched, so only the keywords change.
			ImageData again = tl.SetAllComments(saved, string.Empty);
			Assert.Equal(new[] { "Sunset at the beach" }, again.Comments);
			Assert.Equal(new[] { "family" }, again.Keywords);
		}

		[Fact]
		public void OnlyPicturesWithoutCaptionAreKept()
		{
			string[] files = CopyPictures(3);
			tl.SetAllComments(tl.ReadTags(files[1]), "Grandma");
			// Three pictures stay under the five-picture limit, so all load before the captioned
			// one is filtered out.
			ImageFileCollector collector = new ImageFileCollector(folder, tl, false);
			collector.RemoveImagesWithMetadata();
			Assert.Equal(2, collector.ImageFiles.Count);
			Assert.DoesNotContain(collector.ImageFiles, data => data.FileName == files[1]);
		}
	}
}
