/*
 * Drives the where clause dialog for one or more mapped tables. A single table loads its current
 * source and target clauses. Several tables start with empty clauses and a heading that names the
 * first table plus a count of the rest. Save writes the left and right clauses to every table and
 * closes with true; Cancel closes with false, both through the close callback supplied by the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class WhereClauseViewModel : INotifyPropertyChanged
    {
        private readonly Action<bool?> m_Close;
        private readonly Func<SynchronizationDirection> m_GetSynchronizationDirection;
        private readonly List<MappedTable> m_MappedTables;
        private string m_LeftWhereClause;
        private string m_RightWhereClause;
        private bool m_UseSameWhereClause;
        private bool m_LeftIsLive;
        private bool m_RightIsLive;

        public WhereClauseViewModel(List<MappedTable> mappedTables,
                                    Func<SynchronizationDirection> getSynchronizationDirection,
                                    Action<bool?> close, 
                                    bool leftIsLive,
                                    bool rightIsLive)
        {
            m_MappedTables = mappedTables;
            m_GetSynchronizationDirection = getSynchronizationDirection;
            m_Close = close;
            m_LeftIsLive = leftIsLive;
            m_RightIsLive = rightIsLive;

            // The list must hold at least one table, since both branches read index 0.
            if (mappedTables.Count > 1)
            {
                LeftWhereClause = "";
                RightWhereClause = "";

                // For example, three selected tables add " and 2 more" after the first table's
                // fully qualified name on each side.
                var extraTablesText = $" and {m_MappedTables.Count-1} more";
                Left = new TableViewModel(m_MappedTables[0].Source.ObjectTypeDescription, null, null,
                    m_MappedTables[0].Source.FullQualifiedName + extraTablesText, null);
                Right = new TableViewModel(m_MappedTables[0].Target.ObjectTypeDescription, null, null,
                    m_MappedTables[0].Target.FullQualifiedName + extraTablesText, null);
            }
            else
            {
                LeftWhereClause = m_MappedTables[0].Source.WhereClause;
                RightWhereClause = m_MappedTables[0].Target.WhereClause;

                Left = m_MappedTables[0].Source;
                Right = m_MappedTables[0].Target;       
            }

            // Starts linked only when both sides are live and the clauses are equal, such as the
            // two empty clauses of a multi-table edit.
            UseSameWhereClause = CanUseWhereClauseOnBothSides && LeftWhereClause == RightWhereClause;

            SaveCommand = new DelegateCommand(ExecSaveCommand);
            CancelCommand = new DelegateCommand(ExecCancelCommand);
        }

        public bool LeftWhereClauseEnabled => m_LeftIsLive;

        /// <summary>
        /// The right box is locked while it mirrors the left.
        /// </summary>
        public bool RightWhereClauseEnabled => m_RightIsLive && !UseSameWhereClause;

        public bool UseSameWhereClause
        {
            get => m_UseSameWhereClause;
            set
            {
                if (value == m_UseSameWhereClause)
                    return;
                m_UseSameWhereClause = value;
                OnPropertyChanged();
                // The right clause's visible value depends on this flag, so its binding is
                // refreshed too. The stored right clause is kept and shows again when linking is
                // turned off.
                OnPropertyChanged(nameof(RightWhereClause));
                OnPropertyChanged(nameof(RightWhereClauseEnabled));
            }
        }

        public bool CanUseWhereClauseOnBothSides => m_LeftIsLive && m_RightIsLive;

        public string LeftWhereClause
        {
            get => m_LeftWhereClause;
            set
            {
                if (value == m_LeftWhereClause)
                    return;

                m_LeftWhereClause = value;
                OnPropertyChanged();
                // When linked, the right side shows this value, so its binding must refresh as
                // well.
                OnPropertyChanged(nameof(RightWhereClause));
            }
        }

        public string RightWhereClause
        {
            // While linked this returns the left clause, but the setter still writes only the
            // right backing field.
            get => UseSameWhereClause ? m_LeftWhereClause : m_RightWhereClause;
            set
            {
                if (value == m_RightWhereClause)
                    return;

                m_RightWhereClause = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Read through the delegate on each access.
        /// </summary>
        public SynchronizationDirection SynchronizationDirection => m_GetSynchronizationDirection();
        public TableViewModel Left { get; set; }
        public TableViewModel Right { get; set; }


        public string LeftWatermarkText => m_LeftIsLive ? "Example:\nid >= 1000" : "Where clause only available\nfor live SQL Server connections";
        public string RightWatermarkText => m_RightIsLive ? "Example:\nid >= 1000" : "Where clause only available\nfor live SQL Server connections";


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ExecSaveCommand(object obj)
        {
            foreach (var mappedTable in m_MappedTables)
            {
                // Uses the RightWhereClause property, so a linked dialog writes the left clause to
                // both sides of every table.
                mappedTable.SetWhereClauses(LeftWhereClause, RightWhereClause);
            }
            m_Close(true);
        }

        private void ExecCancelCommand(object obj)
        {
            m_Close(false);
        }
    }
}
