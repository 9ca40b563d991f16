/*
 * Renders a byte array as a hex dump: each byte becomes two lowercase hex digits and a space, with
 * a line break after every 40th byte. A full line holds 120 characters.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class HexViewer : UserControl
    {
        private readonly Container components;
        private ColouredTextBox rtfHex;

        public HexViewer()
        {
            InitializeComponent();
        }

        public void Display(byte[] bytes)
        {
            rtfHex.Clear();
            if (bytes == null)
            {
                return;
            }
            var strArray = new[]
                               {
                                   "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "a", "b", "c", "d", "e", "f"
                               };
            for (var i = 0; i < bytes.Length; i++)
            {
                // For 0xA7, (0xA7 & 240) >> 4 is 10, giving "a", and 0xA7 & 15 is 7, so "a7 " is
                // appended.
                var str = strArray[(bytes[i] & 240) >> 4] + strArray[bytes[i] & 15] + " ";
                rtfHex.AppendText(str);
                // Testing i + 1 breaks after bytes 40, 80 and so on, not after the first byte.
                if ((i + 1)%40 == 0)
                {
                    rtfHex.AppendText("\n");
                }
            }
            rtfHex.Display();
        }

        public void Clear()
        {
            rtfHex.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            rtfHex = new ColouredTextBox();
            SuspendLayout();

            rtfHex.Cursor = Cursors.Arrow;
            rtfHex.Dock = DockStyle.Fill;
            rtfHex.Font = new Font("Lucida Console", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rtfHex.Name = "rtfHex";
            rtfHex.Size = new Size(150, 150);
            rtfHex.TabIndex = 6;
            rtfHex.Text = "";
            Controls.AddRange(new Control[]
                                  {
                                      rtfHex
                                  });
            Name = "HexViewer";
            ResumeLayout(false);
        }
    }
}
