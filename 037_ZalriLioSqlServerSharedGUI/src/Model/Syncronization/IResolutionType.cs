/*
 * A resolution choice with display text, an optional color and a settable type.
 */
using System.Drawing;

using ZalriLio.Compare.CommonUI.Interfaces;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
	public interface IResolutionType
	{
		string Text { get; }

		Color? Color { get; }

		ResolutionType ResolutionType { get; set; }
	}
}
