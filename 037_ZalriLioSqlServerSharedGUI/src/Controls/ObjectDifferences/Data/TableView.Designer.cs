using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [CompilerGenerated]
    [DebuggerNonUserCode]
    internal class TableView
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal TableView()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.TableView", typeof(TableView).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ObjectDifferences_FindMenuItem_Text
        {
            get
            {
                return ResourceManager.GetString("ObjectDifferences_FindMenuItem_Text", resourceCulture);
            }
        }

        internal static string SQLDataCompareObjectDifferences_MultipleDifferences
        {
            get
            {
                return ResourceManager.GetString("SQLDataCompareObjectDifferences_MultipleDifferences", resourceCulture);
            }
        }

        internal static string SQLDataCompareObjectDifferences_NoValidDifference
        {
            get
            {
                return ResourceManager.GetString("SQLDataCompareObjectDifferences_NoValidDifference", resourceCulture);
            }
        }

        internal static string SQLDataCompareObjectDifferences_TryingToCompareView
        {
            get
            {
                return ResourceManager.GetString("SQLDataCompareObjectDifferences_TryingToCompareView", resourceCulture);
            }
        }
    }
}
