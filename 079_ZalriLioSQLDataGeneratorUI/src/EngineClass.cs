/*
 * Connects the UI to the static DataGeneratorController for opening, creating, editing,
 * refreshing, saving and previewing a project, and for action plans and data generation. Each long
 * operation runs in a MyProgressDialog between Enter and Leave, which raise and lower a static
 * counter. While that counter is nonzero, CalculateWarningsAndError does nothing and
 * CanGenerateData is false. Edits mark the project dirty and queue a recalculation, which
 * DoIdleProcessing runs later. The factory methods set DataGeneratorController.SDGProject before
 * they build an EngineClass, and CalculateWarningsAndError then works through the controller.
 */
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Controls;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ActionPlans;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources.SQL;
using ZalriLio.SQLDataGenerator.UI.Forms.ProjectConfiguration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI
{
	internal class EngineClass
	{
		/// <summary>
		/// Number of progress operations currently between Enter and Leave, shared by all
		/// instances.
		/// </summary>
		private static int s_Counter;

		private readonly object m_LockRefreshPreviewTable = new object();

		private bool m_IsProjectDirty;

		/// <summary>
		/// Pending flag for idle processing. It stays true until a recalculation actually runs.
		/// </summary>
		private bool m_IsProjectDirtySinceLastIdle;

		/// <summary>
		/// Guard against re-entry into RefreshPreviewTable. It is nonzero while a refresh is
		/// running.
		/// </summary>
		private int m_RefreshPreviewTableInAction;

		internal static DataGeneratorController DataGeneratorController { get; set; }

		public SDGProject Project { get; set; }

		public string ProjectFileName { get; set; }

		public bool IsProjectDirty
		{
			get
			{
				return m_IsProjectDirty;
			}
			set
			{
				// Setting both fields means that marking the project dirty also queues an idle
				// recalculation. Setting false clears both.
				m_IsProjectDirty = (m_IsProjectDirtySinceLastIdle = value);
			}
		}

		public bool CanGenerateData => s_Counter == 0 && Project.CanGenerateData;

		private EngineClass(SDGProject project)
		{
			Project = project;
			ZalriLio.SQLDataGenerator.UI.Forms.Import.SQL.SelectTable.SetDefaultDatabaseSource(Project.DataSource as LiveDatabaseSource);
		}

		public static void ClearDownController()
		{
			DataGeneratorController?.Dispose();
		}

		public static EngineClass OpenProject(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			// Stays false unless the configuration dialog below reinitializes the project and the
			// result differs from the loaded one.
			bool projectDirty = false;
			SDGProject loadedProject = null;
			ProgressExecResult result = ExecuteLoadProjectWithProgress((IProgressTaskExecutor progressDialog) => DataGeneratorController.LoadProject(progressDialog, fileName, null, out loadedProject));

			if (loadedProject == null)
			{
				return null;
			}
			LiveDatabaseSource dataSource = loadedProject.DataSource as LiveDatabaseSource;
			// A failed load, or a live database source with no stored password, sends the user to
			// the Database tab to correct the settings before the project opens.
			if (result == ProgressExecResult.Error || (dataSource != null && dataSource.PasswordIsMissing()))
			{
				SDGProjectInitialization miniProject = loadedProject.ProjectInitialization;
				result = (ZalriLio.SQLDataGenerator.UI.Forms.ProjectConfiguration.ProjectConfiguration.Show(ProjectConfigurationTab.Database, miniProject, skipCommitWhenUnchanged: false, delegate
				{
					// The callback clones the project before reinitializing it, so it can compare
					// old and new. The bool it returns decides whether the dialog reports OK or
					// Cancel.
					SDGProject oldProject = loadedProject.Clone(DataGeneratorController);
					ProgressExecResult progressExecResult = ExecuteLoadProjectWithProgress((IProgressTaskExecutor progressDialog) => DataGeneratorController.ReinitializeProject(progressDialog, ref loadedProject, miniProject, alwaysRefresh: true));
					if (progressExecResult == ProgressExecResult.OK)
					{
						projectDirty = !oldProject.EqualsIgnoringUnsavedPassword(loadedProject, DataGeneratorController);
					}
					return progressExecResult == ProgressExecResult.OK;
				}) ? ProgressExecResult.OK : ProgressExecResult.Cancel);
			}
			if (result != ProgressExecResult.OK)
			{
				return null;
			}
			// The file loaded, but it belongs to the other product, so the user is told and no
			// engine is returned.
			if (loadedProject.IsSqlDataRefreshStyleProject)
			{
				System.Windows.Forms.MessageBox.Show("Failed to open file '" + Path.GetFileName(fileName) + "'\r\nPlease open this project with SQL Data Refresh", "SQL Data Generator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return null;
			}
			// The controller must hold the new project before CalculateWarningsAndError runs,
			// because that call works through the controller.
			DataGeneratorController.SDGProject = loadedProject;
			EngineClass engineClass = new EngineClass(loadedProject)
			{
				ProjectFileName = fileName
			};
			engineClass.CalculateWarningsAndError();
			engineClass.IsProjectDirty = projectDirty;
			return engineClass;
		}

		public static EngineClass CreateProject(SDGProjectInitialization miniProject)
		{
			ProgressExecResult progressExecResult = ProgressExecResult.Cancel;
			// A null miniProject leaves the result as Cancel, so the method returns null.
			if (miniProject != null)
			{
				using (MyProgressDialog myProgressDialog = new MyProgressDialog())
				{
					myProgressDialog.ProgressTitle = "Creating Project";
					myProgressDialog.TitleRunning = "Creating Project";
					myProgressDialog.TitleSuccess = "Project Created";
					Enter();
					try
					{
						progressExecResult = DataGeneratorController.CreateProject(myProgressDialog, miniProject);
					}
					finally
					{
						Leave();
					}
				}
			}
			if (progressExecResult == ProgressExecResult.OK)
			{
				EngineClass engineClass = new EngineClass(DataGeneratorController.SDGProject)
				{
					ProjectFileName = string.Empty
				};
				engineClass.CalculateWarningsAndError();
				// The new project has no file name and has not been saved, so it starts dirty.
				engineClass.IsProjectDirty = true;
				return engineClass;
			}
			return null;
		}

		public static bool EditProject(SDGProjectInitialization initialization, bool alwaysRefresh, out EngineClass engine)
		{
			engine = null;
			// The clone keeps the state before the edit, so the dirty check can compare against
			// it, because ReinitializeProject may change newProject in place or replace it through
			// ref.
			SDGProject oldProject = DataGeneratorController.SDGProject.Clone(DataGeneratorController);
			SDGProject newProject = DataGeneratorController.SDGProject;
			bool refreshed = false;
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Refresh";
				myProgressDialog.TitleRunning = "Refreshing";
				myProgressDialog.TitleSuccess = "Refresh OK";
				Enter();
				try
				{
					if (DataGeneratorController.ReinitializeProject(myProgressDialog, ref newProject, initialization, alwaysRefresh) == ProgressExecResult.OK)
					{
						refreshed = true;
					}
				}
				finally
				{
					Leave();
				}
			}
			if (!refreshed)
			{
				return false;
			}
			// The same object came back, so the current engine is kept and only marked dirty, and
			// engine stays null. A replacement project gets a new EngineClass that keeps the
			// current file name.
			if (newProject == Controller.Engine.Project)
			{
				Controller.Engine.IsProjectDirty = true;
			}
			else
			{
				bool projectDirty = !oldProject.EqualsIgnoringUnsavedPassword(newProject, DataGeneratorController);
				DataGeneratorController.SDGProject = newProject;
				EngineClass engineClass = new EngineClass(newProject)
				{
					ProjectFileName = Controller.Engine.ProjectFileName
				};
				engineClass.CalculateWarningsAndError();
				engineClass.IsProjectDirty = projectDirty;
				engine = engineClass;
			}
			return true;
		}

		public void RecalcWarningsAndErrors()
		{
			m_IsProjectDirtySinceLastIdle = true;
		}

		/// <summary>
		/// Returns true whenever a recalculation was pending, even if it was skipped because an
		/// operation was running. In that case the flag stays set, so the next idle call tries
		/// again.
		/// </summary>
		public bool DoIdleProcessing()
		{
			bool result = false;
			if (m_IsProjectDirtySinceLastIdle)
			{
				result = true;
				if (CalculateWarningsAndError())
				{
					m_IsProjectDirtySinceLastIdle = false;
				}
			}
			return result;
		}

		public ProgressExecResult SaveProject()
		{
			return SaveProjectAsEx("Save", ProjectFileName);
		}

		public ProgressExecResult SaveProjectAs(string fileName)
		{
			return SaveProjectAsEx("Save as", fileName);
		}

		public IList<DBObject> GetListOfTables(LiveDatabaseSource source, SDGTable table)
		{
			return DBObject.ListViewsAndTables(source, Project, table);
		}

		public bool Refresh()
		{
			bool refreshed = false;
			// Clearing schema-changed flags before the refresh marks the project dirty if any flag
			// was actually cleared.
			TurnOffFlaggedChanges();
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Refresh";
				myProgressDialog.TitleRunning = "Refreshing";
				myProgressDialog.TitleSuccess = "Refresh OK";
				Enter();
				try
				{
					if (DataGeneratorController.RefreshProject(myProgressDialog) == ProgressExecResult.OK)
					{
						refreshed = true;
					}
				}
				finally
				{
					Leave();
				}
			}
			return refreshed;
		}

		/// <summary>
		/// A null table returns null. Otherwise the cached table.PreviewTable is reused unless it
		/// is missing or regenerate is true.
		/// </summary>
		public PreviewTable GetPreviewTable(SDGTable table, int numberOfRows, bool regenerate)
		{
			PreviewTable previewTable = null;
			if (table != null)
			{
				previewTable = table.PreviewTable;
				if (previewTable == null || regenerate)
				{
					using (MyProgressDialog myProgressDialog = new MyProgressDialog())
					{
						myProgressDialog.ProgressTitle = "Preview";
						myProgressDialog.TitleRunning = "Preview";
						myProgressDialog.TitleSuccess = "Preview OK";
						Enter();
						try
						{
							if (DataGeneratorController.GeneratePreviewData(myProgressDialog, table, numberOfRows) == ProgressExecResult.OK)
							{
								// If generation fails, previewTable keeps whatever was cached,
								// which may be null.
								previewTable = table.PreviewTable;
							}
						}
						finally
						{
							Leave();
						}
					}
				}
			}
			// Queues a recalculation on every path, including when table is null.
			RecalcWarningsAndErrors();
			return previewTable;
		}

		public bool RefreshPreviewTable(PreviewTable previewTable, int? columnIndex, System.Action action)
		{
			lock (m_LockRefreshPreviewTable)
			{
				// A call made while another refresh is running returns false at once and does
				// nothing.
				if (m_RefreshPreviewTableInAction > 0)
				{
					return false;
				}
				m_RefreshPreviewTableInAction++;
			}
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Preview";
				myProgressDialog.TitleRunning = "Preview";
				myProgressDialog.TitleSuccess = "Preview OK";
				Enter();
				try
				{
					DataGeneratorController.RefreshPreviewData(myProgressDialog, previewTable, columnIndex);
					// The caller's action runs after the data refresh, inside the same guarded and
					// counted section.
					action?.Invoke();
				}
				finally
				{
					Leave();
					// Decrementing in finally releases the guard even if the refresh or the action
					// throws.
					m_RefreshPreviewTableInAction--;
				}
			}
			RecalcWarningsAndErrors();
			return true;
		}

		public bool CalculateWarningsAndError()
		{
			bool result = false;
			// Skipped while any progress operation is running. The caller sees false and can retry
			// later.
			if (s_Counter == 0)
			{
				DataGeneratorController.CalculateErrorsAndWarnings();
				result = true;
			}
			return result;
		}

		internal static void ChangeAllSeeds(int value)
		{
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Changing All Seeds";
				myProgressDialog.TitleRunning = "Changing All Seeds";
				myProgressDialog.TitleSuccess = "Changed All Seeds";
				Enter();
				try
				{
					DataGeneratorController.ChangeAllSeeds(myProgressDialog, value);
				}
				finally
				{
					Leave();
				}
			}
		}

		internal static ActionPlan GetActionPlan()
		{
			ActionPlan result = null;
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Action Plan";
				myProgressDialog.TitleRunning = "Calculating Action Plan";
				myProgressDialog.TitleSuccess = "Action Plan";
				Enter();
				try
				{
					if (DataGeneratorController.CreateActionPlan(myProgressDialog) == ProgressExecResult.OK)
					{
						result = DataGeneratorController.ActionPlan;
					}
				}
				finally
				{
					Leave();
				}
			}
			return result;
		}

		internal void ShowActionPlan()
		{
			using (ZalriLio.SQLDataGenerator.UI.Forms.ActionPlan.DataPopulationSummary dataPopulationSummary = new ZalriLio.SQLDataGenerator.UI.Forms.ActionPlan.DataPopulationSummary(this, generateData: false))
			{
				dataPopulationSummary.ShowDialog(Program.MainForm);
			}
		}

		internal void PopulateDatabase()
		{
			GenerationReport generationReport = null;
			using (ZalriLio.SQLDataGenerator.UI.Forms.ActionPlan.DataPopulationSummary dataPopulationSummary = new ZalriLio.SQLDataGenerator.UI.Forms.ActionPlan.DataPopulationSummary(this, generateData: true))
			{
				if (dataPopulationSummary.ShowDialog(Program.MainForm) == DialogResult.OK)
				{
					generationReport = GenerateData(dataPopulationSummary.ShowGenerationReportOnCompletion);
				}
				// The report dialog appears when the user asked for it or when generation produced
				// errors. A cancelled summary dialog leaves generationReport null, so nothing is
				// shown.
				if (generationReport != null && (dataPopulationSummary.ShowGenerationReportOnCompletion || generationReport.HasAnyErrors()))
				{
					using (ZalriLio.SQLDataGenerator.UI.Forms.GenerationReport.GenerationReport generationReport2 = new ZalriLio.SQLDataGenerator.UI.Forms.GenerationReport.GenerationReport())
					{
						generationReport2.Initialize(DataGeneratorController.SDGProject, generationReport);
						generationReport2.ShowDialog(); 
					}
				}
			}
		}

		private static void Enter()
		{
			s_Counter++;
		}

		private static void Leave()
		{
			s_Counter--;
		}

		/// <summary>
		/// Runs the load delegate inside a Loading Project dialog, with the counter raised. The
		/// delegate's result is returned as it is.
		/// </summary>
		private static ProgressExecResult ExecuteLoadProjectWithProgress(Func<IProgressTaskExecutor, ProgressExecResult> func)
		{
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Loading Project";
				myProgressDialog.TitleRunning = "Loading Project";
				myProgressDialog.TitleSuccess = "Project Loaded";
				Enter();
				try
				{
					return func(myProgressDialog);
				}
				finally
				{
					Leave();
				}
			}
		}

		private ProgressExecResult SaveProjectAsEx(string title, string fileName)
		{
			ProgressExecResult progressExecResult = ProgressExecResult.Error;
			// An empty file name skips the save and keeps the result at Error.
			if (!string.IsNullOrEmpty(fileName))
			{
				using (MyProgressDialog myProgressDialog = new MyProgressDialog())
				{
					myProgressDialog.ProgressTitle = title;
					myProgressDialog.TitleRunning = title;
					myProgressDialog.TitleSuccess = title;
					Enter();
					try
					{
						progressExecResult = DataGeneratorController.SaveProject(myProgressDialog, fileName);
					}
					catch (Exception exception)
					{
						// Save exceptions are shown to the user instead of propagating, and the
						// result stays Error.
						System.Windows.Forms.MessageBox.Show(exception.Message, "SQL Data Generator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					finally
					{
						Leave();
					}
				}
			}
			// Only a successful save clears the dirty state.
			if (progressExecResult == ProgressExecResult.OK)
			{
				IsProjectDirty = false;
			}
			ProjectFileName = fileName;
			return progressExecResult;
		}

		private GenerationReport GenerateData(bool autoQuitDialog)
		{
			GenerationReport generationReport;
			using (MyProgressDialog myProgressDialog = new MyProgressDialog())
			{
				myProgressDialog.ProgressTitle = "Generate Data";
				myProgressDialog.TitleRunning = "Generating Data";
				myProgressDialog.TitleSuccess = "Generate Data";
				// When autoQuitDialog is true, the progress dialog can close by itself once
				// generation finishes.
				myProgressDialog.AutoQuitDialogBox = autoQuitDialog;
				myProgressDialog.AutoQuitDialogBox = autoQuitDialog;
				Enter();
				try
				{
					DataGeneratorController.GenerateData(myProgressDialog);
					// The report is read from the controller after the run, not returned by
					// GenerateData.
					generationReport = DataGeneratorController.GenerationReport;
				}
				finally
				{
					Leave();
				}
				// A recalculation is queued only when a report was produced.
				if (generationReport != null)
				{
					RecalcWarningsAndErrors();
				}
			}
			return generationReport;
		}

		private void TurnOffFlaggedChanges()
		{
			// ClearAllSchemaChangedFlags returns true when it changed something, and that change
			// counts as an unsaved edit.
			if (Project.ClearAllSchemaChangedFlags())
			{
				IsProjectDirty = true;
			}
		}
	}
}
