/*
 * Lists database object kinds as integer-backed enum values, with an explicit zero value for All
 * and the remaining members numbered from the explicitly assigned values onward.
 */
using System;
using System.Collections;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// The database object types known at the source control side.
    /// </summary>
    public enum DatabaseObjects
    {
        All                    = 0,
        Table                  = 1,
        StoredProcedure        = 2,

        /// <summary>
        /// Members from here on take implicit values counting up from StoredProcedure, so View is 3
        /// and Rule is 8; inserting or reordering members shifts every later number.
        /// </summary>
        View,
        Default,
        FullTextCatalog,
        Function,
        Role,
        Rule,

        User,
        UserDefinedType,
        Trigger,
        DdlTrigger,
        Assembly,
        Synonym,
        XmlSchemaCollection,
        MessageType,
        Contract,
        Queue,
        Service,
        Route,
        EventNotification,
        PartitionScheme,
        PartitionFunction,
        
        /// <summary>
        /// Field continues the same sequence and equals 24.
        /// </summary>
        Field,
        
        Index,
        Schema,
        ServiceBinding,
        Certificate,
        SymmetricKey,
        AsymmetricKey,
        /// <summary>
        /// The final member, FullTextStoplist, equals 31.
        /// </summary>
        FullTextStoplist,
    }
}
