/*
 * Supplies the shared base for completion candidates: subclasses provide names, owner and object
 * type, while the base sets the scripted, alias and unresolved flags to false and fixes one sort
 * order. Candidates compare by completion name, then by the localized type label, then by owner,
 * and for columns finally by the owning view or table. Lists of candidates therefore sort into a
 * stable order, grouped by name.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine.Candidates;

namespace ZalriLio.SqlPrompt.Engine
{
	public abstract class AbstractCandidate : ICandidate, IComparable<ICandidate>, IComparable
	{
	    /// <summary>
	    /// Shared read-only empty list that subclasses can return instead of allocating a new one
	    /// each time.
	    /// </summary>
	    protected static readonly IList<ICandidate> s_Empty =
	        new List<ICandidate>(0).AsReadOnly();

		#region ICandidate Members

        public abstract string Name { get; }

        public abstract bool HasOwner { get; }

        public abstract string Owner { get; }

        public abstract string CompletionName { get; }

        public abstract string CompletionText { get; }

		public abstract SqlPromptObjectType ObjectType { get; }

        public abstract bool IsSystemObject { get; }

        public virtual bool IsScripted
		{
			get { return false; }
		}

		public virtual bool IsAlias
		{
			get { return false; }
		}

		public virtual bool IsUnresolved
		{
			get { return false;	}
		}

		#endregion

		/// <summary>
		/// This is the last tie-breaker, reached only after name, type label and owner all tie. For
		/// columns it compares "owner.table" strings: two columns named Id in dbo.A and dbo.B give
		/// "dbo.A" against "dbo.B", which is negative. A candidate that is not an IColumnInfo sorts
		/// first, and every other object type reports a tie.
		/// </summary>
		private int CompareToForObjectType(ICandidate other)
		{
			switch (ObjectType)
			{
				case SqlPromptObjectType.Column:
					var thisColumn = this as IColumnInfo;
					var otherColumn = other as IColumnInfo;

					if (thisColumn == null && otherColumn == null) return 0;
					if (thisColumn == null) return -1;
					if (otherColumn == null) return 1;
					return String.Format("{0}.{1}", thisColumn.ViewTableOwner, thisColumn.ViewTableName).CompareTo(
						String.Format("{0}.{1}", otherColumn.ViewTableOwner, otherColumn.ViewTableName));
				case SqlPromptObjectType.Parameter:
					// Parameters are singly declared, and ordered
					return 0;

                default:
					return 0;
			}
		}

	    public virtual int CompareTo(ICandidate other)
	    {
	        if (other == null)
	            throw new ArgumentNullException("other");

            int result;

            var thislocal = CompletionName;
            var otherlocal = other.CompletionName;
            // A null completion name sorts before any non-null one, and two nulls tie.
            if (thislocal == null && otherlocal == null)
            {
                result = 0;
            }
            else if (thislocal == null)
            {
                result = -1;
            }
            else if (otherlocal == null)
            {
                result = 1;
            }
            else
            {
                result = thislocal.CompareTo(otherlocal);
            }

	        if (result == 0)
		    {
                // When names tie, the localized type label decides, so same-named candidates are
                // grouped by kind in display-language order.
                result = ObjectTypeHelper.GetI18nTypeString(ObjectType).CompareTo(ObjectTypeHelper.GetI18nTypeString(other.ObjectType));
				if (result == 0)
				{
					// A side with no owner counts as the empty string, so an unowned candidate
					// sorts before an owned one with the same name and type.
					if (HasOwner)
					{
						result = Owner.CompareTo(other.HasOwner ? other.Owner : "");
						if (result == 0)
						{
							return CompareToForObjectType(other);
						}
					}
					else if (other.HasOwner)
					{
						result = "".CompareTo(other.Owner);
						if (result == 0)
						{
							return CompareToForObjectType(other);
						}
					}
					else
					{
						return CompareToForObjectType(other);
					}
				}
			}
		    return result;
		}

		/// <summary>
		/// Any object that is not an ICandidate becomes null here, so it raises
		/// ArgumentNullException instead of returning an order.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			return CompareTo(obj as ICandidate);
		}
	}
}
