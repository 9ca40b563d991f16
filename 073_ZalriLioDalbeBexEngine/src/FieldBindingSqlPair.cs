/*
 * Holds the SQL and message for one field binding on a table. It exposes the binding as the
 * existence-checkable Object and the table as Parent.
 */
using ZalriLio.DalbeBex.Engine.Rules.Types;

namespace ZalriLio.DalbeBex.Engine
{
   /// <summary>
   /// Represents the creation of a <see cref="FieldBinding" /> based
   /// index.
   /// </summary>
   internal class FieldBindingSqlPair : ObjectSqlPair
   {
      public override Message Message { get; protected set; }
      private readonly FieldBinding m_FieldBinding;
      private readonly Table m_Table;

      public FieldBindingSqlPair(FieldBinding fieldBinding, Table table, string sql, Message message)
      {
         Message = message;
         m_FieldBinding = fieldBinding;
         m_Table = table;
         // Sql is the settable property inherited from ObjectSqlPair, whose ToString returns it.
         Sql = sql;
      }

      public override ICanExistenceCheck Object
      {
         get { return m_FieldBinding; }
      }

      public override ViewTableSuperClass Parent
      {
         get { return m_Table; }
      }
   }
}
