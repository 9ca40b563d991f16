/*
 * Maps a data source kind and an icon size to a tinted image. A public overload calls GetIcon,
 * which dispatches on the source kind to one private per-kind switch. That switch picks the glyph
 * for the size, and HoneycombImageCache renders it with either a Hue or an arbitrary Color. Only
 * three sizes are supported for every kind, and any other kind or size raises
 * ArgumentOutOfRangeException.
 */
namespace ZalriLio.SqlServer.SharedGUI.Images.Helpers
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using Compare.CommonUI.Interfaces;
	using Compare.CommonUI.Shared;
	using Compare.CommonUI.Interfaces.CurrentProjectService;

	public static class DataSourceImagesHelper
	{
		/// <summary>
		/// Use this overload for a palette hue; the Color overload below tints the same glyph with
		/// any colour.
		/// </summary>
		public static Image GetDataSourceImage(DataSourceType dataSourceType, DataSourceImageSize size, Hue hue)
		{
			// GetIcon is evaluated before the cache lookup, so an unknown source kind or size
			// throws without touching the cache.
			return HoneycombImageCache.GetImage(GetIcon(dataSourceType, size), hue);
		}

		public static Image GetDataSourceImage(DataSourceType dataSourceType, DataSourceImageSize size, Color color)
		{
			// The glyph choice is identical to the Hue overload; only the tint argument passed to
			// the cache differs.
			return HoneycombImageCache.GetImage(GetIcon(dataSourceType, size), color);
		}

		/// <summary>
		/// This is a two-stage lookup: the source kind picks one of six per-kind tables and the
		/// size picks a row within it. For example, Backup at Regular32 goes through GetBackupImage
		/// and yields backup_32x32.
		/// </summary>
		private static HoneycombImage GetIcon(DataSourceType dataSourceType, DataSourceImageSize size)
		{			
			switch (dataSourceType)
			{
				case DataSourceType.Database:
					return GetLiveDatabaseImage(size);
				case DataSourceType.SnapShot:
					return GetSnapshotImage(size);
				case DataSourceType.Backup:
					return GetBackupImage(size);
				case DataSourceType.Script:
					return GetScriptImage(size);
				case DataSourceType.SourceControl:
					return GetSourceControlImage(size);
				case DataSourceType.ScaSqlProject:
					return GetScaProjectImage(size);
				default:
					// A source kind added to the enum without a case here fails at runtime rather
					// than falling back to some default icon.
					throw new ArgumentOutOfRangeException(nameof(dataSourceType));
			}
		}

		private static HoneycombImage GetSourceControlImage(DataSourceImageSize size)
		{
			// Unlike the arrow helper, the size label equals the glyph size here, so Small16 maps
			// to a 16x16 glyph.
			switch (size)
			{
				case DataSourceImageSize.Small16:
					return HoneycombImage.sourcecontrol_16x16;
				case DataSourceImageSize.Regular32:
					return HoneycombImage.sourcecontrol_32x32;
				case DataSourceImageSize.Regular48:
					return HoneycombImage.sourcecontrol_48x48;
				default:
					// Only Small16, Regular32 and Regular48 are accepted; every other size value
					// throws.
					throw new ArgumentOutOfRangeException(nameof(size));
			}
		}

		private static HoneycombImage GetScaProjectImage(DataSourceImageSize size)
		{
			switch (size)
			{
				case DataSourceImageSize.Small16:
					return HoneycombImage.sca_16x16;
				case DataSourceImageSize.Regular32:
					return HoneycombImage.sca_32x32;
				case DataSourceImageSize.Regular48:
					return HoneycombImage.sca_48x48;
				default:
					throw new ArgumentOutOfRangeException(nameof(size));
			}
		}

		private static HoneycombImage GetLiveDatabaseImage(DataSourceImageSize size)
		{
			// All six per-kind switches share these same three sizes, so a new size has to be
			// added to each of them.
			switch (size)
			{
				case DataSourceImageSize.Small16:
					return HoneycombImage.database_16x16;
				case DataSourceImageSize.Regular32:
					return HoneycombImage.database_32x32;
				case DataSourceImageSize.Regular48:
					return HoneycombImage.database_48x48;
				default:
					throw new ArgumentOutOfRangeException(nameof(size));
			}
		}

		private static HoneycombImage GetSnapshotImage(DataSourceImageSize size)
		{
			switch (size)
			{
				case DataSourceImageSize.Small16:
					return HoneycombImage.snapshot_16x16;
				case DataSourceImageSize.Regular32:
					return HoneycombImage.snapshot_32x32;
				case DataSourceImageSize.Regular48:
					return HoneycombImage.snapshot_48x48;
				default:
					throw new ArgumentOutOfRangeException(nameof(size));
			}
		}

		private static HoneycombImage GetBackupImage(
			DataSourceImageSize size)
		{
			switch (size)
			{
				case DataSourceImageSize.Small16:
					return HoneycombImage.backup_16x16;
				case DataSourceImageSize.Regular32:
					return HoneycombImage.backup_32x32;
				case DataSourceImageSize.Regular48:
					return HoneycombImage.backup_48x48;
				default:
					throw new ArgumentOutOfRangeException(nameof(size));
			}
		}

		private static HoneycombImage GetScriptImage(DataSourceImageSize size)
		{
			switch (size)
			{
				case DataSourceImageSize.Small16:
					return HoneycombImage.scripts_16x16;
				case DataSourceImageSize.Regular32:
					return HoneycombImage.scripts_32x32;
				case DataSourceImageSize.Regular48:
					return HoneycombImage.scripts_48x48;
				default:
					throw new ArgumentOutOfRangeException(nameof(size));
			}
		}
	}
}
