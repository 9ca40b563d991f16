/*
 * Supplies the licence store's directory, computed once when the type initialises, under the
 * current user's local application data folder.
 */
using System;
using System.IO;
using ns18;

namespace RichTextFormatting
{
	internal class LocalLicenceStore : FileLicenceStore
	{
		private static readonly string _licencesDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ZalriLio\Reflector Pro 6\Licences");

		public override string LicencesDirectory
		{
			get { return _licencesDirectory; }
		}
	}
}
