using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Themes
{
    /// <summary>
    /// Interaction logic for SpinnyPart.xaml
    /// </summary>
    public partial class SpinnyPart : UserControl
    {
        public SpinnyPart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is a zero TimeSpan, not null. The callback, and with it the storyboard
        /// start, runs only once BeginTime is set to something else.
        /// </summary>
        public static readonly DependencyProperty BeginTimeProperty = DependencyProperty.Register(
            "BeginTime", typeof(TimeSpan?), typeof(SpinnyPart), new PropertyMetadata(default(TimeSpan), OnBeginTimeChanged));

        public TimeSpan? BeginTime { get { return (TimeSpan?) GetValue(BeginTimeProperty); } set { SetValue(BeginTimeProperty, value); } }

        private static void OnBeginTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // if the begin time property of this control changes, forcibly update the begintime property of the storyboard, and start it
            SpinnyPart spinny = (SpinnyPart) d;
            spinny.ScaleStoryboard.BeginTime = (TimeSpan?) e.NewValue;
            // Stop and rewind before Begin so the animation restarts from zero with the new delay.
            spinny.ScaleStoryboard.Stop(spinny);
            spinny.ScaleStoryboard.Seek(TimeSpan.Zero);
            spinny.ScaleStoryboard.Begin(spinny);
        }
    }
}
