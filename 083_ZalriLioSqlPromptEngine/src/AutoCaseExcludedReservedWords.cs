/*
 * A word list with no defaults, stored as Word elements inside an AutoCaseExcludedReservedWords
 * element; each constructor passes straight to the base list's matching form.
 */
using System.Xml;

namespace ZalriLio.SqlPrompt.Engine
{
    public sealed class AutoCaseExcludedReservedWords : AbstractOptionWordList
    {
        /// <summary>
        /// Empty, so PopulateWithDefaults and ResetToDefaults leave the list with no words.
        /// </summary>
        private static readonly string[] defaults = new string[]
            {
            };

        public AutoCaseExcludedReservedWords(AutoCaseExcludedReservedWords source)
            : base(source)
        {
		}

        public AutoCaseExcludedReservedWords()
            : base()
        {
        }

        public AutoCaseExcludedReservedWords(bool populateDefaults)
            : base(populateDefaults)
        {
        }

        public AutoCaseExcludedReservedWords(XmlReader reader)
            : base(reader)
        {
        }

        #region AbstractOptionWordList Members

        protected override string ListElementName
        {
            get { return "AutoCaseExcludedReservedWords"; }
        }

        protected override string WordElementName
        {
            get { return "Word"; }
        }

        protected override string[] Defaults
        {
            get { return defaults; }
        }

        #endregion
    }
}
