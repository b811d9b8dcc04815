/*
 * Loads the tags of the JPEG pictures directly inside one folder, then moves a cursor back and
 * forth over them. Each picture handed out gets a freshly decoded display bitmap. The constructor
 * reads every file's tags up front through TaggingLogic.ReadTags, and stops after five pictures
 * when isSigned is false. TotalNumberOfImagesInFolder still counts every match. The cursor starts
 * before the first picture, so GetNextImage or GetPreviousImage must run before
 * SetCurrentImageData.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using ImageLoader2;

namespace SimplePhotoTagger
{
	public class ImageFileCollector
	{
		ObservableCollection<ImageData> imageFiles;
		/// <summary>
		/// Index into imageFiles of the picture last handed out; -1 means none has been handed out
		/// yet.
		/// </summary>
		int currentPos;

		public ImageFileCollector(string folder, TaggingLogic taggingLogic, bool isSigned)
		{
			imageFiles = new ObservableCollection<ImageData>();
			string[] fileNames = System.IO.Directory.GetFiles(folder, "*.jpg", System.IO.SearchOption.TopDirectoryOnly);

			TotalNumberOfImagesInFolder = fileNames.Length;
			int counter = 0;
			foreach (string file in fileNames)
			{
				imageFiles.Add(taggingLogic.ReadTags(file));
				counter++;
				if (!isSigned) // no signature, so limit the working set
				{
					// counter is tested after the add, so the fifth picture is kept and the loop
					// stops before a sixth.
					if (counter > 4)
					{
						break; // free evaluations only support 5 pictures
					}
				}
			}
			currentPos = -1;
		}

		public ObservableCollection<ImageData> ImageFiles
		{
			get { return imageFiles; }
		}

		private BitmapImage GetThumbnail(string file)
		{
			BitmapImage bmp = new BitmapImage();
			bmp.BeginInit();
			bmp.UriSource = new Uri(file, UriKind.RelativeOrAbsolute);
			// OnLoad decodes the whole file during EndInit, so the file is not held open
			// afterwards; Freeze makes the bitmap read-only and usable from other threads.
			bmp.CacheOption = BitmapCacheOption.OnLoad;
			bmp.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
			// Only the width is set, so the height follows the aspect ratio: a 4000 x 3000 picture
			// decodes at 800 x 600.
			bmp.DecodePixelWidth = 800; // some cameras have giant pictures, this should fit a 1024 x 768 window
			bmp.EndInit();
			bmp.Freeze();
			return bmp;
		}

		public int TotalNumberOfImagesInFolder { get; set; }

		public bool CanGoNext
		{
			get
			{
				// True from the start for any non-empty list, since -1 is below Count - 1 whenever
				// Count is at least 1.
				return currentPos < imageFiles.Count - 1;
			}
		}

		public ImageData GetNextImage()
		{
			currentPos++;
			// On an empty list the cursor goes from 0 back to -1, and the check below then returns
			// null.
			if (currentPos >= imageFiles.Count)
			{
				currentPos--; // clamp to last picture at end of folder
			}
			if (currentPos > -1)
			{
				// The bitmap is decoded again from disk on every step, not kept from an earlier
				// visit.
				imageFiles[currentPos].LargeThumb = GetThumbnail(imageFiles[currentPos].FileName);
				return imageFiles[currentPos];
			}
			return null;
		}

		public bool CanGoPrevious
		{
			get
			{
				return currentPos > 0;
			}
		}

		public ImageData GetPreviousImage()
		{
			currentPos--;
			// With three pictures and the cursor at 0, it drops to -1 and is set back to 0, so the
			// first picture is returned again.
			if (currentPos < 0)
			{
				currentPos = Math.Min(0, imageFiles.Count - 1); // clamp to first picture in folder, none in an empty one
			}
			if (imageFiles.Count == 0)
			{
				return null; // no pictures in folder
			}
			// load the cached version when user presses previous picture
			imageFiles[currentPos].LargeThumb = GetThumbnail(imageFiles[currentPos].FileName);
			return imageFiles[currentPos];
		}

		public void SetCurrentImageData(ImageData data)
		{
			// Replaces the entry at the cursor, so currentPos must already be a valid index.
			imageFiles[currentPos] = data;
			// the thumb is very old at this point, recreate it
			imageFiles[currentPos].LargeThumb = GetThumbnail(imageFiles[currentPos].FileName);
		}

		/// <summary>
		/// Builds a new collection holding only pictures with no captions, whatever their keywords.
		/// Anything still holding the earlier ImageFiles instance keeps seeing the old list.
		/// </summary>
		public void RemoveImagesWithMetadata()
		{
			ObservableCollection<ImageData> newData = new ObservableCollection<ImageData>();
			foreach (ImageData data in imageFiles)
			{
				if (data.Comments.Count == 0)
				{
					newData.Add(data);
				}
			}
			imageFiles = newData;
			// set current position to no image
			currentPos = -1;
		}

	}
}
