/*
 * Pairs an extended property with the scriptable database object it belongs to. Both are set once
 * in the constructor and are read-only afterwards.
 */
namespace ZalriLio.DalbeBex.Engine
{
   public sealed class ExtendedPropertyTarget
   {
      public ExtendedProperty Property
      {
         get;
      }

      public ScriptableDatabaseObject DatabaseObject
      {
         get;
      }

      public ExtendedPropertyTarget(ExtendedProperty property, ScriptableDatabaseObject databaseObject)
      {
         Property = property;
         DatabaseObject = databaseObject;
      }
   }
}
