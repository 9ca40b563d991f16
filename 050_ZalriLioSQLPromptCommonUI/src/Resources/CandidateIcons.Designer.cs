#pragma warning disable 1591

namespace ZalriLio.SQLPrompt.CommonUI.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CandidateIcons
    {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CandidateIcons()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLPrompt.CommonUI.Resources.CandidateIcons", typeof(CandidateIcons).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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
        
        internal static global::System.Drawing.Bitmap AggregateFunction
        {
            get
            {
                object obj = ResourceManager.GetObject("AggregateFunction", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Alias
        {
            get
            {
                object obj = ResourceManager.GetObject("Alias", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap AllObjects
        {
            get
            {
                object obj = ResourceManager.GetObject("AllObjects", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap BuiltInDataType
        {
            get
            {
                object obj = ResourceManager.GetObject("BuiltInDataType", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap CheckConstraint
        {
            get
            {
                object obj = ResourceManager.GetObject("CheckConstraint", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ClrProperty
        {
            get
            {
                object obj = ResourceManager.GetObject("ClrProperty", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Column
        {
            get
            {
                object obj = ResourceManager.GetObject("Column", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Contract
        {
            get
            {
                object obj = ResourceManager.GetObject("Contract", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Cursor
        {
            get
            {
                object obj = ResourceManager.GetObject("Cursor", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Database
        {
            get
            {
                object obj = ResourceManager.GetObject("Database", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap DatabaseDisabled
        {
            get
            {
                object obj = ResourceManager.GetObject("DatabaseDisabled", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Default
        {
            get
            {
                object obj = ResourceManager.GetObject("Default", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Filegroup
        {
            get
            {
                object obj = ResourceManager.GetObject("Filegroup", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ForeignKey
        {
            get
            {
                object obj = ResourceManager.GetObject("ForeignKey", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Function
        {
            get
            {
                object obj = ResourceManager.GetObject("Function", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Index
        {
            get
            {
                object obj = ResourceManager.GetObject("Index", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap JoinConditionForeignKeyFull
        {
            get
            {
                object obj = ResourceManager.GetObject("JoinConditionForeignKeyFull", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap JoinConditionOther
        {
            get
            {
                object obj = ResourceManager.GetObject("JoinConditionOther", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap LinkedServer
        {
            get
            {
                object obj = ResourceManager.GetObject("LinkedServer", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Login
        {
            get
            {
                object obj = ResourceManager.GetObject("Login", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap MessageType
        {
            get
            {
                object obj = ResourceManager.GetObject("MessageType", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Other
        {
            get
            {
                object obj = ResourceManager.GetObject("Other", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap PrimaryKey
        {
            get
            {
                object obj = ResourceManager.GetObject("PrimaryKey", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Queue
        {
            get
            {
                object obj = ResourceManager.GetObject("Queue", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Role
        {
            get
            {
                object obj = ResourceManager.GetObject("Role", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Route
        {
            get
            {
                object obj = ResourceManager.GetObject("Route", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Rule
        {
            get
            {
                object obj = ResourceManager.GetObject("Rule", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Schema
        {
            get
            {
                object obj = ResourceManager.GetObject("Schema", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap ScriptedColumn
        {
            get
            {
                object obj = ResourceManager.GetObject("ScriptedColumn", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Sequence
        {
            get
            {
                object obj = ResourceManager.GetObject("Sequence", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Service
        {
            get
            {
                object obj = ResourceManager.GetObject("Service", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Snippet
        {
            get
            {
                object obj = ResourceManager.GetObject("Snippet", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap SnippetShared
        {
            get
            {
                object obj = ResourceManager.GetObject("SnippetShared", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap SqlCmdVariable
        {
            get
            {
                object obj = ResourceManager.GetObject("SqlCmdVariable", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Statistics
        {
            get
            {
                object obj = ResourceManager.GetObject("Statistics", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap StoredProcedure
        {
            get
            {
                object obj = ResourceManager.GetObject("StoredProcedure", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Synonym
        {
            get
            {
                object obj = ResourceManager.GetObject("Synonym", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Table
        {
            get
            {
                object obj = ResourceManager.GetObject("Table", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap TableFunction
        {
            get
            {
                object obj = ResourceManager.GetObject("TableFunction", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Transaction
        {
            get
            {
                object obj = ResourceManager.GetObject("Transaction", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Trigger
        {
            get
            {
                object obj = ResourceManager.GetObject("Trigger", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap UniqueConstraint
        {
            get
            {
                object obj = ResourceManager.GetObject("UniqueConstraint", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap User
        {
            get
            {
                object obj = ResourceManager.GetObject("User", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap UserDefinedType
        {
            get
            {
                object obj = ResourceManager.GetObject("UserDefinedType", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Variable
        {
            get
            {
                object obj = ResourceManager.GetObject("Variable", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap View
        {
            get
            {
                object obj = ResourceManager.GetObject("View", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap XmlSchemaCollection
        {
            get
            {
                object obj = ResourceManager.GetObject("XmlSchemaCollection", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
#pragma warning restore 1591
