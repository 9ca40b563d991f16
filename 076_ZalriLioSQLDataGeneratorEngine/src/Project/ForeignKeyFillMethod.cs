namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// How foreign key values are drawn from the parent table's keys.
    /// </summary>
    public enum ForeignKeyFillMethod
    {
        Unique,
        RepeatBetweenMinandMax,
        RepeatForever
    }
}
