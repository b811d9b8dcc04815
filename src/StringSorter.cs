/*
 * Orders objects by culture-sensitive string comparison for the non-generic IComparer; the window
 * sets it as the custom sort of the stored keyword list's view.
 */
using System;
using System.Collections;

namespace SimplePhotoTagger
{
    /// <summary>
    /// Implements the IComparer interface for a string.
    /// </summary>
    public class StringSorter : IComparer
    {
        /// <summary>
        /// Method to implement the IComparer interface's Compare 
        /// based on Alphabetical order.
        /// </summary>
        public int Compare(object x, object y)
        {
            string alphax = x as string;
            string alphay = y as string;
            
            // A pair where either side is null or not a string compares as equal, so such items
            // get no defined order among the strings.
            if (alphax != null && alphay != null)
            {
                return alphax.CompareTo(alphay);
            }
            else
            {
                return 0;
            }
        }
    }
}
