/*
 * Builds a Synonym model from a parsed CREATE SYNONYM statement. It takes the synonym's owner from
 * the statement's schema or a default owner, and builds the referenced name from however many name
 * parts the target specifies. Case sensitivity, database, default owner and ID are fixed at
 * construction, so every synonym one instance creates gets the same values.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    using System;

    internal sealed class SynonymFromFolderFactory
    {
        private readonly bool m_CaseSensitive;
        private readonly Database m_Database;
        private readonly string m_DefaultOwner;
        /// <summary>
        /// Assigned unchanged to every synonym this instance creates.
        /// </summary>
        private readonly int m_Id;

        public SynonymFromFolderFactory(bool caseSensitive, Database database, string defaultOwner, int id)
        {
            m_CaseSensitive = caseSensitive;
            m_Database = database;
            m_DefaultOwner = defaultOwner;
            m_Id = id;
        }

        public Synonym CreateSynonym(ASTParser.Syntax.Statements.CreateOrAlter.Synonym synonymStatement, ScriptSource scriptSource)
        {
            var synonym = new Synonym(m_CaseSensitive)
                          {
                              Database = m_Database
                          };

            // A synonym declared without a schema gets the default owner.
            if (synonymStatement.NewObjectNode.Schema == null)
                synonym.Owner = m_DefaultOwner;
            else
                synonym.Owner = synonymStatement.NewObjectNode.Schema;
            synonym.Name = synonymStatement.NewObjectNode.Object;

            var synonymFor = synonymStatement.SynonymFor;
            // When a server is named, all four parts are passed through
            // EncloseInSquareBracketsIfNotNull and joined with dots.
            if (!String.IsNullOrEmpty(synonymFor.Server))
            {
                synonym.ReferencedName = string.Format("{0}.{1}.{2}.{3}",
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Server),
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Database),
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Schema),
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Object));
            }
            else if (!String.IsNullOrEmpty(synonymFor.Database))
            {
                synonym.ReferencedName = string.Format("{0}.{1}.{2}",
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Database),
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Schema),
                    Utils.EncloseInSquareBracketsIfNotNull(synonymFor.Object));
            }
            else
            {
                // A local target keeps only schema and object, combined by
                // BuildFullyQualifiedName.
                synonym.ReferencedName = Utils.BuildFullyQualifiedName(synonymFor.Schema, synonymFor.Object);
            }

            synonym.ID = m_Id;
            synonym.ScriptSource = scriptSource;

            return synonym;
        }
    }
}
