namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// How the user resolves an issue found while building a deployment script; each issue lists
    /// the resolutions it allows.
    /// </summary>
    public enum ResolutionType
    {
        /// <summary>Leave the change that raised the issue out of the script.</summary>
        Skip,
        /// <summary>Script the change as it is.</summary>
        Include,
        /// <summary>Leave the object out.</summary>
        Exclude,
        /// <summary>Use a value the user gives (a default for new NOT NULL columns, a target datatype).</summary>
        InputData,
        /// <summary>Let the database name the constraint or index.</summary>
        UseSystemName,
        /// <summary>Make the column nullable instead.</summary>
        AllowNull
    }
}
