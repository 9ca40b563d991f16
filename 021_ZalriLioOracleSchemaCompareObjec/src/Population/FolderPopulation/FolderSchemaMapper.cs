/*
 * Maps schemas for folder population without renaming anything: a null or empty schema from a file
 * falls back to CurrentDefaultSchema, object text passes through unchanged, and a null
 * MappedSchemas means every schema counts as mapped.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Population;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	public class FolderSchemaMapper : IFolderSchemaMapper
	{
		public string CurrentDefaultSchema { get; set; }

		public string GetRemappedSchema(string schemaFromFile)
		{
            var returnValue = schemaFromFile;
            if (string.IsNullOrEmpty(schemaFromFile)) returnValue = CurrentDefaultSchema;
            return returnValue;
		}

		public string GetRemappedObjectText(string text)
		{
			return text;
		}

		public IEnumerable<string> MappedSchemas { get; set; }
		
		public bool IsMappedSchema(string schema)
            {
                return MappedSchemas == null || MappedSchemas.Contains(schema);
            }
    }
}
