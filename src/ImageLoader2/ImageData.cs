/*
 * Holds one picture's file name, captions and keywords, plus an optional display bitmap. It marks
 * itself dirty as soon as its keyword collection changes in any way.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace ImageLoader2
{
	/// <summary>
	/// The captions and keywords of one picture, as read from its file
	/// </summary>
	public class ImageData
	{
		public ImageData(string fileName, List<string> comments, string[] keywords)
		{
			FileName = fileName;
			Comments = comments;
			// The array's items are copied into a new collection. IsDirty is only ever set to
			// true, so a fresh ImageData from ReadTags is what brings back a clean state.
			Keywords = new ObservableCollection<string>(keywords);
			// a change of keywords alone needs a save, too
			Keywords.CollectionChanged += delegate { IsDirty = true; };
		}

		public string FileName { get; private set; }

		public BitmapImage LargeThumb { get; set; }

		/// <summary>Each distinct caption found in the picture's comment fields</summary>
		public List<string> Comments { get; private set; }

		public ObservableCollection<string> Keywords { get; private set; }

		/// <summary>True when the keywords changed after the file was read</summary>
		public bool IsDirty { get; private set; }
	}
}
