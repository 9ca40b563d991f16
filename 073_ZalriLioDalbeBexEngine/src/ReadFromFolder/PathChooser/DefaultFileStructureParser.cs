/*
 * Maps the text of a project setting to a filing style. The texts differ from the enum names; for
 * example, "BySchemaType" gives ByObjectType.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	public static class DefaultFileStructureParser
	{
		public static DefaultFileStructure Parse(string valueForElement)
		{
			switch (valueForElement)
			{
				case "Undefined":
					return DefaultFileStructure.None;

				case "BySchema":
					return DefaultFileStructure.BySchema;

				case "BySchemaType":
					return DefaultFileStructure.ByObjectType;

				case "BySchemaAndSchemaType":
					return DefaultFileStructure.BySchemaThenObjectType;

				default:
					// Any other text, null included, throws, with the text itself passed as the
					// parameter name.
					throw new ArgumentOutOfRangeException(valueForElement);
			}
		}
	}
}
