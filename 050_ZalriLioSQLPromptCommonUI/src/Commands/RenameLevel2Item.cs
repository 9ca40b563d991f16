/*
 * Smart Rename entry for a column or parameter under a supported parent object in Object Explorer.
 * The parent's SSMS type must be in the same table, function, view and data-type map used for
 * whole objects. The resulting second-level wizard gets the parent's connection, name, schema and
 * mapped type, plus the attribute's old name.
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
	public sealed class RenameLevel2Item : RenameItemBase
	{
		// level2-supported items
		private static readonly Dictionary<SsmsObjectType, ObjectType> _parentTypesOfRenameables = new Dictionary<SsmsObjectType, ObjectType>
		{
			{SsmsObjectType.Table, ObjectType.Table},
			{SsmsObjectType.Function, ObjectType.UserTableValuedFunction},
			{SsmsObjectType.View, ObjectType.View},
			{SsmsObjectType.UserDefinedDataType, ObjectType.Type},
			{SsmsObjectType.SystemDataType, ObjectType.Type},
		};

		private readonly RefactoringOptions _refactoringOptions;
		private readonly IConnectionFactory _connectionFactory;

		public RenameLevel2Item(IDteAddinServices services, IObjectExplorer objectExplorer, ILicence licence, RefactoringOptions refactoringOptions, IQueryWindowFactory queryWindowFactory, IConnectionPropertiesConverter connectionPropertiesConverter, IConnectionFactory connectionFactory)
			: base(services, objectExplorer, licence, "SmartRename L2", queryWindowFactory, connectionPropertiesConverter)
		{
			_refactoringOptions = refactoringOptions;
			_connectionFactory = connectionFactory;
		}

		public override bool AppliesTo(IObjectExplorerNode oeNode)
		{
			if (!Licence.Enabled) return false;
			if (!(oeNode is IObjectExplorerColumnNode) && !(oeNode is IObjectExplorerParameterNode)) return false;

			// The type read here is that of the node's associated object, the parent named in the
			// map and in the exception below, not the column or parameter itself.
			var parentType = ((IObjectExplorerNodeWithAssociatedObject) oeNode).DatabaseObject.Type; 
			return _parentTypesOfRenameables.ContainsKey(parentType);
		}

		internal override IRenameWizard GetWizard(IObjectExplorerNode node)
		{
			var typedNode = (IObjectExplorerNodeWithAssociatedObject)node;

			// At most one of these casts is expected to succeed; both results are checked below,
			// after the parent type.
			var asColumnNode = node as IObjectExplorerColumnNode;
			var asParameterNode = node as IObjectExplorerParameterNode;

			var ssmsType = typedNode.DatabaseObject.Type;
			if (!_parentTypesOfRenameables.Keys.Contains(ssmsType))
			{
				throw new InvalidOperationException(
					string.Format("Tried to rename object with unsupported parent type: {0}",
						ssmsType));
			}

			// Guards direct calls, since AppliesTo already excludes every other node kind.
			if (asColumnNode == null && asParameterNode == null)
			{
				throw new InvalidOperationException("Tried to rename non column or parameter");
			}
	
			var renameWizard = new Level2ObjectRenameWizard(Services, ConnectionPropertiesConverter, _connectionFactory, _refactoringOptions);
			// Setup failures dispose the wizard before rethrowing, including the exception for a
			// bad parameter name; on success the caller owns it.
			try
			{
				renameWizard.ObjectType = _parentTypesOfRenameables[typedNode.DatabaseObject.Type];
				renameWizard.ConnectionProperties = typedNode.ConnectionProperties;
				renameWizard.ParentObjectName = typedNode.DatabaseObject.Name;
				renameWizard.ParentObjectOwner = typedNode.DatabaseObject.Schema;

				if (asColumnNode != null)
				{
					renameWizard.OldAttributeName = asColumnNode.Column;
				}
				else
				{
					// Parameter names arrive with their leading @ and the wizard takes the bare
					// name, so @CustomerId becomes CustomerId; an empty name throws
					// IndexOutOfRangeException at the index, which the catch block also handles.
					if (asParameterNode.Parameter[0] != '@')
						throw new InvalidOperationException("Parameter name did not start with @");
					renameWizard.OldAttributeName = asParameterNode.Parameter.Substring(1);
				}
				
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
