/*
 * Orders project rows for a sortable grid column. Invalid projects sort after valid ones in either
 * direction. Valid projects compare by the value found at the dotted SortMemberPath, and the
 * result is negated for descending order.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using ZalriLio.SqlServer.SharedGUI.AttachedProperties;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
    public class ProjectDetailsCustomSorter : ICustomSorter, IComparer
    {
        public int Compare(object obj1, object obj2)
        {
            var projectDetails1 = obj1 as IProjectDetailsViewModel;
            var projectDetails2 = obj2 as IProjectDetailsViewModel;
            // Two invalid entries compare equal. The invalid checks come before the direction
            // multiplier, so they keep invalid rows last either way.
            if (projectDetails1 is InvalidProjectDetailsViewModel && projectDetails2 is InvalidProjectDetailsViewModel)
            {
                return 0;
            }
            if (projectDetails1 is InvalidProjectDetailsViewModel)
            {
                return 1;
            }
            if (projectDetails2 is InvalidProjectDetailsViewModel)
            {
                return -1;
            }
            
            // A value that is missing, not IComparable or unreachable becomes null, and
            // Comparer.Default orders null before any non-null value.
            var property1Value = GetNestedPropertyValue(projectDetails1, SortMemberPath) as IComparable;
            var property2Value = GetNestedPropertyValue(projectDetails2, SortMemberPath) as IComparable;

            return Comparer.Default.Compare(property1Value, property2Value) * (SortDirection == System.ComponentModel.ListSortDirection.Ascending ? 1 : -1);
        }
        /// <summary>
        /// Walks the path, for example "LeftDataSource.SummaryLineOne", one public property per
        /// segment using reflection. A null value or an unknown name at any step returns null.
        /// </summary>
        private static object GetNestedPropertyValue(object obj, string propertyPath)
        {
            foreach (var currentPropName in propertyPath.Split('.'))
            {
                if (obj == null) { return null; }

                PropertyInfo info = obj.GetType().GetProperty(currentPropName);
                if (info == null) { return null; }
                obj = info.GetValue(obj, null);
            }
            return obj;
        }

        public System.ComponentModel.ListSortDirection SortDirection { get; set; }

        public string SortMemberPath { get; set; }
    }
}
