namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    /// <summary>
    /// A check constraint of a scripted table; GetSQL gives the constraint that follows ADD.
    /// </summary>
    internal sealed class CheckConstraint
    {
        public CheckConstraint(string name, string definition)
        {
            Name = name;
            Definition = definition;
        }

        public string Name { get; private set; }
        /// <summary>
        /// The expression as the server stores it, with its outer parentheses.
        /// </summary>
        public string Definition { get; private set; }
        public bool NotForReplication { get; internal set; }
        public bool NoCheck { get; internal set; }
        public bool Disabled { get; internal set; }

        internal string GetSQL()
        {
            return "CONSTRAINT [" + Name.Replace("]", "]]") + "] CHECK " +
                   (NotForReplication ? "NOT FOR REPLICATION " : "") + Definition;
        }
    }
}
