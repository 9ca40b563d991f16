/*
 * Stands in for a side that has no data source chosen yet. It offers the supported source types
 * and a command that passes the picked type to a callback from its owner, and the owner does the
 * actual switch.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class UnspecifiedDataSourceViewModel : DataSourceViewModel
	{
		private readonly Action<DataSourceType> m_ChangeDataSourceType;

		public UnspecifiedDataSourceViewModel([NotNull] Action<DataSourceType> changeDataSourceType,
			ISupportedDatatypes supportedDatatypes, DataSourceSide automationIdSide)
		{
			AutomationIdSide = automationIdSide;
			m_ChangeDataSourceType = changeDataSourceType;
			SupportedDatatypes = supportedDatatypes.Datatypes;
			ChangeDataSourceType = new DelegateCommand(ExecChangeDataSourceType);
		}

		public DataSourceSide AutomationIdSide { get; }
		public DelegateCommand ChangeDataSourceType { get; }
		public IEnumerable<DataSourceType> SupportedDatatypes { get; }

		/// <summary>
		/// Always false, so a side left unspecified never counts as ready.
		/// </summary>
		public override bool IsValid()
		{
			return false;
		}

		public override T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor)
		{
			return dataSourceViewModelVisitor.Visit(this);
		}

		/// <summary>
		/// The command parameter must be a boxed DataSourceType. Any other value makes the unboxing
		/// cast throw before the callback runs.
		/// </summary>
		private void ExecChangeDataSourceType(object obj)
		{
			m_ChangeDataSourceType((DataSourceType) obj);
		}
	}
}
