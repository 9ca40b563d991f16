/*
 * Wraps the CSV escape modes as list items whose display text is the enum member name, with a
 * lookup from a mode to its shared item.
 */
using System;
using DataStreams.Csv;

namespace ZalriLio.SQLDataGenerator.Generators.CSV.UI
{

    internal class EscapeModeListItem
    {
        /// <summary>
        /// GetItem hands back these same instances, so a lookup yields an existing item, or null
        /// for a mode not listed here.
        /// </summary>
        public static EscapeModeListItem [] EscapeModeListItems =
           {
            new EscapeModeListItem (EscapeMode.Backslash),
            new EscapeModeListItem (EscapeMode.Quoted)
        };

        public EscapeModeListItem(EscapeMode escapeMode)
        {
            EscapeMode = escapeMode;
        }

        public EscapeMode EscapeMode { get; }

        public static EscapeModeListItem GetItem(EscapeMode acb)
        {
            foreach (var item in EscapeModeListItems)
            {
                if (item.EscapeMode == acb)
                {
                    return item;
                }
            }
            return null;
        }

        public override string ToString()
        {
            return Enum.GetName(typeof(EscapeMode), EscapeMode);
        }

    }

}
