/*
 * Marks a property as an option, with an optional name and default value given through the
 * constructor or named arguments.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        public string Name { get; set; }
        public object DefaultValue { get; set; }

        public OptionAttribute()
        {
        }

        public OptionAttribute(string name)
        {
            Name = name;
        }
    }
}
