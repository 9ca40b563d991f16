/*
 * Base for disposable types that records whether Dispose has run, so members can call
 * ThrowIfDisposed first and fail with ObjectDisposedException afterwards; Dispose runs the virtual
 * Dispose(bool) and then suppresses finalization.
 */
using System;

namespace Compression
{
	internal abstract class DisposableObject : IDisposable
	{
		private string objectName;

		private bool isDisposed;

		public bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
			private set
			{
				isDisposed = value;
			}
		}

		protected string ObjectName
		{
			get
			{
				if (string.IsNullOrEmpty(objectName))
				{
					return GetType().Name;
				}
				return objectName;
			}
			set
			{
				objectName = value;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Overrides should call this base version, because it is what sets IsDisposed and so arms
		/// ThrowIfDisposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			IsDisposed = true;
		}

		protected void ThrowIfDisposed()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(ObjectName);
			}
		}
	}
}
