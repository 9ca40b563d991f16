using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace ZalriLio.InstallerEngine.Msi
{
	/// <summary>
	/// Builds a transform that carries property values from a throwaway copy of the source package,
	/// so applying it to the untouched source presets those properties.
	/// </summary>
	public class MST
	{
		/// <summary>
		/// Prevent any modifications going to the database where all customisation happens
		/// Note also it is copied, then the parameters set,
		/// This is done to prevent setting parameters in the original MSI.
		/// </summary>
		public static void Generate(string targetMSTName, string sourceMSI, string installDir, IDictionary<string, string> parameters)
		{
			// Copy the base MSI to tmp$$$.msi so the database doesn't get changed
			// this is because we may need to modify the database with populated
			// parameters for install.

			// Use the same directory as the source MSI.

			string tempMSIName = Path.Combine(Path.GetDirectoryName(sourceMSI), "tmp$$$.msi");
			// Overwrites any leftover temp copy from an earlier run; two concurrent runs against
			// the same folder would share this one file name.
			File.Copy(sourceMSI, tempMSIName, true);

			try
			{
				using (MSIDatabase targetDatabase = new MSIDatabase(tempMSIName, MSIDatabase.OpenMode.Transact))
				{
					if (parameters != null)
					{
						foreach (KeyValuePair<string, string> keyValue in parameters)
							targetDatabase.SetProperty(keyValue.Key, keyValue.Value);
					}

					// Set after the caller's parameters, so these three always win over a caller
					// value with the same key.
					targetDatabase.SetProperty("INSTALLDIR", installDir);
					targetDatabase.SetProperty("RG_WARNING", "Ignore");
					targetDatabase.SetProperty("REBOOT", "ReallySuppress");
					// Changes must be committed before the transform is diffed, otherwise the copy
					// still matches the source and the transform comes out empty.
					targetDatabase.Commit();

					using (MSIDatabase sourceDatabase = new MSIDatabase(sourceMSI, MSIDatabase.OpenMode.Readonly))
						GenerateMST(targetMSTName, targetDatabase, sourceDatabase);
				}
			}
			finally
			{
				// cleanup temp files
				if (File.Exists(tempMSIName))
					File.Delete(tempMSIName);
			}
		}

		private static void GenerateMST(string targetMSTName, MSIDatabase tgt, MSIDatabase src)
		{
			// Argument order matters: the changed copy goes first and the original is the
			// reference, so the transform turns source into target.
			var code = MsiDatabaseGenerateTransform(tgt.Handle, src.Handle, targetMSTName, 0, 0);
			if (code != 0)
			{
				// Ignore no data returned.   This actually happens on windows XP and Windows 7 does NOT return this
				// error code.   The MST is generated in both though.    Odd.   Just ignore it.
				if (code == MsiErrorCode.NoData)
					return;

				throw new ZalriLioInstallerException("MST Generate failed for '" + targetMSTName + "'. " + code.Describe());
			}

			// Create the transform summary information
			code = MsiCreateTransformSummaryInfo(tgt.Handle, src.Handle, targetMSTName,
				(int)(MsiTransformError.AddExistingRow | MsiTransformError.UpdateMissingRow),
				(int)(MsiTransformValidate.Product | MsiTransformValidate.UpdateVersion | MsiTransformValidate.NewEqualBaseVersion | MsiTransformValidate.UpgradeCode));

			if (code != 0)
			{
				throw new ZalriLioInstallerException("MST Generate summaryinfo failed for '" + targetMSTName + "'. " + code.Describe());
			}
		}

		[DllImport("msi", CharSet = CharSet.Auto)]
		private static extern MsiErrorCode MsiDatabaseGenerateTransform(IntPtr database, IntPtr referenceDatabase, string fileName, int reserved1, int reserved2);

		[DllImport("msi", CharSet = CharSet.Auto)]
		private static extern MsiErrorCode MsiCreateTransformSummaryInfo(IntPtr hDatabase, // handle to transformed database (even though it is read-only!)
			IntPtr hDatabaseReference, // handle to reference database
			string szTransformFile, // name of transform file
			int iErrorConditions, // combination of error conditions
			int iValidation); // combination of validation flags


		[Flags]
		private enum MsiTransformError
		{
			AddExistingRow = 0x000000001,
			DelMissingRow = 0x000000002,
			AddExistingTable = 0x000000004,
			DelMissingTable = 0x000000008,
			UpdateMissingRow = 0x000000010,
			ChangeCodepage = 0x000000020,
			ViewTransform = 0x000000100
		}

		[Flags]
		private enum MsiTransformValidate
		{
			Language = 0x00001,
			Product = 0x00002,
			Platform = 0x00004,

			MajorVersion = 0x00008, // major version must match (can be used separately)
			MinorVersion = 0x00010, // minor version must match (can be used separately)
			UpdateVersion = 0x00020, // update version must match (can be used separately)
			NewLessBaseVersion = 0x00040, // base version of new must be less than base version of old
			NewLessEqualBaseVersion = 0x00080, // base version of new must be less than or equal to base version of old
			NewEqualBaseVersion = 0x00100, // base version of new must be equal to base version of old
			NewGreaterEqualBaseVersion = 0x00200, // base version of new must be greater than or equal to base version of old
			NewGreaterBaseVersion = 0x00400, // base version of new must be greater than base version of old

			UpgradeCode = 0x00800 // upgrade codes must be equal
		}
	}
}
