/*
 * Renders a code model as Visual Basic text. VisualBasicLanguage reports the language's display
 * name and ".vb" extension, and GetWriter hands out a new LanguageWriter after checking the
 * calling assembly whenever a writer delegate is configured. Each LanguageWriter keeps the
 * formatter and configuration it was built with, and writes assemblies, references, modules,
 * resources and namespaces as Write, WriteKeyword, WriteDeclaration and WriteProperty calls on
 * that formatter. Options are string settings read from the configuration and compared with
 * "True". Two static tables, filled once per type, map CLR type names and operator method names to
 * their Visual Basic spellings.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Globalization;

using Reflector;
using Reflector.CodeModel;

namespace Reflector.Application.Languages
{
    internal partial class VisualBasicLanguage : Reflector.CodeModel.ILanguage
    {
        /// <summary>
        /// Chooses between the short and long form returned by Name; the parameterless constructor
        /// leaves it false.
        /// </summary>
        private bool addInMode;

        public VisualBasicLanguage()
        {
            this.addInMode = false;
        }

        /// <summary>
        /// Passing true makes Name report "VB.NET" instead of "Visual Basic (.NET)".
        /// </summary>
        public VisualBasicLanguage(bool addInMode)
        {
            this.addInMode = addInMode;
        }

        public string Name
        {
            get
            {
                if (this.addInMode)
                {
                    return "VB.NET";
                }
                else
                {
                    return "Visual Basic (.NET)";
                }
            }
        }

        public string FileExtension
        {
            get { return ".vb"; }
        }

        /// <summary>
        /// Always true for this language; no condition or setting changes it.
        /// </summary>
        public bool Translate
        {
            get { return true; }
        }

        /// <summary>
        /// Every call returns a fresh LanguageWriter, so writer state such as
        /// fullyQualifiedTypeNames is never shared between callers. A configuration that does not
        /// implement ILanguageWriterDelegateConfiguration, or one whose WriterDelegate is null,
        /// skips the assembly check entirely.
        /// </summary>
        public Reflector.CodeModel.ILanguageWriter GetWriter(Reflector.CodeModel.IFormatter formatter, Reflector.CodeModel.ILanguageWriterConfiguration configuration)
        {
            Reflector.CodeModel.ILanguageWriterDelegateConfiguration languageWriterDelegateConfiguration = configuration as Reflector.CodeModel.ILanguageWriterDelegateConfiguration;
            if (languageWriterDelegateConfiguration != null)
            {
                if (languageWriterDelegateConfiguration.WriterDelegate != null)
                {
                    System.Reflection.Assembly currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                    // GetCallingAssembly gives the assembly of the method that called GetWriter,
                    // which is compared with this one below.
                    System.Reflection.Assembly callingAssembly = System.Reflection.Assembly.GetCallingAssembly();

                    // The check applies only when a writer delegate is supplied; calls made from
                    // inside this assembly always pass, and any other caller must pass
                    // SigningHelper.IsZalriLioAssembly or a PolicyException is thrown before a
                    // writer is built.
                    if (currentAssembly != callingAssembly)
                    {
                        if (!SigningHelper.IsZalriLioAssembly(callingAssembly))
                        {
                            throw new System.Security.Policy.PolicyException();
                        }
                    }
                }
            }

            return new LanguageWriter(formatter, configuration);
        }

        internal partial class LanguageWriter : Reflector.CodeModel.ILanguageWriter
        {
            private readonly Reflector.CodeModel.IFormatter formatter;
            private readonly Reflector.CodeModel.ILanguageWriterConfiguration configuration;

            /// <summary>
            /// Built in the constructor around the configured writer delegate, or around null when
            /// the configuration has none.
            /// </summary>
            private readonly LanguageWriterDelegateScoper scoper;

            /// <summary>
            /// Keyed by operator method name, such as "op_Addition", with the Visual Basic operator
            /// text as value; a lookup of a name not listed here yields null from the Hashtable.
            /// </summary>
            static readonly Hashtable specialMethodNames = new Hashtable();
            /// <summary>
            /// Keyed by the short CLR type name without namespace, such as "Int32", with the Visual
            /// Basic keyword as value.
            /// </summary>
            static readonly Hashtable specialTypeNames = new Hashtable();

            LoopType loopType;
            bool statementLineBreak = true;
            bool showDimKeyword = true;
            bool showBrackets = false;
            IntegerLiteralFormat m_IntegerLiteralFormat;
            /// <summary>
            /// Switched on only for the duration of an attribute list in WriteAssembly and
            /// WriteModule, then put back to its earlier value.
            /// </summary>
            bool fullyQualifiedTypeNames;

            /// <summary>
            /// Visual Basic reserved words, including the preprocessor directives that start with
            /// "#". Each writer instance builds its own copy of this array.
            /// </summary>
            string[] keywords = new string[]
            {
                "AddHandler", "AddressOf", "Alias", "And", "AndAlso", "As", "Async", "Await",
                "Boolean", "By", "ByRef", "Byte", "ByVal", "Call",
                "Case", "Catch", "CBool", "CByte", "CChar", "CDate", "CDec", "CInt", "CLng", "CObj", "Continue", "CSByte", "CShort", "CSng", "CStr", "CType", "CUInt", "CULng", "CUShort",
                "Decimal", "Declare", "Default", "Delegate", "Dim", "DirectCast", "Do",
                "Double", "Each", "Else", "ElseIf", "End", "Enum", "Erase", "Error", "Event",
                "Exit", "Finally", "For", "Friend", "Function", "Get", "GetType", "GoTo",
                "Handles", "If", "Implements", "Imports", "In", "Inherits", "Integer", "Interface",
                "Is", "IsNot", "Let", "Lib", "Like", "Long", "Loop", "Me", "Mod", "Module", "MustInherit", "MustOverride",
                "MyBase", "MyClass", "Namespace", "Narrowing", "New", "Next", "Not", "Nothing",
                "NotInheritable", "NotOverridable", "Object", "Of", "On", "Operator", "Option",
                "Optional", "Or", "OrElse", "Overloads", "Overridable", "Overrides", "ParamArray",
                "Partial", "Preserve", "Private", "Property", "Protected", "Public", "RaiseEvent",
                "ReadOnly", "ReDim", "REM", "RemoveHandler", "Resume", "Return", "SByte", "Select",
                "Set", "Shadows", "Shared", "Short", "Single", "Static", "Step", "Stop", "String",
                "Structure", "Sub", "SyncLock", "Then", "Throw", "To", "Try", "TypeOf",
                "Unicode", "Until", "Variant", "Varying", "Wait", "When", "While", "Widening",
                "With", "WithEvents", "WriteOnly", "Xor", "#Const", "#Else", "#ElseIf", "#End",
                "#If"
            };

            /// <summary>
            /// Runs once before the first LanguageWriter is used, so both tables are filled before
            /// any instance can read them.
            /// </summary>
            static LanguageWriter()
            {
                specialTypeNames["Boolean"] = "Boolean";
                specialTypeNames["Byte"] = "Byte";
                specialTypeNames["Char"] = "Char";
                specialTypeNames["Decimal"] = "Decimal";
                specialTypeNames["Double"] = "Double";
                // Names that differ between CLR and Visual Basic are translated, e.g. "Int16"
                // becomes "Short" and "Int64" becomes "Long"; names that match, such as "Byte",
                // map to themselves.
                specialTypeNames["Int16"] = "Short";
                specialTypeNames["Int32"] = "Integer";
                specialTypeNames["Int64"] = "Long";
                specialTypeNames["Object"] = "Object";
                specialTypeNames["SByte"] = "SByte";
                specialTypeNames["Single"] = "Single";
                specialTypeNames["String"] = "String";

                specialMethodNames["op_Addition"] = "+";
                specialMethodNames["op_Subtraction"] = "-";
                specialMethodNames["op_UnaryPlus"] = "+";
                specialMethodNames["op_UnaryNegation"] = "-";
                specialMethodNames["op_Multiply"] = "*";
                specialMethodNames["op_Division"] = "/";
                specialMethodNames["op_IntegerDivision"] = "\\";
                specialMethodNames["op_Modulus"] = "Mod";
                specialMethodNames["op_Exponent"] = "^";
                specialMethodNames["op_OnesComplement"] = "Not";
                specialMethodNames["op_LogicalNot"] = "Not";
                specialMethodNames["op_ExclusiveOr"] = "Xor";
                specialMethodNames["op_BitwiseOr"] = "Or";
                specialMethodNames["op_BitwiseAnd"] = "And";
                specialMethodNames["op_Concatenate"] = "&";
                specialMethodNames["op_True"] = "IsTrue";
                specialMethodNames["op_False"] = "IsFalse";
                specialMethodNames["op_LeftShift"] = "<<";
                specialMethodNames["op_RightShift"] = ">>";
                // Both conversion operators map to the same "CType" text, so implicit and explicit
                // conversions cannot be told apart from this table alone.
                specialMethodNames["op_Implicit"] = "CType";
                specialMethodNames["op_Explicit"] = "CType";
                specialMethodNames["op_Inequality"] = "<>";
                specialMethodNames["op_LessThanOrEqual"] = "<=";
                specialMethodNames["op_GreaterThanOrEqual"] = ">=";
                specialMethodNames["op_Equality"] = "=";
                specialMethodNames["op_Like"] = "Like";
                specialMethodNames["op_GreaterThan"] = ">";
                specialMethodNames["op_LessThan"] = "<";
            }

            /// <summary>
            /// Both arguments are stored as given; the configuration indexer is read straight away,
            /// so configuration must not be null.
            /// </summary>
            public LanguageWriter(Reflector.CodeModel.IFormatter formatter, Reflector.CodeModel.ILanguageWriterConfiguration configuration)
            {
                this.formatter = formatter;
                this.configuration = configuration;

                Reflector.CodeModel.ILanguageWriterDelegateConfiguration languageWriterDelegateConfiguration = configuration as Reflector.CodeModel.ILanguageWriterDelegateConfiguration;
                this.scoper = new LanguageWriterDelegateScoper(new NullIgnoringLanguageWriterDelegate(languageWriterDelegateConfiguration != null ? languageWriterDelegateConfiguration.WriterDelegate : null));

                // The LiteralFormat setting is read once here, so changing it later has no effect
                // on an existing writer.
                m_IntegerLiteralFormat = IntegerLiteralFormatHelper.GetIntegerLiteralFormatFor(configuration["Disassembler/General/LiteralFormat"]);
            }

            #region ILanguageWriter Members

            /// <summary>
            /// Writes a heading line with the assembly name and optional version, then an optional
            /// attribute block, then location, signature and application type as properties.
            /// </summary>
            public void WriteAssembly(IAssembly value)
            {
                formatter.Write("Assembly");
                formatter.Write(" ");
                formatter.WriteDeclaration(value.Name);
                if (value.Version != null)
                {
                    formatter.Write(" ");
                    formatter.Write("Version");
                    formatter.Write(" ");
                    formatter.Write(value.Version.ToString());
                }
                formatter.WriteLine();
                // Settings compare by exact ordinal text, so "true" in lower case does not enable
                // attributes; an assembly with no attributes also skips the block.
                if (configuration["Disassembler/General/ShowCustomAttributes"] == "True" && value.Attributes.Count != 0)
                {
                    bool oldFullyQualifiedTypeNames = this.fullyQualifiedTypeNames;
                    // The finally block restores the flag even if attribute writing throws, so a
                    // failure here cannot leave later output fully qualified.
                    try
                    {
                        this.fullyQualifiedTypeNames = configuration["Disassembler/General/FullyQualifyCustomAttributes"] == "True";
                        formatter.WriteLine();
                        this.WriteCustomAttributeList(value, formatter, "Attributes");
                        formatter.WriteLine();
                    }
                    finally
                    {
                        this.fullyQualifiedTypeNames = oldFullyQualifiedTypeNames;
                    }
                }
                formatter.WriteProperty("Assembly Location", value.Location);
                formatter.WriteProperty("Assembly Signature", value.ToString());
                // Only Console, Application and Library produce a Type property; any other
                // AssemblyType value writes nothing.
                switch (value.Type)
                {
                    case AssemblyType.Console:
                        formatter.WriteProperty("Type", "Console Application");
                        break;
                    case AssemblyType.Application:
                        formatter.WriteProperty("Type", "Windows Application");
                        break;
                    case AssemblyType.Library:
                        formatter.WriteProperty("Type", "Library");
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Unlike WriteAssembly, the version is written unconditionally as a property rather
            /// than on the heading line.
            /// </summary>
            public void WriteAssemblyReference(IAssemblyReference value)
            {
                formatter.Write("Assembly Reference");
                formatter.Write(" ");
                formatter.WriteDeclaration(value.Name);
                formatter.WriteLine();
                formatter.WriteProperty("Version", value.Version.ToString());
                formatter.WriteProperty("Assembly Signature", value.ToString());
            }

            /// <summary>
            /// Follows the same heading, attribute and restore pattern as WriteAssembly, but labels
            /// the block "Custom Attributes".
            /// </summary>
            public void WriteModule(IModule value)
            {
                formatter.Write("Module");
                formatter.Write(" ");
                formatter.WriteDeclaration(value.Name);
                formatter.WriteLine();
                if (configuration["Disassembler/General/ShowCustomAttributes"] == "True" && value.Attributes.Count != 0)
                {
                    bool oldFullyQualifiedTypeNames = this.fullyQualifiedTypeNames;
                    try
                    {
                        this.fullyQualifiedTypeNames = configuration["Disassembler/General/FullyQualifyCustomAttributes"] == "True";
                        formatter.WriteLine();
                        this.WriteCustomAttributeList(value, formatter, "Custom Attributes");
                        formatter.WriteLine();
                    }
                    finally
                    {
                        this.fullyQualifiedTypeNames = oldFullyQualifiedTypeNames;
                    }
                }
                formatter.WriteProperty("Version", value.Version.ToString());
                formatter.WriteProperty("Assembly Location", value.Location);

                // Location may contain %NAME% environment references; they are expanded before the
                // disk lookup, while the unexpanded text is what appears as the property above.
                string location = Environment.ExpandEnvironmentVariables(value.Location);
                // If the expanded path does not exist on disk, the File Size property is left out
                // rather than reported as zero.
                if (File.Exists(location))
                {
                    formatter.WriteProperty("File Size", new FileInfo(location).Length + " Bytes");
                }

                formatter.WriteProperty("Target Runtime Version", value.TargetRuntimeVersion);
                // A null result means no platform text is available, and then the Target Platform
                // line is omitted.
                string platformTarget = LanguageHelper.GetPlatformTarget(value);
                if (platformTarget != null)
                {
                    formatter.WriteProperty("Target Platform", platformTarget);
                }
            }

            public void WriteModuleReference(IModuleReference value)
            {
                formatter.Write("Module Reference");
                formatter.Write(" ");
                formatter.WriteDeclaration(value.Name);
                formatter.WriteLine();
            }

            public void WriteResource(IResource value)
            {
                formatter.Write("Resource");
                // Visibility values other than Public and Private add no keyword, giving "Resource
                // Shared name".
                switch (value.Visibility)
                {
                    case ResourceVisibility.Public:
                        formatter.Write(" ");
                        formatter.WriteKeyword("Public");
                        break;
                    case ResourceVisibility.Private:
                        formatter.Write(" ");
                        formatter.WriteKeyword("Friend");
                        break;
                }
                formatter.Write(" ");
                // Written as plain text rather than through WriteKeyword, unlike the visibility
                // word before it.
                formatter.Write("Shared");
                formatter.Write(" ");
                formatter.WriteDeclaration(value.Name);
                formatter.WriteLine();

                IEmbeddedResource embeddedResource = value as IEmbeddedResource;
                // An embedded resource with no data gets no size line; sizes are formatted with
                // the invariant culture so digit formatting does not vary with the user's locale.
                if (embeddedResource != null && embeddedResource.Value != null)
                {
                    formatter.WriteProperty("File Size", embeddedResource.Value.Length.ToString(CultureInfo.InvariantCulture) + " Bytes");
                }

                // A resource can reach both branches; the file check is independent of the
                // embedded one.
                IFileResource location = value as IFileResource;
                if (location != null)
                {
                    formatter.WriteProperty("Assembly Location", location.Location);
                }
            }

            /// <summary>
            /// An empty namespace name produces no Namespace header and no End Namespace line, only
            /// the types.
            /// </summary>
            public void WriteNamespace(INamespace value)
            {
                bool lineWritten;

                // Imports lines depend on the FullyQualifyCustomAttributes setting; the visitor
                // collects namespace names from the whole namespace, and null or empty entries are
                // skipped.
                if (configuration["Disassembler/General/FullyQualifyCustomAttributes"] == "True")
                {
                    lineWritten = false;
                    UsingNamespaceVisitor using_Namespace_Visitor = new UsingNamespaceVisitor();
                    using_Namespace_Visitor.VisitNamespace(value);
                    foreach (object namespace_Object in using_Namespace_Visitor.Namespaces)
                    {
                        string _namespace_ = (string)namespace_Object;
                        if (_namespace_ != null && _namespace_.Length > 0)
                        {
                            formatter.WriteKeyword("Imports");
                            formatter.Write(" ");
                            formatter.Write(_namespace_);
                            formatter.WriteLine();
                            lineWritten = true;
                        }
                    }
                    // A blank line separates the Imports block from what follows only when at
                    // least one Imports line was written.
                    if (lineWritten)
                    {
                        formatter.WriteLine();
                    }
                }

                if (value.Name.Length > 0)
                {
                    formatter.WriteKeyword("Namespace");
                    formatter.Write(" ");
                    formatter.WriteDeclaration(value.Name);
                }

                // Types are listed only when this setting is "True"; otherwise the output stops
                // after the Namespace header.
                if (configuration["Disassembler/Layout/IndentNamespaceTypes"] == "True")
                {
                    if (value.Name.Length > 0)
                    {
                        formatter.WriteLine();
                        formatter.WriteIndent();
                    }

                    ArrayList types = new ArrayList(0);

                    foreach (object type_Object in value.Types)
                    {
                        ITypeDeclaration type = (ITypeDeclaration)type_Object;
                        // Types hidden under the configured visibility are dropped before sorting,
                        // so they never affect separators.
                        if (!Helper.IsVisible(type, configuration.Visibility))
                            continue;
                        types.Add(type);
                    }

                    // ArrayList.Sort orders the types by their own comparison, so the elements
                    // must be comparable with one another.
                    types.Sort();

                    for (int index = 0; index < types.Count; index++)
                    {
                        // A blank line goes between types but not before the first, e.g. three
                        // visible types give two separator lines.
                        if (index != 0)
                        {
                            formatter.WriteLine();
                        }
                        this.WriteTypeDeclaration((ITypeDeclaration)types[index]);
                    }

                    // WriteOutdent pairs with the WriteIndent issued above for a named namespace;
                    // the global namespace got no indent, so it only ends the line.
                    if (value.Name.Length > 0)
                    {
                        formatter.WriteOutdent();
                        formatter.WriteKeyword("End Namespace");
                        formatter.WriteLine();
                    }
                    else
                    {
                        formatter.WriteLine();
                    }
                }
            }

            #endregion
        }
    }
}
