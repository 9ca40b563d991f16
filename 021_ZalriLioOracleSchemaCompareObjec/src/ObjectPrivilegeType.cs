namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// An object privilege that the database understands. The permission applies to an individual database object.
    /// </summary>
    public enum ObjectPrivilegeType
    {
        /// <summary>
        /// Invalid type of object privilege. Should not be used.
        /// </summary>
        Error,
        /// <summary>
        /// Grants permission to alter objects
        /// </summary>
        Alter,
        /// <summary>
        /// Grant debugging priviledge on an object for PL/SQL.
        /// </summary>
        Debug,
        /// <summary>
        /// Grants the DELETE privilege on the specified object.
        /// </summary>
        Delete,
        /// <summary>
        /// Grants permission to dequeue messages from the specified queue.
        /// </summary>
        Dequeue,
        /// <summary>
        /// Grants permission to enqueue messages to the specified queue.
        /// </summary>
        Enqueue,
        /// <summary>
        /// Grants permission to execute the specified object.
        /// </summary>
        Execute,
        /// <summary>
        /// Grants the FLASHBACK privilege on the specified object.
        /// </summary>
        Flashback,
        /// <summary>
        /// Grants the INDEX privilege on the specified object.
        /// </summary>
        Index,
        /// <summary>
        /// Grants the INHERIT PRIVILEGES privilege on the specified user.
        /// </summary>
        InheritPrivileges,
        /// <summary>
        /// Grants the INSERT privilege on the specified object.
        /// </summary>
        Insert,
        /// <summary>
        /// Grants the MERGE VIEW privilege on the specified view.
        /// </summary>
        MergeView,
        /// <summary>
        /// Grants the ON COMMIT REFRESH privilege on the specified materialized view(s).
        /// </summary>
        OnCommitRefresh,
        /// <summary>
        /// Grants the QUERY REWRITE privilege on the specified materialized view.
        /// </summary>
        QueryRewrite,
        /// <summary>
        /// Permits the user to read data from this object.
        /// </summary>
        Read,
        /// <summary>
        /// Grants the REFERENCES privilege on the specified object.
        /// </summary>
        References,
        /// <summary>
        /// Grants the SELECT privilege on the specified object.
        /// </summary>
        Select,
        /// <summary>
        /// Grants the TRANSLATE SQL privilege on the specified SQL translation profile.
        /// </summary>
        TranslateSql,
        /// <summary>
        /// Allows the user to specify subtypes or sub-views.
        /// </summary>
        Under,
        /// <summary>
        /// Grants the UPDATE privilege on the specified object.
        /// </summary>
        Update,
        /// <summary>
        /// Allows the user to use the object.
        /// </summary>
        Use,
        /// <summary>
        /// Permits the user to write data to this object.
        /// </summary>
        Write
    }
}
