using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
	/// <summary>
	/// This utility provides functionality to provide a new SQL script which contains schema name wherever required
	/// but the schema name matches its schema name mapping with another value.
	/// </summary>
	public static class SchemaMapObjectScripter
	{
		#region SchemaMapObjectText

        /// <summary>
        /// Validates the whether schema name needs to be appended in the source sql text if it exists.
        /// The schema name will be appeded if :
        /// 1. Option ExcludeSchemaName is true
        /// 2. Schema name in the source matches schema name of the compared schemas
        /// </summary>
        /// <param name="source">The SQL script in where the new SQL script needs to be calculated</param>
        /// <param name="scriptInformation">The scriptInformation instance contains all related information about the script required for scripting,like options,schemamapping,source version.</param>
        /// <param name="obj">the object whom's source [source] is considered</param>
        /// <param name="columnObj">
        /// The column object can be specified for the word-double-quote in source[oracle10g version], else the table name is replaced with source in default.  
        /// Mapped Table name will be set if there is a synonym for the table,column,index,check and foreign key objects.
        /// </param>
        /// <returns>An edited version of the script where schema names are appended wherever required.</returns> 
        public static string SchemaMapObjectText(string source, IScriptInformation scriptInformation, ISchemaObject obj=null, bool isExpression=false, IColumn columnObj=null, bool skipExcludeSchemaName = false, ISchemaObject dependentPublicSynonym = null)
        {
			// Rewrites the source text token by token. A "schema." prefix is kept, replaced by its
			// mapped schema, or dropped together with its dot, depending on the options and the
			// owning object.
			StringBuilder mappedObjectText = new StringBuilder();

            //Using simple lexer since the source may not be valid source and hence the full lexer may fail.
            using (SimpleSqlLexer src = new SimpleSqlLexer(source.GetEnumerator(), SqlLexerOptions.IncludeWhitespaceAndCommentTokens))
            {
            
                // Tokens that are not copied must also consume the dot, which is why the skip
                // paths call MoveNext before continue. A skipped identifier alone would leave a
                // stray "." in the output.
                while (src.MoveNext())
                {
                    //Let us get the current identifier
                    string token = source.Substring(src.Current.Start.Offset, src.Current.End.Offset - src.Current.Start.Offset + 1);

                    // Tokens longer than 32 characters are copied unchanged.
                    if (token.Length <= 32)
                    {
                        //analyze the token to figure out the schema names
                        if (src.Current.Type == SqlTokenType.Identifier)
                        {
                            //Check if the token is preceded by a '.' [dot] and it has a valid schema object
                            if (src.Peek().Type == SqlTokenType.Dot)
                            {
                                string normJobSchema = DatabaseUtils.NormalizeSchema(token);
                                // Under ExcludeSchemaName, a prefix naming the object's own
                                // schema, or the column's parent schema, is dropped along with its
                                // dot. For expressions it is kept.
                                if (scriptInformation.Options[Option.ExcludeTargetSchemaName] && !skipExcludeSchemaName)
                                {
                                    if((obj?.Schema == normJobSchema) || (columnObj?.Parent.Schema == normJobSchema))
                                    {
										if (!isExpression)
										{
                                            //Ignore the schema name and dot, because it contains the row object's schema name
											MoveIfDotIsNext(src);
											continue;
										}
                                    }
                                }

                                // A schema prefix in front of the dependent public synonym is
                                // dropped, along with its dot. This is skipped when a table of the
                                // same name exists in the database.
                                if (dependentPublicSynonym != null && obj != null &&
                                    !obj.Database.Tables.Any(x => StringUtils.ComparePossiblyQuotedStrings(x.Name, token)) &&
                                    SchemaIsNextToPublicSynonym(src, dependentPublicSynonym.Schema, dependentPublicSynonym.Name))
                                {
                                    //Since we are dropping the public synonyms, the objects depending on the public synonym needs to be
                                    //referenced using original Table name instead of the public synonym. 
                                    //Hence if a table definition contains a view which uses the synonym of the table,
                                    //we need to - 
                                    //1. Drop the synonym which does not require a schma[dependent public synonyms are obviously those in the same schema]
                                    //2. Create the view which should use the original table as option ExcludeSchemaName will be true here necessarily,
                                    //   as the table and publicsynonym are in the same schema.
                                    src.MoveNext();
                                    continue;
                                }

                                //Check if the schemabeing referenced exists in the schema mapping
                                if (scriptInformation.IsMappedSchema(normJobSchema))
                                {
                                    //Add schema name to the current term if allowed
                                    //and move to the dot and another term
                                    if (scriptInformation.Options[Option.ExcludeTargetSchemaName] && !skipExcludeSchemaName)
                                    {
                                        switch(obj)
                                        {
                                            case IPLSQLObject pobj:
												AddOrSkipToken(pobj, normJobSchema, src, mappedObjectText, token);
												continue;
                                            case IView view:
												AddOrSkipToken(view, normJobSchema, src, mappedObjectText, token);
												continue;
											case IMaterializedView matview:
												AddOrSkipToken(matview, normJobSchema, src, mappedObjectText, token);
												continue;
											// Indexes pass isExpression through, so a schema
											// prefix inside an index expression is always kept.
											case IIndex matview:
												AddOrSkipToken(matview, normJobSchema, src, mappedObjectText, token, isExpression);
												continue;
                                            default:
												// Other object types lose every mapped schema prefix
												// together with its dot.
												MoveIfCurrentTokenIsSchemaAndNextIsDot(src);
												continue;

										}
                                    }
                                    else
                                    {
                                        // Without ExcludeSchemaName the prefix is replaced by the
                                        // mapped target schema, qualified as needed.
                                        token = StringUtils.QualifyName(scriptInformation.GetMappedSchema(normJobSchema));
                                    }
                                }
                            }
                        }
                    }

                    mappedObjectText.Append(token);
                }
                
                return mappedObjectText.ToString();

            }
        }

        /// <summary>
        /// Simpler variant driven only by a mapping dictionary. A schema matches if it appears as
        /// either a key or a value.
        /// </summary>
        public static string SchemaMapObjectText(string source, ObjectModel.Options options, IDictionary<string, string> mappedSchemas)
        {
			//If the input source is invalid , empty then returns immediately
			//This is an exception case , so it wont hurt performance much
			if (string.IsNullOrEmpty(source))
            {
                return source;
            }

            StringBuilder mappedObjectText = new StringBuilder();

            //Using simple lexer since the source may not be valid source and hence the full lexer may fail.
            using (SimpleSqlLexer src = new SimpleSqlLexer(source.GetEnumerator(), SqlLexerOptions.IncludeWhitespaceAndCommentTokens))
            {

                while (src.MoveNext())
                {
                    //Let us get the current identifier
                    string token = source.Substring(src.Current.Start.Offset, src.Current.End.Offset - src.Current.Start.Offset + 1);

                    if (token.Length <= 32)
                    {
                        //analyze the token to figure out the schema names
                        if (src.Current.Type == SqlTokenType.Identifier)
                        {
                            //Check if the token is preceded by a '.' [dot] and it has a valid schema object
                           
                            if (src.Peek().Type == SqlTokenType.Dot)
                            {
                                string normJobSchema = DatabaseUtils.NormalizeSchema(token);

                                if (mappedSchemas.ContainsKey(normJobSchema) || mappedSchemas.Values.Contains(normJobSchema))
                                {
                                    // With MapSchemaTarget the prefix and its dot are dropped.
                                    // Otherwise the prefix is kept but re-qualified from its
                                    // normalized form, not replaced by a mapped name.
                                    if (options[Option.ExcludeTargetSchemaName])
                                    {
										if (src.Peek().Type == SqlTokenType.Dot)
										 {
                                            src.MoveNext();
                                        }
										continue;
									}
                                    else
                                    {
                                        token = StringUtils.QualifyName(normJobSchema);
                                    }
                                }
                               
                            }
                        }
                    }

                    mappedObjectText.Append(token);
                }
            }

            return mappedObjectText.ToString();
        }

		/// <summary>
		/// Keeps the prefix when it names another schema, or when isExpression is set. Otherwise
		/// the prefix and its dot are dropped.
		/// </summary>
		private static void AddOrSkipToken(ISchemaObject obj, string normedSchema, SimpleSqlLexer src, StringBuilder mappedObjectText, string token, bool isExpression = false)
        {
            if (!StringUtils.CompareStrings(obj.Schema, normedSchema) || isExpression)
            {
                //Schema name is mentioned , hence add the schema name to text
                mappedObjectText.Append(token);
            }
            else
            {
                MoveIfDotIsNext(src);
            }
        }

        private static void MoveIfDotIsNext(SimpleSqlLexer src)
        {
            if (src.Peek().Type == SqlTokenType.Dot)
            {
                src.MoveNext();
            }
        }

        private static void MoveIfCurrentTokenIsSchemaAndNextIsDot(SimpleSqlLexer src)
        {
            if (src.Current.Type == SqlTokenType.Identifier)
            {
                if (src.Peek().Type == SqlTokenType.Dot)
                {
                    src.MoveNext();
                }
            }
        }

        private static bool SchemaIsNextToPublicSynonym(SimpleSqlLexer src, string schema, string publicSynonym)
        {
            // Looks two tokens ahead: the schema must match exactly, but the synonym name goes
            // through CompareStrings.
            return src.Current.Type == SqlTokenType.Identifier && src.Current.Text == schema && src.Peek().Type == SqlTokenType.Dot && StringUtils.CompareStrings(src.Peek(1).Text, publicSynonym);
        }
		#endregion
	}
}
