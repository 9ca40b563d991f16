namespace ZalriLio.SqlPrompt.Metadata {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Icons {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Icons() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SqlPrompt.Metadata.Icons", typeof(Icons).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static System.Drawing.Bitmap AggregateFunctionNormal {
            get {
                object obj = ResourceManager.GetObject("AggregateFunctionNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Alias {
            get {
                object obj = ResourceManager.GetObject("Alias", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap BuiltInDataTypeNormal {
            get {
                object obj = ResourceManager.GetObject("BuiltInDataTypeNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CheckConstraintNormal {
            get {
                object obj = ResourceManager.GetObject("CheckConstraintNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ClrPropertyNormal {
            get {
                object obj = ResourceManager.GetObject("ClrPropertyNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ColumnForeignKeyNormal {
            get {
                object obj = ResourceManager.GetObject("ColumnForeignKeyNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ColumnNormal {
            get {
                object obj = ResourceManager.GetObject("ColumnNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ColumnPrimaryKeyNormal {
            get {
                object obj = ResourceManager.GetObject("ColumnPrimaryKeyNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ContractNormal {
            get {
                object obj = ResourceManager.GetObject("ContractNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CursorNormal {
            get {
                object obj = ResourceManager.GetObject("CursorNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DatabaseDisabled {
            get {
                object obj = ResourceManager.GetObject("DatabaseDisabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DatabaseNormal {
            get {
                object obj = ResourceManager.GetObject("DatabaseNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DefaultNormal {
            get {
                object obj = ResourceManager.GetObject("DefaultNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FilegroupNormal {
            get {
                object obj = ResourceManager.GetObject("FilegroupNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ForeignKeyNormal {
            get {
                object obj = ResourceManager.GetObject("ForeignKeyNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FunctionNormal {
            get {
                object obj = ResourceManager.GetObject("FunctionNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IndexNormal {
            get {
                object obj = ResourceManager.GetObject("IndexNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap JoinConditionForeignKeyFullNormal {
            get {
                object obj = ResourceManager.GetObject("JoinConditionForeignKeyFullNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap JoinConditionOtherNormal {
            get {
                object obj = ResourceManager.GetObject("JoinConditionOtherNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LinkedServerNormal {
            get {
                object obj = ResourceManager.GetObject("LinkedServerNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginNormal {
            get {
                object obj = ResourceManager.GetObject("LoginNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MessageTypeNormal {
            get {
                object obj = ResourceManager.GetObject("MessageTypeNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PrimaryKeyNormal {
            get {
                object obj = ResourceManager.GetObject("PrimaryKeyNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap QueueNormal {
            get {
                object obj = ResourceManager.GetObject("QueueNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RoleNormal {
            get {
                object obj = ResourceManager.GetObject("RoleNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RouteNormal {
            get {
                object obj = ResourceManager.GetObject("RouteNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RuleNormal {
            get {
                object obj = ResourceManager.GetObject("RuleNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SchemaNormal {
            get {
                object obj = ResourceManager.GetObject("SchemaNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ScriptedColumn {
            get {
                object obj = ResourceManager.GetObject("ScriptedColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SequenceNormal {
            get {
                object obj = ResourceManager.GetObject("SequenceNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServiceNormal {
            get {
                object obj = ResourceManager.GetObject("ServiceNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SqlCmdVariableNormal {
            get {
                object obj = ResourceManager.GetObject("SqlCmdVariableNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StatisticsNormal {
            get {
                object obj = ResourceManager.GetObject("StatisticsNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StoredProcedureNormal {
            get {
                object obj = ResourceManager.GetObject("StoredProcedureNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SynonymNormal {
            get {
                object obj = ResourceManager.GetObject("SynonymNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap TableFunctionNormal {
            get {
                object obj = ResourceManager.GetObject("TableFunctionNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap TableNormal {
            get {
                object obj = ResourceManager.GetObject("TableNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap TransactionNormal {
            get {
                object obj = ResourceManager.GetObject("TransactionNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap TriggerNormal {
            get {
                object obj = ResourceManager.GetObject("TriggerNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UniqueConstraintNormal {
            get {
                object obj = ResourceManager.GetObject("UniqueConstraintNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserDefinedTypeNormal {
            get {
                object obj = ResourceManager.GetObject("UserDefinedTypeNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserNormal {
            get {
                object obj = ResourceManager.GetObject("UserNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap VariableNormal {
            get {
                object obj = ResourceManager.GetObject("VariableNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ViewNormal {
            get {
                object obj = ResourceManager.GetObject("ViewNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap XMLSchemaCollNormal {
            get {
                object obj = ResourceManager.GetObject("XMLSchemaCollNormal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
