using ZalriLio.DalbeBex.Engine.Rules.Types;

namespace ZalriLio.DalbeBex.Engine
{
   /// <summary>
   /// Contains the result of creating an object script.
   /// </summary>
   internal abstract class ObjectSqlPair : IObjectSqlPair
   {
      public abstract ICanExistenceCheck Object { get; }

      public string Sql { get; set; }

      public abstract ViewTableSuperClass Parent { get;}

      public abstract Message Message { get; protected set; }
      
      /// <summary>
      /// Returns the generated script text, which may be null if Sql was never assigned.
      /// </summary>
      public override string ToString()
      {
         return Sql;
      }
   }
}
