/*
 * Runs a command through the shared CommandWindowRunner and matches each line of its output
 * against a module-line regex built once in the static constructor. Group 1 of a match decides
 * whether group 2 holds an assembly path followed by a symbol path, which SplitAssemblyAndPdb
 * separates, or a lone assembly path. Each path found is passed to the optional callbacks, keyed
 * by its file name without extension.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using App.Resources;

namespace AssemblyCaching
{
	internal class AssemblyPathScanner
	{
		private readonly CommandWindowRunner commandRunner;

		private static readonly Regex ModuleLinePattern;

		public AssemblyPathScanner(CommandWindowRunner commandRunner)
		{
			this.commandRunner = commandRunner;
		}

		public void ScanPaths(ZalriLio.Reflector.Addin.Engine.Action<string, string> onAssembly, ZalriLio.Reflector.Addin.Engine.Action<string, string, string> onSymbols)
		{
			string text = commandRunner.RunCommandAndCapture(StringTable2.ReadFragment239840Len34(), StringTable2.ReadFragment239302Len72());
			if (!string.IsNullOrEmpty(text))
			{
				string[] lines = text.Split(new[] { StringTable2.TextAt5666Len4() }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string input in lines)
				{
					Match match = ModuleLinePattern.Match(input);
					if (match.Success)
					{
						string pdbPath = null;
						string value = match.Groups[2].Value;
						string assemblyPath;
						// Only this kind of line carries a symbol path; for the other kind pdbPath
						// stays null when passed to onSymbols.
						if (match.Groups[1].Value == StringTable2.ReadFragment238420Len30())
						{
							assemblyPath = SplitAssemblyAndPdb(value, out pdbPath);
						}
						else
						{
							assemblyPath = value.Trim();
						}
						// Null here means SplitAssemblyAndPdb could not separate the two paths, so
						// the line is skipped.
						if (assemblyPath != null)
						{
							string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(assemblyPath);
							if (onAssembly != null)
							{
								onAssembly(fileNameWithoutExtension, assemblyPath);
							}
							if (onSymbols != null)
							{
								onSymbols(fileNameWithoutExtension, pdbPath, Path.GetFileName(assemblyPath));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// If exactly one adjacent pair of pieces carries the two markers, the split falls between
		/// them: pieces A, B, C with the pair A/B give assembly A and symbols B plus C. With zero
		/// or several pairs, the prefix grows piece by piece until it names an existing file.
		/// </summary>
		private static string SplitAssemblyAndPdb(string paths, out string pdbPath)
		{
			string[] parts = paths.Split(new[]
			{
				StringTable2.ReadFragment356Len2()
			}, StringSplitOptions.None);
			int? splitIndex = null;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (parts[i].Contains(StringTable2.TextAt480Len2()) && parts[i + 1].Contains(StringTable2.ReadFragment294Len2()))
				{
					if (splitIndex == null)
					{
						splitIndex = i + 1;
					}
					else
					{
						splitIndex = null;
						break;
					}
				}
			}
			var stringBuilder = new StringBuilder();
			if (splitIndex != null)
			{
				for (int j = 0; j < splitIndex.Value; j++)
				{
					stringBuilder.Append(parts[j]);
					stringBuilder.Append(StringTable2.ReadFragment356Len2());
				}
			}
			else
			{
				foreach (string part in parts)
				{
					stringBuilder.Append(part);
					if (File.Exists(stringBuilder.ToString()))
					{
						break;
					}
					stringBuilder.Append(StringTable2.ReadFragment356Len2());
				}
			}
			// When no prefix is an existing file, a separator follows every piece, so the builder
			// outgrows the input and both results are null.
			if (stringBuilder.Length >= paths.Length)
			{
				pdbPath = null;
				return null;
			}
			pdbPath = paths.Substring(stringBuilder.Length, paths.Length - stringBuilder.Length).Trim();
			return stringBuilder.ToString().Trim();
		}

		static AssemblyPathScanner()
		{
			ModuleLinePattern = new Regex(StringTable2.ReadFragment237894Len162());
		}
	}
}
