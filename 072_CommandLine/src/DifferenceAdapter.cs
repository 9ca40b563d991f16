/*
 * Presents an engine Difference through the IDifference interface. Each value is read from the
 * wrapped difference on every access, so it reflects later changes to that difference.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsCommandLine;

/// <summary>
/// Wraps the interface difference to abstract out difference from UI interaction.
/// </summary>
sealed class DifferenceAdapter : IDifference
{
    private readonly Difference engineDifference;

    public DifferenceAdapter(Difference engineDifference)
    {
        this.engineDifference = engineDifference;
    }

    public Difference GetEngineDifference()
    {
        return engineDifference;
    }

    #region IDifference Members

    public string ObjectTypeName
    {
        get { return engineDifference.DatabaseObjectType.ToString(); }
    }

    public string DifferenceName
    {
        get { return engineDifference.Name; }
    }

    public IDatabaseObject Obj1
    {
        get { return engineDifference.ObjectIn1; }
    }

    public IDatabaseObject Obj2
    {
        get { return engineDifference.ObjectIn2; }
    }

    public string[] DifferenceSummaryLines
    {
        get
        {
            string Line1 = String.Empty;
            string Line2 = String.Empty;

            // Each side gets a four-character marker, and the two are joined into one string.
            // Different gives "<>  <>  " and Identical gives "==  ==  "; OnlyIn1 puts ">>" first
            // followed by blanks, and OnlyIn2 puts blanks first followed by "<<". A type not
            // listed leaves both empty, giving an empty string.
            switch (engineDifference.Type)
            {
                case DifferenceType.Different:
                    Line1 = "<>  ";
                    Line2 = Line1;
                    break;
                case DifferenceType.Identical:
                    Line1 = "==  ";
                    Line2 = Line1;
                    break;
                case DifferenceType.OnlyIn1:
                    Line1 = ">>  ";
                    Line2 = "    ";
                    break;
                case DifferenceType.OnlyIn2:
                    Line1 = "    ";
                    Line2 = "<<  ";
                    break;
            }

            // The array always has exactly one element.
            return new String[] {Line1 + Line2};
        }
    }

    #endregion
}
