/*
 * Moves each profiled method's recorded first line back to the line that holds its C# signature,
 * carrying that line's profile with it. AdjustFirstLines picks an adjuster for the language and
 * applies it to every method. Visual Basic gets an adjuster that does nothing, and other languages
 * return at once. The search reads the CodeTextBox text, so the control must already hold the
 * source.
 */
using ZalriLio.Profiler.Engine.Performance;
using ZalriLio.Profiler.UI;

/// <summary>
/// Moves each method's first line to the line holding its signature.
/// Only C# sources are adjusted; other languages are left as they are.
/// </summary>
internal static class SourceLineAdjuster
{
	delegate void MethodAdjuster(ProfiledSourceFile sourceFile, SourceMethodInfo method, CodeTextBox sourceTextControl);

	public static void AdjustFirstLines(ProfiledSourceFile sourceFile, SourceMethodInfos sourceFileMethods, 
		CodeTextBox sourceTextControl, SourceLanguage language)
	{
		MethodAdjuster reorderer;
		switch(language)
		{
			case SourceLanguage.CS:
				reorderer = new MethodAdjuster(ReorderCSharp);
				break;
			case SourceLanguage.VB:
				reorderer = new MethodAdjuster(ReorderVisualBasic);
				break;
			default:
				return;
		}

		foreach (SourceMethodInfo method in sourceFileMethods)
		{
			reorderer(sourceFile, method, sourceTextControl);
		}
	}

	static void ReorderCSharp(ProfiledSourceFile sourceFile, SourceMethodInfo method, CodeTextBox sourceTextControl)
	{
		int startLine = method.FirstLine;
		int methodSignatureIndex = -1;
		int startSearchCharIndex = sourceTextControl.GetFirstCharIndexFromLine(startLine);
		// The window ends one character before the next line starts, so the first search covers
		// only the method's current first line.
		int endSearchCharIndex = sourceTextControl.GetFirstCharIndexFromLine(startLine + 1) - 1;
		// go backwards to find the end of the previous function, since that can also stick out
		int startOfPreviousMethod = sourceTextControl.GetFirstCharIndexFromLine(startLine > 10 ? startLine - 10 : 0);
		int lastEndOfMethodChar = sourceTextControl.Text.LastIndexOf("}", startSearchCharIndex);
		// The backward search starts at the later of ten lines earlier or the last '}' before the
		// line, so it stays out of an earlier method. The outer Max with 0 absorbs the -1 that
		// LastIndexOf returns when there is no '}'.
		int maxSearchChar = System.Math.Max(0, System.Math.Max(startOfPreviousMethod, lastEndOfMethodChar));
		// For a display name such as Shapes.Circle.Draw(int), the text after the last '.' or '+'
		// and before '(' gives Draw.
		string searchSig = method.DisplayName.Substring(method.DisplayName.LastIndexOfAny(new char[] { '.', '+'}) + 1);
		searchSig = searchSig.Substring(0, searchSig.IndexOf('('));

		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(sourceTextControl.Text.Substring(startSearchCharIndex, endSearchCharIndex - startSearchCharIndex), searchSig + @"\s*[\(<]");
		bool firstOccurrenceFound = System.Text.RegularExpressions.Regex.IsMatch(sourceTextControl.Text.Substring(startSearchCharIndex, endSearchCharIndex - startSearchCharIndex), searchSig + @"\s*[\(<]");
		if(firstOccurrenceFound)
		{
			methodSignatureIndex = match.Index + startSearchCharIndex;
		}
		else
		{
			// When nothing is found on the first line, the nearest preceding match in the backward
			// window is used, which is the last item in the collection.
			System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(sourceTextControl.Text.Substring(maxSearchChar, startSearchCharIndex - maxSearchChar), searchSig + @"\s*[\(<]");

			if(matches.Count > 0)
			{
				System.Text.RegularExpressions.Match lastMatch = matches[matches.Count - 1];
				methodSignatureIndex = lastMatch.Index + maxSearchChar;
			}
		}

		// With no match anywhere, FirstLine stays as it was; otherwise any existing line profile
		// moves with it to signatureLine + 1.
		if (methodSignatureIndex >= 0)
		{
			int signatureLine = sourceTextControl.GetLineFromCharIndex(methodSignatureIndex);
			LineProfile lp = sourceFile.LineProfiles[method.FirstLine];
			if (lp != null)
			{
				sourceFile.LineProfiles.MoveLine(method.FirstLine, signatureLine + 1);
			}
			method.FirstLine = signatureLine + 1;
		}
	}

	static void ReorderVisualBasic(ProfiledSourceFile sourceFile, SourceMethodInfo method, CodeTextBox sourceTextControl)
	{
		//not relevant to vb.net
	}
}
