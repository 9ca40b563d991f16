/*
 * Animates a 32-by-32 spinner by cycling twelve bitmaps in a picture box on a WinForms timer,
 * which ticks every SpinSpeed milliseconds. The timer runs only while the control is visible:
 * loading and visibility changes switch it on or off, and a tick that finds the control hidden
 * turns it off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing;

public class SpinnyWidget : UserControl
{
	/// <summary>
	/// Frames are listed from Running12 down to Running01, so they play in reverse numeric order.
	/// </summary>
	private static readonly Image[] _images = new Image[12]
	{
		SpinnerImages.Running12,
		SpinnerImages.Running11,
		SpinnerImages.Running10,
		SpinnerImages.Running09,
		SpinnerImages.Running08,
		SpinnerImages.Running07,
		SpinnerImages.Running06,
		SpinnerImages.Running05,
		SpinnerImages.Running04,
		SpinnerImages.Running03,
		SpinnerImages.Running02,
		SpinnerImages.Running01
	};

	private int _currentAnimationFrame;

	private IContainer components;

	private PictureBox pbImageHolder;

	private Timer _animationTimer;

	[DefaultValue(50)]
	[Category("Appearance")]
	[Description("Spin speed measured in milliseconds.")]
	public int SpinSpeed
	{
		get
		{
			return _animationTimer.Interval;
		}
		set
		{
			_animationTimer.Interval = value;
		}
	}

	public SpinnyWidget()
	{
		InitializeComponent();
		pbImageHolder.Image = _images[_currentAnimationFrame];
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		UpdateTimerRunState();
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		UpdateTimerRunState();
	}

	private void UpdateTimerRunState()
	{
		_animationTimer.Enabled = base.Visible;
	}

	private void animationTimer_Tick(object sender, EventArgs e)
	{
		ErrorReporterWithUI.Do(delegate
		{
			if (base.Visible)
			{
				// The index wraps: after frame 11 comes frame 0.
				_currentAnimationFrame = (_currentAnimationFrame + 1) % _images.Length;
				pbImageHolder.Image = _images[_currentAnimationFrame];
			}
			else
			{
				UpdateTimerRunState();
			}
		});
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
			if (_animationTimer != null)
			{
				// The timer was created on components, so besides being disposed with them it is
				// stopped here.
				_animationTimer.Stop();
			}
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.pbImageHolder = new System.Windows.Forms.PictureBox();
		this._animationTimer = new System.Windows.Forms.Timer(this.components);
		((System.ComponentModel.ISupportInitialize)this.pbImageHolder).BeginInit();
		base.SuspendLayout();
		this.pbImageHolder.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pbImageHolder.Location = new System.Drawing.Point(0, 0);
		this.pbImageHolder.Name = "pbImageHolder";
		this.pbImageHolder.Size = new System.Drawing.Size(32, 32);
		this.pbImageHolder.TabIndex = 0;
		this.pbImageHolder.TabStop = false;
		this._animationTimer.Interval = 50;
		this._animationTimer.Tick += new System.EventHandler(animationTimer_Tick);
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.Transparent;
		base.Controls.Add(this.pbImageHolder);
		base.DoubleBuffered = true;
		base.MaximumSize = new System.Drawing.Size(32, 32);
		base.MinimumSize = new System.Drawing.Size(32, 32);
		base.Name = "SpinnyWidget";
		base.Size = new System.Drawing.Size(32, 32);
		((System.ComponentModel.ISupportInitialize)this.pbImageHolder).EndInit();
		base.ResumeLayout(false);
	}
}
