/*
 * A control that exposes a double Progress value and an internal integer DisplayedProgress. Each
 * change to Progress starts a 250 ms storyboard that eases DisplayedProgress toward the truncated
 * new value. It uses the custom EaseInt32KeyFrame for the interpolation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ZalriLio.Honeycomb.Wpf.Animation;

namespace ZalriLio.Honeycomb.Wpf.Controls.Progress
{
	public class RadialProgress : Control
	{
		public static readonly DependencyProperty ProgressProperty;
		internal static readonly DependencyProperty DisplayedProgressProperty;

		private static void OnProgressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RadialProgress progressBar = d as RadialProgress;
			if (progressBar != null)
			{
				// A single keyframe with no From value starts the animation at the current
				// animated value, so a new change picks up from wherever a running animation has
				// reached.
				Int32AnimationUsingKeyFrames progressAnimation = new Int32AnimationUsingKeyFrames();
				// The cast truncates toward zero, for example a Progress of 42.9 gives a target of
				// 42.
				progressAnimation.KeyFrames.Add(new EaseInt32KeyFrame
				                                	{
				                                		KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(250)),
				                                		Value = (int) progressBar.Progress
				                                	});

				Storyboard storyboard = new Storyboard();
				storyboard.Children.Add(progressAnimation);
				// The control itself is set as the target, which is why Begin is called without a
				// containing element.
				Storyboard.SetTarget(progressAnimation, d);
				Storyboard.SetTargetProperty(progressAnimation, new PropertyPath("DisplayedProgress"));
				storyboard.Begin();
			}
		}

		public double Progress
		{
			get { return (double)GetValue(ProgressProperty); }
			set { SetValue(ProgressProperty, value); }
		}

		internal int DisplayedProgress
		{
			get { return (int)GetValue(DisplayedProgressProperty); }
			set { SetValue(DisplayedProgressProperty, value); }
		}

		static RadialProgress()
		{
			// The callback runs only when the value actually changes, so setting the same Progress
			// twice starts no animation.
			ProgressProperty =
				DependencyProperty.Register("Progress", typeof(double), typeof(RadialProgress),
				                            new FrameworkPropertyMetadata(0.0, OnProgressChanged));

			DisplayedProgressProperty =
				DependencyProperty.Register("DisplayedProgress", typeof(int), typeof(RadialProgress),
											new FrameworkPropertyMetadata(0));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(RadialProgress), new FrameworkPropertyMetadata(typeof(RadialProgress)));
		}
	}
}
