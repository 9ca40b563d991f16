/*
 * Combines a Switch2 value, a language and a language version into one value whose equality and
 * hash code depend on all three fields. A static constructor builds one instance for every
 * combination of the three enums' values and stores them in allSelections.
 */
using System;
using System.Collections;
using AppSupport;

namespace ZalriLio.Reflector.Tools
{
    public class FrameworkLanguageSelection
    {
        private static readonly IEnumerable allSelections;
        private readonly Switch2 framework;
        private readonly LanguageSelection languageSelection;
        private readonly LanguageVersion languageVersion;

        static FrameworkLanguageSelection()
        {
            // Nests language, then Switch2, then version, so the count is the product of the enum
            // sizes; for example, 2 × 3 × 4 gives 24 entries.
            ArrayList cells = new ArrayList();
            foreach (LanguageSelection language in Enum.GetValues(typeof(LanguageSelection)))
            {
                foreach (Switch2 frameworkValue in Enum.GetValues(typeof(Switch2)))
                {
                    foreach (LanguageVersion version in Enum.GetValues(typeof(LanguageVersion)))
                        cells.Add(new FrameworkLanguageSelection(frameworkValue, language, version));
                }
            }
            FrameworkLanguageSelection.allSelections = (IEnumerable)cells;
        }

        public FrameworkLanguageSelection(Switch2 framework, LanguageSelection languageSelection, LanguageVersion languageVersion)
        {
            this.framework = framework;
            this.languageSelection = languageSelection;
            this.languageVersion = languageVersion;
        }

        /// <summary>
        /// The framework relating to these settings.
        /// </summary>
        public Switch2 GetFrameworkType()
        {
            return this.framework;
        }

        /// <summary>
        /// The language relating to these settings.
        /// </summary>
        public LanguageSelection Language
        {
            get
            {
                return this.languageSelection;
            }
        }

        /// <summary>
        /// The language version relating to these settings.
        /// </summary>
        public LanguageVersion GetLanguageVersion()
        {
            return this.languageVersion;
        }

        /// <summary>
        /// A null argument is never equal, the same reference always is, and otherwise all three
        /// fields must match.
        /// </summary>
        public bool Equals(FrameworkLanguageSelection other)
        {
            if (object.ReferenceEquals((object)null, (object)other))
                return false;
            if (object.ReferenceEquals((object)this, (object)other))
                return true;
            return object.Equals((object)other.framework, (object)this.framework) && object.Equals((object)other.languageSelection, (object)this.languageSelection) && object.Equals((object)other.languageVersion, (object)this.languageVersion);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals((object)null, obj))
                return false;
            if (object.ReferenceEquals((object)this, obj))
                return true;
            // The exact type check means a subclass instance never equals one of this class, which
            // keeps Equals symmetric.
            if (obj.GetType() != typeof(FrameworkLanguageSelection))
                return false;
            else
                return this.Equals((FrameworkLanguageSelection)obj);
        }

        public override int GetHashCode()
        {
            // Weights the fields by 397 and 7; for example, enum hash codes of 1, 2 and 3 give 397
            // + 14 + 3 = 414.
            return this.framework.GetHashCode() * 397 + this.languageSelection.GetHashCode() * 7 + this.languageVersion.GetHashCode();
        }
    }
}
