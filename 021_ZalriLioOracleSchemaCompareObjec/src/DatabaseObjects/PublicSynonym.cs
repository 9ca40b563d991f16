/*
 * Public synonym object that records the target schema, target name and database link it points
 * to, plus an editionable flag, all set internally after construction.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class PublicSynonym : SchemaObject, IPublicSynonym
	{
		internal PublicSynonym(string schema, string name, ILiveDatabase database)
			: base(schema, name, database)
		{
		}

		public string TargetSchema { get; internal set; }

		public string TargetName { get; internal set; }

		public string DatabaseLink { get; internal set; }

		public bool Editionable { get; internal set; }
	}
}
