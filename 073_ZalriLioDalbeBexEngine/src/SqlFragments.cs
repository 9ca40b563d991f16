using System.Collections.Generic;
using System.Text;

internal static partial class SqlFragments
{
	#region helper classes - fragments and fragment list

	/// <summary>
	/// These represent pieces of SQL text we parse out.
	/// </summary>
	internal struct TextFragment
	{
		private int startIndex;
		private string text;
		private FragmentKind kind;

		/// <summary>
		/// Constructor
		/// </summary>
		internal TextFragment(int startIndex, string value, FragmentKind type)
		{
			this.startIndex = startIndex;
			this.text = value;
			this.kind = type;
		}

		/// <summary>
		/// The index of where this fragment starts in the string that we're processing.
		/// </summary>
		internal int StartIndex
		{
			// Position in the source string; joining fragments does not use it, so the joined text
			// depends only on list order.
			get { return startIndex; }
		}

		/// <summary>
		/// The characters that make up the fragment
		/// </summary>
		internal string Text
		{
			get { return text; }
		}

		/// <summary>
		/// What kind of fragment this is
		/// </summary>
		internal FragmentKind Kind
		{
			get { return kind; }
		}
	}

	/// <summary>
	/// An collection of fragments
	/// </summary>
	internal sealed class FragmentList : System.Collections.Generic.List<TextFragment>
	{
		#region methods

		/// <summary>
		/// Return the string value of this list
		/// </summary>
		/// <returns>The string value of this list</returns>
		internal string ToText()
		{
			// Concatenates the fragment texts in list order with no separator, so the list must
			// keep its parse order to rebuild the original text. An empty list gives an empty
			// string.
			StringBuilder ret = new StringBuilder();

			foreach (TextFragment fragment in this) {
				ret.Append(fragment.Text);
			}

			return ret.ToString();
		}

		#endregion
	}
	#endregion
}
