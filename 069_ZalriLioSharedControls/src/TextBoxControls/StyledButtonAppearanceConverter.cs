/*
 * Lets a property grid expand an object into its properties, adding nothing to the base converter.
 */
using System.ComponentModel;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	public class StyledButtonAppearanceConverter : ExpandableObjectConverter
	{
		public StyledButtonAppearanceConverter()
		{
		}
	}
}
