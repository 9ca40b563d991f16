/*
 * Pads three headings to the same total width, centring each one between runs of the padding
 * character.
 */
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu
{
	internal sealed class HeadingsDisplayFormatter
    {
        private readonly char _paddingCharacter;
        private readonly int _numberOfPaddingCharactersEachSideOfHeading;

        public HeadingsDisplayFormatter(char paddingCharacter, int numberOfPaddingCharactersEachSideOfHeading)
        {
            _paddingCharacter = paddingCharacter;
            _numberOfPaddingCharactersEachSideOfHeading = numberOfPaddingCharactersEachSideOfHeading;
        }

        public (string, string, string) GetHeadings(string headingA, string headingB, string headingC)
        {
            var strings = new[] {headingA, headingB, headingC};
            // Every heading is padded to the length of the longest one; a null heading throws here
            // on Length.
            var targetLength = strings.OrderByDescending(s => s.Length).First().Length;
            return (PadString(headingA, targetLength), PadString(headingB, targetLength), PadString(headingC, targetLength));
        }

        private string PadString(string original, int maxLength)
        {
            // With 3 padding characters per side and a target of 5, the width is 5 + 2 + 6 = 13.
            // "Ab" gets (13 - 2 - 2) / 2 = 4 on the left, then the loop appends 5 on the right, so
            // an odd remainder lands on the right.
            var paddedLength = maxLength + 2 + _numberOfPaddingCharactersEachSideOfHeading * 2;
            var paddingCount = (paddedLength - 2 - original.Length) / 2;
            var paddedString = new string(_paddingCharacter, paddingCount) + " " + original + " ";
            while (paddedString.Length != paddedLength)
            {
                paddedString += _paddingCharacter;
            }

            return paddedString;
        }
    }
}
