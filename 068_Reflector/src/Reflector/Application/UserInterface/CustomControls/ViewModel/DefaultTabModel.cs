/*
 * Immutable tab model that returns the image, header text and tag it was given at construction;
 * the tab model factory stores a CodeIdentifier as the tag.
 */
namespace Reflector.Application.UserInterface.CustomControls.ViewModel
{
    using System.Windows.Media;

    class DefaultTabModel : AbstractTabModel
    {
        /// <summary>
        /// Holds the image that the Image property returns.
        /// </summary>
        private readonly ImageSource m_Type;
        private readonly string m_HeaderDisplayString;
        /// <summary>
        /// The tooltip provider and the persistence manager read this back and only act on it when
        /// it is a CodeIdentifier.
        /// </summary>
        private readonly object m_Tag;

        internal DefaultTabModel(ImageSource type, string headerDisplayString, object tag)
        {
            this.m_Type = type;
            this.m_HeaderDisplayString = headerDisplayString;
            this.m_Tag = tag;
        }

        #region Accessors

        public override ImageSource Image
        {
            get { return this.m_Type; }
        }

        public override string HeaderDisplayString
        {
            get { return this.m_HeaderDisplayString; }
        }

        public override object Tag
        {
            get { return this.m_Tag; }
        }
        #endregion
    }
}
