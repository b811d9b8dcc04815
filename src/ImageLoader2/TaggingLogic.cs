/*
 * Opens a picture with TagLib and gathers its distinct captions and its keywords into an
 * ImageData. It can also write a caption and a keyword set back into the same file, then returns
 * the file re-read so the caller holds what was actually stored.
 */
using System.Collections.Generic;
using System.Linq;

namespace ImageLoader2
{
	/// <summary>
	/// Reads and writes the captions and keywords of a JPEG picture, in place
	/// </summary>
	public class TaggingLogic
	{
		public ImageData ReadTags(string file)
		{
			List<string> comments = new List<string>();
			string[] keywords;
			// The cast assumes TagLib opens the file as an image file type.
			using (TagLib.Image.File imageFile = (TagLib.Image.File) TagLib.File.Create(file))
			{
				foreach (TagLib.Image.ImageTag tag in imageFile.ImageTag.AllTags)
				{
					// Several tag blocks can carry the same caption; each text is kept once, in
					// the order the tags are listed.
					if (!string.IsNullOrEmpty(tag.Comment) && !comments.Contains(tag.Comment))
					{
						comments.Add(tag.Comment);
					}
				}
				keywords = imageFile.ImageTag.Keywords;
			}
			return new ImageData(file, comments, keywords);
		}

		/// <summary>
		/// Writes the caption into every comment field and the keywords of data,
		/// an empty caption leaves the comments as they are
		/// </summary>
		public ImageData SetAllComments(ImageData data, string caption)
		{
			using (TagLib.Image.File imageFile = (TagLib.Image.File) TagLib.File.Create(data.FileName))
			{
				// Creates the tag blocks the file lacks, so the caption and keywords have
				// somewhere to be written.
				imageFile.EnsureAvailableTags();
				if (caption.Length > 0)
				{
					imageFile.ImageTag.Comment = caption;
				}
				imageFile.ImageTag.Keywords = data.Keywords.ToArray();
				imageFile.Save();
			}
			// Re-reading gives a new ImageData with IsDirty false and no LargeThumb.
			return ReadTags(data.FileName);
		}
	}
}
