// Stands in for the web browser's COM interop (SHDocVw): Internet Explorer cannot run here, so
// the browser is a plain window that shows the address it was sent to. Closing the window is the
// browser quitting.
using System;
using System.Windows.Forms;

namespace SHDocVw
{
    public delegate void DWebBrowserEvents2_OnQuitEventHandler();

    public interface InternetExplorer
    {
        /// <summary>The handle of the browser's top-level window.</summary>
        int HWND { get; }

        bool Visible { get; set; }

        /// <summary>The address last navigated to.</summary>
        string LocationURL { get; }

        void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);

        event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
    }

    public class InternetExplorerClass : InternetExplorer
    {
        private readonly Form m_Window = new Form();
        private readonly Label m_Address = new Label();

        public InternetExplorerClass()
        {
            m_Window.Text = "Browser";
            m_Window.Width = 640;
            m_Window.Height = 120;
            m_Address.Dock = DockStyle.Fill;
            m_Address.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            m_Window.Controls.Add(m_Address);
            m_Window.FormClosed += delegate
            {
                DWebBrowserEvents2_OnQuitEventHandler handler = OnQuit;
                if (handler != null)
                    handler();
            };
        }

        public int HWND
        {
            get { return m_Window.Handle.ToInt32(); }
        }

        public bool Visible
        {
            get { return m_Window.Visible; }
            set
            {
                if (value)
                    m_Window.Show();
                else
                    m_Window.Hide();
            }
        }

        public string LocationURL { get; private set; }

        /// <summary>Only the address is used; the optional arguments are ignored as when they are missing.</summary>
        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            if (URL == null)
                throw new ArgumentNullException("URL");
            LocationURL = URL;
            m_Address.Text = URL;
            m_Window.Text = URL + " - Browser";
        }

        public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
    }
}
