/*
 * Saves a form's size, position, window state and display as values under a current-user registry
 * key, and later restores them within a display's working area. A layout is captured from a form
 * by the constructor and written by PersistToRegistry, or read by LoadFromRegistry and applied by
 * RestoreLayout. Positions are stored relative to the display's working area, and the display is
 * recorded by name so it can be found again. The helpers open the key for each value and write the
 * default back when a value is missing.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ZalriLio.Shared.Controls
{
	using Registry = Microsoft.Win32.Registry;

	public sealed class FormLayout
	{
		public FormLayout()
		{
		}

		public FormLayout(Form form)
		{
			if (form == null)
			{
				throw new ArgumentNullException("form");
			}

			// RestoreBounds holds the normal-state bounds of a maximized or minimized form, so
			// those are captured instead of the current geometry.
			if (form.WindowState != FormWindowState.Normal)
			{
				m_Location = form.RestoreBounds.Location;
				m_Size = form.RestoreBounds.Size;
			}
			else
			{
				m_Location = form.Location;
				m_Size = form.Size;
			}

			m_WindowState = form.WindowState;
			m_Screen = Screen.FromControl(form);
		}

		/// <summary>
		/// With includeLocation, the layout must have a display, as one built from a form does.
		/// Saved is written as 1 so LoadFromRegistry knows the other values exist.
		/// </summary>
		public void PersistToRegistry(string subkey, bool includeLocation)
		{
			EnsureKeyExists(subkey);
			UpdateBoolValue(subkey, "Saved", true);
			UpdateIntValue(subkey, "Width", m_Size.Width);
			UpdateIntValue(subkey, "Height", m_Size.Height);

			if (includeLocation)
			{
				UpdateBoolValue(subkey, "UsePrimaryDisplay", m_Screen.Primary);
				UpdateStringValue(subkey, "Screen", ScreenName(m_Screen.DeviceName));
				// A form at X 2020 on a display whose working area starts at 1920 is saved as X
				// 100.
				UpdateIntValue(subkey, "X", m_Location.X - m_Screen.WorkingArea.Left);
				UpdateIntValue(subkey, "Y", m_Location.Y - m_Screen.WorkingArea.Top);

				// A minimized window is saved as Normal, so a restored form comes back in its
				// normal state.
				if (m_WindowState == FormWindowState.Minimized)
				{
					UpdateIntValue(subkey, "State", (int)FormWindowState.Normal);
				}
				else
				{
					UpdateIntValue(subkey, "State", (int)m_WindowState);
				}
			}
		}

		public static FormLayout LoadFromRegistry(string subkey, bool includeLocation, Form primaryForm)
		{
			FormLayout layout = new FormLayout();

			EnsureKeyExists(subkey);
			// Without the Saved flag, SavedOK stays false and RestoreLayout leaves the form
			// unchanged.
			if (!GetBoolValue(subkey, "Saved", false))
			{
				return layout;
			}

			layout.SavedOK = true;

			int width = GetIntValue(subkey, "Width", -1);
			int height = GetIntValue(subkey, "Height", -1);
			// A missing or non-positive size marks the whole layout as unusable.
			if (width > 0 && height > 0)
			{
				layout.Size = new Size(width, height);
			}
			else
			{
				layout.SavedOK = false;
			}

			if (includeLocation)
			{
				int x = GetIntValue(subkey, "X", 0);
				int y = GetIntValue(subkey, "Y", 0);

				layout.Location = new Point(x, y);

				// The display is chosen in order: the primary display if it was saved as primary,
				// otherwise a display whose trimmed name matches, otherwise the primary display.
				if (GetBoolValue(subkey, "UsePrimaryDisplay", false))
				{
					layout.m_Screen = Screen.PrimaryScreen;
				}

				string screenName = GetStringValue(subkey, "Screen", "");
				if (screenName.Length > 0 && layout.m_Screen == null)
				{
					foreach (Screen thisScreen in Screen.AllScreens)
					{
						if (ScreenName(thisScreen.DeviceName).Equals(screenName))
						{
							layout.m_Screen = thisScreen;
							break;
						}
					}
				}

				// if the screen was still not validated after trying the above, just use the primary screen
				if (layout.m_Screen == null)
				{
					layout.m_Screen = Screen.PrimaryScreen;
				}

				layout.WindowState = (FormWindowState)GetIntValue(subkey, "State", (int)FormWindowState.Normal);
			}
			else
			{
				// With no stored location, the size is later clamped to the display showing
				// primaryForm, or to the primary display.
				if (primaryForm != null)
				{
					layout.m_Screen = Screen.FromControl(primaryForm);
				}
				else
				{
					layout.m_Screen = Screen.PrimaryScreen;
				}
			}

			return layout;
		}

		/// <summary>
		/// Copies the device name up to its first control character, so saved and live names
		/// compare on the same text.
		/// </summary>
		private static string ScreenName(string screenName)
		{
			StringBuilder nameBuilder = new StringBuilder();
			foreach (char character in screenName)
			{
				if (Char.IsControl(character)) break;
				nameBuilder.Append(character);
			}
			return nameBuilder.ToString();
		}

		public bool SavedOK
		{
			get { return m_SavedOK; }
			set { m_SavedOK = value; }
		}

		public Point Location
		{
			get { return m_Location; }
			set { m_Location = value; }
		}

		public Size Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public FormWindowState WindowState
		{
			get { return m_WindowState; }
			set { m_WindowState = value; }
		}

		private Screen m_Screen;
		private Point m_Location = Point.Empty;
		private Size m_Size = Size.Empty;
		private FormWindowState m_WindowState;
		private bool m_SavedOK = false;

		public void RestoreLayout(Form form)
		{
			if (form == null)
			{
				throw new ArgumentNullException("form");
			}

			if (!m_SavedOK)
				return;

			int width = Size.Width;
			int height = Size.Height;

			// The saved size shrinks to fit the chosen display's working area before placement.
			if (width > m_Screen.WorkingArea.Width)
			{
				width = m_Screen.WorkingArea.Width;
			}
			if (height > m_Screen.WorkingArea.Height)
			{
				height = m_Screen.WorkingArea.Height;
			}

			// A saved offset of exactly 0,0 equals Point.Empty and so takes the size-only branch.
			if (Location != Point.Empty)
			{
				form.StartPosition = FormStartPosition.Manual;

				int x = Location.X + m_Screen.WorkingArea.Left;
				int y = Location.Y + m_Screen.WorkingArea.Top;

				// Check left edge.
				if (x < m_Screen.WorkingArea.Left)
				{
					x = m_Screen.WorkingArea.Left;
				}

				// Check right edge.
				if (x + width > m_Screen.WorkingArea.Right)
				{
					// The right edge is checked after the left one: in a working area from 0 to
					// 1920, width 800 and x 1500 give x 1120.
					x = m_Screen.WorkingArea.Right - width;
				}

				// Check top edge.
				if (y < m_Screen.WorkingArea.Top)
				{
					y = m_Screen.WorkingArea.Top;
				}

				// Check bottom edge.
				if (y + height > m_Screen.WorkingArea.Bottom)
				{
					y = m_Screen.WorkingArea.Bottom - height;
				}

				// The form is set to Normal so SetDesktopBounds sets its normal bounds; the saved
				// state is applied last.
				form.WindowState = FormWindowState.Normal;
				form.SetDesktopBounds(x, y, width, height);
			}
			else if (Size != Size.Empty)
			{
				form.Size = new Size(width, height);
			}

			form.WindowState = WindowState;
		}

		private static void EnsureKeyExists(string s)
		{
			using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(s, false))
			{
				if (subKey == null)
				{
					// key doesn't exist.  Create it (and all the parent keys)
					using (RegistryKey newSubKey = Registry.CurrentUser.CreateSubKey(s))
					{
						newSubKey.Close();
					}
				}
				else
				{
					subKey.Close();
				}
			}
		}

		/// <summary>
		/// A missing value is written with the default first and then read back, so the default is
		/// stored too.
		/// </summary>
		private static int GetIntValue(string key, string valueName, int defaultValue)
		{
			using (RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(key, false))
			{
				if (thisKey.GetValue(valueName) == null)
				{
					UpdateIntValue(key, valueName, defaultValue);
				}
				return (int)thisKey.GetValue(valueName);
			}
		}

		private static void UpdateIntValue(string key, string valueName, int value)
		{
			using (RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(key, true))
			{
				thisKey.SetValue(valueName, value);
			}
		}

		/// <summary>
		/// Booleans are stored as 1 or 0; text that does not parse gives the default, and only 1
		/// counts as true.
		/// </summary>
		internal static bool GetBoolValue(string key, string valueName, bool defaultValue)
		{
			using (RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(key, false))
			{
				if (thisKey.GetValue(valueName) == null)
				{
					UpdateBoolValue(key, valueName, defaultValue);
				}
				int storedValue;
				if (!int.TryParse(thisKey.GetValue(valueName).ToString(), out storedValue))
				{
					storedValue = defaultValue ? 1 : 0;
				}
				return (storedValue == 1);
			}
		}

		private static void UpdateBoolValue(string key, string valueName, bool value)
		{
			using (RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(key, true))
			{
				thisKey.SetValue(valueName, value ? 1 : 0);
			}
		}

		internal static string GetStringValue(string key, string valueName, string defaultValue)
		{
			using (RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(key))
			{
				if (thisKey.GetValue(valueName) == null)
				{
					UpdateStringValue(key, valueName, defaultValue);
				}
				return thisKey.GetValue(valueName).ToString();
			}
		}

		internal static void UpdateStringValue(string key, string valueName, string value)
		{
			using (RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(key, true))
			{
				thisKey.SetValue(valueName, value);
			}
		}
	}
}
