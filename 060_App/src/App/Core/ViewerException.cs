using System;

namespace App.Core
{
	/// <summary>
	/// The Dependency Tracker's own error, which the properties window catches when it can't
	/// put itself where it was last (NodePropertiesForm). Written for this build from that
	/// caller; the original class is in no file.
	/// </summary>
	internal class ViewerException : Exception
	{
	}
}
