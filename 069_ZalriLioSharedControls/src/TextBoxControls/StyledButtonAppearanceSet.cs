/*
 * Groups seven per-state button appearances into one object that raises a single AppearanceChanged
 * whenever any child changes. The constructor gives each child a visual style and subscribes to
 * it. Each property setter passes the old and new instance to SwapAppearance, which moves the
 * subscription and raises the event, so the set listens only to the instances it currently holds.
 * The properties carry designer attributes for content serialization and parent notification, and
 * GetEnumerator yields the current instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// Adds nothing to ExpandableObjectConverter, so it behaves exactly as its base and shows the
	/// converted object's properties as expandable sub-items.
	/// </summary>
	public class StyledButtonAppearanceSetConverter : ExpandableObjectConverter
	{
		public StyledButtonAppearanceSetConverter()
		{
		}
	}

	/// <summary>
	/// Holds one appearance per button state and re-raises any child's AppearanceChanged as its
	/// own.
	/// </summary>
	public class StyledButtonAppearanceSet
	{
		public event EventHandler AppearanceChanged;

		/// <summary>
		/// The null check means raising with no subscribers does nothing instead of throwing.
		/// </summary>
		private void FireAppearanceChanged()
		{
			if (AppearanceChanged != null)
			{
				AppearanceChanged(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Each field starts with its own new instance, so a fresh set holds no nulls unless a
		/// setter is later given null.
		/// </summary>
		private StyledButtonAppearance m_Normal = new StyledButtonAppearance();
		private StyledButtonAppearance m_Disabled = new StyledButtonAppearance();
		private StyledButtonAppearance m_Hot = new StyledButtonAppearance();
		private StyledButtonAppearance m_HotChecked = new StyledButtonAppearance();
		private StyledButtonAppearance m_Pressed = new StyledButtonAppearance();
		private StyledButtonAppearance m_Default = new StyledButtonAppearance();
		private StyledButtonAppearance m_Checked = new StyledButtonAppearance();

		public StyledButtonAppearanceSet()
		{
			m_Normal.VisualStyle = StyledButtonVisualStyle.Normal;
			m_Disabled.VisualStyle = StyledButtonVisualStyle.Disabled;
			m_Hot.VisualStyle = StyledButtonVisualStyle.Hot;
			// Hot checked and Checked share theme parts with Hot and Pressed; they differ only by
			// their own colours, font and border.
			m_HotChecked.VisualStyle = StyledButtonVisualStyle.Hot;
			m_Pressed.VisualStyle = StyledButtonVisualStyle.Pressed;
			m_Default.VisualStyle = StyledButtonVisualStyle.Default;

			m_Checked.VisualStyle = StyledButtonVisualStyle.Pressed;

			// The instances created here are subscribed now; the property setters move the
			// handler to a replacement instance and raise a change event.
			m_Normal.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			m_Disabled.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			m_Hot.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			m_HotChecked.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			m_Pressed.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			m_Default.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			m_Checked.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
		}

		/// <summary>
		/// Every subscribed child routes here. The sender is dropped and the set raises its own
		/// event with itself as sender, so listeners learn that something changed but not which
		/// state.
		/// </summary>
		private void Appearance_AppearanceChanged(object sender, EventArgs e)
		{
			FireAppearanceChanged();
		}

		/// <summary>
		/// Removal with a new delegate works because delegates compare equal by target and method.
		/// Null on either side is skipped. Setting a property to the instance it already holds
		/// unsubscribes and resubscribes that instance, which leaves one handler and still raises
		/// one event.
		/// </summary>
		private StyledButtonAppearance SwapAppearance(StyledButtonAppearance oldValue, StyledButtonAppearance newValue)
		{
			if (oldValue != null)
				oldValue.AppearanceChanged -= new EventHandler(Appearance_AppearanceChanged);
			if (newValue != null)
				newValue.AppearanceChanged += new EventHandler(Appearance_AppearanceChanged);
			// The field is assigned only after this returns, so a handler that reads the property
			// during this event still sees the old instance.
			FireAppearanceChanged();
			return newValue;
		}

		
		/// <summary>
		/// Content serialization makes the designer write out the child's own properties instead of
		/// a new object. NotifyParentProperty lets an edit in the child refresh this property in
		/// the grid.
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance Normal
		{
			get { return m_Normal; }
			set { m_Normal = SwapAppearance(m_Normal, value); }
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance Disabled
		{
			get { return m_Disabled; }
			set { m_Disabled = SwapAppearance(m_Disabled, value); }
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance Hot
		{
			get { return m_Hot; }
			set { m_Hot = SwapAppearance(m_Hot, value); }
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance HotChecked
		{
			get { return m_HotChecked; }
			set { m_HotChecked = SwapAppearance(m_HotChecked, value); }
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance Pressed
		{
			get { return m_Pressed; }
			set { m_Pressed = SwapAppearance(m_Pressed, value); }
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance Default
		{
			get { return m_Default; }
			set { m_Default = SwapAppearance(m_Default, value); }
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(StyledButtonAppearanceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		public StyledButtonAppearance Checked
		{
			get { return m_Checked; }
			// A null here is stored as is. The event still fires, and the enumerator then yields
			// null for that state.
			set { m_Checked = SwapAppearance(m_Checked, value); }
		}

	
		/// <summary>
		/// A public GetEnumerator lets foreach walk the seven states, in this order, without
		/// implementing IEnumerable.
		/// </summary>
		public IEnumerator<StyledButtonAppearance> GetEnumerator()
		{
			// Each field is read only when enumeration reaches it. A property set during a foreach
			// therefore shows up for any state that has not yet been yielded.
			yield return m_Normal;
			yield return m_Disabled;
			yield return m_Hot;
			yield return m_HotChecked;
			yield return m_Pressed;
			yield return m_Default;
			yield return m_Checked;
		}
	}
}
