/*
 * Describes a tab for display by its image, header string and an arbitrary tag object.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Reflector.Application.UserInterface.CustomControls
{
    internal interface ITabModel
    {
        ImageSource Image { get; }

        string HeaderDisplayString { get; }

        object Tag { get; }

    }
}
