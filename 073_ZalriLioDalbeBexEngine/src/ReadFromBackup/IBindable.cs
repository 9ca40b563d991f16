using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    //
    // IBindable is the interface used during the registration to create
    // and populate sql server objects (SCComponent derived)  
    // ISCEnumerable is a collection of IBindables
    //
    internal interface IBindable
    { 
      /// <summary>
      /// Fills the object from one row, keyed by column name, using the table layout as described
      /// by tblDefn.
      /// </summary>
      bool Bind(TableDefinition tblDefn, IDictionary<string,object> dict);
      /// <summary>
      /// saveMe tells the caller whether the returned value should be stored.
      /// </summary>
      object GetValue(string propertyName, TableDefinition tblDefn, out bool saveMe);
    }

    internal interface ITypeMapper
    {
      /// <summary>
      /// Maps a numeric xtype code to the CLR type used for its values.
      /// </summary>
      Type GetType(int xtype);
    }

    internal interface IGetValue
    {
      object GetTheValue(string propertyName, out bool save);
    }

    internal interface ISCEnumerable : IEnumerable<IBindable>
    {
      int Count { get; }
      IBindable this[int i] { get; }
    }

    internal interface ISCSimplePopulator
    {
      string Sql { get; }
      TableDefinition TableDefinition { get; }
    }

    internal interface ISpecialReaderInterface
    {
      /// <summary>
      /// Wraps or replaces the given reader for tables that need special reading.
      /// </summary>
      DatabaseHelperResultSet GetSpecialReader(DatabaseHelperResultSet reader);
    }
  }
