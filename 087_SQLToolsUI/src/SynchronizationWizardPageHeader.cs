/*
 * A horizontal step header: it shows one bullet label and one numbered name label for each step
 * name, and spaces the pairs evenly across its width. The constructor and the Items setter build
 * the labels the same way, so labels, labelBullets and labelNames stay equal in length and line up
 * by index. SelectedIndex and SelectedItem restyle the labels through UpdateFonts, and OnResized
 * and OnLayout reposition them through FixDimensions. Width is held at 460 or more, and height at
 * 32.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class SynchronizationWizardPageHeader : UserControl
{
    /// <summary>
    /// These two fonts are shared by every name label and are never disposed here, unlike each
    /// bullet's own font.
    /// </summary>
    static readonly Font SELECTED_FONT = new Font("Tahoma", 8.25F, (FontStyle.Bold));
    static readonly Font NORMAL_FONT = new Font("Tahoma", 8.25F);

    List<string> labels;
    List<Label> labelBullets = new List<Label>();
    List<Label> labelNames;
    private IContainer components;
    /// <summary>
    /// This starts at 0, but UpdateFonts runs only from the SelectedIndex setter, so until that
    /// setter is called every bullet is visible and no name is bold.
    /// </summary>
    private int currentLabel;

    public SynchronizationWizardPageHeader()
    {
        // These five step names remain until Items is assigned.
        labels = new List<string>(new string[] { "One", "Two", "Three", "Four", "Five" });
        labelBullets = new List<Label>(labels.Count);
        labelNames = new List<Label>(labels.Count);

        // Layout is suspended so adding controls one at a time doesn't lay out the control after
        // each addition.
        SuspendLayout();

        // Create the bullets and labels
        for (int i = 0; i < labels.Count; i++)
        {
            // BULLET
            Label bullet = new Label();
            bullet.AutoSize = true;
            bullet.BackColor = System.Drawing.Color.Transparent;
            // Each bullet gets its own Font instance, which the Items setter disposes together
            // with the bullet.
            bullet.Font = new Font("Tahoma", 12F, (FontStyle.Bold));
            bullet.Size = new System.Drawing.Size(19, 19);
            bullet.Text = "•";
            bullet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            labelBullets.Add(bullet);
            this.Controls.Add(bullet);

            // LABEL
            Label label = new Label();
            label.AutoSize = true;
            label.BackColor = System.Drawing.Color.Transparent;
            label.Font = NORMAL_FONT;
            label.Size = new System.Drawing.Size(64, 13);
            // For index 0 this gives "1. One".
            label.Text = string.Format("{0}. {1}", i + 1, labels[i]);
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            labelNames.Add(label);
            this.Controls.Add(label);
        }


        ResumeLayout();

        // This runs after the label lists are filled, because its PerformLayout reaches
        // FixDimensions through OnLayout, and that indexes the lists.
        InitializeComponent();
    }

    #region Control Logic

    /// <summary>
    /// Gets or sets the current page index.
    /// </summary>
    /// <value>The index of the current page.</value>
    public int SelectedIndex
    {
        get
        {
            return currentLabel;
        }
        set
        {
            // An out-of-range value is ignored; with five items, setting 5 leaves the selection
            // unchanged.
            if (value < 0 || value >= this.labels.Count)
                return;

            currentLabel = value;
            UpdateFonts();
        }
    }

    /// <summary>
    /// Gets or sets the text of the current page.
    /// </summary>
    /// <value>The text of the current page.</value>
    public string SelectedItem
    {
        get
        {
            // The Items setter doesn't reset currentLabel, so it can point past a shorter list; in
            // that case this returns null.
            return currentLabel < labels.Count ? labels[currentLabel] : null;
        }
        set
        {
            for (int i = 0; i < labels.Count; i++)
            {
                // The first ordinal, case-sensitive match wins; if nothing matches, the selection
                // stays unchanged.
                if (labels[i] == value)
                {
                    SelectedIndex = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the array of labels.
    /// </summary>
    /// <value>The array of labls.</value>
    public string[] Items
    {
        get
        {
            // A copy is returned, so editing the array doesn't change the control.
            return labels.ToArray();
        }
        set
        {
            SuspendLayout();
            
            // Remove existing bullets and lables
            for (int i = 0; i < labels.Count; i++)
            {
                this.Controls.Remove(labelBullets[i]);
                this.Controls.Remove(labelNames[i]);
                // The font is read before the bullet is disposed because each bullet owns its
                // font; name labels use the shared static fonts, which are left alive.
                Font bulletFont = labelBullets[i].Font;
                labelBullets[i].Dispose();
                bulletFont.Dispose();
                labelNames[i].Dispose();
            }

            // The old index is kept but not reapplied, so the new labels appear unstyled with
            // every bullet visible until SelectedIndex is set again.
            labels = new List<string>(value);
            labelBullets = new List<Label>(labels.Count);
            labelNames = new List<Label>(labels.Count);
            
            // Create the bullets and labels
            for (int i = 0; i < labels.Count; i++)
            {
                // BULLET
                Label bullet = new Label();
                bullet.AutoSize = true;
                bullet.BackColor = System.Drawing.Color.Transparent;
                bullet.Font = new Font("Tahoma", 12F, (FontStyle.Bold));
                bullet.Size = new System.Drawing.Size(19, 19);
                bullet.Text = "•";
                bullet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

                labelBullets.Add(bullet);
                this.Controls.Add(bullet);

                // LABEL
                Label label = new Label();
                label.AutoSize = true;
                label.BackColor = System.Drawing.Color.Transparent;
                label.Font = NORMAL_FONT;
                label.Size = new System.Drawing.Size(64, 13);
                label.Text = string.Format("{0}. {1}", i + 1, labels[i]);
                label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                labelNames.Add(label);
                this.Controls.Add(label);
            }

            ResumeLayout();
        }
    }

    /// <summary>
    /// Updates the fonts of the control labels, including setting the current page font.
    /// </summary>
    private void UpdateFonts()
    {
        SuspendLayout();

        // Make all fonts normal
        foreach (Label bullet in labelBullets)
        {
            bullet.Visible = false;
        }

        foreach (Label label in labelNames)
        {
            label.Font = NORMAL_FONT;
        }

        // This guard is needed because currentLabel can exceed the count after Items is replaced
        // with a shorter list.
        if (labels.Count > currentLabel && currentLabel >= 0)
        {
            labelBullets[currentLabel].Visible = true;
            labelNames[currentLabel].Font = SELECTED_FONT;
        }

        ResumeLayout();
    }

    #endregion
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
        this.SuspendLayout();
        // 
        // SynchronizationWizardPageHeader
        // 
        this.BackColor = System.Drawing.SystemColors.Window;
        this.MaximumSize = new System.Drawing.Size(2000, 32);
        this.MinimumSize = new System.Drawing.Size(460, 32);
        this.Name = "SynchronizationWizardPageHeader";
        this.Size = new System.Drawing.Size(460, 32);
        this.Resize += new System.EventHandler(this.OnResized);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private void OnResized(object sender, EventArgs e)
    {
        // This repeats the MinimumSize width of 460 set in InitializeComponent.
        if (this.Width < 460)
        {
            this.Width = 460;
        }

        // PerformLayout already reaches FixDimensions through OnLayout, so positions are computed
        // twice per resize.
        PerformLayout();
        FixDimensions();
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        FixDimensions();
        base.OnLayout(levent);
    }

    private void FixDimensions()
    {
        int numLabels = labels.Count;
        // Returning here also keeps the code below from reading index -1.
        if (numLabels == 0)
            return; // early out, no labels

        // Modulate the spacing between labels such that the widths match up
        int horSpacing = (this.Width - this.Padding.Horizontal - (labelNames[numLabels - 1].Width + labelBullets[numLabels - 1].Width)) / Math.Max(1, numLabels - 1);

        // Get the vertical location of the label text and bullet, so that they are centered:
        int v2 = this.Padding.Top + (this.Height - this.Padding.Bottom - this.labelNames[0].Height) / 2;
        // Bullet and name are centered separately by their own heights; a 13-pixel-high label in a
        // 32-pixel-high control with no padding gets a Top of 9.
        int v1 = this.Padding.Top + (this.Height - this.Padding.Bottom - this.labelBullets[0].Height) / 2;

        // Go through sorting all the bullets and labels
        for (int i = 0; i < labels.Count; i++)
        {
            Label bullet = labelBullets[i];
            Label name = labelNames[i];

            // Bullets are placed so the last name ends at the right edge. For example, with width
            // 460, no padding, a 40-wide last name and a 19-wide last bullet, five items give
            // (460-59)/4 = 100. The bullets then sit at 0, 100, 200, 300 and 400.
            bullet.Left = horSpacing * i + this.Padding.Left;
            // Each name starts where its bullet ends, so the two read as one unit.
            name.Left = bullet.Right;
            name.Top = v2;
            bullet.Top = v1;

        }
    }
}
