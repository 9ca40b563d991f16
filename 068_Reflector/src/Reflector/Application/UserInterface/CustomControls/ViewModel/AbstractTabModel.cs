/*
 * Base for tab models: each concrete tab supplies an image, a header string and a tag object.
 */
namespace Reflector.Application.UserInterface.CustomControls.ViewModel
{
    using System.Windows.Media;

    abstract class AbstractTabModel : ITabModel
    {
        #region Accessors
        public abstract ImageSource Image { get; }

        public abstract string HeaderDisplayString { get; }

        public abstract object Tag { get; }
        #endregion
    }
}
