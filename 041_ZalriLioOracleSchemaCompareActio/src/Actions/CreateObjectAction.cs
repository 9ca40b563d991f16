namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Abstract class that Adds a non list ISchemaObjects to the target database
    /// </summary>
    /// <typeparam name="T">Type the action can produce object creation script for.</typeparam>
    public class CreateObjectAction<T> : SingleDifferenceAction<SchemaObjectDifference<T>>, IObjectAction where T : ISchemaObject
    {
        private readonly T m_Object;
        private readonly Func<T, ScriptInformation, RegionCollection> m_Scripter;

        // This needs to be internal otherwise the virtual override EndSpecificationWithSlash will fail to compile.  You can't 
        // change the accessibility when you re-declare a virtual method.
        internal override bool EndSpecificationWithSlash { get; } 


        /// <summary>
        /// Construct CreateObjectAction to add new ISchemaObjects
        /// </summary>
        /// <param name="difference">difference corresponding to the object.</param>
        /// <param name="scripter">delegate to produce the script for the object.</param>
        /// <param name="isPlsql">whether or not the object will be ended with a forward slash</param>
        /// <param name="scriptInfo">object name mapping</param>
        internal CreateObjectAction(SchemaObjectDifference<T> difference, Func<T, ScriptInformation, RegionCollection> scripter, bool isPlsql, SyncScriptInformation scriptInfo)
            : base(difference, scriptInfo)
        {
            // Always creates from the source side of the difference; the target object is never
            // read.
            m_Object = difference.ObjectInSource;
            m_Scripter = scripter;
            EndSpecificationWithSlash = isPlsql;
        }


        public override ActionType ActionType => ActionType.CreateObject;

        /// <remarks>
        /// The level of object for which the MDiff will be created.
        /// </remarks>
        public override ISchemaObjectDifference TopLevelDifference => Difference;

        /// <remarks>
        /// Keep track of objects that will be added to the tree.
        /// </remarks>
        public ObjectReference GetObjectReference()
        {
            // Used to match this creation against dependency references from other actions.
            return new ObjectReference(m_Object);
        }

        /// <remarks>
        /// Should be unique for objects with the same names but different type.
        /// </remarks>
        internal override string ActionIdentifier => m_Object.FullyQualifiedName;

        internal override IList<string> GetSql()
        {
            var allStatements = new List<string>();
            // Flattens every region's statements in scripter order; region boundaries are not
            // kept.
            foreach (var region in m_Scripter(m_Object, ScriptInfo))
            {
                allStatements.AddRange(region.Statements);
            }
            // Returned read-only so callers cannot change the statement list.
            return new ReadOnlyCollection<string>(allStatements);
        }
    }
}
