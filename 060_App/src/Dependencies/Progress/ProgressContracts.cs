/*
 * Declares a Windows Forms progress-reporting contract: RunWithProgress takes an owner window and
 * a ProgressHandler, and that handler receives the reporter itself, so while it runs it can set
 * status, details, steps and percentages and read the get-only Cancel flag.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dependencies.Progress
{
    internal delegate void ProgressHandler(IProgressReporter progress);

    internal interface IProgressReporter
    {
        Icon Icon { get; set; }

        bool Cancel { get; }

        void SetStatus(string status, string detail);

        void SetDetails(string first, string second, string third, string fourth, string fifth, string sixth);

        void SetHeading(string heading);

        void Begin();

        void RunWithProgress(IWin32Window owner, ProgressHandler handler);

        void Finish();

        void Close();

        void SetTitle(string title);

        void Pulse();

        void SetProgress(string text, int percent);

        void Log(string text);

        void SetStep(int step);

        DialogResult ShowModal(Form form);
    }
}
