/*
 * Models the default branch of a switch as a single block body, comparing, hashing and printing
 * through that body.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class DefaultCase : IDefaultCase
	{
		private IBlockStatement body;

		#region IDefaultCase Members

		public IBlockStatement Body
		{
			get { return body; }
			set	{ body = value; }
		}

		#endregion

		#region override bool Equals(object)

		/// <summary>
		/// Equality depends only on the bodies, so Body must be set first; two default cases with
		/// equal blocks are equal even if they are different objects.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			IDefaultCase defaultCase = obj as IDefaultCase;
			if (defaultCase != null)
			{
				if (!Body.Equals(defaultCase.Body))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		#endregion

		#region override int GetHashCode()

		public override int GetHashCode()
		{
			return Body.GetHashCode();
		}

		#endregion
		#region override string ToString()

		/// <summary>
		/// Output is "default :" on its own line followed by whatever the body's ToString yields.
		/// </summary>
		public override string ToString()
		{
			string text;
			using (StringWriter writer = new StringWriter())
			{
				writer.Write("default :");
				writer.WriteLine();
				writer.Write(Body.ToString());
				text = writer.ToString();
			}
			return text;
		}
		#endregion
	}
}
