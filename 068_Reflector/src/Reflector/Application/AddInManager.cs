/*
 * Loads add-in assemblies from file locations, keeps those that load and contain packages in a
 * private collection, and unloads them on request. Each public Load call runs InternalLoad for
 * each location, which sends failures to one shared error dialog through ReportMessage instead of
 * throwing. After the whole batch, ShowMessage shows that dialog once with all collected errors,
 * then disposes and clears it, so the dialog field is non-null only while errors from the current
 * Load call are being gathered.
 */
using System;
using System.IO;
using System.Management;
using System.Reflection;
using System.Windows.Forms;

using Reflector.AddinInstallation;

namespace Reflector.Application
{
	internal class AddInManager : IAddInManager
	{
		public AddInManager(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			this.addIns = new AddInCollection();
		}

		public void Load(string location)
		{
			InternalLoad(location);
			ShowMessage();
		}

		/// <summary>
		/// All locations are tried before any error is shown, so one failing add-in does not stop
		/// the rest and the user sees a single combined dialog.
		/// </summary>
		public void Load(string[] locations)
		{
			foreach (string location in locations)
			{
				InternalLoad(location);
			}
			ShowMessage();
		}

		/// <summary>
		/// A null argument is ignored; an add-in that is not in the collection is still disposed.
		/// </summary>
		public void Unload(IAddIn addIn)
		{
			if (addIn != null)
			{
				// CollectionBase throws when asked to remove an item it does not hold, so
				// membership is checked first.
				if (addIns.Contains(addIn))
				{
					addIns.Remove(addIn);
				}
				addIn.Dispose();
			}
		}

		private IAddIn InternalLoad(string location)
		{
			Assembly assembly = null;
			try
			{
				// Only the expanded path is used for loading; the unexpanded location is kept for
				// error messages and for the AddIn.
				string fullPath = Environment.ExpandEnvironmentVariables(location);
				ADSAdjust.GetRidOfZoneAds(fullPath);

				assembly = Assembly.LoadFrom(fullPath);
				SmartReportingHelper.AddinLoaded(Path.GetFileName(fullPath));
			}
			catch (FileNotFoundException exception)
			{
				this.ReportMessage(location, exception);
			}
			catch (FileLoadException exception)
			{
				this.ReportMessage(location, exception);
			}
			catch (ReflectionTypeLoadException exception)
			{
				this.ReportMessage(location, exception);
			}
			catch (BadImageFormatException exception)
			{
				this.ReportMessage(location, exception);
			}
			catch (TypeLoadException exception)
			{
				this.ReportMessage(location, exception);
			}

			// Add-ins are matched by simple assembly name, so a second file whose assembly has the
			// same name as a loaded add-in is reported and rejected even if its path differs.
			if (assembly != null)
			{
				string name = assembly.GetName().Name;
				foreach (AddIn addIn in this.AddIns)
				{
					if (name == addIn.Name)
					{
						InvalidOperationException exception = new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The add-in \"{0}\" cannot be added to the application.  Another add-in has already been loaded that uses the same assembly.", new object[]{name}));
						this.ReportMessage(location, exception);
						return null;
					}
				}
			}

			if (assembly != null)
			{
				AddIn addIn = null;
				try
				{
					addIn = new AddIn(location, assembly);
					addIn.Load(this.serviceProvider);
					// An add-in with no packages is reported and is not added to the collection.
					if (addIn.Packages.Count == 0)
					{
						InvalidOperationException exception = new InvalidOperationException("The add-in cannot be added to the application.  The add-in does not contain any packages.");
						this.ReportMessage(location, exception);
					}
					else
					{
						this.addIns.Add(addIn);
					}
				}
				catch (OutOfMemoryException)
				{
					// Only these fatal runtime exceptions propagate; any other exception from
					// constructing or loading the add-in is reported instead.
					throw;
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (ExecutionEngineException)
				{
					throw;
				}
				catch (Exception exception)
				{
					this.ReportMessage(location, exception);
				}
				return addIn;
			}
			else
			{
				return null;
			}
		}

		private void ReportMessage(string location, Exception exception)
		{
			// The dialog is created on the first error of a batch and reused for later errors
			// until ShowMessage disposes it.
			if (this.dialog == null)
			{
				this.dialog = new AddInExceptionDialog();
			}
			this.dialog.ReportException(location, exception);
		}
		private void ShowMessage()
		{
			if (this.dialog != null)
			{
				// If the window manager service is not a window, the owner is null and the dialog
				// is shown without one.
				IWin32Window owner = this.serviceProvider.GetService(typeof(IWindowManager)) as IWin32Window;
				this.dialog.ShowDialog(owner);
				this.dialog.Dispose();
			}
			this.dialog = null;
		}

		public IAddInCollection AddIns
		{
			get { return this.addIns; }
		}

		private IServiceProvider serviceProvider;
		private AddInExceptionDialog dialog;
		private AddInCollection addIns;

		private class AddInCollection : System.Collections.CollectionBase, IAddInCollection
		{
			public void Add(IAddIn value)
			{
				this.List.Add(value);
			}
			public void Remove(IAddIn value)
			{
				this.List.Remove(value);
			}
			public bool Contains(IAddIn value)
			{
				return this.List.Contains(value);
			}
			public IAddIn this[int index]
			{
				get
				{
					return (IAddIn)this.List[index];
				}
			}
		}
	}
}
