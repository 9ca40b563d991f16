/*
 * Holds the part of a query after its first from clause: an ordered list of clauses, a final
 * operation and an optional continuation. Equals compares the operation, then the clauses pairwise
 * in order, then the continuation. ToString joins the same three parts with single spaces, and
 * GetHashCode uses the operation alone, which equal bodies always share.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class QueryBody : IQueryBody
	{
		#region Clauses

		/// <summary>
		/// Created lazily by the Clauses getter, so it can be null until first read.
		/// </summary>
		IQueryClauseCollection clauses;

		public IQueryClauseCollection Clauses
		{
			get
			{
				if (this.clauses == null)
					this.clauses = new QueryClauseCollection();
				return this.clauses;
			}
		}

		#endregion

		#region Operation

		IQueryOperation operation;

		public IQueryOperation Operation
		{
			get { return this.operation; }
			set { this.operation = value; }
		}

		#endregion

		#region Continuation

		IQueryContinuation continuation;

		public IQueryContinuation Continuation
		{
			get { return this.continuation; }
			set { this.continuation = value; }
		}

		#endregion

		#region IEquatable Members

		public override int GetHashCode()
		{
			return this.Operation.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IQueryBody other = obj as IQueryBody;
			if (other != null)
			{
				if (!this.Operation.Equals(other.Operation))
					return false;
				// Counts are checked first so the pairwise loop never indexes past the shorter
				// list.
				if (this.Clauses.Count != other.Clauses.Count)
					return false;
				for (int index = 0; index < this.Clauses.Count; index++)
				{
					// Order matters: the same clauses in another order make the bodies unequal.
					if (!this.Clauses[index].Equals(other.Clauses[index]))
						return false;
				}
				// Null check first: a body with a continuation never equals one without;
				// otherwise the continuations are compared by their contents.
				if ((this.Continuation == null) != (other.Continuation == null))
					return false;
				if (this.Continuation != null && !this.Continuation.Equals(other.Continuation))
					return false;
				return true;
			}
			return false;
		}

		#endregion

		#region ToString

		/// <summary>
		/// For example, clauses A and B with operation O and continuation C give "A B O C"; with no
		/// continuation the text ends at "O".
		/// </summary>
		public override string ToString()
		{
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				for (int index = 0; index < this.Clauses.Count; index++)
				{
					stringWriter.Write(this.Clauses[index].ToString());
					// Each clause is followed by a space, so the operation always starts after a
					// separator, even when there are no clauses.
					stringWriter.Write(' ');
				}

				stringWriter.Write(this.Operation.ToString());

				if (this.Continuation != null)
				{
					stringWriter.Write(' ');
					stringWriter.Write(this.Continuation.ToString());
				}

				return stringWriter.ToString();
			}
		}

		#endregion
	}
}
