/*
 * WPF control with no logic of its own; its static constructor keys the default style to this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    public class Spinny : UserControl
    {
        static Spinny()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Spinny), new FrameworkPropertyMetadata(typeof(Spinny)));
        }

        public Spinny()
        {
        }
    }
}
