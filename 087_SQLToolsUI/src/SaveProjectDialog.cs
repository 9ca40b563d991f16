using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

/// <summary>
/// Asks whether the changed project is saved before it is replaced or closed. Yes saves it (the
/// dialog stays open when the save fails or is cancelled), No drops the changes, Cancel keeps the
/// project open.
/// </summary>
internal class SaveProjectDialog : Form
{
    private readonly IProject m_Project;

    public SaveProjectDialog(IProject project)
    {
        m_Project = project;
        string name = string.IsNullOrEmpty(project.FileName) ? "the new project" : Path.GetFileNameWithoutExtension(project.FileName);
        Text = ApplicationConfiguration.ProductName;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(360, 100);

        Label question = new Label();
        question.Text = string.Format("Do you want to save the changes to {0}?", name);
        question.SetBounds(12, 12, 336, 40);
        Controls.Add(question);

        FlowLayoutPanel buttons = new FlowLayoutPanel();
        buttons.FlowDirection = FlowDirection.RightToLeft;
        buttons.Dock = DockStyle.Bottom;
        buttons.Height = 36;
        Button cancel = AddButton(buttons, "Cancel", DialogResult.Cancel);
        AddButton(buttons, "&No", DialogResult.No);
        AcceptButton = AddButton(buttons, "&Yes", DialogResult.Yes);
        CancelButton = cancel;
        Controls.Add(buttons);
    }

    private static Button AddButton(Control panel, string text, DialogResult result)
    {
        Button button = new Button();
        button.Text = text;
        button.DialogResult = result;
        panel.Controls.Add(button);
        return button;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing(e);
        if (DialogResult == DialogResult.Yes && !UsefulFunctions.SafeSaveProjectWithDialog(this, m_Project, false))
        {
            e.Cancel = true;
        }
    }
}
