namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Chooses which generator-specific controls the UI shows.
    /// </summary>
    public enum UIGeneratorStyle
    {
        /// <summary>
        /// Don't display any generator specific UI
        /// </summary>
        UINone,
        /// <summary>
        /// Use the default property grid to allow users to edit the generators properties
        /// </summary>
        UIPropertyGrid,
        /// <summary>
        /// Displays a set of basic standardised options e.g. NullProportion etc.
        /// </summary>
        UIBasic,
        /// <summary>
        /// Displays a set of basic options and an Advanced button for generators
        /// which implement <see cref="GeneratorSimpleUI"/>
        /// </summary>
        UIFull,
        /// <summary>
        /// Displays the Advanced button for generators
        /// which implement <see cref="GeneratorSimpleUI"/>
        /// </summary>
        UIPartial,

        // The names 077's and 078's generators and 079's column details use (another version's
        // enum): None and GenericUI are the two above; the rest name a generator's own layout.
        None = UINone,
        GenericUI = UIPropertyGrid,
        Range,
        AutoGenerator,
        MinMaxIncrement,
        DateTime,
        SimpleUI,
        ComplexGrid,
        ValuesBoxWidth,
        K3LinkToFile,
        FileImportUIGenerator,
        WeightedList,
        Locked,
        FullPage,
        Advanced,
        BIG,
        FILTER
    }
}
