/*
 * Holds one MS_Description property from DescriptionQuery; ClassId, MajorId and MinorId together
 * identify what the property describes.
 */
namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects
{
	internal sealed class Description
	{
		public int ClassId { get; }
		public int MajorId { get; }
		public int MinorId { get; }
		public string Value { get; }

		public Description(int classId, int majorId, int minorId, string value)
		{
			ClassId = classId;
			MajorId = majorId;
			MinorId = minorId;
			Value = value;
		}
	}
}
