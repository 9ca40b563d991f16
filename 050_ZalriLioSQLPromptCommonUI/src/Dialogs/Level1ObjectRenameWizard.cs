/*
 * A two-page Windows Forms wizard lets the user choose a new owner and name for one database
 * object, then builds the rename script and shows its action plan and warnings. Setting
 * OldObjectOwner starts a background lookup of possible owners and of case sensitivity. Pressing
 * Next on page one registers the live database and then runs the rename refactoring. Every stage
 * runs on the one BackgroundWorker: a DoWork/RunWorkerCompleted pair is attached before
 * RunWorkerAsync and detached in its completion handler. _database, _work and _executionBlock are
 * shared between the UI and worker threads under _synclock; Back, Cancel and Finish cancel and
 * drop the first two.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;

using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SQLPrompt.CommonUI;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing;

using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Rewriter;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.SQLPrompt.CommonUI.Dialogs
{
	/// <summary>
	/// A 2 page wizard for a user to rename a single Level1 object.
	/// </summary>
	internal sealed class Level1ObjectRenameWizard : ActiproSoftware.Wizard.WizardDialogForm, IRenameWizard
	{
		private readonly IDteAddinServices _services;
		private readonly IConnectionPropertiesConverter _connectionPropertiesConverter;
		private readonly IConnectionFactory _connectionFactory;
		private readonly RefactoringOptions _refactoringOptions;

		/// <summary>
		/// Both stay null until the matching property is set, and ValidateControls does nothing
		/// until both are non-null.
		/// </summary>
		private string _oldObjectOwner = null;
		private string _oldObjectName = null;
		/// <summary>
		/// Copied from the controls when Next is pressed and again after registration;
		/// BwPerformRenameRefactoring reads them on the worker thread.
		/// </summary>
		private string _newObjectOwner;
		private string _newObjectName;
		private ObjectType _objectType;
		/// <summary>
		/// Read from the owner-lookup database. Until then it is false, so ValidateNewObjectName
		/// compares names case-insensitively.
		/// </summary>
		private bool _caseSensitive;
		/// <summary>
		/// Guards _database, _work, _executionBlock and the attaching of handlers to _bW against
		/// the worker thread and the button handlers.
		/// </summary>
		private object _synclock = new object();
		/// <summary>
		/// While true, the next failed validation clears it instead of showing the error panel.
		/// This hides the error when the new name has just been reset to the old one.
		/// </summary>
		private bool _initialState = true;
		/// <summary>
		/// The last target that the refactoring rejected because an object with that name already
		/// exists.
		/// </summary>
		private string _badOwner = null;
		private string _badName = null;

		/// <summary>
		/// The live database registered for refactoring. It is created on the worker thread and
		/// disposed by Next, Back, Cancel, Finish or Dispose.
		/// </summary>
		private Database _database;
		private IExecutionBlock _executionBlock;
		/// <summary>
		/// Results of the last successful Work, exposed as ActionPlan and Warnings.
		/// </summary>
		private IEnumerable<IDeploymentMessage> _messages;
		private IEnumerable<IDeploymentMessage> _warnings;
		private ISysobjectIdentifiable _renamedObject;
		/// <summary>
		/// Built on the worker thread. It is set to null once its results are copied or it has been
		/// cancelled.
		/// </summary>
		private Work _work;
		private Refactorer _refactorer;
		/// <summary>
		/// A short-lived database used only to list owners and read case sensitivity. It is
		/// disposed as soon as the list is filled.
		/// </summary>
		private Database _dBOwners;

		public Level1ObjectRenameWizard(IDteAddinServices services, IConnectionPropertiesConverter connectionPropertiesConverter, IConnectionFactory connectionFactory, RefactoringOptions refactoringOptions)
		{
			_services = services;
			_connectionPropertiesConverter = connectionPropertiesConverter;
			_connectionFactory = connectionFactory;
			_refactoringOptions = refactoringOptions;

			// _bW is a field initializer, so it already exists here before the designer code runs.
			_bW.WorkerSupportsCancellation = true;
			InitializeComponent();
		}

		[
			Browsable(true),
			Category("Custom"),
			Description("Sets the owner of the old level 1 object."),
			EditorBrowsable(EditorBrowsableState.Always)
		]
		internal string OldObjectOwner
		{
			get { return _oldObjectOwner; }
			set
			{
				// ConnectionProperties must be set before this property, because the worker reads
				// it. Each set starts the worker, and RunWorkerAsync throws if the worker is still
				// busy. The name box and owner combo stay disabled until
				// FwRetrieveObjectOwnersCompleted enables them again.
				pbBusyIcon.Visible = true;
				_oldObjectOwner = value;
				tbNewObjectName.Enabled = false;
				cbNewObjectOwner.Enabled = false;
				_bW.DoWork += BwRetrieveObjectOwners;
				_bW.RunWorkerCompleted += FwRetrieveObjectOwnersCompleted;
				_bW.RunWorkerAsync();
				// Runs at once on the UI thread and does not wait for the owner list.
				InitializeObjectNameAndOwner();
			}
		}

		[
			Browsable(true),
			Category("Custom"),
			Description("Sets the name of the old level 1 object."),
			EditorBrowsable(EditorBrowsableState.Always)
		]
		internal string OldObjectName
		{
			get { return _oldObjectName; }
			set
			{
				_oldObjectName = value;
				InitializeObjectNameAndOwner();
			}
		}

		/// <summary>
		/// Assigning Text raises TextChanged, which validates once before _initialState is reset
		/// here. For example, with old name "Orders", the box becomes "Orders" and the owner combo
		/// is still empty. Validation fails, Next is disabled, and the panel stays hidden.
		/// </summary>
		private void InitializeObjectNameAndOwner()
		{
			if (_oldObjectOwner != null && _oldObjectName != null)
			{
				lblObjectName.Text = _oldObjectOwner + "." + _oldObjectName;
			}
			tbNewObjectName.Text = _oldObjectName;
			tbNewObjectName.SelectAll();
			tbNewObjectName.Select();
			_initialState = true;
			ValidateControls(true);
		}

		/// <summary>
		/// For server major version 9 or later the schemas are listed; for older versions "dbo" is
		/// listed, then users and roles. Then the entry equal to the old owner, ignoring case, is
		/// selected; if several match, the last one wins. _oldObjectOwner must be non-null here.
		/// </summary>
		internal void InitializeOldOwnerList()
		{
			if (_dBOwners != null)
			{
				cbNewObjectOwner.BeginUpdate();
				// SQL2000 objects must be owned by dbo and are given users as owners
				if ((int)_dBOwners.ServerMajorVersion >= 9)
				{
					foreach (Schema obj in _dBOwners.Schemas)
						cbNewObjectOwner.Items.Add(obj.Name);
				}
				else
				{
					cbNewObjectOwner.Items.Add("dbo");
					foreach (User obj in _dBOwners.Users)
						cbNewObjectOwner.Items.Add(obj.Name);
					foreach (Role obj in _dBOwners.Roles)
						cbNewObjectOwner.Items.Add(obj.Name);
				}

				// Changing SelectedIndex raises SelectedIndexChanged, which validates before the
				// reset at the end of this method.
				for (int i = 0; i < cbNewObjectOwner.Items.Count; ++i)
				{
					if (cbNewObjectOwner.Items[i].ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture) == _oldObjectOwner.ToLower(System.Globalization.CultureInfo.InvariantCulture))
						cbNewObjectOwner.SelectedIndex = i;
				}
				cbNewObjectOwner.EndUpdate();
			}
			_initialState = true;
			ValidateControls(true);
		}

		internal string NewObjectOwner
		{
			get { return _newObjectOwner; }
		}

		public string NewName
		{
			get { return _newObjectName; }
		}

		/// <summary>
		/// The same image goes to the old and new icons on both pages, and the type goes to both
		/// headers.
		/// </summary>
		internal ObjectType ObjectType
		{
			get { return _objectType; }
			set
			{
				_objectType = value;
				this.level1ObjectRenameHeader1.ObjectType = value;
				this.level1ObjectRenameHeader2.ObjectType = value;
				var objectTypeImage = DalbeBexObjectTypesUtil.GetImage(_objectType);
				pbOldObjectIcon.Image = objectTypeImage;
				pbNewObjectIcon.Image = objectTypeImage;
				pbOldObjectIconStep2.Image = objectTypeImage;
				pbNewObjectIconStep2.Image = objectTypeImage;
			}
		}

        /// <summary>
        /// Read on the worker thread by both the owner lookup and the registration.
        /// </summary>
        internal ConnectionProperties ConnectionProperties { get; set; }

		/// <summary>
		/// The wizard still owns this block after returning it: its Dispose disposes
		/// _executionBlock.
		/// </summary>
		public IExecutionBlock ExecutionBlock { get { return _executionBlock; } }

		private void tbNewObjectName_TextChanged(object sender, EventArgs e)
		{
			ValidateControls(false);
		}

		/// <summary>
		/// Check that the new object is NOT already in the live database.
		/// Enable the 'Next' button when ok.
		/// </summary>
		private void ValidateControls(bool doSelection)
		{
			// On failure, Next is disabled and the label shows "owner.name" taken from the
			// controls. The panel is shown unless this is the first failure after a reset.
			if (_oldObjectOwner != null && _oldObjectName != null)
			{
				panelNameExistsError.Visible = false;
				if (!ValidateNewObjectName())
				{
					this.Wizard.NextButtonEnabled = false;
					if (doSelection)
					{
						tbNewObjectName.SelectAll();
					}
					lblNameExistsErroredName.Text = cbNewObjectOwner.Text + "." + tbNewObjectName.Text;
					if (!_initialState)
						panelNameExistsError.Visible = true;
					else
						_initialState = false;
					tbNewObjectName.Select(); // Focus back on rename text box only if ValidateNewObjectName returns false.
					return;
				}
				else if ((_bW != null) && (!_bW.CancellationPending))
				{
					this.Wizard.NextButtonEnabled = true;
				}
			}
		}

		/// <summary>
		/// An empty owner or name is invalid. With no registered _database, only two checks are
		/// made: that the name differs from the old name, and that it differs from the last
		/// rejected target. Once _database exists, the key "[owner].[name]" is looked up in seven
		/// live collections; for example, "sales" and "Orders2" give "[sales].[Orders2]".
		/// </summary>
		private bool ValidateNewObjectName()
		{
			bool valid = true;

			string new_owner = cbNewObjectOwner.Text;
			string new_name = tbNewObjectName.Text;
			if (new_owner.Length != 0 && new_name.Length != 0)
			{
				if (_database == null)
				{
					// ValidateControls guarantees that the old names are non-null, so the ToLower
					// calls below cannot meet null.
					if (_caseSensitive)
					{
						// Ordinal comparison: "Orders" renamed to "orders" counts as a new name
						// here.
						if (tbNewObjectName.Text == _oldObjectName && cbNewObjectOwner.Text == _oldObjectOwner)
						{
							return false;
						}
						else if (tbNewObjectName.Text == _badName && cbNewObjectOwner.Text == _badOwner)
						{
							return false;
						}
					}
					else
					{
						// Here "DBO.orders" matches "dbo.Orders", so that pair is rejected as
						// unchanged.
						if (tbNewObjectName.Text.ToLower(System.Globalization.CultureInfo.InvariantCulture) == _oldObjectName.ToLower(System.Globalization.CultureInfo.InvariantCulture)
							&& cbNewObjectOwner.Text.ToLower(System.Globalization.CultureInfo.InvariantCulture) == _oldObjectOwner.ToLower(System.Globalization.CultureInfo.InvariantCulture))
						{
							return false;
						}
						else if (_badOwner != null && _badName != null
							&& tbNewObjectName.Text.ToLower(System.Globalization.CultureInfo.InvariantCulture) == _badName.ToLower(System.Globalization.CultureInfo.InvariantCulture)
							&& cbNewObjectOwner.Text.ToLower(System.Globalization.CultureInfo.InvariantCulture) == _badOwner.ToLower(System.Globalization.CultureInfo.InvariantCulture))
						{
							return false;
						}
					}
				}
				else
				{
					// We should get here once we have tried to rename an object and been told there is already one there, or bW_ExecuteInitialScript
					// is running, otherwise we get a null reference exception
					StringBuilder renamed = new StringBuilder("[");
					renamed.Append(new_owner);
					renamed.Append("].[");
					renamed.Append(new_name);
					renamed.Append("]");

					// If the key is in none of the seven collections, valid stays true.
					if (_database != null && 
						(_database.Tables[renamed.ToString()] != null
						|| _database.StoredProcedures[renamed.ToString()] != null
						|| _database.Functions[renamed.ToString()] != null
						|| _database.Views[renamed.ToString()] != null
						|| _database.Defaults[renamed.ToString()] != null
						|| _database.Queues[renamed.ToString()] != null
						|| _database.Synonyms[renamed.ToString()] != null
                        )
                    )
					{
						valid = false;
					}
				}
			}
			else
			{
				valid = false;
			}
			return valid;
		}

		private void cbNewObjectOwner_SelectedIndexChanged(object sender, EventArgs e)
		{
			// ValidateControls may move focus to the name box, so focus is put back on the combo
			// afterwards.
			ValidateControls(false);
			cbNewObjectOwner.Select(); // Focus back on owner combo box.
		}

		private void Wizard_NextButtonClick(object sender, ActiproSoftware.Wizard.WizardPageCancelEventArgs e)
		{
			// Only leaving page one starts work. Page two shows a busy action list, and Finish
			// stays disabled until refactoring completes.
			if (Wizard.SelectedIndex == 0)
			{
				Wizard.FinishButtonEnabled = false;
				dalbeBexActionLists1.Busy = true;

				lblOldObjectNameStep2.Text = lblObjectName.Text;
				// Record the new names here so reverse progression screen does not get corrupted
				_newObjectName = tbNewObjectName.Text;
				_newObjectOwner = cbNewObjectOwner.Text;
				lblNewObjectNameStep2.Text = _newObjectOwner + "." + _newObjectName;

				// If Database or Server is null, no worker starts, so Finish stays disabled.
				if (ConnectionProperties.Database != null && ConnectionProperties.Server != null)
				{
					// Cancelling keeps the wizard on page one while the owner lookup (or an
					// earlier stage) is still running.
					if (_bW.IsBusy)
					{
						e.Cancel = true;
					}
					else
					{
						lock (_synclock)
						{
							// Any database left from an earlier attempt is disposed, so
							// registration always starts from a fresh one.
							if (_database != null)
							{
								_database.Dispose();
								_database = null;
							}
							_bW.DoWork += BwRegisterDabase;
							_bW.RunWorkerCompleted += FwDatabaseRegistered;
							_bW.RunWorkerAsync();
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread. _database is published under the lock so that Cancel and Back
		/// can call CancelOperation on it during registration. new_database keeps a reference even
		/// if the UI thread later sets _database to null.
		/// </summary>
		private void BwRegisterDabase(object sender, DoWorkEventArgs e)
		{
			Database new_database;
            lock (_synclock)
			{
				new_database = _database = new Database();
			}
			try
			{
				// Connections are created per database through the factory, from
				// ConnectionProperties.ForDatabase.
				var cid = new LiveConnectionInstructions(
                    ConnectionProperties.Database, x => _connectionFactory.CreateMsDataConnection(ConnectionProperties.ForDatabase(x)), ConnectionProperties.Server);
				new_database.RegisterForRefactoring(cid, Refactorer.DefaultRefactoringOptions(cid));
			}
			catch
			{
				if (new_database != null)
				{
					// The exception is rethrown, and reaches FwDatabaseRegistered as e.Error,
					// unless the database's Cancel flag shows that the failure followed a
					// cancellation; in that case the result is marked cancelled.
					new_database.Dispose();
					// we get here if we have had an exception AFTER the operation has been canceled
					if (!new_database.Cancel)
					{
						throw;
					}
				}
				e.Cancel = true;
			}
			finally
			{
				// A pending cancellation marks the result cancelled and disposes the database even
				// when registration succeeded.
				if (_bW.CancellationPending)
				{
					e.Cancel = true;
					if (new_database != null)
					{
						new_database.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Handlers are detached first so the worker carries only the next stage's pair. _database
		/// is null here if Back or Cancel dropped it during registration.
		/// </summary>
		private void FwDatabaseRegistered(object sender, RunWorkerCompletedEventArgs e)
		{
			lock (_synclock)
			{
				_bW.DoWork -= BwRegisterDabase;
				_bW.RunWorkerCompleted -= FwDatabaseRegistered;
			}

			if (!e.Cancelled && _database != null)
			{
				if (e.Error == null)
				{
					// registered but do rename need to check if the iniital renmae was unsucessful
					// jump to next page apply rename and integrity analyse if successful otherwise stay on page one and display errror message 
					_newObjectName = tbNewObjectName.Text;
					_newObjectOwner = cbNewObjectOwner.Text;

					// The worker is no longer busy once its completed handler runs, so it can be
					// restarted here for the refactoring stage.
					lock (_synclock)
					{
						if (_database != null)
						{
							_bW.DoWork += BwPerformRenameRefactoring;
							_bW.RunWorkerCompleted += FwRefactoringCompleted;
							_bW.RunWorkerAsync();
						}
					}
				}
				else
				{
					// cleanup
					lock (_synclock)
					{
						if (_database != null)
						{
							_database.Dispose();
							_database = null;
						}
						// A cancelled operation only re-enables Next. Any other error is reported,
						// and the dialog closes.
						if (e.Error is OperationCanceledException)
						{
							this.Wizard.NextButtonEnabled = true;
						}
						else
						{
							ErrorReporterWithUI.ShowError(e.Error);
							this.Close();
						}
					}
				}
			}
			else
			{
				this.Wizard.NextButtonEnabled = true;
			}
		}

		/// <summary>
		/// Handles the end of the refactoring stage: it either fills page two or deals with the
		/// failure.
		/// </summary>
		private void FwRefactoringCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock (_synclock)
			{
				_bW.DoWork -= BwPerformRenameRefactoring;
				_bW.RunWorkerCompleted -= FwRefactoringCompleted;
			}

			if (!e.Cancelled && _database != null)
			{
				if (e.Error != null)
				{
					if (_work != null)
						_work.CancelOperation();

             		// The old object could not be found. If its owner is "sys", or its owner is
             		// "dbo" and its name starts with "sys", a system-object message is shown
             		// instead; for example, "dbo.sysdiagrams" gets the system message. The dialog
             		// closes either way.
             		if (e.Error is ObjectNotInDatabaseException)
					{                
                        if (_oldObjectOwner != "sys" && !(_oldObjectOwner == "dbo" && _oldObjectName.StartsWith("sys")) && !(_oldObjectOwner == "dbo" && _oldObjectName == "sys" ))
                        {
                            MessageBox.Show("The object " + OldObjectOwner + "." + OldObjectName + " could not be found.", "Object not in database", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        else
                        {
						    MessageBox.Show("You cannot rename a system object.", "Cannot rename system objects", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.Close();
                        }
						this.Close();
					}
					else if (e.Error is TargetRefactoringObjectExistsException)
					{
						// the user has tried to rename an object to a name that already exists
						_badOwner = NewObjectOwner;
						_badName = NewName;
						Wizard.SelectedIndex = 0;
						ValidateControls(true);
					}
					else
					{
						ErrorReporterWithUI.ShowError(e.Error);
						this.Close();
					}
				}
				else
				{
					// The previous execution block is disposed before it is replaced. _work is
					// then set to null so that Back and Finish do not cancel finished work.
					lock (_synclock)
					{
						if (_work != null)
						{
							if (_executionBlock != null)
								_executionBlock.Dispose();
							_executionBlock = _work.ExecutionBlock;
							_messages = _work.Messages;
							_warnings = _work.Warnings;
							dalbeBexActionLists1.PopulateWarnings(_work.Warnings, true);
							dalbeBexActionLists1.PopulateActionPlan(_work.Messages, _renamedObject);
							_work = null;
						}
					}
					dalbeBexActionLists1.Busy = false;
					Wizard.FinishButtonEnabled = true;
				}
			}
			else
			{
				// Cancelled, or the database was dropped during refactoring: everything is
				// cancelled and cleared, and Next is available again.
				lock (_synclock)
				{
					if (_database != null)
						_database.CancelOperation();
					if (_work != null)
					{
						_work.CancelOperation();
						_work = null;
					}
					if (_executionBlock != null)
						_executionBlock.Dispose();
					_executionBlock = null;
				}
				Wizard.NextButtonEnabled = true;
			}
		}

		#region Old Owner Background worker

		/// <summary>
		/// Runs on the worker thread. Exceptions reach FwRetrieveObjectOwnersCompleted as e.Error,
		/// and Cancel stops this lookup through _dBOwners.CancelOperation.
		/// </summary>
		private void BwRetrieveObjectOwners(object sender, DoWorkEventArgs e)
		{
			_dBOwners = new Database();
			var cid = new LiveConnectionInstructions(
				ConnectionProperties.Database, x => _connectionFactory.CreateMsDataConnection(ConnectionProperties.ForDatabase(x)), ConnectionProperties.Server);
			_dBOwners.RegisterGetObjectOwners(cid, ZalriLio.DalbeBex.Engine.Options.Default.Plus(ZalriLio.DalbeBex.Engine.Options.CaseSensitiveObjectDefinition));
		}

		/// <summary>
		/// Detaches its own handlers first, so that Next can attach the registration pair.
		/// </summary>
		private void FwRetrieveObjectOwnersCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			_bW.DoWork -= BwRetrieveObjectOwners;
			_bW.RunWorkerCompleted -= FwRetrieveObjectOwnersCompleted;

			if (e.Cancelled)
			{
				if (_dBOwners != null)
				{
					_dBOwners.Dispose();
					_dBOwners = null;
				}
			}
			else
			{
				// On error the lookup database is dropped and the dialog closes, so the controls
				// stay disabled.
				if (e.Error != null)
				{
					// haven't done the object selction yet, cancelling has no effect
					Console.WriteLine("Worker exception: " + ((e.Error == null) ? null : e.Error.ToString()));

					if (_dBOwners != null)
					{
						_dBOwners.Dispose();
					}
					_dBOwners = null;
					ErrorReporterWithUI.ShowError(e.Error);
					this.Close();
					return;
				}
				// The list is filled and case sensitivity read before Dispose, because both use
				// _dBOwners.
				InitializeOldOwnerList();
				// Get case sensitivity from database
				_caseSensitive = _dBOwners.CaseSensitive;
				// remove our access to the database, so that it is gone after the block has finished
				_dBOwners.Dispose();
				_dBOwners = null;
			}

			// now we can click and edit the object name and new owner name
			pbBusyIcon.Visible = false;
			tbNewObjectName.Enabled = true;
			cbNewObjectOwner.Enabled = true;
			tbNewObjectName.SelectAll();
			tbNewObjectName.Select(); // Focus back on rename text box.
		}

		#endregion

		/// <summary>
		/// Runs on the worker thread. RenameSchemaObject computes the Differences. Exceptions from
		/// it, such as the not-found and already-exists errors, reach FwRefactoringCompleted as
		/// e.Error.
		/// </summary>
		private void BwPerformRenameRefactoring(object sender, DoWorkEventArgs e)
		{
			if (_refactorer != null)
			{
				_refactorer.Dispose();
				_refactorer = null;
			}

			_refactorer = new Refactorer(_database);
			Differences differences = _refactorer.RenameSchemaObject(_oldObjectOwner, _oldObjectName, _newObjectOwner, _newObjectName, _objectType, _refactoringOptions);

			_renamedObject = differences.GetRenamedObject() as ISysobjectIdentifiable;

			// _work is assigned before BuildFromDifferences, so Cancel or Back can call
			// CancelOperation on it while the build runs.
			_work = new Work("SERIALIZABLE");
			_work.BuildFromDifferences(differences, _refactorer.RefactoringOptions.Plus(ZalriLio.DalbeBex.Engine.Options.IgnoreConstraintNames), true);
		}

		/// <summary>
		/// Cancels the owner lookup, registration and build. Only _database is disposed here;
		/// _refactorer and _executionBlock are left to Dispose.
		/// </summary>
		private void Wizard_CancelButtonClick(object sender, EventArgs e)
		{
			lock (_synclock)
			{
				if (_dBOwners != null)
					_dBOwners.CancelOperation();

				if (_database != null)
				{
					_database.CancelOperation();
					_database.Dispose();
					_database = null;
				}
				if (_work != null)
					_work.CancelOperation();
			}
		}

		public bool CreateSummaryWindow
		{
			// The checkbox starts checked.
			get { return this.cbIncludeSummary.Checked; }
		}

		public IEnumerable<IDeploymentMessage> ActionPlan
		{
			get { return _messages; }
		}

		public IEnumerable<IDeploymentMessage> Warnings
		{
			get { return _warnings; }
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			// Draw a panel border (just a line) so we can differentiate between the page
			Graphics g = e.Graphics;

			System.Windows.Forms.Control ctrlPaint = sender as System.Windows.Forms.Control;

			if (ctrlPaint == null) return;

			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			// DrawRectangle covers width+1 by height+1 pixels, so subtracting 1 keeps the border
			// inside the panel.
			g.DrawRectangle(System.Drawing.Pens.LightGray, 0, 0, ctrlPaint.Width - 1, ctrlPaint.Height - 1);
		}

		private void Wizard_BackButtonClick(object sender, ActiproSoftware.Wizard.WizardPageCancelEventArgs e)
		{
			// Only going back from page two drops the database and the work. The earlier
			// _executionBlock stays until a new success replaces it or Dispose runs.
			if (Wizard.SelectedIndex == 1)
			{
				Wizard.FinishButtonEnabled = false;

				lock (_synclock)
				{
					if (_database != null)
					{
						_database.CancelOperation();
						_database.Dispose();
						_database = null;
					}
					if (_work != null)
					{
						_work.CancelOperation();
						_work = null;
					}
				}
				tbNewObjectName.SelectAll();
				tbNewObjectName.Select(); // Focus back on rename text box.
			}
		}

		private void BHelpButtonClick(object sender, EventArgs e)
		{
			HelpUtils.ShowHelpTopicByContextId(HelpContextId.SmartRename);
		}

		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// keyData includes modifier bits, so only a bare F1 matches; Shift+F1, for example,
			// goes to the base handler.
			switch ((uint)keyData)
			{
				case (int)Keys.F1: HelpUtils.ShowHelpTopicByContextId(HelpContextId.SmartRename); return true;
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		private void Wizard_FinishButtonClick(object sender, EventArgs e)
		{
			// Stops background work but keeps _executionBlock, _messages and _warnings for the
			// caller to read after the dialog closes.
			lock (_synclock)
			{
				if (_database != null)
				{
					_database.CancelOperation();
					_database.Dispose();
					_database = null;
				}
				if (_work != null)
				{
					_work.CancelOperation();
					_work = null;
				}
			}
		}

		/// <summary>
		/// Disposes the refactorer, registered database and execution block along with the designer
		/// components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (_refactorer != null)
					_refactorer.Dispose();
				if (_database != null)
					_database.Dispose();
				if (_executionBlock != null)
					_executionBlock.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private ActiproSoftware.Wizard.WizardPage wizardPage1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblObjectName;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox tbNewObjectName;
		private System.Windows.Forms.ComboBox cbNewObjectOwner;
		private System.Windows.Forms.Label label4;
		private ActiproSoftware.Wizard.WizardPage wizardPage2;
		private System.Windows.Forms.PictureBox pbNewObjectIcon;
		private System.Windows.Forms.PictureBox pbOldObjectIcon;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pbWarning;
		private System.Windows.Forms.Label lblNameExistsError;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblOldObjectNameStep2;
		private System.Windows.Forms.PictureBox pbNewObjectIconStep2;
		private System.Windows.Forms.PictureBox pbOldObjectIconStep2;
		private System.Windows.Forms.Label lblNewObjectNameStep2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox cbIncludeSummary;
		private System.Windows.Forms.Panel panelNameExistsError;
		private System.Windows.Forms.Label lblNameExistsErroredName;
		private SpinnyWidget pbBusyIcon;
		private DalbeBexActionLists dalbeBexActionLists1;
		private Level1ObjectRenameHeader level1ObjectRenameHeader2;
		private Level1ObjectRenameHeader level1ObjectRenameHeader1;

		/// <summary>
		/// Designer layout. The button handlers are wired here, page two hides Next, Finish reads
		/// "View Script", and the new name is limited to 128 characters.
		/// </summary>
		private void InitializeComponent()
		{
			ActiproSoftware.Wizard.WindowsClassicWizardRenderer windowsClassicWizardRenderer1 = new ActiproSoftware.Wizard.WindowsClassicWizardRenderer();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Level1ObjectRenameWizard));
			this.wizardPage1 = new ActiproSoftware.Wizard.WizardPage();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pbNewObjectIcon = new System.Windows.Forms.PictureBox();
			this.pbOldObjectIcon = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelNameExistsError = new System.Windows.Forms.Panel();
			this.pbBusyIcon = new SpinnyWidget();
			this.lblNameExistsErroredName = new System.Windows.Forms.Label();
			this.pbWarning = new System.Windows.Forms.PictureBox();
			this.lblNameExistsError = new System.Windows.Forms.Label();
			this.tbNewObjectName = new System.Windows.Forms.TextBox();
			this.cbNewObjectOwner = new System.Windows.Forms.ComboBox();
			this.lblObjectName = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.level1ObjectRenameHeader1 = new Level1ObjectRenameHeader();
			this.wizardPage2 = new ActiproSoftware.Wizard.WizardPage();
			this.cbIncludeSummary = new System.Windows.Forms.CheckBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.lblNewObjectNameStep2 = new System.Windows.Forms.Label();
			this.lblOldObjectNameStep2 = new System.Windows.Forms.Label();
			this.pbNewObjectIconStep2 = new System.Windows.Forms.PictureBox();
			this.pbOldObjectIconStep2 = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.dalbeBexActionLists1 = new DalbeBexActionLists();
			this.level1ObjectRenameHeader2 = new Level1ObjectRenameHeader();
			((System.ComponentModel.ISupportInitialize)(this.Wizard)).BeginInit();
			this.wizardPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbNewObjectIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOldObjectIcon)).BeginInit();
			this.panel1.SuspendLayout();
			this.panelNameExistsError.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
			this.wizardPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbNewObjectIconStep2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOldObjectIconStep2)).BeginInit();
			this.SuspendLayout();
			// 
			// Wizard
			// 
			this.Wizard.BackButtonText = "< &Back";
			this.Wizard.BackButtonWidth = 87;
			this.Wizard.ButtonHeight = 27;
			this.Wizard.CancelButtonWidth = 87;
			this.Wizard.FinishButtonText = "&View Script";
			this.Wizard.FinishButtonWidth = 87;
			this.Wizard.FormAcceptButton = ActiproSoftware.Wizard.WizardAcceptButtonDefault.Finish;
			this.Wizard.FormCancelButton = ActiproSoftware.Wizard.WizardCancelButtonDefault.Cancel;
			this.Wizard.HelpButtonAlignLeft = true;
			this.Wizard.HelpButtonTabIndex = 0;
			this.Wizard.HelpButtonWidth = 87;
			this.Wizard.NextButtonText = "&Next >";
			this.Wizard.NextButtonWidth = 87;
			this.Wizard.Pages.AddRange(new ActiproSoftware.Wizard.WizardPage[] {
				this.wizardPage1,
				this.wizardPage2});
			this.Wizard.Renderer = windowsClassicWizardRenderer1;
			this.Wizard.Size = new System.Drawing.Size(751, 601);
			this.Wizard.BackButtonClick += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.Wizard_BackButtonClick);
			this.Wizard.CancelButtonClick += new System.EventHandler(this.Wizard_CancelButtonClick);
			this.Wizard.FinishButtonClick += new System.EventHandler(this.Wizard_FinishButtonClick);
			this.Wizard.NextButtonClick += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.Wizard_NextButtonClick);
			// 
			// wizardPage1
			// 
			this.wizardPage1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.wizardPage1.BackColor = System.Drawing.SystemColors.Control;
			this.wizardPage1.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
			this.wizardPage1.Controls.Add(this.pictureBox3);
			this.wizardPage1.Controls.Add(this.pbNewObjectIcon);
			this.wizardPage1.Controls.Add(this.pbOldObjectIcon);
			this.wizardPage1.Controls.Add(this.label4);
			this.wizardPage1.Controls.Add(this.panel1);
			this.wizardPage1.Controls.Add(this.tbNewObjectName);
			this.wizardPage1.Controls.Add(this.cbNewObjectOwner);
			this.wizardPage1.Controls.Add(this.lblObjectName);
			this.wizardPage1.Controls.Add(this.label2);
			this.wizardPage1.Controls.Add(this.label1);
			this.wizardPage1.Controls.Add(this.level1ObjectRenameHeader1);
			this.wizardPage1.IsInteriorPage = false;
			this.wizardPage1.Location = new System.Drawing.Point(0, 0);
			this.wizardPage1.Name = "wizardPage1";
			this.wizardPage1.Size = new System.Drawing.Size(751, 562);
			this.wizardPage1.TabIndex = 2;
			this.wizardPage1.HelpButtonClick += new System.EventHandler(this.BHelpButtonClick);
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.InitialImage")));
			this.pictureBox3.Location = new System.Drawing.Point(14, 473);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(40, 38);
			this.pictureBox3.TabIndex = 10;
			this.pictureBox3.TabStop = false;
			// 
			// pbNewObjectIcon
			// 
			this.pbNewObjectIcon.Location = new System.Drawing.Point(149, 134);
			this.pbNewObjectIcon.Name = "pbNewObjectIcon";
			this.pbNewObjectIcon.Size = new System.Drawing.Size(19, 18);
			this.pbNewObjectIcon.TabIndex = 9;
			this.pbNewObjectIcon.TabStop = false;
			// 
			// pbOldObjectIcon
			// 
			this.pbOldObjectIcon.Location = new System.Drawing.Point(149, 107);
			this.pbOldObjectIcon.Name = "pbOldObjectIcon";
			this.pbOldObjectIcon.Size = new System.Drawing.Size(19, 18);
			this.pbOldObjectIcon.TabIndex = 8;
			this.pbOldObjectIcon.TabStop = false;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(61, 473);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(671, 54);
			this.label4.TabIndex = 0;
			this.label4.Text = "The script will include the T-SQL to rename the object and to modify the objects that reference the renamed object. Modifications will be made in the correct order to maintain database integrity.";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.panelNameExistsError);
			this.panel1.ForeColor = System.Drawing.SystemColors.Control;
			this.panel1.Location = new System.Drawing.Point(17, 182);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(708, 267);
			this.panel1.TabIndex = 7;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// panelNameExistsError
			// 
			this.panelNameExistsError.Controls.Add(this.pbBusyIcon);
			this.panelNameExistsError.Controls.Add(this.lblNameExistsErroredName);
			this.panelNameExistsError.Controls.Add(this.pbWarning);
			this.panelNameExistsError.Controls.Add(this.lblNameExistsError);
			this.panelNameExistsError.Location = new System.Drawing.Point(257, 100);
			this.panelNameExistsError.Name = "panelNameExistsError";
			this.panelNameExistsError.Size = new System.Drawing.Size(233, 77);
			this.panelNameExistsError.TabIndex = 14;
			this.panelNameExistsError.Visible = false;
			// 
			// pbBusyIcon
			// 
			this.pbBusyIcon.AccessibleName = "Waiting";
			this.pbBusyIcon.BackColor = System.Drawing.Color.Transparent;
			this.pbBusyIcon.Location = new System.Drawing.Point(93, 17);
			this.pbBusyIcon.MaximumSize = new System.Drawing.Size(37, 37);
			this.pbBusyIcon.MinimumSize = new System.Drawing.Size(37, 37);
			this.pbBusyIcon.Name = "pbBusyIcon";
			this.pbBusyIcon.Size = new System.Drawing.Size(37, 37);
			this.pbBusyIcon.TabIndex = 14;
			// 
			// lblNameExistsErroredName
			// 
			this.lblNameExistsErroredName.AutoEllipsis = true;
			this.lblNameExistsErroredName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblNameExistsErroredName.Location = new System.Drawing.Point(0, 48);
			this.lblNameExistsErroredName.Name = "lblNameExistsErroredName";
			this.lblNameExistsErroredName.Size = new System.Drawing.Size(230, 15);
			this.lblNameExistsErroredName.TabIndex = 13;
			this.lblNameExistsErroredName.Text = "-----.-----";
			this.lblNameExistsErroredName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// pbWarning
			// 
			this.pbWarning.Image = ((System.Drawing.Image)(resources.GetObject("pbWarning.Image")));
			this.pbWarning.Location = new System.Drawing.Point(103, 3);
			this.pbWarning.Name = "pbWarning";
			this.pbWarning.Size = new System.Drawing.Size(19, 18);
			this.pbWarning.TabIndex = 11;
			this.pbWarning.TabStop = false;
			// 
			// lblNameExistsError
			// 
			this.lblNameExistsError.AccessibleName = "Erro message";
			this.lblNameExistsError.AutoSize = true;
			this.lblNameExistsError.ForeColor = System.Drawing.Color.Red;
			this.lblNameExistsError.Location = new System.Drawing.Point(56, 29);
			this.lblNameExistsError.Name = "lblNameExistsError";
			this.lblNameExistsError.Size = new System.Drawing.Size(115, 15);
			this.lblNameExistsError.TabIndex = 12;
			this.lblNameExistsError.Text = "Name already exists:\r\n";
			// 
			// tbNewObjectName
			// 
			this.tbNewObjectName.AccessibleDescription = "The new object name";
			this.tbNewObjectName.AccessibleName = "The new object name";
			this.tbNewObjectName.Location = new System.Drawing.Point(372, 134);
			this.tbNewObjectName.MaxLength = 128;
			this.tbNewObjectName.Name = "tbNewObjectName";
			this.tbNewObjectName.Size = new System.Drawing.Size(353, 23);
			this.tbNewObjectName.TabIndex = 6;
			this.tbNewObjectName.TextChanged += new System.EventHandler(this.tbNewObjectName_TextChanged);
			// 
			// cbNewObjectOwner
			// 
			this.cbNewObjectOwner.AccessibleDescription = "The new object owner";
			this.cbNewObjectOwner.AccessibleName = "The new object owner";
			this.cbNewObjectOwner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbNewObjectOwner.DropDownWidth = 240;
			this.cbNewObjectOwner.FormattingEnabled = true;
			this.cbNewObjectOwner.Location = new System.Drawing.Point(180, 134);
			this.cbNewObjectOwner.Name = "cbNewObjectOwner";
			this.cbNewObjectOwner.Size = new System.Drawing.Size(185, 23);
			this.cbNewObjectOwner.TabIndex = 5;
			this.cbNewObjectOwner.SelectedIndexChanged += new System.EventHandler(this.cbNewObjectOwner_SelectedIndexChanged);
			// 
			// lblObjectName
			// 
			this.lblObjectName.AccessibleDescription = "The current name of the object to be renamed.";
			this.lblObjectName.AccessibleName = "Current name";
			this.lblObjectName.AutoEllipsis = true;
			this.lblObjectName.Location = new System.Drawing.Point(176, 107);
			this.lblObjectName.Name = "lblObjectName";
			this.lblObjectName.Size = new System.Drawing.Size(439, 18);
			this.lblObjectName.TabIndex = 4;
			this.lblObjectName.Text = "lblObjectName";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(61, 137);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "New name:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(42, 107);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Current name:";
			// 
			// level1ObjectRenameHeader1
			// 
			this.level1ObjectRenameHeader1.Dock = System.Windows.Forms.DockStyle.Top;
			this.level1ObjectRenameHeader1.Location = new System.Drawing.Point(0, 0);
			this.level1ObjectRenameHeader1.Name = "level1ObjectRenameHeader1";
			this.level1ObjectRenameHeader1.Padding = new System.Windows.Forms.Padding(2);
			this.level1ObjectRenameHeader1.Size = new System.Drawing.Size(751, 100);
			this.level1ObjectRenameHeader1.State = Level1ObjectRenameHeader.HeaderState.SpecifyName;
			this.level1ObjectRenameHeader1.TabIndex = 0;
			this.level1ObjectRenameHeader1.TabStop = false;
			// 
			// wizardPage2
			// 
			this.wizardPage2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.wizardPage2.BackColor = System.Drawing.SystemColors.Control;
			this.wizardPage2.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
			this.wizardPage2.Controls.Add(this.cbIncludeSummary);
			this.wizardPage2.Controls.Add(this.pictureBox1);
			this.wizardPage2.Controls.Add(this.label6);
			this.wizardPage2.Controls.Add(this.lblNewObjectNameStep2);
			this.wizardPage2.Controls.Add(this.lblOldObjectNameStep2);
			this.wizardPage2.Controls.Add(this.pbNewObjectIconStep2);
			this.wizardPage2.Controls.Add(this.pbOldObjectIconStep2);
			this.wizardPage2.Controls.Add(this.label5);
			this.wizardPage2.Controls.Add(this.label3);
			this.wizardPage2.Controls.Add(this.dalbeBexActionLists1);
			this.wizardPage2.Controls.Add(this.level1ObjectRenameHeader2);
			this.wizardPage2.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
			this.wizardPage2.IsInteriorPage = false;
			this.wizardPage2.Location = new System.Drawing.Point(0, 0);
			this.wizardPage2.Name = "wizardPage2";
			this.wizardPage2.NextButtonVisible = false;
			this.wizardPage2.Size = new System.Drawing.Size(1122, 918);
			this.wizardPage2.TabIndex = 3;
			this.wizardPage2.HelpButtonClick += new System.EventHandler(this.BHelpButtonClick);
			// 
			// cbIncludeSummary
			// 
			this.cbIncludeSummary.AccessibleDescription = "Include summary in the generated script";
			this.cbIncludeSummary.AccessibleName = "Include summary in the generated script";
			this.cbIncludeSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbIncludeSummary.AutoSize = true;
			this.cbIncludeSummary.Checked = true;
			this.cbIncludeSummary.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbIncludeSummary.Location = new System.Drawing.Point(14, 893);
			this.cbIncludeSummary.Name = "cbIncludeSummary";
			this.cbIncludeSummary.Size = new System.Drawing.Size(239, 19);
			this.cbIncludeSummary.TabIndex = 16;
			this.cbIncludeSummary.Text = "Include summary in the generated script";
			this.cbIncludeSummary.UseVisualStyleBackColor = true;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
			this.pictureBox1.Location = new System.Drawing.Point(14, 847);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(40, 38);
			this.pictureBox1.TabIndex = 15;
			this.pictureBox1.TabStop = false;
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.label6.Location = new System.Drawing.Point(61, 847);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(1053, 81);
			this.label6.TabIndex = 14;
			this.label6.Text = "The script will include the T-SQL to rename the object and to modify the objects that reference the renamed object. Modifications will be made in the correct order to maintain database integrity.";
			// 
			// lblNewObjectNameStep2
			// 
			this.lblNewObjectNameStep2.AccessibleDescription = "The new object name";
			this.lblNewObjectNameStep2.AccessibleName = "The new object name";
			this.lblNewObjectNameStep2.AutoEllipsis = true;
			this.lblNewObjectNameStep2.Location = new System.Drawing.Point(176, 137);
			this.lblNewObjectNameStep2.Name = "lblNewObjectNameStep2";
			this.lblNewObjectNameStep2.Size = new System.Drawing.Size(439, 15);
			this.lblNewObjectNameStep2.TabIndex = 6;
			this.lblNewObjectNameStep2.Text = "new.objectName";
			// 
			// lblOldObjectNameStep2
			// 
			this.lblOldObjectNameStep2.AccessibleDescription = "The old object name";
			this.lblOldObjectNameStep2.AccessibleName = "The old object name";
			this.lblOldObjectNameStep2.AutoEllipsis = true;
			this.lblOldObjectNameStep2.Location = new System.Drawing.Point(176, 107);
			this.lblOldObjectNameStep2.Name = "lblOldObjectNameStep2";
			this.lblOldObjectNameStep2.Size = new System.Drawing.Size(439, 18);
			this.lblOldObjectNameStep2.TabIndex = 5;
			this.lblOldObjectNameStep2.Text = "old.objectName";
			// 
			// pbNewObjectIconStep2
			// 
			this.pbNewObjectIconStep2.Location = new System.Drawing.Point(149, 134);
			this.pbNewObjectIconStep2.Name = "pbNewObjectIconStep2";
			this.pbNewObjectIconStep2.Size = new System.Drawing.Size(19, 18);
			this.pbNewObjectIconStep2.TabIndex = 4;
			this.pbNewObjectIconStep2.TabStop = false;
			// 
			// pbOldObjectIconStep2
			// 
			this.pbOldObjectIconStep2.Location = new System.Drawing.Point(149, 107);
			this.pbOldObjectIconStep2.Name = "pbOldObjectIconStep2";
			this.pbOldObjectIconStep2.Size = new System.Drawing.Size(19, 18);
			this.pbOldObjectIconStep2.TabIndex = 3;
			this.pbOldObjectIconStep2.TabStop = false;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(61, 137);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(70, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "New name:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(42, 107);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(86, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Current name:";
			// 
			// dalbeBexActionLists1
			// 
			this.dalbeBexActionLists1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dalbeBexActionLists1.Busy = false;
			this.dalbeBexActionLists1.Location = new System.Drawing.Point(14, 171);
			this.dalbeBexActionLists1.Name = "dalbeBexActionLists1";
			this.dalbeBexActionLists1.Size = new System.Drawing.Size(1094, 658);
			this.dalbeBexActionLists1.TabIndex = 17;
			// 
			// level1ObjectRenameHeader2
			// 
			this.level1ObjectRenameHeader2.Dock = System.Windows.Forms.DockStyle.Top;
			this.level1ObjectRenameHeader2.Location = new System.Drawing.Point(0, 0);
			this.level1ObjectRenameHeader2.Name = "level1ObjectRenameHeader2";
			this.level1ObjectRenameHeader2.Padding = new System.Windows.Forms.Padding(2);
			this.level1ObjectRenameHeader2.Size = new System.Drawing.Size(1122, 100);
			this.level1ObjectRenameHeader2.State = Level1ObjectRenameHeader.HeaderState.ReviewWarnings;
			this.level1ObjectRenameHeader2.TabIndex = 0;
			this.level1ObjectRenameHeader2.TabStop = false;
			// 
			// Level1ObjectRenameWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(751, 601);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(757, 630);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(757, 630);
			this.Name = "Level1ObjectRenameWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.TitleBarText = "SQL Prompt - Smart Rename";
			((System.ComponentModel.ISupportInitialize)(this.Wizard)).EndInit();
			this.wizardPage1.ResumeLayout(false);
			this.wizardPage1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbNewObjectIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOldObjectIcon)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panelNameExistsError.ResumeLayout(false);
			this.panelNameExistsError.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
			this.wizardPage2.ResumeLayout(false);
			this.wizardPage2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbNewObjectIconStep2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOldObjectIconStep2)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region TEMP Show Result

		/// <summary>
		/// The single worker shared by all three stages. At any time it carries the
		/// DoWork/RunWorkerCompleted pair of one stage only.
		/// </summary>
		System.ComponentModel.BackgroundWorker _bW = new System.ComponentModel.BackgroundWorker();

		/// <summary>
		/// The explicit interface members forward to the Form's own ShowDialog and DialogResult.
		/// </summary>
		System.Windows.Forms.DialogResult IRenameWizard.ShowDialog()
		{
			return this.ShowDialog();
		}

		System.Windows.Forms.DialogResult IRenameWizard.DialogResult
		{
			get { return this.DialogResult; }
		}

		#endregion
	}
}
