/*
 * Builds a fixed color legend as a WinForms user control: a bold title, then rows of a 24×24
 * colored swatch with a 3D border beside a text label, then a group box holding three more swatch
 * rows whose swatches also carry images from the control's resources. All layout, text and fonts
 * are set once in InitializeComponent, which the constructor calls. Label text, control names and
 * the font family pass through StringDecoder.Decode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public class LegendControl : System.Windows.Forms.UserControl
{
    private System.Windows.Forms.Label titleLabel;
    /// <summary>
    /// Top-level swatches sit at x 24 in rows 32 px apart, from y 48 down to y 336. Each label
    /// starts at x 56, which is the 24 px swatch plus an 8 px gap, and is anchored left and right,
    /// so only the labels stretch when the control widens.
    /// </summary>
    private System.Windows.Forms.PictureBox whiteSwatch;
    private System.Windows.Forms.Label whiteLabel;
    private System.Windows.Forms.Label darkBlueLabel;
    private System.Windows.Forms.PictureBox darkBlueSwatch;
    private System.Windows.Forms.Label yellowLabel;
    private System.Windows.Forms.PictureBox yellowSwatch;
    private System.Windows.Forms.Label goldenrodLabel;
    private System.Windows.Forms.PictureBox goldenrodSwatch;
    private System.Windows.Forms.Label darkGreenLabel;
    private System.Windows.Forms.PictureBox darkGreenSwatch;
    private System.Windows.Forms.Label paleGreenLabel;
    private System.Windows.Forms.PictureBox paleGreenSwatch;
    private System.Windows.Forms.Label darkOrchidLabel;
    /// <summary>
    /// plumSwatch pairs with plumLabel at y 304, and darkOrchidSwatch with darkOrchidLabel at y
    /// 336; rows are matched by Location, not by declaration order.
    /// </summary>
    private System.Windows.Forms.PictureBox plumSwatch;
    private System.Windows.Forms.Label plumLabel;
    private System.Windows.Forms.PictureBox darkOrchidSwatch;
    private System.Windows.Forms.Label redLabel;
    private System.Windows.Forms.PictureBox redSwatch;
    /// <summary>
    /// Starts at y 368 and is 136 px tall, ending at 504 inside the control's 520 px height. Its
    /// children use coordinates relative to the box.
    /// </summary>
    private System.Windows.Forms.GroupBox accessGroupBox;
    private System.Windows.Forms.PictureBox groupMiddleSwatch;
    private System.Windows.Forms.Label groupMiddleLabel;
    private System.Windows.Forms.Label groupTopLabel;
    private System.Windows.Forms.PictureBox groupTopSwatch;
    private System.Windows.Forms.Label powderBlueLabel;
    private System.Windows.Forms.PictureBox powderBlueSwatch;
    private System.Windows.Forms.Label groupBottomLabel;
    private System.Windows.Forms.PictureBox groupBottomSwatch;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public LegendControl()
    {
        // This call is required by the Windows.Forms Form Designer.
        this.InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
                components.Dispose();
        }
        base.Dispose( disposing );
    }


    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LegendControl));
        this.titleLabel = new System.Windows.Forms.Label();
        this.whiteSwatch = new System.Windows.Forms.PictureBox();
        this.whiteLabel = new System.Windows.Forms.Label();
        this.darkBlueLabel = new System.Windows.Forms.Label();
        this.darkBlueSwatch = new System.Windows.Forms.PictureBox();
        this.yellowLabel = new System.Windows.Forms.Label();
        this.yellowSwatch = new System.Windows.Forms.PictureBox();
        this.goldenrodLabel = new System.Windows.Forms.Label();
        this.goldenrodSwatch = new System.Windows.Forms.PictureBox();
        this.darkGreenLabel = new System.Windows.Forms.Label();
        this.darkGreenSwatch = new System.Windows.Forms.PictureBox();
        this.paleGreenLabel = new System.Windows.Forms.Label();
        this.paleGreenSwatch = new System.Windows.Forms.PictureBox();
        this.darkOrchidLabel = new System.Windows.Forms.Label();
        this.plumSwatch = new System.Windows.Forms.PictureBox();
        this.plumLabel = new System.Windows.Forms.Label();
        this.darkOrchidSwatch = new System.Windows.Forms.PictureBox();
        this.redLabel = new System.Windows.Forms.Label();
        this.redSwatch = new System.Windows.Forms.PictureBox();
        this.accessGroupBox = new System.Windows.Forms.GroupBox();
        this.groupMiddleSwatch = new System.Windows.Forms.PictureBox();
        this.groupMiddleLabel = new System.Windows.Forms.Label();
        this.groupTopLabel = new System.Windows.Forms.Label();
        this.groupTopSwatch = new System.Windows.Forms.PictureBox();
        this.powderBlueLabel = new System.Windows.Forms.Label();
        this.powderBlueSwatch = new System.Windows.Forms.PictureBox();
        this.groupBottomLabel = new System.Windows.Forms.Label();
        this.groupBottomSwatch = new System.Windows.Forms.PictureBox();
        this.accessGroupBox.SuspendLayout();
        this.SuspendLayout();
        this.titleLabel.Font = new System.Drawing.Font(StringDecoder.Decode("ᒽᓊᓑᓘᓖᓊ"), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.titleLabel.Location = new System.Drawing.Point(16, 16);
        this.titleLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚ");
        this.titleLabel.Size = new System.Drawing.Size(104, 16);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = StringDecoder.Decode("ᒴᓎᓢᒣ");
        this.whiteSwatch.BackColor = System.Drawing.Color.White;
        this.whiteSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.whiteSwatch.Location = new System.Drawing.Point(24, 48);
        this.whiteSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚ");
        this.whiteSwatch.Size = new System.Drawing.Size(24, 24);
        this.whiteSwatch.TabIndex = 1;
        this.whiteSwatch.TabStop = false;
        this.whiteLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.whiteLabel.Location = new System.Drawing.Point(56, 48);
        this.whiteLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒛ");
        this.whiteLabel.Size = new System.Drawing.Size(160, 24);
        this.whiteLabel.TabIndex = 2;
        this.whiteLabel.Text = StringDecoder.Decode("ᒯᓛᓎᓎᒉᒶᓎᓖᓘᓛᓢ");
        this.whiteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.darkBlueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.darkBlueLabel.Location = new System.Drawing.Point(56, 112);
        this.darkBlueLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒜ");
        this.darkBlueLabel.Size = new System.Drawing.Size(160, 24);
        this.darkBlueLabel.TabIndex = 4;
        this.darkBlueLabel.Text = StringDecoder.Decode("ᒿᓒᓛᓝᓞᓊᓕᒉᒶᓎᓖᓘᓛᓢᒉᒑᒾᓜᓎᓍᒒ");
        this.darkBlueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.darkBlueSwatch.BackColor = System.Drawing.Color.DarkBlue;
        this.darkBlueSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.darkBlueSwatch.Location = new System.Drawing.Point(24, 112);
        this.darkBlueSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒛ");
        this.darkBlueSwatch.Size = new System.Drawing.Size(24, 24);
        this.darkBlueSwatch.TabIndex = 3;
        this.darkBlueSwatch.TabStop = false;
        this.yellowLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.yellowLabel.Location = new System.Drawing.Point(56, 144);
        this.yellowLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒝ");
        this.yellowLabel.Size = new System.Drawing.Size(160, 24);
        this.yellowLabel.TabIndex = 6;
        this.yellowLabel.Text = StringDecoder.Decode("ᒼᓢᓜᓝᓎᓖᒉᒵᓒᓋᓛᓊᓛᓢᒉᒑᒭᒵᒵᒒ");
        this.yellowLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.yellowSwatch.BackColor = System.Drawing.Color.Yellow;
        this.yellowSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.yellowSwatch.Location = new System.Drawing.Point(24, 144);
        this.yellowSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒜ");
        this.yellowSwatch.Size = new System.Drawing.Size(24, 24);
        this.yellowSwatch.TabIndex = 5;
        this.yellowSwatch.TabStop = false;
        this.goldenrodLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.goldenrodLabel.Location = new System.Drawing.Point(56, 176);
        this.goldenrodLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒞ");
        this.goldenrodLabel.Size = new System.Drawing.Size(160, 24);
        this.goldenrodLabel.TabIndex = 8;
        this.goldenrodLabel.Text = StringDecoder.Decode("ᒾᓜᓎᓛᒉᒵᓒᓋᓛᓊᓛᓢᒉᒑᒭᒵᒵᒒ");
        this.goldenrodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.goldenrodSwatch.BackColor = System.Drawing.Color.Goldenrod;
        this.goldenrodSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.goldenrodSwatch.Location = new System.Drawing.Point(24, 176);
        this.goldenrodSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒝ");
        this.goldenrodSwatch.Size = new System.Drawing.Size(24, 24);
        this.goldenrodSwatch.TabIndex = 7;
        this.goldenrodSwatch.TabStop = false;
        this.darkGreenLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.darkGreenLabel.Location = new System.Drawing.Point(56, 240);
        this.darkGreenLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒟ");
        this.darkGreenLabel.Size = new System.Drawing.Size(160, 24);
        this.darkGreenLabel.TabIndex = 10;
        this.darkGreenLabel.Text = StringDecoder.Decode("ᒱᓎᓊᓙᒉᒶᓎᓖᓘᓛᓢᒉᒑᒾᓜᓎᓍᒒ");
        this.darkGreenLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.darkGreenSwatch.BackColor = System.Drawing.Color.DarkGreen;
        this.darkGreenSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.darkGreenSwatch.Location = new System.Drawing.Point(24, 240);
        this.darkGreenSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒞ");
        this.darkGreenSwatch.Size = new System.Drawing.Size(24, 24);
        this.darkGreenSwatch.TabIndex = 9;
        this.darkGreenSwatch.TabStop = false;
        this.paleGreenLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.paleGreenLabel.Location = new System.Drawing.Point(56, 272);
        this.paleGreenLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒠ");
        this.paleGreenLabel.Size = new System.Drawing.Size(160, 24);
        this.paleGreenLabel.TabIndex = 12;
        this.paleGreenLabel.Text = StringDecoder.Decode("ᒱᓎᓊᓙᒉᒶᓎᓖᓘᓛᓢᒉᒑᒯᓛᓎᓎᒒ");
        this.paleGreenLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.paleGreenSwatch.BackColor = System.Drawing.Color.PaleGreen;
        this.paleGreenSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.paleGreenSwatch.Location = new System.Drawing.Point(24, 272);
        this.paleGreenSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒟ");
        this.paleGreenSwatch.Size = new System.Drawing.Size(24, 24);
        this.paleGreenSwatch.TabIndex = 11;
        this.paleGreenSwatch.TabStop = false;
        this.darkOrchidLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.darkOrchidLabel.Location = new System.Drawing.Point(56, 336);
        this.darkOrchidLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒡ");
        this.darkOrchidLabel.Size = new System.Drawing.Size(160, 24);
        this.darkOrchidLabel.TabIndex = 16;
        this.darkOrchidLabel.Text = StringDecoder.Decode("ᒗᒷᒮᒽᒉᒪᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒉᒶᓎᓖᓘᓛᓢ");
        this.darkOrchidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.plumSwatch.BackColor = System.Drawing.Color.Plum;
        this.plumSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.plumSwatch.Location = new System.Drawing.Point(24, 304);
        this.plumSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒠ");
        this.plumSwatch.Size = new System.Drawing.Size(24, 24);
        this.plumSwatch.TabIndex = 15;
        this.plumSwatch.TabStop = false;
        this.plumLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.plumLabel.Location = new System.Drawing.Point(56, 304);
        this.plumLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒢ");
        this.plumLabel.Size = new System.Drawing.Size(160, 24);
        this.plumLabel.TabIndex = 14;
        this.plumLabel.Text = StringDecoder.Decode("ᒗᒷᒮᒽᒉᒼᓢᓜᓝᓎᓖᒉᒶᓎᓖᓘᓛᓢ");
        this.plumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.darkOrchidSwatch.BackColor = System.Drawing.Color.DarkOrchid;
        this.darkOrchidSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.darkOrchidSwatch.Location = new System.Drawing.Point(24, 336);
        this.darkOrchidSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒡ");
        this.darkOrchidSwatch.Size = new System.Drawing.Size(24, 24);
        this.darkOrchidSwatch.TabIndex = 13;
        this.darkOrchidSwatch.TabStop = false;
        this.redLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.redLabel.Location = new System.Drawing.Point(56, 208);
        this.redLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒙ");
        this.redLabel.Size = new System.Drawing.Size(160, 24);
        this.redLabel.TabIndex = 18;
        this.redLabel.Text = StringDecoder.Decode("ᒶᓎᓖᓘᓛᓢᒉᒶᓊᓙᓙᓎᓍᒉᒯᓒᓕᓎ");
        this.redLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.redSwatch.BackColor = System.Drawing.Color.Red;
        this.redSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.redSwatch.Location = new System.Drawing.Point(24, 208);
        this.redSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒢ");
        this.redSwatch.Size = new System.Drawing.Size(24, 24);
        this.redSwatch.TabIndex = 17;
        this.redSwatch.TabStop = false;
        this.accessGroupBox.Controls.Add(this.groupBottomLabel);
        this.accessGroupBox.Controls.Add(this.groupBottomSwatch);
        this.accessGroupBox.Controls.Add(this.groupTopSwatch);
        this.accessGroupBox.Controls.Add(this.groupTopLabel);
        this.accessGroupBox.Controls.Add(this.groupMiddleLabel);
        this.accessGroupBox.Controls.Add(this.groupMiddleSwatch);
        this.accessGroupBox.Location = new System.Drawing.Point(16, 368);
        this.accessGroupBox.Name = StringDecoder.Decode("ᓐᓛᓘᓞᓙᒫᓘᓡᒚ");
        this.accessGroupBox.Size = new System.Drawing.Size(200, 136);
        this.accessGroupBox.TabIndex = 19;
        this.accessGroupBox.TabStop = false;
        this.accessGroupBox.Text = StringDecoder.Decode("ᒪᓌᓌᓎᓜᓜᒉᒬᓘᓗᓝᓛᓘᓕ");
        this.groupMiddleSwatch.BackColor = System.Drawing.Color.Plum;
        this.groupMiddleSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.groupMiddleSwatch.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒙᒗᒲᓖᓊᓐᓎ"))));
        this.groupMiddleSwatch.Location = new System.Drawing.Point(8, 64);
        this.groupMiddleSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒙ");
        this.groupMiddleSwatch.Size = new System.Drawing.Size(24, 24);
        this.groupMiddleSwatch.TabIndex = 24;
        this.groupMiddleSwatch.TabStop = false;
        this.groupMiddleLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.groupMiddleLabel.Location = new System.Drawing.Point(32, 64);
        this.groupMiddleLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒛ");
        this.groupMiddleLabel.Size = new System.Drawing.Size(160, 24);
        this.groupMiddleLabel.TabIndex = 23;
        this.groupMiddleLabel.Text = StringDecoder.Decode("ᒮᓡᓎᓌᓞᓝᓊᓋᓕᓎᒉᒶᓎᓖᓘᓛᓢᒉᒑᒬᓘᓍᓎᒒ");
        this.groupMiddleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.groupTopLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.groupTopLabel.Location = new System.Drawing.Point(32, 32);
        this.groupTopLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒜ");
        this.groupTopLabel.Size = new System.Drawing.Size(160, 24);
        this.groupTopLabel.TabIndex = 21;
        this.groupTopLabel.Text = StringDecoder.Decode("ᒻᓎᓊᓍᒖᒸᓗᓕᓢᒉᒶᓎᓖᓘᓛᓢᒉᒑᒭᓊᓝᓊᒒ");
        this.groupTopLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.groupTopSwatch.BackColor = System.Drawing.Color.PaleGreen;
        this.groupTopSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.groupTopSwatch.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒛᒗᒲᓖᓊᓐᓎ"))));
        this.groupTopSwatch.Location = new System.Drawing.Point(8, 32);
        this.groupTopSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒛ");
        this.groupTopSwatch.Size = new System.Drawing.Size(24, 24);
        this.groupTopSwatch.TabIndex = 20;
        this.groupTopSwatch.TabStop = false;
        this.powderBlueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.powderBlueLabel.Location = new System.Drawing.Point(56, 80);
        this.powderBlueLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒝ");
        this.powderBlueLabel.Size = new System.Drawing.Size(160, 24);
        this.powderBlueLabel.TabIndex = 21;
        this.powderBlueLabel.Text = StringDecoder.Decode("ᒿᓒᓛᓝᓞᓊᓕᒉᒶᓎᓖᓘᓛᓢᒉᒑᒻᓎᓜᓎᓛᓟᓎᓍᒒ");
        this.powderBlueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.powderBlueSwatch.BackColor = System.Drawing.Color.PowderBlue;
        this.powderBlueSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.powderBlueSwatch.Location = new System.Drawing.Point(24, 80);
        this.powderBlueSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒜ");
        this.powderBlueSwatch.Size = new System.Drawing.Size(24, 24);
        this.powderBlueSwatch.TabIndex = 20;
        this.powderBlueSwatch.TabStop = false;
        this.groupBottomLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.groupBottomLabel.Location = new System.Drawing.Point(32, 96);
        this.groupBottomLabel.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒚ");
        this.groupBottomLabel.Size = new System.Drawing.Size(160, 24);
        this.groupBottomLabel.TabIndex = 25;
        this.groupBottomLabel.Text = StringDecoder.Decode("ᒷᓘᒉᒪᓌᓌᓎᓜᓜ");
        this.groupBottomLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.groupBottomSwatch.BackColor = System.Drawing.Color.Plum;
        this.groupBottomSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.groupBottomSwatch.Image = ((System.Drawing.Image)(resources.GetObject(StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒚᒗᒲᓖᓊᓐᓎ"))));
        this.groupBottomSwatch.Location = new System.Drawing.Point(8, 96);
        this.groupBottomSwatch.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚᒚ");
        this.groupBottomSwatch.Size = new System.Drawing.Size(24, 24);
        this.groupBottomSwatch.TabIndex = 26;
        this.groupBottomSwatch.TabStop = false;
        this.Controls.Add(this.powderBlueLabel);
        this.Controls.Add(this.powderBlueSwatch);
        this.Controls.Add(this.accessGroupBox);
        this.Controls.Add(this.redLabel);
        this.Controls.Add(this.redSwatch);
        this.Controls.Add(this.darkOrchidLabel);
        this.Controls.Add(this.plumSwatch);
        this.Controls.Add(this.plumLabel);
        this.Controls.Add(this.darkOrchidSwatch);
        this.Controls.Add(this.paleGreenLabel);
        this.Controls.Add(this.paleGreenSwatch);
        this.Controls.Add(this.darkGreenLabel);
        this.Controls.Add(this.darkGreenSwatch);
        this.Controls.Add(this.goldenrodLabel);
        this.Controls.Add(this.goldenrodSwatch);
        this.Controls.Add(this.yellowLabel);
        this.Controls.Add(this.yellowSwatch);
        this.Controls.Add(this.darkBlueLabel);
        this.Controls.Add(this.darkBlueSwatch);
        this.Controls.Add(this.whiteLabel);
        this.Controls.Add(this.whiteSwatch);
        this.Controls.Add(this.titleLabel);
        this.Font = new System.Drawing.Font(StringDecoder.Decode("ᒽᓊᓑᓘᓖᓊ"), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
        this.Name = StringDecoder.Decode("ᒴᓎᓢᒬᓘᓗᓝᓛᓘᓕ");
        this.Size = new System.Drawing.Size(232, 520);
        this.accessGroupBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion
}
