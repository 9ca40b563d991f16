/*
 * Builds a reference string for the member at the caret of the active editor window. DTE commands
 * are run, the whole window text is captured, and the caret is moved back. The first line matching
 * TypeLinePattern supplies the type name, and an optional prefix line above it is added in front.
 * The assembly name comes from the document path. From the caret line, a chain of regexes picks
 * the member form. BuildReference hands the result to DocUrlBuilder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using App.Resources;
using EnvDTE;
using EnvDTE80;
using log4net;
using LoggingSupport;

namespace AssemblyCaching
{
	internal class MemberReferenceBuilder
	{
		private readonly DTE2 dte;

		private static readonly ILog Log;
		private static readonly Regex TypeLinePattern;
		private static readonly Regex MethodLinePattern;
		private static readonly Regex NamedMemberPattern;
		private static readonly Regex BlockMemberPattern;
		private static readonly Regex SeparatedMemberPattern;
		private static readonly Regex TypeNamePattern;
		private static readonly Regex AssemblyPathPattern;
		private static readonly Regex SecondNamedMemberPattern;
		private static readonly Regex PlainMemberPattern;

		public MemberReferenceBuilder(DTE2 dte) => this.dte = dte;

		/// <summary>
		/// Reading failures surface as ApplicationException, which this method does not catch.
		/// </summary>
		public string BuildReference() => new DocUrlBuilder(false).GetDocUrl(ReadMemberAtCursor());

		private string ReadMemberAtCursor()
		{
			Window activeWindow = dte.ActiveWindow;
			dte.ExecuteCommand(StringTable2.ReadFragment13820Len36(), "");
			dte.ExecuteCommand(StringTable2.ReadFragment13192Len56(), "");
			var textSelection = (TextSelection) activeWindow.Selection;
			// CurrentLine is 1-based. The 0-based value indexes the split lines below, and adding
			// 1 back returns the caret to the start of its original line after SelectAll.
			int currentLine = textSelection.CurrentLine - 1;
			textSelection.SelectAll();
			string text = textSelection.Text;
			// A failed caret move is ignored, since the text has already been captured.
			try
			{
				textSelection.MoveTo(currentLine + 1, 1, false);
			}
			catch (ArgumentException)
			{
			}
			catch (System.Runtime.InteropServices.COMException)
			{
			}
			string[] lines = text.Split(new string[]
			{
				StringTable2.TextAt5666Len4()
			}, StringSplitOptions.None);
			string prefix = null;
			string proposedValue = null;
			// The loop stops at the first type line, so prefix holds the last prefix line above
			// it, minus its first 10 characters.
			foreach (string candidate in lines)
			{
				if (candidate.StartsWith(StringTable2.ReadFragment11538Len18()))
				{
					prefix = candidate.Substring(10);
				}
				Match typeMatch = TypeLinePattern.Match(candidate);
				if (typeMatch.Success)
				{
					proposedValue = typeMatch.Groups[typeMatch.Groups.Count - 1].Value.Trim();
					break;
				}
			}
			if (proposedValue == null)
			{
				Log.Warn(StringTable2.ReadFragment12332Len108());
				Log.Warn(text);
				throw new ApplicationException(StringTable2.ReadFragment10402Len106());
			}
			// A missing prefix becomes empty so the concatenations below need no null checks;
			// otherwise a separator is appended to it.
			if (prefix == null)
			{
				prefix = "";
			}
			else
			{
				prefix += StringTable2.TextAt480Len2();
			}
			string fullName = activeWindow.Document.FullName;
			Match pathMatch = AssemblyPathPattern.Match(fullName);
			if (!pathMatch.Success)
			{
				Log.Warn(StringTable2.ReadFragment6512Len112());
				Log.Warn(fullName);
				throw new ApplicationException(StringTable2.ReadFragment4532Len110());
			}
			string pathPart = pathMatch.Groups[1].Value;
			string assemblyName = GetAssemblyName(pathPart);
			string line = lines[currentLine];
			// Skips blank lines and lines starting with either marker, moving down from the caret,
			// and throws if the text ends first.
			while (line.Trim().StartsWith(StringTable2.ReadFragment290Len2()) || line.Trim().StartsWith(StringTable2.ReadFragment2132Len4()) || line.Trim().Length == 0)
			{
				currentLine++;
				if (currentLine >= lines.Length)
				{
					throw new ApplicationException(StringTable2.ReadFragment3150Len78());
				}
				line = lines[currentLine];
			}
			// The first pattern that matches decides the reference shape, so reordering these
			// checks changes the output for lines that more than one pattern accepts.
			Match methodMatch = MethodLinePattern.Match(line);
			if (methodMatch.Success)
			{
				string signature = methodMatch.Groups[1].Value;
				int parenIndex = signature.IndexOf('(');
				// Takes the text between the first '(' and the last character: 'Foo(int a)' gives
				// 'int a'.
				string parameterText = signature.Substring(parenIndex + 1, signature.Length - parenIndex - 2).Trim();
				var parameters = new List<string>();
				var current = new StringBuilder();
				int depth = 0;
				// Splits on commas followed by a space only at generic depth 0, and drops spaces
				// inside angle brackets. For 'Dictionary<string, int> map, int count' this gives
				// 'Dictionary<string,int> map' and 'int count'.
				for (int i = 0; i < parameterText.Length; i++)
				{
					switch (parameterText[i])
					{
					case '<':
						depth++;
						break;
					case '>':
						depth--;
						break;
					case ',':
						if (depth == 0 && ' ' == parameterText[i + 1])
						{
							parameters.Add(current.ToString().Trim());
							current = new StringBuilder();
							continue;
						}
						break;
					case ' ':
						if (depth > 0)
						{
							continue;
						}
						break;
					}
					current.Append(parameterText[i]);
				}
				if (current.Length != 0)
				{
					parameters.Add(current.ToString().Trim());
				}
				for (int j = 0; j < parameters.Count; j++)
				{
					string parameter = parameters[j];
					// Cuts at the last space to drop the parameter name, so 'int count' becomes
					// 'int'.
					parameters[j] = parameter.Substring(0, parameter.LastIndexOf(' '));
				}
				string parameterTypes = string.Join(StringTable2.ReadFragment932Len4(), parameters.ToArray());
				string methodName = signature.Substring(0, parenIndex).Trim() + StringTable2.ReadFragment86Len2() + parameterTypes + StringTable2.ReadFragment204Len2();
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue + StringTable2.ReadFragment1188Len2() + methodName;
			}
			Match typeLineMatch = TypeLinePattern.Match(line);
			if (typeLineMatch.Success)
			{
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue;
			}
			Match namedMatch = NamedMemberPattern.Match(line);
			if (namedMatch.Success)
			{
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue + StringTable2.ReadFragment1188Len2() + namedMatch.Groups[1].Value;
			}
			Match typeNameMatch = TypeNamePattern.Match(line);
			if (typeNameMatch.Success)
			{
				// Here the type name comes from the line itself rather than from proposedValue.
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + typeNameMatch.Groups[2].Value;
			}
			Match separatedMatch = SeparatedMemberPattern.Match(line);
			if (separatedMatch.Success)
			{
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue + StringTable2.ReadFragment204114Len14() + separatedMatch.Groups[1].Value;
			}
			Match secondNamedMatch = SecondNamedMemberPattern.Match(line);
			if (secondNamedMatch.Success)
			{
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue + StringTable2.ReadFragment1188Len2() + secondNamedMatch.Groups[1].Value;
			}
			Match blockMatch = BlockMemberPattern.Match(line);
			// Accepted only when the following line, trimmed, equals a fixed fragment.
			if (blockMatch.Success && lines[currentLine + 1].Trim() == StringTable2.ReadFragment442Len2())
			{
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue + StringTable2.ReadFragment1188Len2() + blockMatch.Groups[1].Value;
			}
			Match plainMatch = PlainMemberPattern.Match(line);
			if (plainMatch.Success)
			{
				return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue;
			}
			return StringTable2.ReadFragment44344Len14() + assemblyName + StringTable2.ReadFragment1188Len2() + prefix + proposedValue;
		}

		/// <summary>
		/// One specific path maps to a fixed name; any other path gives its file name without
		/// extension.
		/// </summary>
		private static string GetAssemblyName(string path)
		{
			if (path != null && path == StringTable2.ReadFragment205460Len56())
			{
				return StringTable2.ReadFragment28214Len16();
			}
			return Path.GetFileNameWithoutExtension(path);
		}

		static MemberReferenceBuilder()
		{
			Log = LogService2.GetLogger(StringTable2.ReadFragment1958Len98());
			TypeLinePattern = new Regex(StringTable2.ReadFragment78Len224());
			MethodLinePattern = new Regex(StringTable2.ReadFragment245658Len48());
			NamedMemberPattern = new Regex(StringTable2.ReadFragment244502Len46());
			BlockMemberPattern = new Regex(StringTable2.ReadFragment132210Len32());
			SeparatedMemberPattern = new Regex(StringTable2.ReadFragment243508Len58());
			TypeNamePattern = new Regex(StringTable2.ReadFragment242604Len176());
			AssemblyPathPattern = new Regex(StringTable2.ReadFragment240714Len28());
			SecondNamedMemberPattern = new Regex(StringTable2.ReadFragment128230Len26());
			PlainMemberPattern = new Regex(StringTable2.ReadFragment240148Len32());
		}
	}
}
