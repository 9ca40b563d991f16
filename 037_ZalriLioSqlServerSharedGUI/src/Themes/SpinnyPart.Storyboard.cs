using System.Windows.Media.Animation;

namespace ZalriLio.SqlServer.SharedGUI.Themes
{
    public partial class SpinnyPart
    {
        /// <summary>
        /// The storyboard the view keeps in its resources. A name given inside resources makes no
        /// field, so the code-behind reads it by its key.
        /// </summary>
        private Storyboard ScaleStoryboard => (Storyboard)Resources["ScaleStoryboard"];
    }
}
