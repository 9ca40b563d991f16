/*
 * Wraps each EscapeMode value as a list item whose ToString shows the enum name. One static array
 * holds the shared instances, and GetItem finds the one for a given mode, so a list can select it
 * by reference; it returns null if no instance matches.
 */
using System;
using DataStreams.Csv;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV;

internal class EscapeModeListItem
{
    public static EscapeModeListItem[] EscapeModeListItems = new[]
    {
        new EscapeModeListItem(EscapeMode.DoubleTextQualifier),
        new EscapeModeListItem(EscapeMode.Quotes)
    };

    public EscapeModeListItem(EscapeMode escapeMode)
    {
        EscapeMode = escapeMode;
    }

    public EscapeMode EscapeMode { get; }

    public static EscapeModeListItem GetItem(EscapeMode escapeMode)
    {
        foreach (var item in EscapeModeListItems)
            if (item.EscapeMode == escapeMode)
                return item;

        return null;
    }

    public override string ToString()
    {
        return Enum.GetName(typeof(EscapeMode), EscapeMode);
    }
}
