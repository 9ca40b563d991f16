using System;
namespace ZalriLio.Shared.Utils.IO {
	/// <summary>
	/// Defines a static class that parses EncodingType objects from strings.
	/// </summary>
	public static class EncodingTypeResolver {
		/// <summary>
		/// Returns an EncodingType object given a type name as a string
		/// </summary>
		/// <param name="type">A string that represents the type</param>
		/// <returns>An EncodingType object</returns>
		public static EncodingType ResolveEncodingType( String type ) {
			// Default type
			if( type == null ) return EncodingType.UTF8;

			// Convert to lower case
			type = type.ToLowerInvariant();

			// Choose depending upon the type of the string
			switch( type ) {
				// Matching happens after lower-casing, so "UTF8" and "Utf8" also match; names with
				// separators such as "utf-8" do not, and fall back to UTF8.
				case "utf8":
					return EncodingType.UTF8;

				case "utf8withpreamble":
					return EncodingType.UTF8WithPreamble;

				case "unicode":
					return EncodingType.Unicode;

				case "ascii":
					return EncodingType.ASCII;
			}

			// Default type
			return EncodingType.UTF8;
		}
	}
}
