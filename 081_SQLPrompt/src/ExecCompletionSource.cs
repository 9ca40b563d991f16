/*
 * Offers completions for the text after a leading exec or execute keyword; WillHandle and
 * LookupOptions test the same case-insensitive pattern. LookupOptions splits the rest into up to
 * three name parts and compares their dotted form with the dotted non-empty Context.Filters. An
 * empty remainder or an equal comparison yields only the exec keywords. Otherwise
 * Context.Options.CollectColumns fills three parallel lists, and each matched object is added as a
 * Variable item unless it counts as already present. Null is always returned.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Completes object names after an exec statement
/// </summary>
internal class ExecCompletionSource : CompletionSource
{
    public ExecCompletionSource(ConnectionContext context) : base(context)
    {
    }

    public override string LookupOptions(ArrayList result)
    {
        //check if it's a misc 'exec' query...
        Match execBlockMatch = Regex.Match(Context.DatabaseName, "^\\s*exec(ute)?\\s+", RegexOptions.IgnoreCase);
        // For example "EXECUTE  dbo.p" leaves "dbo.p" as afterExec.
        string afterExec = Context.DatabaseName.Substring(execBlockMatch.Length);

        //Handle the special case that we just have 'exec ' typed in
        if (afterExec.Length == 0)
        {
            AddAutocompletedExecListKeywords(result, CompletionItem.ExecKeywords);
            return null;
        }

        StringBuilder builderOne = new StringBuilder();
        StringBuilder builderTwo = new StringBuilder();
        StringBuilder builderThree = new StringBuilder();

        CompletionSource.SplitName(afterExec, builderOne, builderTwo, builderThree);

        // Examples: only a third part "p" gives "p."; parts "dbo" and "p" give "dbo.p."; all three
        // give "db.dbo.p.". The boolean from SplitName is not checked.
        string prefixOfWhatToLookup = "....";
        if (builderOne.Length == 0 && builderTwo.Length == 0)
        {
            prefixOfWhatToLookup = builderThree.ToString() + ".";
        }
        else if (builderOne.Length == 0)
        {
            prefixOfWhatToLookup = builderTwo.ToString() + "." + builderThree.ToString() + ".";
        }
        else
        {
            prefixOfWhatToLookup = builderOne + "." + builderTwo + "." + builderThree + ".";
        }

        //the beginning of the string that's actually typed out.
        string typedText = "";
        // Empty filters are skipped, so ["db", "", "p"] gives "db.p.".
        for (int i = 0; i < Context.Filters.Length; i++)
        {
            if (Context.Filters[i].Length != 0)
            {
                typedText += Context.Filters[i] + ".";
            }
        }

        // When the last part is empty the prefix ends in "..", for example "db.dbo..". The built
        // text would then be "db.dbo.", so one more dot is added to let the two compare equal.
        if (prefixOfWhatToLookup.EndsWith("..") && !typedText.EndsWith("..") && typedText.EndsWith("."))
        {
            typedText += ".";
        }

        // Equality means only the qualifying parts have been typed, so the keyword list is offered
        // instead of objects.
        if (typedText == prefixOfWhatToLookup)
        {
            AddAutocompletedExecListKeywords(result, CompletionItem.ExecKeywords);
            return null;
        }

        ArrayList firstPartsToLookup = new ArrayList();
        ArrayList secondPartsToLookup = new ArrayList();
        ArrayList offsetFromCursor = new ArrayList();

        // The three lists are filled in parallel and read back with one shared index.
        Context.Options.CollectColumns(SchemaObjectKind.Procedure, IdentifierQuoter.QuoteIdentifier(builderOne), "'" + builderTwo + "'","'" + builderThree +"'",firstPartsToLookup, secondPartsToLookup, offsetFromCursor);

        //Now the dictionary has been searched, we filter the response by looking at what's after the cursor
        int count = 0;
        foreach (string matchedObject in firstPartsToLookup)
        {
            // An object is skipped as present when found in Context.ServerName and not followed by
            // an identifier character. It is added when not found, or when an identifier character
            // follows it.
            int indexAfterCursor = Context.ServerName.IndexOf(matchedObject);
            bool alreadyPresent = true;
            if (indexAfterCursor != -1)
            {
                if (indexAfterCursor + matchedObject.Length < Context.ServerName.Length)
                {
                    char characterAfter = Context.DatabaseName[indexAfterCursor + matchedObject.Length];
                    if (IdentifierQuoter.IsIdentifierChar(characterAfter))
                    {
                        alreadyPresent = false;
                    }
                }
            }else
            {
                alreadyPresent = false;
            }
            // count advances before the skip check, so the three lists stay aligned even for
            // skipped objects.
            int index = (int)offsetFromCursor[count];
            string description = secondPartsToLookup[count++] as string;
            if (alreadyPresent)
                continue;
            CompletionItem referenceThis = new CompletionItem(SchemaObjectKind.Variable, matchedObject, null,description, index);
            result.Add(referenceThis);
        }

        string nameBeforeCursor = Context.Filters.Length == 0 ? "" : Context.Filters[0];
        // Both positions move back by the length of the first filter, not the last.
        Context.PageIndex = Context.Port - nameBeforeCursor.Length;
        Context.PageSize = Context.Timeout - nameBeforeCursor.Length;

        return null;
    }

    public override bool WillHandle()
    {
        return Regex.IsMatch(Context.DatabaseName, "^\\s*exec(ute)?\\s+", RegexOptions.IgnoreCase);
    }
}
