/*
 * Saves and restores a comparison result by copying each table's disk store files to and from
 * named entries in a serialized entry store. Entry names join the source and target table names
 * and append each store extension, so saving and loading must see the same table names to find the
 * entries. Loading writes the entries to fresh temporary files and reopens them as disk stores,
 * which rebuilds their statistics.
 */
using System;
using System.IO;
using ZalriLio.Oracle.DataCompare.Results.Store;
using ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.DataCompare.Results
{
	/// <summary>
	/// First serialization implementation, using table names as element names.
	/// </summary>
	public sealed class V0ComparisonResultSerializer : IComparisonResultSerializer
	{
		public void SerializeComparisonResult(ComparisonResult result, ISerializedEntryStore store)
		{
			foreach (TableComparisonResult tableComparisonResult in result.TableResults)
			{
				string entryNameBase = GetBaseEntryName(tableComparisonResult.Settings);
				// Only disk stores can be saved this way, because their files are copied byte for
				// byte.
				var diskStore = tableComparisonResult.ResultStore as DiskComparisonResultStore;
				if (diskStore == null)
					throw new ArgumentException("Result store was a " + tableComparisonResult.ResultStore.GetType().Name +
						", expecting a DiskComparisonResultStore", "result");
				string fileNameBase = diskStore.FilenameBase;
				foreach (string extension in DiskComparisonResultStore.StoreExtensions)
				{
					string fileName = fileNameBase + extension;
					string entryName = entryNameBase + extension;
					// FileShare.Read allows other readers during the copy, but the data file can't
					// be opened until the store's own writer, which uses FileShare.None, has been
					// closed.
					using (var storeFile = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
					using (var entryStream = store.Write(entryName))
					{
						storeFile.CopyTo(entryStream);
					}
				}
			}
		}

		private static string GetBaseEntryName(ITableComparisonSettings tableSettings)
		{
			// A missing table becomes "(empty)"; for example, a source named X with no target
			// gives the base name "X_(empty)".
			string sourceName = tableSettings.SourceTable?.FullyQualifiedName ?? "(empty)";
			string targetName = tableSettings.TargetTable?.FullyQualifiedName ?? "(empty)";
			return sourceName + "_" + targetName;
		}

		public ComparisonResult DeserializeComparisonResult(IComparisonOptions settings, ISerializedEntryStore store)
		{
			var comparisonResult = new ComparisonResult();
			foreach (TableComparisonSettings tableSettings in settings.TableComparisonSettings)
			{
				string entryNameBase = GetBaseEntryName(tableSettings);
				// Each table gets a strategy built from its own column settings, which the
				// reopened store uses to read its rows back.
				var strategy = new OracleSerialisationStrategy(tableSettings.ColumnComparisonSettings, settings);
				string fileNameBase = GenerateFilenameBase();
				foreach (string extension in DiskComparisonResultStore.StoreExtensions)
				{
					string entryName = entryNameBase + extension;
					string fileName = fileNameBase + extension;
					using (var entryStream = store.Read(entryName))
					using (var storeFile = File.Open(fileName, FileMode.Create, FileAccess.Write))
					{
						entryStream.CopyTo(storeFile);
					}
				}
				// Reopening reads every row once to rebuild the counts, so this costs a full pass
				// over each table's data.
				var tableResult = DiskComparisonResultStore.FromExistingFiles(strategy, fileNameBase);
				comparisonResult.TableResults.Items.Add(new TableComparisonResult(tableSettings, tableResult));
			}
			return comparisonResult;
		}

		private static string GenerateFilenameBase()
		{
			string tempRoot = Path.Combine(TemporaryFileManager.DefaultTempPath, "ODC");
			if (!Directory.Exists(tempRoot))
			{
				Directory.CreateDirectory(tempRoot);
			}
			return Path.Combine(tempRoot, TemporaryFileManager.GenerateName("", ""));
		}
	}
}
