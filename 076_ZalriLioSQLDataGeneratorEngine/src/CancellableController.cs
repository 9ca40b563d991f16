/*
 * Wraps a replaceable ICancellable so a caller can cancel whatever operation is attached and
 * receive its status events through one object.
 */
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLDataGenerator.Engine
{
	public class CancellableController : ICancellable
	{
		private ICancellable m_CancelableObject = null;
		/// <summary>
		/// Volatile so that a cancel set on one thread is seen by another thread polling Cancelled.
		/// </summary>
		private volatile bool m_Cancelled = false;
		
		public ICancellable CancelableObject
		{
			get { return m_CancelableObject; }
			
			// Unhooks the old object's Status event before hooking the new one, so status from a
			// detached object stops being forwarded.
			set
			{
				if (m_CancelableObject != null) {
					m_CancelableObject.Status -= new StatusEventHandler(ShowStatus);
				}

				m_CancelableObject = value;

				if (m_CancelableObject != null) {
					m_CancelableObject.Status += new StatusEventHandler(ShowStatus);
				}
			}
		}

		public bool Cancelled
		{
			get { return m_Cancelled; }
		}

		public StatusEventHandler Status { get; set; }

		public void CancelOperation()
		{
			// The flag is set even when no object is attached, so later work can still check
			// Cancelled.
			m_Cancelled = true;
			if (m_CancelableObject != null) {
				m_CancelableObject.CancelOperation();
			}
		}

		public void ShowStatus(object sender, StatusEventArgs e)
		{
			if (Status != null) {
				Status(sender, e);
			}
		}
	}
}
