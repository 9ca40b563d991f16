/*
 * Builds the engine's Queue model from a parsed CREATE QUEUE statement. CreateQueue fills in the
 * owner and name, the factory's fixed ID and database, the execute-as identity, flags read from
 * the statement's option bits, the maximum reader count, the filegroup and the activation
 * procedure. Where the statement leaves out the owner or filegroup, the factory's defaults are
 * used.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.Model;
using Queue = ZalriLio.DalbeBex.Engine.Queue;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    internal sealed class QueueFromFolderFactory
    {
        private readonly bool m_CaseSensitive;
        private readonly Database m_Database;
        private readonly string m_DefaultOwner;
        private readonly int m_Id;
        private readonly string m_DefaultFilegroup;

        public QueueFromFolderFactory(bool caseSensitive, Database database, string defaultOwner, int id, string defaultFilegroup)
        {
            m_CaseSensitive = caseSensitive;
            m_Database = database;
            m_DefaultOwner = defaultOwner;
            m_Id = id;
            m_DefaultFilegroup = defaultFilegroup;
        }

        public Queue CreateQueue(ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Queue queueStatement)
        {
            var queue = new Queue(m_CaseSensitive);
            queue.Database = m_Database;

            // Only a null schema falls back to the default owner.
            if (queueStatement.NewObjectNode.Schema == null)
            {
                queue.Owner = m_DefaultOwner;
            }
            else
            {
                queue.Owner = queueStatement.NewObjectNode.Schema;
            }

            queue.Name = queueStatement.NewObjectNode.Object;
            queue.ID = m_Id;

            // Execute-as is chosen by precedence: the Owner bit, then Dbo, then User, and with
            // none of them set it defaults to Dbo. A User bit naming 'dbo' or 'guest' maps to
            // those kinds. Any other name is kept as a user name, and an empty name leaves
            // ExecuteAsType unchanged.
            if ((queueStatement.Options & ComponentOptions.Owner) != 0)
            {
                queue.ExecuteAsType = ExecuteAs.Owner;
            }
            else if ((queueStatement.Options & ComponentOptions.Dbo) != 0)
            {
                queue.ExecuteAsType = ExecuteAs.Dbo;
            }
            else if ((queueStatement.Options & ComponentOptions.User) != 0)
            {
                if (string.IsNullOrEmpty(queueStatement.ExecuteAsUser) == false)
                {
                    switch (queueStatement.ExecuteAsUser)
                    {
                        case "dbo":
                            queue.ExecuteAsType = ExecuteAs.Dbo;
                            break;

                        case "guest":
                            queue.ExecuteAsType = ExecuteAs.Guest;
                            break;

                        default:
                            queue.ExecuteAsType = ExecuteAs.User;
                            queue.ExecuteAsNameFromDeserialization = queueStatement.ExecuteAsUser;
                            break;
                    }
                }
            }
            else
            {
                queue.ExecuteAsType = ExecuteAs.Dbo;
            }

            queue.ActivationEnabled = (queueStatement.Options & ComponentOptions.Activation) != 0;
            queue.EnqueueEnabled = (queueStatement.Options & ComponentOptions.Enqueue) != 0;
            queue.ReceiveEnabled = (queueStatement.Options & ComponentOptions.Enqueue) != 0;
            queue.RetentionEnabled = (queueStatement.Options & ComponentOptions.DisableRetention) != 0;

            if ((queueStatement.Options & ComponentOptions.MaxReaders) != 0)
            {
                // The reader count is narrowed to short and is set only when the MaxReaders bit is
                // present.
                queue.MaxReaders = (short)queueStatement.MaxQueueReaders;
            }

            if (queueStatement.Filegroup != null)
            {
                // The word 'default' in any letter case resolves to the factory's default
                // filegroup, just like a missing filegroup.
                queue.FileGroup = queueStatement.Filegroup.ToLower() == "default"
                    ? m_DefaultFilegroup
                    : queueStatement.Filegroup;
            }
            else
            {
                queue.FileGroup = m_DefaultFilegroup;
            }

            if (queueStatement.ProcedureName != null)
            {
                string schemaName = queueStatement.ProcedureName.Schema;

                // An unqualified procedure name takes the default owner before being joined into a
                // qualified name.
                if (string.IsNullOrEmpty(schemaName))
                {
                    schemaName = m_DefaultOwner;
                }
                queue.ActivationProcedure = Utils.BuildFullyQualifiedName(schemaName, queueStatement.ProcedureName.Object);
            }
            else
            {
                // Without a procedure, activation is forced off even if the Activation bit set it
                // to true above.
                queue.ActivationEnabled = false;
            }

            // The option bit marks handling as turned off, so PoisonMessageHandling ends up true
            // when the bit is absent and false when it is present.
            bool poisonMessageHandlingOff = ((queueStatement.Options & ComponentOptions.PoisonMessageHandling) != 0);

            //Here's the quirk
            queue.PoisonMessageHandling = !poisonMessageHandlingOff;
            return queue;
        }
    }
}
