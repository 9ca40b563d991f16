/*
 * Event data for one object that is about to be reported.
 */
using Dependencies;
using System;

namespace DependencyViewer
{
	internal class ObjectReportingEventArgs : EventArgs
	{
		private readonly IDependencyObject reportedObject;
		private bool cancel;

		public ObjectReportingEventArgs(IDependencyObject obj)
		{
			this.reportedObject = obj;
			// A handler sets Cancel to true to leave the object out; the default false keeps it.
			Cancel = false;
		}

		public IDependencyObject Object
		{
			get
			{
				return reportedObject;
			}
		}
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
	}
}
