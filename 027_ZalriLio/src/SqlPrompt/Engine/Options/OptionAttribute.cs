using System;

namespace ZalriLio.SqlPrompt.Engine.Options
{
    /// <summary>
    /// Attribute to use to mark up public properties as options
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        /// <summary>
        /// The name of this options
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The default value that should be used if an option is missing
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Leaves Name null, so the option name must come from elsewhere or stay unset.
        /// </summary>
        public OptionAttribute()
        {
        }

        public OptionAttribute(string name)
        {
            Name = name;
        }
    }
}
