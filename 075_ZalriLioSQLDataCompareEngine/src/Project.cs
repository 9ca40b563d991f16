using System;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// A saved data comparison; ProjectComparer lists the most recently compared first.
    /// </summary>
    public class Project
    {
        /// <summary>
        /// When the project was last compared; DateTime.MinValue until it is.
        /// </summary>
        public DateTime LastCompared { get; set; }
    }
}
