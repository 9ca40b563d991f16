/*
 * Builds the SQL that brings a PL/SQL object in the target up to its source definition, and can
 * record type differences that must be scripted before it. GetSql takes one of two paths. If the
 * conditional compilation flags are the only change, it emits a single ALTER statement. Otherwise
 * it emits the full source text, followed by the body when one exists. Dependency state is set
 * once at construction and is exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal sealed class ModifyPLSQLObjectAction<T> : ModifyAction<T, SchemaObjectDifference<T>>, IDependentAction
        where T : class, IPLSQLObject
    {
        #region Constructor(s)
        /// <summary>
        /// Used when nothing has to be scripted ahead of this action, so DependentOn stays null.
        /// </summary>
        internal ModifyPLSQLObjectAction( SchemaObjectDifference<T> diff, SyncScriptInformation scriptinfo ) : base( diff, scriptinfo )
        {
            IsDependent = false;
        }

        /// <summary>
        /// Each dependent type difference becomes a key built from the given object type and the
        /// target object's schema and name. Every key is marked Before with the given action type.
        /// An empty list leaves DependentOn null and IsDependent false.
        /// </summary>
        internal ModifyPLSQLObjectAction( SchemaObjectDifference<T> diff, SyncScriptInformation scriptinfo, List<TypeDifference> dependentsToDropAndCreate, ActionType dependentsActionType, ObjectType dependentsObjectType ) : base( diff, scriptinfo )
        {
            if (dependentsToDropAndCreate.Count > 0) {
                DependentOn = new Dictionary<ObjectReference, DependencyActionInfo>();
                foreach (TypeDifference dependent in dependentsToDropAndCreate) {
                    DependentOn.Add(new ObjectReference(dependentsObjectType, dependent.ObjectInTarget.Schema, dependent.ObjectInTarget.Name), new DependencyActionInfo(Position.Before, dependentsActionType));
                }
                IsDependent = true;
            }
            else {
                IsDependent = false;
            }
        }
        #endregion

        internal override bool EndSpecificationWithSlash { get { return true; } }

        public override ActionType ActionType { get { return ActionType.ModifyPLSQLObject;  } }

        internal override IList<string> GetSql()
        {
            var stmts = new List<string>(3);

            // check to see if we need to use alter {package|procedure} statement instead
            if( Difference.ObjectInSource.CCFlags != Difference.ObjectInTarget.CCFlags && OnlyCCFlagIsDifference( Difference ) )
            {
                    // Taken only when the flags differ and every other "Different" flag is false.
                    // Only the source object's flags are scripted, as one statement, and nothing
                    // else is emitted.
                    stmts.Add( PLSQLScripter.GetAlterCCFlagsStatement( Difference.ObjectInSource, ScriptInfo ) );
                    return new ReadOnlyCollection<string>( stmts );
            }

            // On the full path the source object's text is scripted first. The body follows as a
            // separate statement only when the object has one and it is non-empty.
            stmts.AddRange( PLSQLScripter.GetObjectText( Difference.ObjectInSource, true, ScriptInfo ) );

            var pl = Difference.ObjectInSource as IPLSQLObjectWithBody;
            if( pl != null && !String.IsNullOrEmpty( pl.PLSQLBody ) )
            {
                stmts.Add( PLSQLScripter.GetObjectBody( pl, true, ScriptInfo ) );
            }
            return new ReadOnlyCollection<string>( stmts );
        }

        /// <summary>
        /// Difference types not listed here fall through to false. They always take the full-text
        /// path, even if only their flags changed.
        /// </summary>
        private static bool OnlyCCFlagIsDifference( SchemaObjectDifference<T> diff )
        {
            //This is a hideously ugly bit of hackery to get around not having a one direction pointer from
            //PLSQL object -> StoredObject difference -> PLSQLobjectDifference -> OracleObjectDifference -> SchemaObjectDifference<IPLSQLObject> -> ObjectDifference 

            switch( diff )
            {
                case ProcedureDifference parg:
                    return AnyDifferenceHasDetected( parg );

                case FunctionDifference farg:
                    return AnyDifferenceHasDetected( farg );

                case PackageDifference pkg:
                    return AnyDifferenceHasDetected( pkg );

                case PackageBodyDifference bdg:
                    return AnyDifferenceHasDetected( bdg );

                case TriggerDifference pkg:
                    return AnyDifferenceHasDetected( pkg );

                case TypeDifference targ:
                    return AnyDifferenceHasDetected( targ );
            }
            return false;
        }

        /// <summary>
        /// Reads every public bool property whose name ends in "Different" by reflection. It
        /// returns true when none of them except CCFlagsDifferent is set. If CCFlagsDifferent is
        /// the only true flag the result is true; one more true flag makes it false.
        /// </summary>
        private static bool AnyDifferenceHasDetected( object myObject )
        {
            return !myObject.GetType()
                .GetProperties()
                .Where( pi => pi.PropertyType == typeof( bool ) && pi.Name.EndsWith( "Different" ) )
                .Select( pi => new { pi, value = (bool)pi.GetValue( myObject ) } )
                .Where( a => a.value && a.pi.Name != "CCFlagsDifferent" )
                .Select( a => a.pi )
                .Any();
        }

        public bool IsDependent { get; }
        public Dictionary<ObjectReference, DependencyActionInfo> DependentOn { get; }
    }
}
