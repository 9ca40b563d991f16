/*
 * Orders projects so that never-compared ones, whose LastCompared is DateTime.MinValue, come
 * first, followed by the rest from most to least recently compared.
 */
namespace ZalriLio.DalbeBex.Engine
{
	using System;
	using System.Collections.Generic;

	public class ProjectComparer : IComparer<Project>
	{
		#region IComparer<Project> Members

		public int Compare(Project x, Project y)
		{
			if (x.LastCompared == DateTime.MinValue) {
				if (y.LastCompared == DateTime.MinValue) {
					return 0;
				} else {
					return -1;
				}
			} else {
				if (y.LastCompared == DateTime.MinValue) {
					return 1;
				} else {
					// Negating the result puts later times first, so a project compared two hours
					// ago sorts before one compared five days ago.
					return -DateTime.Compare(x.LastCompared, y.LastCompared);
				}
			}
		}

		#endregion
	}

}
