/*
 * Wraps a config element as a numbered message: the number is an integer attribute, Format prints
 * it before the message text, and CompareTo sorts messages by it in ascending order.
 */
namespace Configuration2
{
    using Rules;
    using PlatformDetection;
    using App.Resources;
    using System;
    using System.Resources;

    internal class CodedMessage : ConfigElement, IComparable<CodedMessage>
    {
        internal int GetCode()
        {
            return int.Parse(this.GetAttribute(StringTable2.TextAt2098Len10()));
        }


        public string Format()
        {
            // The code is right-aligned in five characters, so 42 becomes "   42", followed by the
            // separator and the text wrapped to the console column count.
            return (this.GetCode().ToString().PadLeft(5) + StringTable2.TextAt572Len6() + TextWrapper.Wrap(this.GetText(), ConsoleSettings.GetColumnCount(), 8).Trim());
        }

        public override string ToString()
        {
            return this.Format();
        }


        public int CompareTo(CodedMessage other)
        {
            return (this.GetCode() - other.GetCode());
        }
    }
}
