/*
 * Shows the result of a rename refactoring on three tabs, each an owner-drawn list box: the action
 * steps in order, the warnings sorted by severity, and the distinct database objects the script
 * changes. Callers fill it through PopulateWarnings and PopulateActionPlan. One shared MeasureItem
 * handler sizes the rows of all three lists, and each list has its own DrawItem handler to paint
 * them; both use the same text width and format flags, so measured heights match the painted text.
 * Warnings are kept in a field between calls so later calls can merge into them, while the other
 * two lists are rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor
{
	/// <summary>
	/// User control for tabbed warnings and action plan.
	/// This control is populated by future Rename and Find and Replace refactoring
	/// via calls to <see cref="PopulateWarnings"/> and <see cref="PopulateActionPlan"/> 
	/// </summary>
	public sealed partial class DalbeBexActionLists : UserControl
	{
        private bool _busy;

	    /// <summary>
	    /// Setting this shows or hides the spinner placed over the action list; the getter returns
	    /// the last value set, not the spinner's actual visibility.
	    /// </summary>
	    public bool Busy
	    {
	        get => _busy;
	        set
	        {
	            _busy = value;
	            pbBusyIconStep2.Visible = value;
	        }
	    }

        /// <summary>
        /// Warnings gathered across PopulateWarnings calls; null until the first call, and replaced
        /// rather than appended to when a call asks to clear.
        /// </summary>
        private Messages _warnings;
        /// <summary>
        /// One comparer instance, shared by all instances of the control, used to order the merged
        /// warnings before they are listed.
        /// </summary>
        private static readonly SeverityComparer _warningComparer = new SeverityComparer();

		public DalbeBexActionLists()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Populates warnings. Adds old warnings if clearOldWarnings is false;
		/// The warnings label will always light up
		/// </summary>
		public void PopulateWarnings(IEnumerable<IDeploymentMessage> warnings, bool clearOldWarnings)
		{
			// A fresh collection is made on the first call or when clearing; otherwise this call's
			// warnings are added to those kept from earlier calls.
			if (clearOldWarnings || _warnings == null)
			{
				_warnings = new Messages();
			}

			if (warnings != null)
			{
				// The list is emptied and then refilled from the whole merged and sorted set, so
				// it mirrors the stored warnings rather than only this call's additions.
				lbWarnings.Items.Clear();
				foreach (IDeploymentMessage w in warnings)
				{
					_warnings.Add(w);
				}

				_warnings.Sort(_warningComparer);

				// BeginUpdate and EndUpdate hold off repainting, so a long list is drawn once
				// instead of after each added item.
				lbWarnings.BeginUpdate();

				foreach (IDeploymentMessage w in _warnings)
				{
					lbWarnings.Items.Add(w);
				}

				lbWarnings.EndUpdate();

                // Actions is selected only when this call brought nothing and the list is empty;
                // e.g. an empty call after an earlier call that added two warnings still selects
                // Warnings, because the list holds two items.
                if (!warnings.Any() && lbWarnings.Items.Count <= 0)
                {
                    tabControl1.SelectedTab = tabPageActionPlan;
                }
                else
                {
                    tabControl1.SelectedTab = tabPageWarnings;
                }

            }
		}

		/// <summary>
		/// Populates the action plan with steps in execution orders and
		/// referencing objects.
		/// </summary>
		public void PopulateActionPlan(IEnumerable<IDeploymentMessage> messages, ISysobjectIdentifiable original)
		{
			// Keyed by the object itself, so an object named by several messages is listed once,
			// under whatever equality that type defines.
			var afterKeys = new Dictionary<ITSqlObject, ITSqlObject>();

			// Both lists are rebuilt from scratch on each call, unlike the warnings.
			lbActionPlan.Items.Clear();
			lbReferencingObjects.Items.Clear();

			foreach (IDeploymentMessage msg in messages)
			{
				// Every message becomes an action step, in the order given, whether or not it
				// names an object.
				lbActionPlan.Items.Add(msg);
				
				if (msg.DatabaseObject != null)
				{
				    ObjectType type = msg.DatabaseObject.ObjectType;

				    // Objects without a sysobject id, and every object when no original is given,
				    // cannot be matched to the target and so are kept.
				    var withId = msg.DatabaseObject as ISysobjectIdentifiable;

                    // don't show changes to the target object in the referencing list
                    if(withId == null || original == null || withId.SysobjectID != original.SysobjectID)
                    {
                        // Only these object kinds are listed as referencing objects; other kinds
                        // appear only as action steps.
                        if (type == ObjectType.View
                            || type == ObjectType.StoredProcedure
                            || type == ObjectType.Function
                            || type == ObjectType.Udt
                            || type == ObjectType.ForeignKey
                            || type == ObjectType.Ddltrigger
                            || type == ObjectType.Table)
                        {
                            if (msg.DatabaseObject.Name.Length > 0)
                            {
                                // Assigning through the indexer rather than Add means a repeated
                                // key overwrites its entry instead of throwing.
                                afterKeys[msg.DatabaseObject] = msg.DatabaseObject;
                            }
                        }
                    }
                }
			}

			// Every value was stored from an ITSqlObject key, which is what lets the draw and
			// measure handlers cast these items back to ITSqlObject.
			foreach (IDatabaseObject msg in afterKeys.Values)
			{
				lbReferencingObjects.Items.Add(msg);
			}
		}

        #region measure and draw icon list box items

        /// <summary>
        /// Paints an action step: the object-type icon at the left edge when the message names an
        /// object, then the text wrapped in a box starting 20 pixels in and 36 pixels narrower than
        /// the list, e.g. 473 pixels for a 509-pixel list.
        /// </summary>
        private void lbActionPlan_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A negative index means there is no item to paint.
            if (e.Index < 0)
            {
                return;
            }

            if (!(sender is ListBox lb))
            {
                return;
            }

            // Clears the row to the window colour first, because in owner-draw mode the handler
            // paints the background itself.
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

            if (lbActionPlan.Items[e.Index] is IDeploymentMessage message)
            {
                if (message.DatabaseObject != null)
                {
                    e.Graphics.DrawImage(DalbeBexObjectTypesUtil.GetImage(message.DatabaseObject.ObjectType),
                        e.Bounds.X, e.Bounds.Y);
                }

                TextRenderer.DrawText(e.Graphics, message.Text, Font,
                    new Rectangle(e.Bounds.Location.X + 20, e.Bounds.Location.Y, lb.Width - 36, e.Bounds.Height),
                    SystemColors.ControlText, 
                    TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Same layout as the action rows, but the icon and text come from the object itself, which
        /// is shown by its fully qualified name.
        /// </summary>
        private void lbReferencingObjects_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }

            if (!(sender is ListBox lb))
            {
                return;
            }

            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

            if (lbReferencingObjects.Items[e.Index] is IDatabaseObject item)
            {
                e.Graphics.DrawImage(DalbeBexObjectTypesUtil.GetImage(((ITSqlObject)item).ObjectType), e.Bounds.X, e.Bounds.Y);
                TextRenderer.DrawText(e.Graphics, ((ITSqlObject)item).FullyQualifiedName, Font,
                    new Rectangle(e.Bounds.Location.X + 20, e.Bounds.Location.Y, lb.Width - 36, e.Bounds.Height),
                    SystemColors.ControlText,
                    TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Warning rows show a severity icon instead of an object-type icon; unlike the other two
        /// handlers, this one reads its items from the sender.
        /// </summary>
        private void lbWarnings_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }

            if (!(sender is ListBox lb))
            {
                return;
            }

            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

            if (lb.Items[e.Index] is IDeploymentMessage item)
            {
                e.Graphics.DrawImage(WarningIconsUtil.GetImage(item.WarningSeverity), e.Bounds.X, e.Bounds.Y);
                TextRenderer.DrawText(e.Graphics, item.Text, Font,
                    new Rectangle(e.Bounds.Location.X + 20, e.Bounds.Location.Y, lb.Width - 36, e.Bounds.Height),
                    SystemColors.ControlText, 
                    TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Sets the warnings tooltip to the full text of the warning at the pointer position, or to
        /// empty text when no item is there.
        /// </summary>
        private void tabPage1_MouseMove(object sender, MouseEventArgs e)
        {
            string tipText = String.Empty;

            int index = lbWarnings.IndexFromPoint(e.Location);

            // IndexFromPoint gives -1 when no item is at the point; both bounds are checked before
            // the cast.
            if (index >= 0 && index < lbWarnings.Items.Count)
            {
                tipText = ((IDeploymentMessage)lbWarnings.Items[index]).Text;
            }

            toolTipWarnings.SetToolTip(lbWarnings, tipText);
        }

        private void lbWarnings_MouseClick(object sender, MouseEventArgs e)
        {	
        }

        /// <summary>
        /// Shared by all three lists, so it handles both kinds of item they hold: messages are
        /// measured by their text and database objects by their fully qualified name.
        /// </summary>
        private void lbGenericMessageListBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }

            if (!(sender is ListBox lb))
            {
                return;
            }

            if (lb.Items[e.Index] is IDeploymentMessage item)
            {
                // Measured against the same width and flags the draw handlers use, with no height
                // limit, so the wrapped height matches the painted text; e.g. text measuring 26
                // pixels high gives a 29-pixel row.
                Size textSize = TextRenderer.MeasureText(item.Text, Font, new Size(lb.Width - 36, Int32.MaxValue),
                    TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

                e.ItemHeight = textSize.Height + 3; // The spacing is a magic number
                e.ItemWidth = textSize.Width;
            }
            else if (lb.Items[e.Index] is IDatabaseObject databaseObject)
            {
                // Reached only for the referencing list, whose items are ITSqlObject instances.
                Size textSize = TextRenderer.MeasureText(((ITSqlObject)databaseObject).FullyQualifiedName, Font,
                    new Size(lb.Width - 36, Int32.MaxValue),
                    TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

                e.ItemHeight = textSize.Height + 3; // The spacing is a magic number
                e.ItemWidth = textSize.Width;
            }
        }
        #endregion
    }
}
