using System.Diagnostics.CodeAnalysis;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace ZalriLio.InstallerEngine.Msi
{
	/// <summary>
	/// The Entire framwork is very heavily biased towards Microsoft provide Schema names.
	///
	/// This makes it very hard to add dynamic columns to an MSI.    These extensions
	/// allow column by index and that is all.
	/// 
	/// It does not feel right to have these in our framework, but alas.
	/// </summary>
	public static class RecordExtension
	{
		/// <summary>
		/// Takes a zero-based column index and maps it to the one-based field numbering Record
		/// uses, so index 0 reads field 1.
		/// </summary>
		public static string GetStringById(this Record record, int index)
		{
			return record.GetString(index + 1);
		}

		public static int GetIntegerById(this Record record, int index)
		{
			return record.GetInteger(index + 1);
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This returns a stream!")]
		public static Stream GetStreamById(this Record record, int index)
		{
			return record.GetStream(index + 1);
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This does IO!")]
		public static int GetDataSizeById(this Record record, int index)
		{
			return record.GetDataSize(index + 1);
		}
	}
}
