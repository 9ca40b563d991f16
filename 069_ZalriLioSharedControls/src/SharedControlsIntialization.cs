/*
 * Offers an Initialize entry point whose body does nothing.
 */
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls
{
    public static class SharedControlsIntialization
    {
        public static void Initialize()
        {
        }
    }
}
