using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.SQLSourceControl.Analytics.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Notifications;

namespace Backend.Tests
{
    public class SourceControlNotificationsBarTests
    {
        class Tracker : IActiveNotificationTracker
        {
            public event EventHandler ActiveNotificationChanged;
            public NotificationDetails ActiveNotification { get; set; }
            public void DismissActiveNotification(bool doNotRemindAgain) { }
            public void Change(NotificationDetails notification) { ActiveNotification = notification; ActiveNotificationChanged?.Invoke(this, EventArgs.Empty); }
        }

        [Fact]
        public void Notifications_bar_shows_a_warning_with_its_link_takes_the_information_look_and_hides_when_none_is_active()
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var form = new Form())
                    using (var bar = new NotificationsBar())
                    {
                        form.Controls.Add(bar);
                        form.Show();
                        var label = (LinkLabel)typeof(NotificationsBar).GetField("m_NotificationLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar);
                        var tracker = new Tracker { ActiveNotification = new NotificationDetails("Update now: [see what's new](https://example.org/new) today", NotificationType.Warning) };

                        bar.Initialize(tracker, new HyperlinkParser());
                        Assert.True(bar.Visible);
                        Assert.Equal("Update now: see what's new today", label.Text);
                        Assert.Equal("https://example.org/new", label.Tag);
                        Assert.Equal(new LinkArea(12, 14), label.LinkArea);
                        Assert.Equal(NotificationTheme.Warning.BackColor, bar.BackColor);

                        tracker.Change(new NotificationDetails("Tip", NotificationType.Information));
                        Assert.Equal(NotificationTheme.Information.BackColor, bar.BackColor);
                        Assert.Equal("Tip", label.Text);

                        tracker.Change(null);
                        Assert.False(bar.Visible);
                    }
                }
                catch (Exception ex) { error = ex; }
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the test thread did not finish");
            if (error != null)
                throw new Exception("on the UI thread: " + error, error);
        }
    }
}
