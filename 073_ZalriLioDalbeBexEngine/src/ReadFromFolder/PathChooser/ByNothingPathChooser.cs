/*
 * Chooses a flat path: the sanitized owner-dot-name filename, with no folder above it.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	internal class ByNothingPathChooser : PathChooserBase
	{
		protected override string GetIdealFilenameInner(IDatabaseObject dbObject, string dotExtension)
		{
			return GetSanitizedFilename(dbObject, dotExtension);
		}
	}
}
