namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The type of a log group.
    /// </summary>
    public enum LogGroupType
    {
        /// <summary>
        /// A primary key log group.
        /// </summary>
        PrimaryKey,
        /// <summary>
        /// A unique key log group.
        /// </summary>
        UniqueKey,
        /// <summary>
        /// A foreign key log group.
        /// </summary>
        ForeignKey,
        /// <summary>
        /// An all columns log group.
        /// </summary>
        All,
        /// <summary>
        /// A user defined log group. <c>log group ([column list])</c>
        /// </summary>
        User
    }
}
