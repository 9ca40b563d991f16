using System;

namespace ZalriLio.Licensing.Client.UI
{
	/// <summary>
	/// Provides functions to sort licences
	/// </summary>
	public static class LicenceSorting
	{
        /// <summary>
        /// Sorts a list of licences by name
        /// </summary>
        /// <param name="licence1">first licence</param>
        /// <param name="licence2">second licence</param>
        /// <returns>Sign indicating which should go first</returns>
        public static int NameSorter(Licence licence1, Licence licence2)
        {
            // An ordinal-aware, culture-sensitive string compare. A null product name on the first
            // licence throws.
            return licence1.Product.CompareTo(licence2.Product);
        }
	}
}
