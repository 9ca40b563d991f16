/*
 * Holds one group configuration: a source and a target group id, a group type, a priority and a
 * fixed flag. All five are set once in the constructor and read back through accessor methods. The
 * two static keys are the data-provider keys under which OrthogonalLayoutStage looks up source and
 * target group data on the graph.
 */
using System.Runtime.CompilerServices;

namespace GraphLayout
{
	internal class GroupSettings
	{
		public const bool Fixed = true;

		public const bool Free = false;

		public const short NoneId = 0;

		public const short SourceId = 1;

		public const short SingleType = 1;

		public const short MultipleType = 2;

		public const short SourceRole = 1;

		public const short TargetRole = 2;

		public const short LowPriority = 0;

		public const short HighPriority = 1;

		public static readonly object SourceGroupKey;

		public static readonly object TargetGroupKey;

		private short sourceGroupId;

		private short targetGroupId;

		private short sourceGroupType;

		private short groupPriority;

		private bool isFixed;

		static GroupSettings()
		{
			SourceGroupKey = "yext.layout.orthogonal.mixed.Group.SOURCE_GROUP_KEY";
			TargetGroupKey = "yext.layout.orthogonal.mixed.Group.TARGET_GROUP_KEY";
		}

		public GroupSettings(short sourceId, short targetId, short type, bool fixedGroup, short priority)
		{
			sourceGroupId = sourceId;
			targetGroupId = targetId;
			sourceGroupType = type;
			isFixed = fixedGroup;
			groupPriority = priority;
		}

		[SpecialName]
		public virtual short SourceGroupId()
		{
			return sourceGroupId;
		}

		[SpecialName]
		public virtual short TargetGroupId()
		{
			return targetGroupId;
		}

		[SpecialName]
		public virtual short SourceGroupType()
		{
			return sourceGroupType;
		}

		[SpecialName]
		public virtual bool IsFixed()
		{
			return isFixed;
		}

		[SpecialName]
		public virtual short GroupPriority()
		{
			return groupPriority;
		}

		[SpecialName]
		public virtual bool IsNotSingleton()
		{
			// Compares the target id with 2, the same value as TargetRole and MultipleType. Any
			// other target id, including NoneId, yields true.
			return !(targetGroupId == 2);
		}

		public virtual bool IsSourceRole()
		{
			// Reads the source group id, not a role field, and is true only when that id equals 1
			// (SourceId).
			return sourceGroupId == 1;
		}

		[SpecialName]
		public virtual bool IsTargetRole()
		{
			// Tests the group type, not a role field, against 2, the value shared by MultipleType
			// and TargetRole.
			return sourceGroupType == 2;
		}
	}
}
