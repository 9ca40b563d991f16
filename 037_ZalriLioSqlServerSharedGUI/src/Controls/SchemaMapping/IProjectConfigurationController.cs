/*
 * What a schema mapping view needs from its owner. This covers the direction, the left and right
 * data sources and their images, the schema mapping, validity checks and a way to report mapping
 * changes. InvokeRequired and Invoke match the Windows Forms Control members of the same names, so
 * callers can check which thread they are on and marshal calls to the owner's thread.
 */
using System;
using System.Drawing;

using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	public interface IProjectConfigurationController
	{
		SynchronizationDirection Direction { get; }

		bool IsWhereClauseDataSource { get; }

		IDataSource LeftDataSource { get; }

		IDataSource RightDataSource { get; }

		ISchemaMapping SchemaMapping { get; }

		bool InvokeRequired { get; }

		Image GetLeftDataSourceImage(DataSourceImageSize imageSize);

		Image GetRightDataSourceImage(DataSourceImageSize imageSize);

		bool IsValidDataSource();

		bool IsValidSchema();

		void MappingChanged();

		void Invoke(Delegate method, params object[] args);

		void Refresh();
	}
}
