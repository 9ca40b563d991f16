/*
 * A permission candidate in a string-based tree. CreateChild makes every child it builds a
 * PermissionCandidate whose parent is this node.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	#region PermissionCandidate
	
	public class PermissionCandidate : AbstractTreeNodeCandidate
	{
		#region Constructor and properties
		
		public PermissionCandidate(string candidateString, PermissionCandidate parent)
			:base(candidateString, parent)
		{
		}

		public override SqlPromptObjectType ObjectType
		{
			get
			{
				return SqlPromptObjectType.Permission;
			}
		}


		protected override AbstractTreeNodeCandidate CreateChild(string candidateString)
		{
			return new PermissionCandidate(candidateString, this);
		}

		#endregion
	}

	#endregion
}
