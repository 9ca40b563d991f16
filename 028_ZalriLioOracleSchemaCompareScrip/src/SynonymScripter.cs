/*
 * Produces Oracle DDL text for a synonym: ScriptObject wraps the CREATE OR REPLACE statement from
 * GetSynonymBody in a single object-creation region, and GetAlterSynonymBody emits an ALTER that
 * sets editionability. Names go through the script information's mapping, and GetMappedFQN decides
 * how the referenced object is qualified.
 */
using System;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	public static class SynonymScripter
	{
		public static RegionCollection ScriptObject(ISynonym s, IScriptInformation scriptInfo)
		{
			return new RegionCollection
			{
				new Region(RegionNames.ObjectCreation, GetSynonymBody(s, scriptInfo))
			};
		}

		public static string GetSynonymBody(ISynonym s, IScriptInformation scriptInfo)
		{
			StringWriter writer = new StringWriter();
			// The NONEDITIONABLE keyword is written only when the target is 12c or later and the
			// synonym is not editionable; older targets get the plain form.
			if(scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC && !((IEditionable)s).Editionable)
			{
				writer.Append("CREATE OR REPLACE NONEDITIONABLE SYNONYM");
			}
			else
			{
				writer.Append("CREATE OR REPLACE SYNONYM");
			}
			// The synonym's own name is always mapped with its schema, while the referenced object
			// goes through GetMappedFQN below, which may drop its schema.
			writer.AppendFormat(" {0} FOR {1}", scriptInfo.GetMappedFQN(s), GetMappedFQN(scriptInfo, s.TargetSchema, s.TargetName, s.Schema));
			// A database link follows the referenced object directly, giving FOR name@link.
			if(s.DatabaseLink != null)
			{
				writer.AppendFormat("@{0}", s.DatabaseLink);
			}
			writer.Append(';');
			return writer.ToString();
		}

		public static string GetAlterSynonymBody(ISynonym s, IScriptInformation scriptInfo)
		{
			return string.Format("ALTER SYNONYM {0} {1};", scriptInfo.GetMappedFQN(s), ((IEditionable)s).Editionable ? "EDITIONABLE" : "NONEDITIONABLE");
		}

		/// <summary>
		/// With ExcludeTargetSchemaName off, schema and name are both mapped; with it on, the
		/// mapped schema is kept only when it differs from the synonym's own schema
		/// (case-sensitive, current culture), otherwise just the qualified name is returned.
		/// </summary>
		public static string GetMappedFQN(IScriptInformation scriptInfo, string targetSchema, string targetName, string sourceSchema)
		{
			if(!scriptInfo.Options[Option.ExcludeTargetSchemaName])
			{
				return scriptInfo.GetMappedFQN(targetSchema, targetName);
			}
			if(!string.Equals(targetSchema, sourceSchema, StringComparison.CurrentCulture))
			{
				return StringUtils.BuildFullyQualifiedName(scriptInfo.GetMappedSchema(targetSchema), targetName);
			}
			return StringUtils.QualifyName(targetName);
		}
	}
}
