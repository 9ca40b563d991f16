/*
 * Adds alias data type candidates to the sys and dbo schemas from types already loaded there. It
 * adds integer and character when int exists, and dec when decimal exists. Each alias is added
 * only when absent, so a repeated run adds nothing. No query is issued.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class AnsiDataTypePopulationStep : IDatabasePopulationStep
    {
        private readonly IDictionary<int, ISchemaCandidate> _schemas;

        public AnsiDataTypePopulationStep(IDictionary<int, ISchemaCandidate> schemas)
        {
            _schemas = schemas;
        }
        public string Name => "ansi data types";

        public long Populate(IDbCommand command)
        {
            foreach (var schema in _schemas.Values)
            {
                // Every schema except sys and dbo is skipped.
                if (schema.Name != "sys" && schema.Name != "dbo")
                {
                    continue;
                }

                // The int check alone guards both integer and character, while the decimal check
                // below is independent of it.
                if(schema.Children.Find("int", SqlPromptObjectType.DataType) != null)
                {
                    if(schema.Children.Find("integer", SqlPromptObjectType.DataType) == null)
                    {
                        schema.Children.Add(new ScalarDataTypeCandidate("integer", schema));
                    }

                    if (schema.Children.Find("character", SqlPromptObjectType.DataType) == null)
                    {
                        schema.Children.Add(new ScalarDataTypeCandidate("character", schema));
                    }
                }

                if(schema.Children.Find("decimal", SqlPromptObjectType.DataType) != null
                   && schema.Children.Find("dec", SqlPromptObjectType.DataType) == null)
                {
                    schema.Children.Add(new ScalarDataTypeCandidate("dec", schema));
                }
            }

            // No rows are read, so the step reports 0 and never uses the command.
            return 0;
        }
    }
}
