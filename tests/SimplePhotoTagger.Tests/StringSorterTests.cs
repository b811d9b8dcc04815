/*
 * Expects StringSorter, used as an Array.Sort comparer, to put keywords in alphabetical order.
 */
using System;
using Xunit;

namespace SimplePhotoTagger.Tests
{
	public class StringSorterTests
	{
		[Fact]
		public void KeywordsAreSortedAlphabetically()
		{
			string[] keywords = { "sunset", "beach", "family" };
			Array.Sort(keywords, new StringSorter());
			Assert.Equal(new[] { "beach", "family", "sunset" }, keywords);
		}
	}
}
