/*
 * Animates a shared twelve-frame spinner for any number of windows. A ReliableTimer thread calls
 * DoSpin every 50 ms, which advances the frame and raises ImageChanged. Windows call DrawSpinner
 * from their Paint handlers; it draws the current frame and adds the painted rectangle to a region
 * kept for that window. On the next tick those regions are taken from the map under its lock and
 * invalidated on each window's own thread through BeginInvoke. That invalidation triggers the next
 * paint, so the loop continues for as long as the window keeps drawing; StopSpinning removes a
 * window from the map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZalriLio.Licensing.Client.UI;

namespace ZalriLio.Licensing.Client.UI.Controls
{
	public class Spinner : Component
	{
		private int m_SpinnerImage;

		/// <summary>
		/// Built once for the type and shared by every instance; only the frame index belongs to
		/// each instance.
		/// </summary>
		private static readonly Image[] s_SpinnerImages;

		private ReliableTimer m_SpinnerTimer;

		private bool m_SpinnerNeedsRepaint;

		private IContainer components;

		private readonly Dictionary<Control, Region> m_MapWindowToRegion = new Dictionary<Control, Region>();

		private int m_DesignModeSpinSpeed = 50;

		public event EventHandler ImageChanged;

		static Spinner()
		{
			s_SpinnerImages = PopulateImages();
		}

		public Spinner()
		{
			InitializeSpinner(50);
			InitializeComponent();
		}

		public Spinner(IContainer container)
		{
			InitializeSpinner(50);
			container.Add(this);
			InitializeComponent();
		}

		private void InitializeSpinner(int period)
		{
			if (!DesignMode)
			{
				m_SpinnerTimer = new ReliableTimer("ReliableTimer");
				m_SpinnerTimer.Period = period;
				m_SpinnerTimer.Tick += DoSpin;
			}
		}

		private static Image[] PopulateImages()
		{
			Image[] sources = new Image[]
			{
				Properties.Resources.Spinner0,
				Properties.Resources.Spinner1,
				Properties.Resources.Spinner2,
				Properties.Resources.Spinner3,
				Properties.Resources.Spinner4,
				Properties.Resources.Spinner5,
				Properties.Resources.Spinner6,
				Properties.Resources.Spinner7,
				Properties.Resources.Spinner8,
				Properties.Resources.Spinner9,
				Properties.Resources.Spinner10,
				Properties.Resources.Spinner11
			};
			Image[] images = new Image[12];
			for (int i = 0; i < 12; i++)
			{
				// Each frame is copied, and the colour of pixel (1,1) is taken as the background
				// and made transparent.
				Bitmap bitmap = new Bitmap(sources[i]);
				Color transparent = bitmap.GetPixel(1, 1);
				bitmap.MakeTransparent(transparent);
				images[i] = bitmap;
			}
			return images;
		}

		public Image SpinnerImage
		{
			get
			{
				lock (this)
				{
					return s_SpinnerImages[m_SpinnerImage];
				}
			}
		}

		public void StopSpinning(Control window)
		{
			lock (m_MapWindowToRegion)
			{
				if (m_MapWindowToRegion.ContainsKey(window))
				{
					m_MapWindowToRegion.Remove(window);
				}
			}
		}

		public void DrawSpinner(Control window, Graphics graphics, Rectangle rectangle)
		{
			graphics.DrawImage(SpinnerImage, rectangle);
			Region region = GetRegion(window);
			region.Union(rectangle);
			// Tells the next DoSpin that at least one region is waiting to be invalidated.
			m_SpinnerNeedsRepaint = true;
		}

		private Region GetRegion(Control window)
		{
			Region region;
			lock (m_MapWindowToRegion)
			{
				if (!m_MapWindowToRegion.TryGetValue(window, out region))
				{
					// A window seen for the first time starts with an empty region, which
					// DrawSpinner then enlarges.
					region = new Region();
					region.MakeEmpty();
					m_MapWindowToRegion.Add(window, region);
				}
			}
			return region;
		}

		public void DoSpin(object sender, EventArgs e)
		{
			lock (this)
			{
				m_SpinnerImage++;
				if (m_SpinnerImage >= 12)
				{
					m_SpinnerImage = 0;
				}
			}
			FireImageChanged();
			if (m_SpinnerNeedsRepaint)
			{
				m_SpinnerNeedsRepaint = false;
				Dictionary<Control, Region> regions;
				lock (m_MapWindowToRegion)
				{
					// The map is copied and cleared under the lock, so paints on UI threads can
					// start new regions while these are being dispatched.
					regions = new Dictionary<Control, Region>(m_MapWindowToRegion);
					m_MapWindowToRegion.Clear();
				}
				foreach (KeyValuePair<Control, Region> pair in regions)
				{
					RepaintRequest request = new RepaintRequest();
					request.window = pair.Key;
					request.region = pair.Value;
					try
					{
						if (request.window.IsHandleCreated)
						{
							request.window.BeginInvoke(new MethodInvoker(request.Repaint));
						}
						else
						{
							// Each region now belongs to its RepaintRequest; when no invalidate
							// can be posted, the region is disposed here instead.
							request.region.Dispose();
						}
					}
					catch (InvalidOperationException)
					{
						request.region.Dispose();
					}
				}
			}
		}

		private void FireImageChanged()
		{
			if (ImageChanged != null)
			{
				ImageChanged(this, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				if (m_SpinnerTimer != null)
				{
					m_SpinnerTimer.Dispose();
					m_SpinnerTimer = null;
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}

		private sealed class RepaintRequest
		{
			public Control window;

			public Region region;

			public void Repaint()
			{
				// Runs on the window's thread and disposes the region once it has been
				// invalidated.
				window.Invalidate(region);
				region.Dispose();
			}
		}
	}
}
