/*
 * Smart Rename entry for whole tables, functions, views and data types selected in Object
 * Explorer. It is offered only when licensed and when the node's SSMS type is in a fixed map. It
 * then builds a first-level rename wizard preloaded with the object's connection, name, schema and
 * mapped metadata type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLPrompt.CommonUI.Dialogs;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public sealed class RenameLevel1Item : RenameItemBase
	{
		private readonly RefactoringOptions _refactoringOptions;
		private readonly IConnectionFactory _connectionFactory;

		public RenameLevel1Item(IDteAddinServices services, IObjectExplorer objectExplorer, ILicence licence, RefactoringOptions refactoringOptions, IQueryWindowFactory queryWindowFactory, IConnectionPropertiesConverter connectionPropertiesConverter, IConnectionFactory connectionFactory)
			: base(services, objectExplorer, licence, "SmartRename L1", queryWindowFactory, connectionPropertiesConverter)
		{
			_refactoringOptions = refactoringOptions;
			_connectionFactory = connectionFactory;
		}

		public override bool AppliesTo(IObjectExplorerNode node)
		{
			if (!Licence.Enabled) return false;
			if (!(node is IObjectExplorerObjectNode objectNode)) return false;

			return _renameableTypes.ContainsKey(objectNode.DatabaseObject.Type);
		}

		/// <summary>
		/// Maps the SSMS node type to the metadata object type the wizard expects; user-defined and
		/// system data types both map to Type, and every Function node is treated as a table-valued
		/// function.
		/// </summary>
		private static readonly Dictionary<SsmsObjectType, ObjectType> _renameableTypes = new Dictionary<SsmsObjectType, ObjectType>
		{
			{SsmsObjectType.Table, ObjectType.Table},
			{SsmsObjectType.Function, ObjectType.UserTableValuedFunction},
			{SsmsObjectType.View, ObjectType.View},
			{SsmsObjectType.UserDefinedDataType, ObjectType.Type},
			{SsmsObjectType.SystemDataType, ObjectType.Type},
		};

		internal override IRenameWizard GetWizard(IObjectExplorerNode node)
		{
			var typedNode = (IObjectExplorerObjectNode)node;
			var ssmsType = typedNode.DatabaseObject.Type;
			// Repeats the AppliesTo type check, so a direct call with an unsupported node fails
			// with a descriptive exception rather than a missing-key lookup.
			if (!_renameableTypes.Keys.Contains(ssmsType))
			{
				throw new InvalidOperationException(
					string.Format("Tried to get the rename wizard for unsupported object type {0}: {1}",
						typedNode.DatabaseObject.Type, ssmsType));
			}

			var renameWizard = new Level1ObjectRenameWizard(Services, ConnectionPropertiesConverter, _connectionFactory, _refactoringOptions);
			// If any property setter throws, the wizard is disposed here because the caller never
			// receives it; on success ownership passes to the caller, which disposes it.
			try
			{
				renameWizard.ConnectionProperties = typedNode.ConnectionProperties;
				renameWizard.OldObjectName = typedNode.DatabaseObject.Name;
				renameWizard.OldObjectOwner = typedNode.DatabaseObject.Schema;
				renameWizard.ObjectType = _renameableTypes[typedNode.DatabaseObject.Type];
				return renameWizard;
			}
			catch (Exception)
			{
				renameWizard.Dispose();
				throw;
			}
		}
	}
}
