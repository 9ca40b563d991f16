namespace ZalriLio.SQLPackager.Engine
{
    /// <summary>
    /// The type of output you wish to create
    /// </summary>
    public enum OutputType
    {
        /// <summary>Create a .NET Executable that contains the SQL script</summary>
        Executable,         // .Net Executable
        /// <summary>Create a .NET Project File for compilation within Visual Studio .NET at a later date</summary>
        Project,            // .Net project
        /// <summary>Create an SQL file that will generate the SQL database</summary>
        Script              // Createscript!
    }
}
