using System;
using ZalriLio.Compare.CommonUI.Shared;

namespace FurHelper
{
    /// <summary>
    /// The process's usage reporter, set once at start-up; reading it before then throws.
    /// </summary>
    public static class Fur
    {
        private static IFur s_Instance;

        public static IFur Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    throw new InvalidOperationException("Fur.Instance has not been set");
                }
                return s_Instance;
            }
            set { s_Instance = value; }
        }
    }
}
