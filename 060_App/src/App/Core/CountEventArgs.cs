/*
 * Event data carrying one read-only count fixed at construction.
 */
using System;

namespace App.Core
{
	internal class CountEventArgs : EventArgs
	{
		private readonly int count;

		public int Count => count;

		public CountEventArgs(int count)
		{
			this.count = count;
		}
	}
}
