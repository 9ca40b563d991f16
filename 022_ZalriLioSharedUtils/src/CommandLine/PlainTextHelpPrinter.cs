using System;
using System.Text;

using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Shared.Utils.CommandLine
{
	internal class PlainTextHelpPrinter : AbstractHelpPrinter
#region Public interface
	{
#region Header & footer
		protected override void PrintHeader()
		{}
	
		protected override void PrintProduct()
		{
			// PadRight pads the newline string itself with '=' up to Columns characters, so the
			// underline is Columns minus the newline length wide. For example, 80 columns with
			// "\r\n" gives 78 '='. The last newline ends that rule line.
			Writer.Write(
				StringUtils.FormatFixedWidth(
					Spec.Product,
					ConsoleHelper.Columns,
					0) +
				Environment.NewLine.PadRight(ConsoleHelper.Columns, '=') +
				Environment.NewLine);
		}
	
		protected override void PrintCopyright()
		{
			Writer.Write(
				StringUtils.FormatFixedWidth(
					Spec.Copyright,
					ConsoleHelper.Columns,
					0) +
				Environment.NewLine +
				Environment.NewLine);
			
			if (Spec.AdditionalCopyright != String.Empty)
			{
				Writer.Write(
					StringUtils.FormatFixedWidth(
						Spec.AdditionalCopyright,
						ConsoleHelper.Columns,
						0) +
					Environment.NewLine +
					Environment.NewLine);
			}
		}

		protected override void PrintFooter()
		{}
#endregion

#region Help
		protected override void PrintCommand()
		{
			Writer.Write(Spec.Command + " -" + Environment.NewLine);
		}
	
		protected override void PrintDescription()
		{
			Writer.Write(
				StringUtils.FormatFixedWidth(
					Spec.Description,
					ConsoleHelper.Columns,
					4));
		
			Writer.Write(
				Environment.NewLine + Environment.NewLine);
		}
#endregion

#region Exit codes
		protected override void PrintExitCodesHeading()
		{
			Writer.Write("Exit Codes" + Environment.NewLine + "==========" + Environment.NewLine);
		}
	
		protected override void PrintExitCode(ExitCodeMetaDefinition code)
		{
			// The code is right-aligned in 5 characters, for example 12 becomes "   12 - ". Those
			// 5 plus " - " make 8, which matches the wrap indent, so continuation lines sit under
			// the text.
			Writer.Write(
				code.Code.ToString().PadLeft(5, ' ') + " - " + 
				StringUtils.FormatFixedWidth(
				code.Text,
				ConsoleHelper.Columns,
				8).Trim() + Environment.NewLine);	// remove the trailing space
		}
	
		protected override void PrintExitCodesFooter()
		{
			Writer.Write(Environment.NewLine);
		}
#endregion

#region Options
		protected override void PrintOptionsHeading()
		{
			Writer.Write("Options" + Environment.NewLine + "=======" + Environment.NewLine);
		}
	
		protected override void PrintArgumentBasicInformation(
			ArgumentMetaDefinition arg)
		{
			// Builds a single usage line, starting with "/" and the argument name, and writes it
			// in one call.
			StringBuilder builder = new StringBuilder("/");
			builder.Append(arg.Name);

			if (arg.Values != ValueMultiplicity.None)
			{
				builder.Append(":");

				// Compound values list each sub-type's display name, joined by the delimiter. For
				// example, with ',' and sub-types a and b the result is "/name:<a>,<b>".
				if (arg.Type == ArgType.Compound)
				{
					CompoundTypeMetaDefinition compoundDef = arg.CompoundDefinition;
					int count = compoundDef.Count;
					for (int i = 0; i < count; i ++)
					{
						builder.Append("<");
						builder.Append(compoundDef[i].DisplayName);
						builder.Append(">");
						if (i < count - 1)
						{
							builder.Append(arg.Delimiter);
						}
					}
				}
				else
				{
					string valueName = arg.ValueName ?? arg.Name;

					builder.Append("<");
					builder.Append(valueName);

					// For a multi-valued argument with value name "file" and delimiter ',', the
					// result is "<file1>,<file2>,...,<fileN". The shared ">" below then closes the
					// last placeholder.
					if (arg.Values == ValueMultiplicity.Multi)
					{
						builder.Append("1>");
						builder.Append(arg.Delimiter);
						builder.Append("<");
						builder.Append(valueName);
						builder.Append("2>");
						builder.Append(arg.Delimiter);
						builder.Append("...");
						builder.Append(arg.Delimiter);
						builder.Append("<");
						builder.Append(valueName);
						builder.Append("N");
					}
					builder.Append(">");
				}
			}

			if (arg.Alias != null)
			{
				builder.Append(" (Alias: /" + arg.Alias + ")");
			}

			if (arg.IsRequired)
				builder.Append(" REQUIRED");

			if (!arg.IsSupported)
				builder.Append(" UNSUPPORTED");

			if (arg.HasDefault)
			{
				builder.Append(" [Default: ");
		
				builder.Append(arg.Default);
			
				builder.Append("]");
			}
			
			builder.Append(Environment.NewLine);

			Writer.Write(builder.ToString());
		}
	
		protected override void PrintArgumentDescription(
			ArgumentMetaDefinition arg)
		{
			// In verbose mode the additional text follows the short description after two spaces
			// and is wrapped together with it as one paragraph.
			Writer.Write(
				StringUtils.FormatFixedWidth(
					arg.GetChildElementText("shortDescription") +
						(CommandLine.IsVerboseMode ? "  " + 
						arg.GetChildElementText("additionalText") : ""),
					ConsoleHelper.Columns,
					4));
		
			Writer.Write(Environment.NewLine);
		}
	
		protected override void PrintDeprecatedHeader()
		{
			Writer.Write(
				Environment.NewLine +
				"Deprecated options" +
				Environment.NewLine +
				"==================" +
				Environment.NewLine);
		}

		protected override void PrintEnumerationValuesHeader(
			SubTypeMetaDefinition subType)
		{
			// The values heading is indented 4 spaces. A sub-type prefix appears only for compound
			// arguments that pass one.
			Writer.Write(Environment.NewLine + "    ");
	
			if (subType != null)
			{
				Writer.Write("<" + subType.DisplayName + "> ");
			}

			Writer.Write("Values -" + Environment.NewLine);
		}
	
		protected override void PrintEnumValueDefinition(
			EnumValMetaDefinition valDef)
		{
			// Each value name sits at 8 spaces and its description wraps at 12, so the description
			// lines stay nested under the value.
			Writer.Write(Environment.NewLine + "        " + valDef.UserValue);
				
			if (!String.IsNullOrEmpty(valDef.UserAlias))
			{
				Writer.Write(" (Alias: " + valDef.UserAlias + ")");
			}
				
			Writer.Write(" -" + Environment.NewLine);
				
			Writer.Write(StringUtils.FormatFixedWidth(
				valDef.Description,
				ConsoleHelper.Columns,
				12));
		}
	
		protected override void PrintDeprecatedEnumValHeader()
		{
			Writer.Write(
				Environment.NewLine + Environment.NewLine + "    " + 
				"Deprecated values - " +
				Environment.NewLine);
		}
	
		protected override void PrintEnumerationFooter()
		{
			Writer.Write(Environment.NewLine + Environment.NewLine);
		}
#endregion
	}
#endregion
}
