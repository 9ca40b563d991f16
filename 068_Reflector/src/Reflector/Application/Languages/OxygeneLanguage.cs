/*
 * Renders a code model of assemblies, modules, namespaces, types, members, statements and
 * expressions as Pascal-style source text through an IFormatter. OxygeneLanguage implements
 * ILanguage and hands out a new LanguageWriter from GetWriter, checking the calling assembly first
 * when the configuration carries a writer delegate. LanguageWriter works top down: WriteNamespace
 * and WriteTypeDeclaration call the field, method, property and event writers, which call
 * WriteType, WriteExpression and WriteStatement; each of these tests the node's interfaces in a
 * fixed order and passes it to a small Write method. Statement output shares per-writer state
 * (firstStmt, forLoop, pendingOutdent, blockStatementLevel) that decides where separators, indents
 * and begin/end pairs go. blockStatementLevel is reset before each method body and firstStmt at
 * the start of each statement list. TextFormatter is a plain-text IFormatter the writer uses to
 * build tooltip strings for references.
 */
namespace Reflector.Application.Languages
{
	using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Policy;
    using System.Text;

    using Reflector.CodeModel;

	/// <summary>
	/// Language entry point: reports name, file extension and translate flag, and creates the
	/// writer that does all the rendering.
	/// </summary>
	internal class OxygeneLanguage : ILanguage
	{
        /// <summary>
        /// Display name for this language, paired with the ".pas" extension from FileExtension.
        /// </summary>
        public string Name
        {
            get { return "Delphi"; }
        }

        public string FileExtension
		{
            get { return ".pas"; }
		}

        public bool Translate
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a writer for one formatter/configuration pair; the writer keeps both for its
        /// whole lifetime and writes everything through that formatter.
        /// </summary>
        public ILanguageWriter GetWriter(IFormatter formatter, ILanguageWriterConfiguration configuration)
        {
            // The caller check below runs only when the configuration is a delegate configuration
            // with a non-null WriterDelegate; any other configuration gets a writer with no check.
            if (configuration is ILanguageWriterDelegateConfiguration && ((ILanguageWriterDelegateConfiguration)configuration).WriterDelegate != null)
            {
                // GetCallingAssembly reports the assembly that called GetWriter. Calls from this
                // assembly itself, or from one accepted by SigningHelper.IsZalriLioAssembly, pass.
                // Any other caller gets a PolicyException and no writer.
                if (Assembly.GetExecutingAssembly() != Assembly.GetCallingAssembly() && !SigningHelper.IsZalriLioAssembly(Assembly.GetCallingAssembly()))
                    throw new PolicyException();
            }

            // A fresh writer per call, so statement state such as firstStmt or pendingOutdent is
            // never shared between two GetWriter results.
            return new LanguageWriter(formatter, configuration);
        }

        #region class LanguageWriter

        /// <summary>
        /// Converts code-model nodes to Pascal-style text. Public Write* methods are the
        /// ILanguageWriter entry points; private ones handle types, expressions, statements and
        /// tooltip descriptions. All output goes to the formatter given at construction, except
        /// tooltip text, which is built in throwaway TextFormatter instances.
        /// </summary>
        internal class LanguageWriter : ILanguageWriter
        {
            /// <summary>
            /// Destination for all visible output; methods that take an IFormatter parameter may
            /// instead be writing into a tooltip TextFormatter.
            /// </summary>
            private IFormatter formatter;
            /// <summary>
            /// Source of the string settings read by key throughout (attributes, members, bodies,
            /// sorting, optimization, integer format) and of the Visibility filter passed to
            /// Helper.
            /// </summary>
            private ILanguageWriterConfiguration configuration;

            /// <summary>
            /// Shared by all writers; filled once by the static constructor. WriteMethodDeclaration
            /// only tests whether a special-name method's name is one of its keys to decide on the
            /// "operator" keyword.
            /// </summary>
            static readonly Hashtable specialMethodNames = new Hashtable();
            /// <summary>
            /// Consulted by WriteTypeReference for types in the System namespace; a name with no
            /// entry is written unchanged.
            /// </summary>
            static readonly Hashtable specialTypeNames = new Hashtable();

            /// <summary>
            /// While true, WriteStatementSeparator writes no ";" and newline between statements;
            /// WriteUsingStatement sets it while the resource declaration is written.
            /// </summary>
            private bool forLoop = false;
            /// <summary>
            /// True right after a statement list, label or for header begins, so the next statement
            /// gets no leading ";" separator; WriteStatementSeparator clears it on first use.
            /// </summary>
            private bool firstStmt = false;
            /// <summary>
            /// Holds 1 when an indent opened for a single-statement catch body still has to be
            /// closed; the next separator or an explicit WritePendingOutdent writes the outdent and
            /// resets it to 0.
            /// </summary>
            private int pendingOutdent = 0;
            /// <summary>
            /// Depth of nested block statements inside the current method body;
            /// WriteMethodReturnStatement uses it to tell a trailing return at the top block (level
            /// 1) from one inside nested blocks.
            /// </summary>
            private int blockStatementLevel = 0;
            /// <summary>
            /// Upper-case reserved words; any declaration, identifier or reference whose
            /// upper-cased name is listed gets a "&amp;" prefix so it cannot be read as a keyword.
            /// </summary>
            private ArrayList fIdentifiers;
            /// <summary>
            /// Integer literal style chosen once from configuration; GetNumberFormat reads it for
            /// every integer literal.
            /// </summary>
            private IntegerLiteralFormat m_IntegerLiteralFormat;

            /// <summary>
            /// Stores the formatter and configuration, fills the reserved-word list and picks the
            /// integer literal style; the configuration must contain the integer format key, since
            /// it is read unguarded below.
            /// </summary>
            public LanguageWriter(IFormatter formatter, ILanguageWriterConfiguration configuration)
            {
                this.formatter = formatter;
                this.configuration = configuration;

                // Initial capacity of 250 only avoids regrowth while the words below are added;
                // IsKeyword searches this list linearly with Contains.
                fIdentifiers = new ArrayList(250);
                fIdentifiers.Add("AND");
                fIdentifiers.Add("ARRAY");
                fIdentifiers.Add("ASM");
                fIdentifiers.Add("ATTRIBUTE");
                fIdentifiers.Add("BEGIN");
                fIdentifiers.Add("BREAK");
                fIdentifiers.Add("CASE");
                fIdentifiers.Add("CONST");
                fIdentifiers.Add("CONSTRUCTOR");
                fIdentifiers.Add("CONTINUE");
                fIdentifiers.Add("DEF");
                fIdentifiers.Add("DESTRUCTOR");
                fIdentifiers.Add("DIV");
                fIdentifiers.Add("DO");
                fIdentifiers.Add("DOWNTO");
                fIdentifiers.Add("ELIF");
                fIdentifiers.Add("ELSE");
                fIdentifiers.Add("END");
                fIdentifiers.Add("ENDFOR");
                fIdentifiers.Add("ENDIF");
                fIdentifiers.Add("ENDLOOP");
                fIdentifiers.Add("ENDREPEAT");
                fIdentifiers.Add("ENDWHILE");
                fIdentifiers.Add("EVENT");
                fIdentifiers.Add("FOR");
                fIdentifiers.Add("FORWARD");
                fIdentifiers.Add("FROM");
                fIdentifiers.Add("FUNCTION");
                fIdentifiers.Add("GOTO");
                fIdentifiers.Add("IF");
                fIdentifiers.Add("IMPLEMENTATION");
                fIdentifiers.Add("IN");
                fIdentifiers.Add("INHERITS");
                fIdentifiers.Add("INLINE");
                fIdentifiers.Add("INTERFACE");
                fIdentifiers.Add("IS");
                fIdentifiers.Add("LABEL");
                fIdentifiers.Add("LOCK");
                fIdentifiers.Add("LOOP");
                fIdentifiers.Add("MOD");
                fIdentifiers.Add("NAMESPACE");
                fIdentifiers.Add("NEW");
                fIdentifiers.Add("NIL");
                fIdentifiers.Add("NOT");
                fIdentifiers.Add("OF");
                fIdentifiers.Add("OLD");
                fIdentifiers.Add("ON");
                fIdentifiers.Add("OR");
                fIdentifiers.Add("OTHERWISE");
                fIdentifiers.Add("PID");
                fIdentifiers.Add("PROCEDURE");
                fIdentifiers.Add("PROPERTY");
                fIdentifiers.Add("READONLY");
                fIdentifiers.Add("RECORD");
                fIdentifiers.Add("RECORDCOPY");
                fIdentifiers.Add("REPEAT");
                fIdentifiers.Add("REQUEUE");
                fIdentifiers.Add("RETURN");
                fIdentifiers.Add("SELECTOR");
                fIdentifiers.Add("SHL");
                fIdentifiers.Add("SHR");
                fIdentifiers.Add("SIGNAL");
                fIdentifiers.Add("SKIP");
                fIdentifiers.Add("THEN");
                fIdentifiers.Add("TID");
                fIdentifiers.Add("TO");
                fIdentifiers.Add("TYPE");
                fIdentifiers.Add("UNION");
                fIdentifiers.Add("UNIT");
                fIdentifiers.Add("UNTIL");
                fIdentifiers.Add("USES");
                fIdentifiers.Add("VAR");
                fIdentifiers.Add("VARIANT");
                fIdentifiers.Add("VIRTUAL");
                fIdentifiers.Add("WEAK");
                fIdentifiers.Add("WHILE");
                fIdentifiers.Add("WITH");
                fIdentifiers.Add("XOR");
                fIdentifiers.Add("ADD");
                fIdentifiers.Add("ALIAS");
                fIdentifiers.Add("ASSIGN");
                fIdentifiers.Add("AT");
                fIdentifiers.Add("AUTOREFERENCE");
                fIdentifiers.Add("BITAND");
                fIdentifiers.Add("BITOR");
                fIdentifiers.Add("CONTAINS");
                fIdentifiers.Add("ENUM");
                fIdentifiers.Add("ERROR");
                fIdentifiers.Add("EVENTS");
                fIdentifiers.Add("EXIT");
                fIdentifiers.Add("FINAL");
                fIdentifiers.Add("FINALLY");
                fIdentifiers.Add("FLAGS");
                fIdentifiers.Add("GET");
                fIdentifiers.Add("IMPLIES");
                fIdentifiers.Add("IMPLEMENTS");
                fIdentifiers.Add("INDEX");
                fIdentifiers.Add("INDEXED");
                fIdentifiers.Add("INITIALIZATION");
                fIdentifiers.Add("INLINERESULT");
                fIdentifiers.Add("INTERNAL");
                fIdentifiers.Add("LOCKING");
                fIdentifiers.Add("LOW");
                fIdentifiers.Add("MAXUINT");
                fIdentifiers.Add("MININT");
                fIdentifiers.Add("MININT64");
                fIdentifiers.Add("MININT8");
                fIdentifiers.Add("MOVE");
                fIdentifiers.Add("MUL");
                fIdentifiers.Add("NAMED");
                fIdentifiers.Add("NEW");
                fIdentifiers.Add("OUT");
                fIdentifiers.Add("OVERLOAD");
                fIdentifiers.Add("OVERRIDE");
                fIdentifiers.Add("PARENT");
                fIdentifiers.Add("PARTIAL");
                fIdentifiers.Add("PLATFORM");
                fIdentifiers.Add("PREFERREDALIAS");
                fIdentifiers.Add("PRIVATE");
                fIdentifiers.Add("PROPERTY");
                fIdentifiers.Add("PROTECTED");
                fIdentifiers.Add("PUBLIC");
                fIdentifiers.Add("RAISE");
                fIdentifiers.Add("RANGE");
                fIdentifiers.Add("READ");
                fIdentifiers.Add("RELEASE");
                fIdentifiers.Add("RESULT");
                fIdentifiers.Add("SELF");
                fIdentifiers.Add("SET");
                fIdentifiers.Add("SHLCARRY");
                fIdentifiers.Add("SHLN");
                fIdentifiers.Add("SHRCARRY");
                fIdentifiers.Add("SHRN");
                fIdentifiers.Add("SINGLE");
                fIdentifiers.Add("SIZEOF");
                fIdentifiers.Add("SLICE");
                fIdentifiers.Add("SOLIDIFY");
                fIdentifiers.Add("STATIC");
                fIdentifiers.Add("STDCALL");
                fIdentifiers.Add("SUB");
                fIdentifiers.Add("SYNCHRONIZED");
                fIdentifiers.Add("TINYINT");
                fIdentifiers.Add("TODO");
                fIdentifiers.Add("TRY");
                fIdentifiers.Add("UNIVERSAL");
                fIdentifiers.Add("UREF");
                fIdentifiers.Add("VAL");
                fIdentifiers.Add("WRITE");
                fIdentifiers.Add("WRITEONLY");
                fIdentifiers.Add("XNOR");

                // The configuration value is cast to string and handed to the helper, which maps
                // it to Auto, Decimal or Hexadecimal for WriteNumber.
                this.m_IntegerLiteralFormat = IntegerLiteralFormatHelper.GetIntegerLiteralFormatFor((string)configuration["IntegerLiteralFormatConfiguration"]);
            }

            /// <summary>
            /// Runs once per application domain before first use of LanguageWriter; the table is
            /// therefore shared by every writer instance.
            /// </summary>
            static LanguageWriter()
            {
                specialMethodNames["add_"] = "Add";
                specialMethodNames["AsType"] = "As";
                specialMethodNames["And"] = "BitAnd";
                specialMethodNames["Comma"] = "Slice";
                specialMethodNames["Concatenate"] = "Add";
                specialMethodNames["Divide"] = "Div";
                specialMethodNames["Equality"] = "Equal";
                specialMethodNames["Exponent"] = "Power";
                specialMethodNames["ExclusiveOr"] = "XNOr";
                specialMethodNames["GreaterThan"] = "Greater";
                specialMethodNames["GreaterThanOrEqual"] = "GreaterOrEqual";
                specialMethodNames["Inequality"] = "NotEqual";
                specialMethodNames["Implicit"] = "Implicit";
                specialMethodNames["Explicit"] = "Explicit";
                specialMethodNames["LeftShift"] = "Shl";
                specialMethodNames["LessThan"] = "Less";
                specialMethodNames["LessThanOrEqual"] = "LessOrEqual";
                specialMethodNames["LogicalNot"] = "Not";
                specialMethodNames["Multiply"] = "Mul";
                specialMethodNames["Negation"] = "Minus";
                specialMethodNames["OnesComplement"] = "BitNot";
                specialMethodNames["Pipe"] = "BitOr";
                specialMethodNames["RightShift"] = "Shr";
                specialMethodNames["Subtract"] = "Sub";
                specialMethodNames["UnaryNegation"] = "Neg";
                specialMethodNames["UnaryPlus"] = "Plus";
            }

            #region oxygene specific configuration

            /// <summary>
            /// True when the optimization setting sorts at or after the level-4 value under string
            /// comparison; a missing configuration or setting counts as false.
            /// </summary>
            private bool Optimization4OrGreater
            {
                get
                {
                    // Both checks are needed: without the configuration, or without the key, the
                    // level is treated as below 4.
                    if (this.configuration != null &&
                        this.configuration["OptimizationConfiguration"] != null)
                        return (this.configuration["OptimizationConfiguration"].CompareTo(Reflector.SR.OPT_4) >= 0);
                    return false;
                }
            }

            /// <summary>
            /// Gate used by WriteTypeDeclaration, WriteMethodDeclaration and
            /// WritePropertyDeclaration: at level 4 or higher it writes the "cannot disassemble"
            /// comment plus a newline and returns true, and the caller then writes nothing else.
            /// </summary>
            private bool OptimizationTooHigh()
            {
                if (Optimization4OrGreater)
                {
                    this.formatter.WriteComment(Reflector.SR.CannotDisassembleThisLevelOptimizedCode);
                    this.formatter.WriteLine();
                    return true;
                }
                return false;
            }
            #endregion

            #region ILanguageWriter Implementation (oxygene specific additions)

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="ILanguageWriter.WriteAssembly(IAssembly)"]/*'/>
            public void WriteAssembly(IAssembly assembly)
            {
                // Header line is the assembly keyword and declared name, followed by the version
                // when the assembly has one.
                this.formatter.Write(Reflector.SR.OBJ_Assembly);
                this.formatter.Write(" ");
                this.formatter.WriteDeclaration(assembly.Name);
                // A null version leaves the header as just keyword and name.
                if (assembly.Version != null)
                {
                    this.formatter.Write(" (");
                    this.formatter.Write(Reflector.SR.OBJ_Version);
                    this.formatter.Write(" ");
                    this.formatter.Write(assembly.Version.ToString());
                }

                this.formatter.WriteLine();

                // Assembly-level attributes appear only when the attributes setting equals the
                // show value and at least one attribute exists, framed by blank lines.
                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (assembly.Attributes.Count != 0)
                    {
                        this.formatter.WriteLine();
                        this.WriteCustomAttributeList(assembly, this.formatter);
                        this.formatter.WriteLine();
                    }
                }

                // Location and full name are emitted as formatter properties rather than source
                // text.
                this.formatter.WriteProperty(Reflector.SR.PROP_Location, assembly.Location);
                this.formatter.WriteProperty(Reflector.SR.PROP_Name, assembly.ToString());
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="ILanguageWriter.WriteAssemblyReference(IAssemblyReference)"]/*'/>
            public void WriteAssemblyReference(IAssemblyReference assemblyName)
            {
                // Writes the reference keyword and name, then version and full name as properties;
                // the Version is dereferenced without a null check, so a reference must carry a
                // version.
                this.formatter.Write(Reflector.SR.KW_AssemblyReference);
                this.formatter.Write(" ");
                this.formatter.WriteDeclaration(assemblyName.Name);
                this.formatter.WriteLine();
                this.formatter.WriteProperty(Reflector.SR.OBJ_Version, assemblyName.Version.ToString());
                this.formatter.WriteProperty(Reflector.SR.PROP_Name, assemblyName.ToString());
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="ILanguageWriter.WriteModule(IModule)"]/*'/>
            public void WriteModule(IModule module)
            {
                // Writes the module header, optional module attributes, then version, location,
                // file size and runtime version as properties.
                this.formatter.Write(Reflector.SR.KW_Module);
                this.formatter.Write(" ");
                this.formatter.WriteDeclaration(module.Name);
                this.formatter.WriteLine();

                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (module.Attributes.Count != 0)
                    {
                        this.formatter.WriteLine();
                        this.WriteCustomAttributeList(module, this.formatter);
                        this.formatter.WriteLine();
                    }
                }

                this.formatter.WriteProperty(Reflector.SR.OBJ_Version, module.Version.ToString());
                this.formatter.WriteProperty(Reflector.SR.PROP_Location, module.Location);

                // Environment variables in the stored location, such as %windir%, are expanded
                // before checking the file exists; a missing file simply skips the size property.
                string path = Environment.ExpandEnvironmentVariables(module.Location);
                if (File.Exists(path))
                {
                    // The file is opened read-only just to read its length and is closed by the
                    // using block before anything else is written.
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        // Size shows bytes plus megabytes at 1,000,000 bytes each with three
                        // decimals in the current culture; for example 2500000 bytes gives
                        // "2500000 (2.500 MB)" under an English culture.
                        this.formatter.WriteProperty(Reflector.SR.PROP_Size, stream.Length.ToString() + " (" + ((double)stream.Length / 1000000).ToString("F3", CultureInfo.CurrentCulture) + " MB)");
                    }
                }

                // Runtime version comes straight from the module model.
                this.formatter.WriteProperty(Reflector.SR.PROP_RuntimeVersion, module.TargetRuntimeVersion);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="ILanguageWriter.WriteModuleReference(IModuleReference)"]/*'/>
            public void WriteModuleReference(IModuleReference moduleName)
            {
                // A module reference prints only its keyword and name, with no properties.
                this.formatter.Write(Reflector.SR.KW_ModuleReference);
                this.formatter.Write(" ");
                this.formatter.WriteDeclaration(moduleName.Name);
                this.formatter.WriteLine();
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="ILanguageWriter.WriteResource(IResource)"]/*'/>
            public void WriteResource(IResource value)
            {
                // Writes the resource keyword, the visibility keyword directly after it, then the
                // file keyword and the resource name as a declaration.
                this.formatter.Write(Reflector.SR.KW_Resource);
                // Visibility values other than Public and Private write no keyword at all.
                switch (value.Visibility)
                {
                    case ResourceVisibility.Public:
                        this.formatter.WriteKeyword(Reflector.SR.KW_Public);
                        break;

                    case ResourceVisibility.Private:
                        this.formatter.WriteKeyword(Reflector.SR.KW_Private);
                        break;
                }

                this.formatter.Write(" ");
                this.formatter.WriteKeyword(Reflector.SR.KW_File);
                this.formatter.Write(" ");
                this.formatter.WriteDeclaration(value.Name, value);
                this.formatter.WriteLine();
            }
            #endregion

            #region Write language entity methods

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WriteNamespace(INamespace)"]/*'/>
            public void WriteNamespace(Reflector.CodeModel.INamespace value)
            {
                // Writes "namespace Name;" and, when the sort-types setting is shown, a unit-like
                // interface/type section listing the visible types and a placeholder
                // implementation section.
                this.formatter.WriteKeyword("namespace");
                // The global namespace has an empty name, which yields just "namespace;".
                if (value.Name.Length != 0)
                {
                    this.formatter.Write(" ");
                    this.WriteDeclaration(value.Name, this.formatter);
                }

                this.formatter.Write(";");

                // Without this setting only the namespace line is produced; no types are listed.
                if (this.configuration["SortTypesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    this.formatter.WriteLine();
                    this.formatter.WriteLine();
                    this.formatter.WriteKeyword(Reflector.SR.KW_Interface);
                    this.formatter.WriteLine();
                    this.formatter.WriteLine();
                    this.formatter.WriteKeyword(Reflector.SR.KW_Type);
                    this.formatter.WriteLine();
                    this.formatter.WriteIndent();
                    // Types are first filtered by the configured visibility so hidden types never
                    // reach WriteTypeDeclaration.
                    ArrayList typeDeclarations = new ArrayList();
                    foreach (ITypeDeclaration typeDeclaration in value.Types)
                    {
                        if (Helper.IsVisible(typeDeclaration, this.configuration.Visibility))
                            typeDeclarations.Add(typeDeclaration);
                    }

                    // ArrayList.Sort uses the default comparer, so ordering comes from the
                    // declarations' own IComparable implementation.
                    if (this.configuration["OrderByNameConfiguration"] == Reflector.SR.STR_SHOW)
                        typeDeclarations.Sort();

                    // A newline goes between consecutive types but not before the first, so the
                    // list follows the indent opened after the type keyword directly.
                    for (int i = 0; i < typeDeclarations.Count; i++)
                    {
                        if (i != 0)
                            this.formatter.WriteLine();

                        this.WriteTypeDeclaration((ITypeDeclaration)typeDeclarations[i]);
                    }

                    // Closes the indent opened after the type keyword before the implementation
                    // section is written.
                    this.formatter.WriteOutdent();

                    this.formatter.WriteLine();
                    this.formatter.WriteLine();
                    this.formatter.WriteKeyword(Reflector.SR.KW_Implementation);
                    this.formatter.WriteLine();
                    this.formatter.WriteLine();
                    // The implementation section holds only these comments; method bodies of
                    // namespace types are not written here.
                    this.formatter.WriteComment("... //");
                    this.formatter.WriteComment(Reflector.SR.SolutionClassifiedAsWithheld);
                    this.formatter.WriteLine();
                    this.formatter.WriteLine();
                    this.formatter.WriteKeyword(Reflector.SR.KW_end);
                    this.formatter.WriteLine();
                    this.formatter.WriteLine();
                }
            }
            #endregion

            #region Helpers


            /// <summary>
            /// Returns true if the type has a <see cref="T:System.FlagsAttribute"/> custom attribute or
            /// false otherwise.
            /// </summary>
            /// <param name="provider"></param>
            /// <returns></returns>
            public bool HasFlagAttribute(Reflector.CodeModel.ICustomAttributeProvider provider)
            {
                // Scans attributes in order and stops at the first whose constructor's declaring
                // type has the simple name "FlagsAttribute", whatever its namespace; no attributes
                // gives false.
                for (int i = 0; i < provider.Attributes.Count; i++)
                {
                    // The declaring type is used as an ITypeReference; its Name is read on the
                    // next line without a null check.
                    ITypeReference reference = provider.Attributes[i].Constructor.DeclaringType as ITypeReference;
                    string name = reference.Name;
                    if (name == "FlagsAttribute")
                    {
                        return true;
                    }
                }

                return false;
            }
            #endregion

            #region WriteTypeDeclaration(ITypeDeclaration) - provide Delphi syntax

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WriteTypeDeclaration(ITypeDeclaration)"]/*'/>
            public void WriteTypeDeclaration(ITypeDeclaration value)
            {
                // At optimization level 4 or above the whole type, including members and nested
                // types, is replaced by the single comment.
                if (this.OptimizationTooHigh())
                    return;

                // Type attributes go on their own line above the declaration when shown.
                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (value.Attributes.Count != 0)
                    {
                        this.WriteCustomAttributeList(value, this.formatter);
                        this.formatter.WriteLine();
                    }
                }

                // write [TypeName]<[parameter]...>
                this.WriteDeclaration(value.Name, value, this.formatter);
                // Generic parameters follow the name, e.g. "List<T>"; a non-generic type writes
                // nothing here.
                this.WriteGenericArgumentList(value.GenericArguments, this.formatter);

                // write [(nested)] [visibility] [type]
                switch (value.Visibility)
                {
                    // For nested types a public keyword and the owner type are written after the
                    // name; the actual visibility follows later through WriteTypeVisibility.
                    case TypeVisibility.NestedPublic:
                    case TypeVisibility.NestedPrivate:
                    case TypeVisibility.NestedFamily:
                    case TypeVisibility.NestedAssembly:
                    case TypeVisibility.NestedFamilyAndAssembly:
                    case TypeVisibility.NestedFamilyOrAssembly:
                        this.formatter.WriteKeyword(Reflector.SR.KW_public);
                        this.WriteTypeReference(value.Owner as ITypeReference, this.formatter);
                        break;
                }

                // Everything after this point is the type definition part of "Name = ...".
                this.formatter.Write(" = ");

                // write special case of enumeration
                if (value.Sealed && value.Abstract && value.Visibility == TypeVisibility.Private &&
                    value.Fields.Count == 1)
                {
                    // Special case for a sealed, abstract, private type whose only field is a
                    // static one named "value__": it is written as a const of that field's type
                    // with an explanatory comment, and nothing else about the type is written.
                    IFieldDeclaration field = value.Fields[0];
                    if (field.Static)
                    {
                        // Only the exact field name "value__" triggers the early return; other
                        // single-static-field types fall through to the normal path.
                        if (field.Name == "value__")
                        {
                            this.formatter.WriteKeyword(Reflector.SR.KW_Const);
                            this.formatter.Write(" ");
                            this.WriteType(field.FieldType, this.formatter);
                            this.formatter.Write(" ");
                            this.formatter.WriteComment(Reflector.SR.ValueMustBeUsedInLDSUnitOnly);

                            return;
                        }
                    }
                }

                // Visibility keyword comes first; WriteTypeVisibility throws NotSupportedException
                // for values it does not list.
                this.WriteTypeVisibility(value.Visibility, this.formatter);
                // Delegates are shown by their Invoke signature: "delegate (params): ReturnType;"
                // with generic arguments and constraints taken from Invoke.
                if (Helper.IsDelegate(value))
                {
                    // Helper.GetMethod is expected to find Invoke on a delegate; its parameters
                    // and return type define the printed signature.
                    IMethodDeclaration method = Helper.GetMethod(value, "Invoke");

                    this.formatter.WriteKeyword("delegate");
                    this.formatter.Write(" ");
                    this.WriteGenericArgumentList(method.GenericArguments, this.formatter);

                    // Parentheses are written only when Invoke has parameters or uses variable
                    // arguments, so a parameterless delegate prints as "delegate;" or "delegate:
                    // T;".
                    if (method.Parameters.Count > 0 || method.CallingConvention == MethodCallingConvention.VariableArguments)
                    {
                        this.formatter.Write("(");
                        this.WriteParameterDeclarationList(method.Parameters, this.formatter, this.configuration);
                        this.formatter.Write(")");
                    }

                    this.WriteGenericParameterConstraintList(method.GenericArguments, this.formatter);

                    // A void return adds nothing; any other return type is appended as ": Type",
                    // Pascal function style.
                    if (!IsSystemVoid(method.ReturnType.Type as ITypeReference))
                    {
                        this.formatter.Write(": ");
                        this.WriteType(method.ReturnType.Type, this.formatter);
                    }

                    this.formatter.Write(";");
                    this.formatter.WriteLine();
                }
                else if (Helper.IsEnumeration(value))
                {
                    // write enumeration elements
                    bool first = true;
                    // Enumerations print as "flags (...)" when a FlagsAttribute is present and
                    // "enum (...)" otherwise; e.g. fields A=1 and B=2 give "enum (A=1, B=2);".
                    if (this.HasFlagAttribute(value))
                        this.formatter.WriteKeyword("flags");
                    else
                        this.formatter.WriteKeyword("enum");

                    this.formatter.Write(" (");
                    // Fields come from Helper filtered by visibility; the "first" flag puts ", "
                    // only between elements.
                    foreach (IFieldDeclaration enumField in Helper.GetFields(value, this.configuration.Visibility))
                    {
                        // A special-name field named ".cctor" is skipped so it does not appear as
                        // an enum element.
                        if (enumField.SpecialName && enumField.Name == ".cctor")
                            continue;

                        if (first)
                            first = false;
                        else
                            this.formatter.Write(", ");

                        // An element without an initializer is written as a bare name with no "="
                        // part.
                        this.WriteDeclaration(enumField.Name, enumField, this.formatter);
                        IExpression enumInitializer = enumField.Initializer;
                        if (enumInitializer != null)
                        {
                            this.formatter.Write("=");
                            this.WriteExpression(enumInitializer, this.formatter);
                        }
                    }

                    this.formatter.Write(");");
                    this.formatter.WriteLine();
                }
                else
                {
                    // write kind, ancestor and interfaces
                    bool hasParents = false;
                    // Value types print as "record", interfaces with the interface keyword, and
                    // classes as "[sealed ][abstract ]class", with the ancestor in parentheses
                    // unless it is System.Object.
                    if (Helper.IsValueType(value))
                        this.formatter.WriteKeyword("record");
                    else if (value.Interface)
                        this.formatter.WriteKeyword(Reflector.SR.KW_Interface);
                    else
                    {
                        if (value.Sealed)
                        {
                            this.formatter.WriteKeyword("sealed");
                            this.formatter.Write(" ");
                        }

                        if (value.Abstract)
                        {
                            this.formatter.WriteKeyword("abstract");
                            this.formatter.Write(" ");
                        }

                        this.formatter.WriteKeyword("class");

                        ITypeReference baseType = value.BaseType;
                        // A null base or System.Object base leaves hasParents false, so the first
                        // interface opens the parenthesis itself.
                        if (baseType != null && !IsSystemObject(baseType))
                        {
                            this.formatter.Write("(");
                            this.WriteType(baseType, this.formatter);
                            hasParents = true;
                        }
                    }

                    foreach (ITypeReference interfaceType in value.Interfaces)
                    {
                        this.formatter.Write(hasParents ? ", " : " (");
                        this.WriteType(interfaceType, this.formatter);
                        hasParents = true;
                    }

                    // One closing parenthesis for the whole ancestor/interface list, written only
                    // if anything was listed.
                    if (hasParents)
                        this.formatter.Write(")");
                }

                // Fully qualified name (namespace plus owner chain) as a property, followed by the
                // declaring assembly.
                this.formatter.WriteProperty(Reflector.SR.PROP_ResolutionScope, this.GetDelphiStyleResolutionScope(value));
                this.WriteDeclaringAssembly(Helper.GetAssemblyReference(value), this.formatter);

                // write type definition
                if (this.configuration["MembersConfiguration"] == Reflector.SR.STR_SHOW
                    && !Helper.IsEnumeration(value) && !Helper.IsDelegate(value))
                {
                    // Member bodies are written only when the members setting is shown; enums and
                    // delegates never get a member section, and the else branch just ends the line
                    // with ";".
                    this.formatter.WriteLine();
                    this.formatter.WriteIndent();

                    // Tracks whether any section has been written so that each later section
                    // header is preceded by one blank line.
                    bool comment = false;

                    // write generic parameter constraints
                    this.WriteGenericParameterConstraintList(value.GenericArguments, this.formatter);
                    this.formatter.WriteLine();

                    // write fields
                    ICollection fields = Helper.GetFields(value, this.configuration.Visibility);
                    // Each section (fields, methods, properties, events) gets a header comment
                    // only when it has at least one visible member.
                    if (fields.Count > 0)
                    {
                        this.formatter.WriteComment(Reflector.SR.Fields);
                        this.formatter.WriteLine();

                        comment = true;

                        foreach (IFieldDeclaration field in fields)
                        {
                            // A special-name field named ".cctor" is skipped in the field list as
                            // it is for enums.
                            if (field.SpecialName && field.Name == ".cctor")
                                continue;

                            this.WriteFieldDeclaration(field);
                            this.formatter.WriteLine();
                        }
                    }

                    // write methods
                    ICollection methods = Helper.GetMethods(value, this.configuration.Visibility);
                    if (methods.Count > 0)
                    {
                        // Blank line between sections, never before the first one.
                        if (comment)
                            this.formatter.WriteLine();

                        this.formatter.WriteComment(Reflector.SR.Methods);
                        this.formatter.WriteLine();

                        comment = true;

                        foreach (IMethodDeclaration method in methods)
                        {
                            this.WriteMethodDeclaration(method);
                            this.formatter.WriteLine();
                        }
                    }

                    // write properties
                    ICollection properties = Helper.GetProperties(value, this.configuration.Visibility);
                    if (properties.Count > 0)
                    {
                        if (comment)
                            this.formatter.WriteLine();

                        this.formatter.WriteComment(Reflector.SR.Properties);
                        this.formatter.WriteLine();

                        comment = true;

                        foreach (IPropertyDeclaration property in properties)
                        {
                            this.WritePropertyDeclaration(property);
                            this.formatter.WriteLine();
                        }
                    }

                    // write events
                    ICollection events = Helper.GetEvents(value, this.configuration.Visibility);
                    if (events.Count > 0)
                    {
                        if (comment)
                            this.formatter.WriteLine();

                        this.formatter.WriteComment(Reflector.SR.Events);
                        this.formatter.WriteLine();

                        comment = true;

                        foreach (IEventDeclaration evnt in events)
                        {
                            this.WriteEventDeclaration(evnt);
                            this.formatter.WriteLine();
                        }
                    }

                    // Closes the indent opened above the member sections, then writes "end".
                    this.formatter.WriteOutdent();
                    this.formatter.WriteKeyword("end");
                    this.formatter.WriteLine();

                    // Nested types follow the enclosing "end", each preceded by a newline and
                    // written recursively with this same method.
                    ICollection nestedtypes = Helper.GetNestedTypes(value, this.configuration.Visibility);
                    if (nestedtypes.Count > 0)
                    {
                        foreach (ITypeDeclaration nestedtype in nestedtypes)
                        {
                            // A public nested type named exactly "Object" is shown as a
                            // class-helper line naming the enclosing type instead of a full nested
                            // declaration.
                            if (nestedtype.Visibility == TypeVisibility.NestedPublic && nestedtype.Name == "Object")
                            {
                                this.formatter.WriteLine();
                                this.WriteDeclaration("Object", this.formatter);
                                this.formatter.Write(" = ");
                                this.formatter.WriteKeyword(Reflector.SR.KW_ClassHelper);
                                this.formatter.Write(" ");
                                this.formatter.WriteKeyword(Reflector.SR.KW_For);
                                this.formatter.Write(" ");
                                this.WriteDeclaration(value.Name, value, this.formatter);
                                this.formatter.Write(";");
                                this.formatter.WriteComment("  // interesting, related to generics ...");
                            }
                            else
                            {
                                this.formatter.WriteLine();
                                this.WriteTypeDeclaration(nestedtype);
                            }
                        }
                    }
                }
                else
                {
                    // Short form when members are hidden or the type is an enum or delegate: close
                    // with ";" and write any generic constraints.
                    this.formatter.Write(";");
                    this.WriteGenericParameterConstraintList(value.GenericArguments, this.formatter);
                }
            }
            #endregion

            #region visibility helpers

            /// <summary>
            /// Writes <paramref name="visibility"/> to <paramref name="formatter"/> using idiomatic Delphi keywords.
            /// </summary>
            /// <param name="visibility"></param>
            /// <param name="formatter"></param>
            public void WriteTypeVisibility(TypeVisibility visibility, IFormatter formatter)
            {
                // visibility
                switch (visibility)
                {
                    // Any visibility not listed below throws, which aborts writing the current
                    // type.
                    default: throw new NotSupportedException();
                    case TypeVisibility.Private: formatter.WriteKeyword(Reflector.SR.KW_private); break;
                    case TypeVisibility.Public: formatter.WriteKeyword(Reflector.SR.KW_public); break;
                    case TypeVisibility.NestedPublic: formatter.WriteKeyword(Reflector.SR.KW_public); break;
                    case TypeVisibility.NestedPrivate: formatter.WriteKeyword(Reflector.SR.KW_private); break;
                    case TypeVisibility.NestedFamily: formatter.WriteKeyword(Reflector.SR.KW_protected); break;
                    // Several CLR visibilities collapse onto the same keyword: NestedAssembly maps
                    // to private, NestedFamilyOrAssembly to protected, NestedFamilyAndAssembly to
                    // "strict protected".
                    case TypeVisibility.NestedAssembly: formatter.WriteKeyword(Reflector.SR.KW_private); break;
                    case TypeVisibility.NestedFamilyAndAssembly: formatter.WriteKeyword("strict protected"); break;
                    case TypeVisibility.NestedFamilyOrAssembly: formatter.WriteKeyword("protected"); break;
                }

                formatter.Write(" ");
            }

            /// <summary>Writes <paramref name="visibility"/> to <paramref name="formatter"/>.</summary>
            /// <param name="visibility"></param>
            /// <param name="formatter"></param>
            public void WriteFieldVisibility(FieldVisibility visibility, IFormatter formatter)
            {
                switch (visibility)
                {
                    default: throw new NotSupportedException();
                    // PrivateScope writes private plus a comment naming the scope, so it can be
                    // told apart from plain private in the output.
                    case FieldVisibility.PrivateScope: formatter.WriteKeyword(Reflector.SR.KW_private); formatter.Write(" "); formatter.WriteComment(Reflector.SR.PrivateScope); break;
                    case FieldVisibility.Private: formatter.WriteKeyword(Reflector.SR.KW_private); break;
                    // Assembly, Family and FamilyOrAssembly all map to "protected";
                    // FamilyAndAssembly maps to "protected strict".
                    case FieldVisibility.FamilyAndAssembly: formatter.WriteKeyword("protected strict"); break;
                    case FieldVisibility.Assembly: formatter.WriteKeyword("protected"); break;
                    case FieldVisibility.Family: formatter.WriteKeyword("protected"); break;
                    case FieldVisibility.FamilyOrAssembly: formatter.WriteKeyword("protected"); break;
                    case FieldVisibility.Public: formatter.WriteKeyword(Reflector.SR.KW_public); break;
                }

                formatter.Write(" ");
            }

            /// <summary>
            /// Writes <paramref name="visibility"/> to <paramref name="formatter"/>
            /// using idiomatic Delphi keywords.
            /// </summary>
            public void WriteMethodVisibility(MethodVisibility visibility, Reflector.CodeModel.IFormatter formatter)
            {
                // Same mapping as for fields; unlisted values throw NotSupportedException.
                switch (visibility)
                {
                    default: throw new NotSupportedException();
                    case MethodVisibility.PrivateScope: formatter.WriteKeyword(Reflector.SR.KW_private); formatter.Write(" "); formatter.WriteComment(Reflector.SR.PrivateScope); break;
                    case MethodVisibility.Private: formatter.WriteKeyword(Reflector.SR.KW_private); break;
                    case MethodVisibility.FamilyAndAssembly: formatter.WriteKeyword("protected strict"); break;
                    case MethodVisibility.Assembly: formatter.WriteKeyword(Reflector.SR.KW_protected); break;
                    case MethodVisibility.Family: formatter.WriteKeyword(Reflector.SR.KW_protected); break;
                    case MethodVisibility.FamilyOrAssembly: formatter.WriteKeyword(Reflector.SR.KW_protected); break;
                    case MethodVisibility.Public: formatter.WriteKeyword(Reflector.SR.KW_public); break;
                }

                formatter.Write(" ");
            }
            #endregion

            #region WriteFieldDeclaration(IFieldDeclaration) - provide Delphi syntax

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WriteFieldDeclaration(IFieldDeclaration)"]/*'/>
            public void WriteFieldDeclaration(IFieldDeclaration value)
            {
                // Field attributes go on their own line when shown and present.
                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (value.Attributes.Count != 0)
                    {
                        this.WriteCustomAttributeList(value, this.formatter);
                        this.formatter.WriteLine();
                    }
                }

                // Ordinary fields get visibility, an optional const or var keyword, the name and
                // ": Type"; enumeration elements get only their name.
                if (!IsEnumerationElement(value))
                {
                    this.WriteFieldVisibility(value.Visibility, this.formatter);
                    // Static literal fields become const, other static fields use var; instance
                    // fields get neither keyword.
                    if (value.Static && value.Literal)
                    {
                        formatter.WriteKeyword(Reflector.SR.KW_const);
                        formatter.Write(" ");
                    }
                    else if (value.Static)
                    {
                        formatter.WriteKeyword(Reflector.SR.KW_var);
                        formatter.Write(" ");
                    }

                    // The name passes through the reserved-word check, so a field called "begin"
                    // appears as "&begin".
                    this.WriteDeclaration(value.Name, value, this.formatter);
                    this.formatter.Write(": ");
                    this.WriteType(value.FieldType, this.formatter);
                }
                else
                    this.WriteDeclaration(value.Name, value, this.formatter);

                // An initializer, when present, follows as " = expression"; e.g. a const with
                // value 5 gives "public const X: Int32 = 5;".
                IExpression initializer = value.Initializer;
                if (initializer != null)
                {
                    this.formatter.Write(" = ");
                    this.WriteExpression(initializer, this.formatter);
                }
                // Enumeration elements are left without ";" so the caller's list punctuation is
                // kept.
                if (!IsEnumerationElement(value))
                    this.formatter.Write(";");

                // Read-only fields get the readonly keyword after the closing semicolon.
                if (value.ReadOnly)
                {
                    this.formatter.WriteKeyword(Reflector.SR.KW_readonly);
                    this.formatter.Write(";");
                }
                // Declaring type and assembly are reported as properties after the field text.
                this.WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
            }
            #endregion

            #region WriteMethodDeclaration(IMethodDeclaration) - provide Delphi syntax

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WriteMethodDeclaration(IMethodDeclaration)"]/*'/>
            public void WriteMethodDeclaration(IMethodDeclaration methodDeclaration)
            {
                // Methods are suppressed with the "cannot disassemble" comment at optimization
                // level 4 or above.
                if (this.OptimizationTooHigh())
                    return;

                // Defaults: the function keyword, and no return type (method=false) unless one of
                // the cases below applies.
                string keyword = "function";
                bool method = false;

                // write attributes
                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (methodDeclaration.Attributes.Count != 0)
                    {
                        this.WriteCustomAttributeList(methodDeclaration, this.formatter);
                        this.formatter.WriteLine();
                    }
                }
                // write method scope and properties
                this.WriteMethodAttributes(methodDeclaration, this.formatter);

                // write method declaration
                string name = methodDeclaration.Name;
                // Constructors use the constructor keyword with an empty name, so the declaring
                // type or nothing stands in for the name.
                if (this.IsConstructor(methodDeclaration))
                {
                    keyword = "constructor";
                    name = "";
                }
                else if (methodDeclaration.SpecialName && specialMethodNames.Contains(name))
                {
                    // A special-name method whose name is a key of specialMethodNames is written
                    // with the operator keyword and its return type.
                    keyword = "operator";
                    method = true;
                }
                else if (!IsSystemVoid(methodDeclaration.ReturnType.Type as ITypeReference))
                    method = true;

                // Void non-constructor, non-operator methods keep the function keyword but get no
                // ": Type" part, since method stays false.
                this.formatter.WriteKeyword(keyword);

                // With a body, the name is qualified: constructors get the declaring type written
                // as is, other methods get "Outer.Inner." from WriteDeclaringTypeReference.
                if (methodDeclaration.Body != null)
                {
                    this.formatter.Write(" ");
                    if (this.IsConstructor(methodDeclaration))
                        this.WriteType(methodDeclaration.DeclaringType, this.formatter);
                    else
                        this.WriteDeclaringTypeReference(methodDeclaration.DeclaringType as ITypeReference, this.formatter);
                }
                else if (name != null && name.Length != 0)
                    this.formatter.Write(" ");
                // For constructors the name is empty, so this writes an empty declaration after
                // the type.
                this.WriteDeclaration(name, methodDeclaration, this.formatter);

                this.WriteGenericArgumentList(methodDeclaration.GenericArguments, this.formatter);

                // The parameter list is parenthesised only when there are parameters or variable
                // arguments, so "function Foo;" is written for a parameterless method.
                if (methodDeclaration.Parameters.Count > 0 || methodDeclaration.CallingConvention == MethodCallingConvention.VariableArguments)
                {
                    this.formatter.Write("(");
                    this.WriteParameterDeclarationList(methodDeclaration.Parameters, this.formatter, this.configuration);
                    // Variable-argument methods get ", ..." after the declared parameters.
                    if (methodDeclaration.CallingConvention == MethodCallingConvention.VariableArguments)
                        this.formatter.Write(", ...");
                    this.formatter.Write(")");
                }

                this.WriteGenericParameterConstraintList(methodDeclaration.GenericArguments, this.formatter);

                // Only methods with a return type, including operators, get ": Type"; return-value
                // attributes are placed between the colon and the type when shown.
                if (method)
                {
                    this.formatter.Write(": ");
                    if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                    {
                        if (methodDeclaration.ReturnType.Attributes.Count != 0)
                        {
                            this.WriteCustomAttributeList(methodDeclaration.ReturnType, formatter);
                            this.formatter.Write(" ");
                        }
                    }

                    this.WriteType(methodDeclaration.ReturnType.Type, this.formatter);
                }

                this.formatter.Write(";");

                // Directives such as external, final, abstract, dynamic and override are written
                // only for declarations without a body.
                if (methodDeclaration.Body == null)
                    this.WriteMethodDirectives(methodDeclaration, this.formatter);
                this.WriteDeclaringType(methodDeclaration.DeclaringType as ITypeReference, this.formatter);

                // write method definition
                if (this.configuration["BodyConfiguration"] == Reflector.SR.STR_SHOW
                    && methodDeclaration.Body != null)
                {
                    // Body output: "begin", indented statements, "end;". Only happens when the
                    // body setting is shown and a body exists.
                    this.formatter.WriteLine();
                    this.formatter.WriteKeyword("begin");
                    this.formatter.WriteLine();
                    this.formatter.WriteIndent();

                    // A constructor initializer becomes a leading "inherited constructor(args);"
                    // call when it targets the base class.
                    IConstructorDeclaration constructorDeclaration = methodDeclaration as IConstructorDeclaration;
                    if (constructorDeclaration != null && constructorDeclaration.Initializer != null)
                    {
                        IMethodReferenceExpression reference = constructorDeclaration.Initializer.Method as IMethodReferenceExpression;
                        if (reference != null)
                        {
                            // Base target writes "inherited "; a this target writes nothing before
                            // the constructor keyword.
                            if (reference.Target is IBaseReferenceExpression)
                            {
                                this.formatter.WriteKeyword("inherited");
                                this.formatter.Write(" ");
                            }
                            else if (!(reference.Target is IThisReferenceExpression))
                            {
                                // Any other target is replaced by an empty comment plus a space.
                                this.formatter.WriteComment(" ");
                                this.formatter.Write(" ");
                            }

                            // Arguments are parenthesised only when present.
                            this.formatter.WriteKeyword("constructor");
                            if (constructorDeclaration.Initializer.Arguments.Count > 0)
                            {
                                this.formatter.Write("(");
                                this.WriteExpressionList(constructorDeclaration.Initializer.Arguments, this.formatter);
                                this.formatter.Write(")");
                            }

                            this.formatter.Write(";");
                            this.formatter.WriteLine();
                        }
                    }

                    // Reset so the body's own block becomes level 1 in WriteBlockStatement, which
                    // WriteMethodReturnStatement checks to decide whether a trailing return may be
                    // written bare.
                    this.blockStatementLevel = 0;
                    // Only block statements are rendered; any other body type is written as a
                    // "Cannot disassemble" comment with its runtime type name.
                    if (methodDeclaration.Body is IBlockStatement)
                        this.WriteStatement(methodDeclaration.Body as IBlockStatement, this.formatter);
                    else
                        this.formatter.WriteComment("{ Cannot disassemble " + methodDeclaration.Body.GetType().Name + " }");
                    // Any outdent left pending by a trailing single-statement catch clause is
                    // flushed before the closing newline and outdent.
                    this.WritePendingOutdent(this.formatter);
                    this.formatter.WriteLine();
                    this.formatter.WriteOutdent();

                    this.formatter.WriteKeyword("end");
                    this.formatter.Write(";");
                    this.formatter.WriteLine();
                }
            }

            #endregion

            #region WritePropertyDeclaration(IPropertyDeclaration) - provide Delphi syntax

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WritePropertyDeclaration(IPropertyDeclaration)"]/*'/>
            public void WritePropertyDeclaration(IPropertyDeclaration value)
            {
                // Properties are suppressed at optimization level 4 or above like types and
                // methods.
                if (this.OptimizationTooHigh())
                    return;

                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (value.Attributes.Count != 0)
                    {
                        this.WriteCustomAttributeList(value, this.formatter);
                        this.formatter.WriteLine();
                    }
                }

                // getSource holds only the real getter; getMethod falls back to the setter when
                // there is no getter. getMethod drives the read clause and the trailing
                // directives.
                IMethodDeclaration getMethod = null;
                IMethodDeclaration getSource = null;
                if (value.GetMethod != null)
                {
                    getSource = value.GetMethod.Resolve();
                    getMethod = getSource;
                }

                IMethodDeclaration setMethod = null;
                if (value.SetMethod != null)
                {
                    setMethod = value.SetMethod.Resolve();
                    // With only a setter, getMethod and setMethod are the same method.
                    if (getMethod == null) getMethod = setMethod;
                }

                // detect symmetric methods
                bool symmetric = true;
                // Accessors are symmetric when they agree on visibility, static, final, virtual,
                // abstract and new-slot; a property with only one accessor is symmetric by
                // default.
                if (getSource != null && setMethod != null)
                {
                    symmetric &= getSource.Visibility == setMethod.Visibility;
                    symmetric &= getSource.Static == setMethod.Static;
                    symmetric &= getSource.Final == setMethod.Final;
                    symmetric &= getSource.Virtual == setMethod.Virtual;
                    symmetric &= getSource.Abstract == setMethod.Abstract;
                    symmetric &= getSource.NewSlot == setMethod.NewSlot;
                }

                // Symmetric accessors share one attribute prefix (visibility, class) before
                // "property", taken from the getter when it exists.
                if (symmetric)
                {
                    if (getSource != null)
                        this.WriteMethodAttributes(getSource, this.formatter);
                    else if (setMethod != null)
                        this.WriteMethodAttributes(setMethod, this.formatter);
                }

                this.formatter.WriteKeyword("property");
                this.formatter.Write(" ");

                string name = value.Name;

                this.WriteDeclaration(name, value, this.formatter);
                IParameterDeclarationCollection parameters = value.Parameters;
                // Indexed properties put their parameters in square brackets, e.g. "property
                // Items[index: Int32]: String".
                if (parameters.Count > 0)
                {
                    this.formatter.Write("[");
                    this.WriteParameterDeclarationList(parameters, this.formatter, this.configuration);
                    this.formatter.Write("]");
                }

                this.formatter.Write(": ");
                this.WriteType(value.PropertyType, this.formatter);

                // Properties declared in an interface, or with an abstract accessor, list
                // read/write without accessor names.
                bool abstractProperty = false;
                if (((ITypeDeclaration)value.DeclaringType).Interface)
                    abstractProperty = true;
                if (getSource != null && getSource.Abstract)
                    abstractProperty = true;
                if (setMethod != null && setMethod.Abstract)
                    abstractProperty = true;

                if (getMethod != null)
                {
                    this.formatter.Write(" ");
                    if (!symmetric)
                    {
                        this.formatter.Write("/* ");
                        this.WriteMethodAttributes(getMethod, this.formatter);
                        this.formatter.Write(" */ ");
                    }

                    this.formatter.WriteKeyword("read");
                    // Non-abstract properties name the accessor method after read/write.
                    if (!abstractProperty)
                    {
                        this.formatter.Write(" ");
                        this.WriteMethodReference(getMethod, this.formatter);
                    }
                }

                if (setMethod != null)
                {
                    this.formatter.Write(" ");
                    if (!symmetric)
                    {
                        this.formatter.Write("/* ");
                        this.WriteMethodAttributes(setMethod, this.formatter);
                        this.formatter.Write(" */ ");
                    }

                    this.formatter.WriteKeyword("write");
                    if (!abstractProperty)
                    {
                        this.formatter.Write(" ");
                        this.WriteMethodReference(setMethod, this.formatter);
                    }
                }

                // An initializer is appended as " = expression" before the closing semicolon.
                if (value.Initializer != null)
                {
                    this.formatter.Write(" = ");
                    this.WriteExpression(value.Initializer, this.formatter);
                }

                this.formatter.Write(";");

                // Directives come from getMethod and are skipped for interface properties and for
                // properties with no accessors.
                if (!(((ITypeDeclaration)value.DeclaringType).Interface) && getMethod != null)
                {
                    // Directive rules, shared with events and methods: final and not new-slot
                    // writes "final"; virtual abstract writes "abstract"; virtual new-slot
                    // non-final writes "dynamic"; virtual non-new-slot also writes "override". A
                    // sealed override therefore prints "final override".
                    if (getMethod.Final && !getMethod.NewSlot)
                    {
                        this.formatter.Write(" ");
                        this.formatter.WriteKeyword("final");
                    }

                    if (getMethod.Virtual)
                    {
                        if (getMethod.Abstract)
                        {
                            this.formatter.Write(" ");
                            this.formatter.WriteKeyword("abstract");
                        }
                        else if (getMethod.NewSlot && !getMethod.Final)
                        {
                            this.formatter.Write(" ");
                            this.formatter.WriteKeyword("dynamic");
                        }

                        if (!getMethod.NewSlot)
                        {
                            this.formatter.Write(" ");
                            this.formatter.WriteKeyword("override");
                        }
                    }
                    // Declaring type properties are written only inside this branch, so interface
                    // properties and accessor-less properties do not report them.
                    this.WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
                }
            }
            #endregion

            #region WriteEventDeclaration(IEventDeclaration) - provide Delphi syntax

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WriteEventDeclaration(IEventDeclaration)"]/*'/>
            public void WriteEventDeclaration(IEventDeclaration value)
            {
                // Event attributes go on their own line when shown.
                if (this.configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                {
                    if (value.Attributes.Count != 0)
                    {
                        this.WriteCustomAttributeList(value, this.formatter);
                        this.formatter.WriteLine();
                    }
                }

                // The declaring type is resolved to test whether it is an interface; interface
                // events get no visibility keyword or directives.
                ITypeDeclaration declaringType = ((ITypeReference)value.DeclaringType).Resolve();

                // Visibility is the common visibility of the accessors as computed by
                // GetVisibility, defaulting to public.
                if (!declaringType.Interface)
                    this.WriteMethodVisibility(this.GetVisibility(value), this.formatter);

                // The class keyword marks events with at least one static accessor, per IsStatic.
                if (this.IsStatic(value))
                {
                    this.formatter.WriteKeyword("class");
                    this.formatter.Write(" ");
                }

                this.formatter.WriteKeyword("event");
                this.formatter.Write(" ");
                this.WriteDeclaration(value.Name, value, this.formatter);
                this.formatter.Write(": ");
                this.WriteType(value.EventType, this.formatter);
                this.formatter.Write(";");

                // Directives are taken from the add accessor alone, using the same
                // final/abstract/dynamic/override rules as methods.
                if (!declaringType.Interface && value.AddMethod != null)
                {
                    IMethodDeclaration add = value.AddMethod.Resolve();
                    if (add.Final && !add.NewSlot)
                    {
                        this.formatter.Write(" ");
                        this.formatter.WriteKeyword("final");
                    }

                    if (add.Virtual)
                    {
                        if (add.Abstract)
                        {
                            this.formatter.Write(" ");
                            this.formatter.WriteKeyword("abstract");
                        }
                        else if (add.NewSlot && !add.Final)
                        {
                            this.formatter.Write(" ");
                            this.formatter.WriteKeyword("dynamic");
                        }

                        if (!add.NewSlot)
                        {
                            this.formatter.Write(" ");
                            this.formatter.WriteKeyword("override");
                        }
                    }
                }

                // Declaring type and assembly properties are written for every event, interface or
                // not.
                this.WriteDeclaringType(value.DeclaringType as ITypeReference, this.formatter);
            }
            #endregion

            #region Code references

            /// <summary>
            /// Writes the owner chain outermost first, each followed by ".", so a method of Inner
            /// nested in Outer is qualified as "Outer.Inner.".
            /// </summary>
            private void WriteDeclaringTypeReference(ITypeReference reference, IFormatter formatter)
            {
                // Recursion stops at a type whose owner is not a type reference, such as one owned
                // by a module.
                ITypeReference declaring = reference.Owner as ITypeReference;
                if (declaring != null)
                    this.WriteDeclaringTypeReference(declaring, formatter);

                this.WriteType(reference, formatter);
                formatter.Write(".");
            }

            /// <summary>
            /// Builds the dotted name from namespace through owners; e.g. Inner nested in Outer in
            /// namespace N gives "N.Outer.Inner", and a top-level type with an empty namespace
            /// gives just its own name.
            /// </summary>
            private string GetDelphiStyleResolutionScope(ITypeReference reference)
            {
                string name = reference.ToString();

                // Each pass moves one owner outward and prepends its name; the loop ends at the
                // first reference without a type owner.
                while (true)
                {
                    ITypeReference declaring = reference.Owner as ITypeReference;
                    if (declaring == null)
                    {
                        string namespaceName = reference.Namespace;
                        if (namespaceName.Length == 0)
                            return name;

                        return namespaceName + "." + name;
                    }

                    reference = declaring;
                    name = reference.ToString() + "." + name;
                }
            }

            #endregion

            #region Type references

            /// <summary>
            /// Dispatches on the type's interface; the first match returns, and an unmatched type
            /// throws NotSupportedException with its runtime type name.
            /// </summary>
            private void WriteType(IType type, IFormatter formatter)
            {
                ITypeReference referencedType = type as ITypeReference;
                if (referencedType != null)
                {
                    // The namespace-qualified name serves as the tooltip for the written
                    // reference.
                    string name = Helper.GetNameWithResolutionScope(referencedType);
                    this.WriteTypeReference(referencedType, name, referencedType, formatter);
                    return;
                }

                // Arrays print as "array[bounds] of Element"; dimensions without explicit bounds
                // are skipped, so a plain one-dimensional array prints "array of Int32".
                IArrayType arrayType = type as IArrayType;
                if (arrayType != null)
                {
                    formatter.Write("array");

                    IArrayDimensionCollection dimensions = arrayType.Dimensions;
                    bool noLowerBound = true;
                    bool hasBounds = false;
                    for (int i = 0; i < dimensions.Count; i++)
                    {
                        if (i != 0)
                            formatter.Write(", ");

                        // Lower bound 0 with upper -1, or both -1, mean no stated bounds, so
                        // nothing is printed for that dimension.
                        if (dimensions[i].LowerBound == 0 && dimensions[i].UpperBound == -1)
                            continue;
                        if (dimensions[i].LowerBound == -1 && dimensions[i].UpperBound == -1)
                            continue;

                        // The opening bracket is written once, at the first dimension that has
                        // bounds.
                        if (noLowerBound)
                        {
                            noLowerBound = false;
                            hasBounds = true;

                            formatter.Write("[");
                        }

                        // A -1 bound is left blank; e.g. lower 1, upper 5 gives "1..5", and lower
                        // 1 with upper -1 gives "1..".
                        formatter.Write(dimensions[i].LowerBound != -1 ? dimensions[i].LowerBound.ToString() : "");
                        formatter.Write("..");
                        formatter.Write(dimensions[i].UpperBound != -1 ? dimensions[i].UpperBound.ToString() : "");
                    }

                    if (hasBounds)
                        formatter.Write("]");

                    formatter.Write(" of ");
                    this.WriteType(arrayType.ElementType, formatter);
                    return;
                }

                // Pointers print with a leading caret, e.g. "^Int32".
                IPointerType pointerType = type as IPointerType;
                if (pointerType != null)
                {
                    formatter.Write("^");
                    this.WriteType(pointerType.ElementType, formatter);
                    return;
                }

                // By-reference types print as their element type; the var/out keyword is added
                // separately in WriteParameterDeclaration.
                IReferenceType referenceType = type as IReferenceType;
                if (referenceType != null)
                {
                    this.WriteType(referenceType.ElementType, formatter);
                    return;
                }

                // Optional and required modifiers print after the element type as
                // "Optional(Modifier)" or "Required(Modifier)".
                IOptionalModifier optionalModifier = type as IOptionalModifier;
                if (optionalModifier != null)
                {
                    this.WriteType(optionalModifier.ElementType, formatter);

                    formatter.Write(" ");
                    formatter.WriteKeyword("Optional");
                    formatter.Write("(");
                    this.WriteType(optionalModifier.Modifier, formatter);
                    formatter.Write(")");
                    return;
                }

                IRequiredModifier requiredModifier = type as IRequiredModifier;
                if (requiredModifier != null)
                {
                    this.WriteType(requiredModifier.ElementType, formatter);
                    formatter.Write(" ");
                    formatter.WriteKeyword("Required");
                    formatter.Write("(");
                    this.WriteType(requiredModifier.Modifier, formatter);
                    formatter.Write(")");
                    return;
                }

                // Function pointers print as "ReturnType *(P1, P2)" with parameter types only.
                IFunctionPointer functionPointer = type as IFunctionPointer;
                if (functionPointer != null)
                {
                    this.WriteType(functionPointer.ReturnType.Type, formatter);
                    formatter.Write(" *(");
                    for (int i = 0; i < functionPointer.Parameters.Count; i++)
                    {
                        if (i != 0)
                            formatter.Write(", ");

                        this.WriteType(functionPointer.Parameters[i].ParameterType, formatter);
                    }
                    formatter.Write(")");

                    return;
                }

                // Generic parameters print as their bare name.
                IGenericParameter genericParameter = type as IGenericParameter;
                if (genericParameter != null)
                {
                    formatter.Write(genericParameter.Name);
                    return;
                }

                IGenericArgument genericArgument = type as IGenericArgument;
                // Generic arguments are resolved first; a parameter result is written as a
                // reference whose target text is the name plus ".code", anything else is written
                // recursively.
                if (genericArgument != null)
                {
                    IType resolvedParameter = genericArgument.Resolve();

                    IGenericParameter genericTypeParameter = resolvedParameter as IGenericParameter;
                    if (genericTypeParameter != null)
                    {
                        string uri = genericTypeParameter.Name + ".code";
                        formatter.WriteReference(genericTypeParameter.Name, uri, null);
                    }
                    else
                        this.WriteType(resolvedParameter, formatter);

                    return;
                }

                // Reference-type and value-type constraints print as the class and record keywords
                // inside constraint lists.
                IReferenceTypeConstraint referenceTypeConstraint = type as IReferenceTypeConstraint;
                if (referenceTypeConstraint != null)
                {
                    formatter.WriteKeyword("class");
                    return;
                }

                IValueTypeConstraint valueTypeConstraint = type as IValueTypeConstraint;
                if (valueTypeConstraint != null)
                {
                    formatter.WriteKeyword("record");
                    return;
                }

                throw new NotSupportedException("Unsupported IType: " + type.GetType().FullName);
            }

            /// <summary>
            /// Prefix written before the member keyword: visibility only for declarations without a
            /// body, then "class" for static members. Interface members get neither.
            /// </summary>
            private void WriteMethodAttributes(IMethodDeclaration methodDeclaration, IFormatter formatter)
            {
                ITypeDeclaration declaringType = ((ITypeReference)methodDeclaration.DeclaringType).Resolve();
                if (!declaringType.Interface)
                {
                    // With a body the member is in its qualified implementation form, so
                    // visibility is not repeated there.
                    if (methodDeclaration.Body == null)
                        this.WriteMethodVisibility(methodDeclaration.Visibility, formatter);

                    if (methodDeclaration.Static)
                    {
                        formatter.WriteKeyword("class");
                        formatter.Write(" ");
                    }
                }
            }

            /// <summary>
            /// Trailing directives for declarations without a body; members of interfaces get none.
            /// </summary>
            private void WriteMethodDirectives(IMethodDeclaration methodDeclaration, IFormatter formatter)
            {
                ITypeDeclaration declaringType = ((ITypeReference)methodDeclaration.DeclaringType).Resolve();
                if (!declaringType.Interface)
                {
                    // The external keyword is written when an attribute named MethodImplAttribute
                    // in namespace "System" is found, looked up first in mscorlib then in the
                    // second assembly name GetCustomAttribute tries.
                    if (this.GetCustomAttribute(methodDeclaration, "System", "MethodImplAttribute") != null)
                    {
                        formatter.Write(" ");
                        formatter.WriteKeyword("external");
                    }

                    // Same final/abstract/dynamic/override rules as for properties and events;
                    // e.g. a virtual new-slot non-final method gets " dynamic", a plain override
                    // gets " override".
                    if (methodDeclaration.Final && !methodDeclaration.NewSlot)
                    {
                        formatter.Write(" ");
                        formatter.WriteKeyword("final");
                    }

                    if (methodDeclaration.Virtual)
                    {
                        if (methodDeclaration.Abstract)
                        {
                            formatter.Write(" ");
                            formatter.WriteKeyword("abstract");
                        }
                        else if (methodDeclaration.NewSlot && !methodDeclaration.Final)
                        {
                            formatter.Write(" ");
                            formatter.WriteKeyword("dynamic");
                        }

                        if (!methodDeclaration.NewSlot)
                        {
                            formatter.Write(" ");
                            formatter.WriteKeyword("override");
                        }
                    }
                }
            }

            /// <summary>
            /// Writes "[attrs ][var |out ]name: Type[ = default]"; configuration may be null, as
            /// when building tooltips, and then attributes are skipped.
            /// </summary>
            private void WriteParameterDeclaration(IParameterDeclaration value, IFormatter formatter, ILanguageWriterConfiguration configuration)
            {
                if (configuration != null)
                {
                    if (configuration["AttributesConfiguration"] == Reflector.SR.STR_SHOW)
                    {
                        // write attributes
                        if (value.Attributes.Count != 0)
                        {
                            this.WriteCustomAttributeList(value, formatter);
                            formatter.Write(" ");
                        }
                    }
                }

                // write parameter definition
                IType type = value.ParameterType;

                // write parameter type and kind
                IReferenceType referenceType = type as IReferenceType;
                // By-reference parameters become out when an OutAttribute from
                // System.Runtime.InteropServices is present, and var otherwise.
                if (referenceType != null)
                {
                    if (this.GetCustomAttribute(value, "System.Runtime.InteropServices", "OutAttribute") != null)
                        formatter.WriteKeyword("out");
                    else
                        formatter.WriteKeyword("var");

                    formatter.Write(" ");
                }

                // write parameter name
                if (value.Name != null && value.Name.Length > 0)
                    this.WriteIdentifier(value.Name, formatter);
                else
                {
                    // A parameter without a name is shown as "[unnamed" plus its type plus "]",
                    // followed by the usual ": Type".
                    formatter.Write("[unnamed");
                    if (type != null)
                    {
                        this.WriteType(type, formatter);
                    }

                    formatter.Write("]");
                }

                // write parameter delimiter
                formatter.Write(": ");

                // write parameter type
                if (type != null)
                    this.WriteType(type, formatter);
                else
                    formatter.Write("[Type?no class");

                // write parameter default value
                IExpression defaultValue = this.GetDefaultParameterValue(value);
                // A default value comes only from a single literal argument of
                // DefaultParameterValueAttribute in mscorlib.
                if (defaultValue != null)
                {
                    formatter.Write(" = ");
                    this.WriteExpression(defaultValue, formatter);
                }
            }

            /// <summary>
            /// Parameters are separated by "; " as in Pascal signatures, e.g. "a: Int32; var b:
            /// String".
            /// </summary>
            private void WriteParameterDeclarationList(IParameterDeclarationCollection parameters, IFormatter formatter, ILanguageWriterConfiguration configuration)
            {
                // write parameter list
                for (int i = 0; i < parameters.Count; i++)
                {
                    IParameterDeclaration parameter = parameters[i];
                    IType type = parameter.ParameterType;
                    // A last parameter with no type is skipped entirely; a typeless parameter
                    // elsewhere is still written with a placeholder type.
                    if (type == null && i + 1 == parameters.Count)
                    {
                        continue;
                    }

                    // The separator goes before every parameter except index 0.
                    if (i != 0)
                        formatter.Write("; ");

                    this.WriteParameterDeclaration(parameter, formatter, configuration);
                }
            }
            #endregion

            #region Custom attribute references

            /// <summary>Emits a comma\space-separated list of data about <paramref name="customAttribute"/>
            /// to <paramref name="formatter"/> using the Delphi calling conventions for a type.</summary>
            /// <param name="customAttribute">a collection of custom attributes to export</param>
            /// <param name="formatter">the destination for the resulting text</param>
            private void WriteCustomAttribute(ICustomAttribute customAttribute, IFormatter formatter)
            {
                // The attribute's declaring type is used as an ITypeReference; its simple name
                // becomes the printed attribute name.
                ITypeReference declaringType = customAttribute.Constructor.DeclaringType as ITypeReference;
                string typeName = declaringType.Name;
                // A trailing "Attribute" (9 characters) is removed, so "ObsoleteAttribute" becomes
                // "Obsolete"; a type named just "Attribute" becomes an empty name.
                if (typeName.EndsWith("Attribute"))
                    typeName = typeName.Substring(0, typeName.Length - 9);

                // The name is written as a reference whose tooltip is the constructor description
                // and whose target is the constructor.
                this.WriteReference(typeName, this.GetMethodReferenceDescription(customAttribute.Constructor), customAttribute.Constructor, formatter);

                // write attribute parameters
                IExpressionCollection arguments = customAttribute.Arguments;
                // Arguments are parenthesised and comma-separated only when present, e.g.
                // "Obsolete('x')".
                if (arguments.Count != 0)
                {
                    formatter.Write("(");
                    for (int i = 0; i < arguments.Count; i++)
                    {
                        if (i != 0)
                            formatter.Write(", ");

                        this.WriteExpression(arguments[i], formatter);
                    }

                    formatter.Write(")");
                }
            }

            /// <summary>
            /// Emits a list of custom attributes for <paramref name="provider"/> to
            /// <paramref name="formatter"/> using the Delphi calling conventions for a type.
            /// </summary>
            /// <param name="provider"></param>
            /// <param name="formatter"></param>
            private void WriteCustomAttributeList(Reflector.CodeModel.ICustomAttributeProvider provider, IFormatter formatter)
            {
                // ParamArrayAttribute from mscorlib is filtered out because params arrays are not
                // shown as attributes; if nothing remains, nothing is written.
                ArrayList customAttributes = new ArrayList();

                for (int i = 0; i < provider.Attributes.Count; i++)
                {
                    ICustomAttribute customAttribute = provider.Attributes[i];
                    if (!IsType(customAttribute.Constructor.DeclaringType, "System", "ParamArrayAttribute", "mscorlib"))
                        customAttributes.Add(customAttribute);
                }

                if (customAttributes.Count > 0)
                {
                    string keyword = null;

                    IAssembly assembly = provider as IAssembly;
                    if (assembly != null)
                        keyword = "assembly";

                    IModule module = provider as IModule;
                    if (module != null)
                        keyword = "module";

                    // Non-assembly, non-module providers get one bracket pair for all attributes,
                    // e.g. "[Serializable, Obsolete]".
                    if (assembly == null && module == null)
                    {
                        formatter.Write("[");
                        if (keyword != null)
                        {
                            formatter.WriteKeyword(keyword);
                            formatter.Write(": ");
                        }

                        for (int i = 0; i < customAttributes.Count; i++)
                        {
                            if (i != 0)
                                formatter.Write(", ");

                            ICustomAttribute attribute = (ICustomAttribute)customAttributes[i];
                            this.WriteCustomAttribute(attribute, formatter);
                        }

                        formatter.Write("]");
                    }
                    else
                    {
                        // Assembly and module attributes are written one per bracket with their
                        // target keyword, e.g. "[assembly: AssemblyTitle('x')]", each on its own
                        // line.
                        for (int i = 0; i < customAttributes.Count; i++)
                        {
                            ICustomAttribute attribute = (ICustomAttribute)customAttributes[i];

                            formatter.Write("[");
                            formatter.WriteKeyword(keyword);
                            formatter.Write(": ");
                            this.WriteCustomAttribute(attribute, formatter);
                            formatter.Write("]");
                            // No newline after the last attribute; callers add their own line
                            // break.
                            if (i != customAttributes.Count - 1)
                                formatter.WriteLine();
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// Writes "&lt;A, B&gt;" for a non-empty collection and nothing for an empty one.
            /// </summary>
            private void WriteGenericArgumentList(ITypeCollection parameters, IFormatter formatter)
            {
                if (parameters.Count > 0)
                {
                    formatter.Write("<");
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        if (i != 0)
                            formatter.Write(", ");

                        this.WriteType(parameters[i], formatter);
                    }
                    formatter.Write(">");
                }
            }

            /// <summary>
            /// Writes one "where" clause for all constrained parameters, e.g. "where T is
            /// IComparable, U is class;", and nothing if no parameter has constraints.
            /// </summary>
            private void WriteGenericParameterConstraintList(ITypeCollection parameters, IFormatter formatter)
            {
                if (parameters.Count > 0)
                {
                    // Stays true until the first constrained parameter is seen; it chooses between
                    // the "where" keyword and a ", " separator and later decides whether the
                    // closing ";" is needed.
                    bool where = true;
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        IGenericParameter parameter = parameters[i] as IGenericParameter;
                        if (parameter != null && parameter.Constraints.Count > 0)
                        {
                            if (where)
                            {
                                formatter.WriteKeyword("where");
                                formatter.Write(" ");
                                where = false;
                            }
                            else
                                formatter.Write(", ");

                            for (int j = 0; j < parameter.Constraints.Count; j++)
                            {
                                if (j != 0)
                                    formatter.Write(", ");

                                formatter.Write(parameter.Name);
                                formatter.Write(" ");
                                // A default-constructor constraint is written with the constructor
                                // keyword; every other constraint is written as "is" followed by
                                // its type.
                                if (parameter.Constraints[j] is IDefaultConstructorConstraint)
                                {
                                    formatter.WriteKeyword("constructor");
                                    formatter.Write(" ");
                                    formatter.WriteKeyword("constructor");
                                }
                                else
                                {
                                    formatter.WriteKeyword("is");
                                    formatter.Write(" ");
                                    this.WriteType(parameter.Constraints[j], formatter);
                                }
                            }
                        }
                    }

                    // The semicolon and newline are written only when at least one constraint was
                    // written.
                    if (!where)
                    {
                        formatter.Write(";");
                        formatter.WriteLine();
                    }
                }
            }


            #region Expressions - provide Delphi syntax

            /// <summary>
            /// Writes <paramref name="value"/> to this formatter using Delphi syntax.
            /// </summary>
            public void WriteExpression(IExpression value)
            {
                // Public entry point; renders to the writer's own formatter.
                this.WriteExpression(value, this.formatter);
            }

            /// <summary>
            /// Tests the expression's interfaces in this order and hands it to the first match;
            /// order matters when a node implements several of them, since later checks are never
            /// reached. An unmatched node becomes a "Cannot disassemble" comment.
            /// </summary>
            private void WriteExpression(IExpression value, IFormatter formatter)
            {
                // A null expression throws rather than writing nothing, so callers check optional
                // expressions such as initializers first.
                if (value == null)
                    throw new ArgumentNullException(Reflector.SR.PARAM_Value);

                if (value is ILiteralExpression)
                {
                    this.WriteLiteralExpression(value as ILiteralExpression, formatter);
                    return;
                }

                if (value is ITypeOfExpression)
                {
                    this.WriteTypeOfExpression(value as ITypeOfExpression, formatter);
                    return;
                }

                if (value is IFieldOfExpression)
                {
                    this.WriteFieldOfExpression(value as IFieldOfExpression, formatter);
                    return;
                }

                if (value is IMethodOfExpression)
                {
                    this.WriteMethodOfExpression(value as IMethodOfExpression, formatter);
                    return;
                }

                if (value is IMemberInitializerExpression)
                {
                    this.WriteMemberInitializerExpression(value as IMemberInitializerExpression, formatter);
                    return;
                }

                if (value is ITypeReferenceExpression)
                {
                    this.WriteTypeReferenceExpression(value as ITypeReferenceExpression, formatter);
                    return;
                }

                if (value is IFieldReferenceExpression)
                {
                    this.WriteFieldReferenceExpression(value as IFieldReferenceExpression, formatter);
                    return;
                }

                if (value is IEventReferenceExpression)
                {
                    this.WriteEventReferenceExpression(value as IEventReferenceExpression, formatter);
                    return;
                }

                if (value is IMethodReferenceExpression)
                {
                    this.WriteMethodReferenceExpression(value as IMethodReferenceExpression, formatter);
                    return;
                }

                if (value is IArgumentListExpression)
                {
                    this.WriteArgumentListExpression(value as IArgumentListExpression, formatter);
                    return;
                }

                if (value is IStackAllocateExpression)
                {
                    this.WriteStackAllocateExpression(value as IStackAllocateExpression, formatter);
                    return;
                }

                if (value is IPropertyReferenceExpression)
                {
                    this.WritePropertyReferenceExpression(value as IPropertyReferenceExpression, formatter);
                    return;
                }

                if (value is IArrayCreateExpression)
                {
                    this.WriteArrayCreateExpression(value as IArrayCreateExpression, formatter);
                    return;
                }

                if (value is IBlockExpression)
                {
                    this.WriteBlockExpression(value as IBlockExpression, formatter);
                    return;
                }

                if (value is IBaseReferenceExpression)
                {
                    this.WriteBaseReferenceExpression(value as IBaseReferenceExpression, formatter);
                    return;
                }

                if (value is IUnaryExpression)
                {
                    this.WriteUnaryExpression(value as IUnaryExpression, formatter);
                    return;
                }

                if (value is IBinaryExpression)
                {
                    this.WriteBinaryExpression(value as IBinaryExpression, formatter);
                    return;
                }

                // The try-cast and can-cast checks come before the plain cast check, so a node
                // implementing both is written in the more specific form.
                if (value is ITryCastExpression)
                {
                    this.WriteTryCastExpression(value as ITryCastExpression, formatter);
                    return;
                }

                if (value is ICanCastExpression)
                {
                    this.WriteCanCastExpression(value as ICanCastExpression, formatter);
                    return;
                }

                if (value is ICastExpression)
                {
                    this.WriteCastExpression(value as ICastExpression, formatter);
                    return;
                }

                if (value is IConditionExpression)
                {
                    this.WriteConditionExpression(value as IConditionExpression, formatter);
                    return;
                }

                if (value is IDelegateCreateExpression)
                {
                    this.WriteDelegateCreateExpression(value as IDelegateCreateExpression, formatter);
                    return;
                }

                if (value is IAnonymousMethodExpression)
                {
                    this.WriteAnonymousMethodExpression(value as IAnonymousMethodExpression, formatter);
                    return;
                }

                if (value is IArgumentReferenceExpression)
                {
                    this.WriteArgumentReferenceExpression(value as IArgumentReferenceExpression, formatter);
                    return;
                }

                if (value is IVariableDeclarationExpression)
                {
                    this.WriteVariableDeclarationExpression(value as IVariableDeclarationExpression, formatter);
                    return;
                }

                if (value is IVariableReferenceExpression)
                {
                    this.WriteVariableReferenceExpression(value as IVariableReferenceExpression, formatter);
                    return;
                }

                if (value is IPropertyIndexerExpression)
                {
                    this.WritePropertyIndexerExpression(value as IPropertyIndexerExpression, formatter);
                    return;
                }

                if (value is IArrayIndexerExpression)
                {
                    this.WriteArrayIndexerExpression(value as IArrayIndexerExpression, formatter);
                    return;
                }

                if (value is IMethodInvokeExpression)
                {
                    this.WriteMethodInvokeExpression(value as IMethodInvokeExpression, formatter);
                    return;
                }

                if (value is IDelegateInvokeExpression)
                {
                    this.WriteDelegateInvokeExpression(value as IDelegateInvokeExpression, formatter);
                    return;
                }

                if (value is IObjectCreateExpression)
                {
                    this.WriteObjectCreateExpression(value as IObjectCreateExpression, formatter);
                    return;
                }

                if (value is IThisReferenceExpression)
                {
                    this.WriteThisReferenceExpression(value as IThisReferenceExpression, formatter);
                    return;
                }

                if (value is IAddressOfExpression)
                {
                    this.WriteAddressOfExpression(value as IAddressOfExpression, formatter);
                    return;
                }

                if (value is IAddressReferenceExpression)
                {
                    this.WriteAddressReferenceExpression(value as IAddressReferenceExpression, formatter);
                    return;
                }

                if (value is IAddressOutExpression)
                {
                    this.WriteAddressOutExpression(value as IAddressOutExpression, formatter);
                    return;
                }

                if (value is IAddressDereferenceExpression)
                {
                    this.WriteAddressDereferenceExpression(value as IAddressDereferenceExpression, formatter);
                    return;
                }

                if (value is ISizeOfExpression)
                {
                    this.WriteSizeOfExpression(value as ISizeOfExpression, formatter);
                    return;
                }

                if (value is ITypeOfTypedReferenceExpression)
                {
                    this.WriteTypeOfTypedReferenceExpression(value as ITypeOfTypedReferenceExpression, formatter);
                    return;
                }

                if (value is IValueOfTypedReferenceExpression)
                {
                    this.WriteValueOfTypedReferenceExpression(value as IValueOfTypedReferenceExpression, formatter);
                    return;
                }

                if (value is IGenericDefaultExpression)
                {
                    this.WriteGenericDefaultExpression(value as IGenericDefaultExpression, formatter);
                    return;
                }

                if (value is IQueryExpression)
                {
                    this.WriteQueryExpression(value as IQueryExpression, formatter);
                    return;
                }

                if (value is ILambdaExpression)
                {
                    this.WriteLambdaExpression(value as ILambdaExpression, formatter);
                    return;
                }

                if (value is ISnippetExpression)
                {
                    this.WriteSnippetExpression(value as ISnippetExpression, formatter);
                    return;
                }

                if (value is IAssignExpression)
                {
                    this.WriteAssignExpression(value as IAssignExpression, formatter);
                    return;
                }

                // Fallback for expression kinds with no writer; output continues after the
                // comment.
                formatter.WriteComment("{ Cannot disassemble " + value.GetType().Name + " }");
            }

            /// <summary>
            /// Comma-separated list with no surrounding brackets; an empty collection writes
            /// nothing.
            /// </summary>
            private void WriteExpressionList(IExpressionCollection value, IFormatter formatter)
            {
                for (int i = 0; i < value.Count; i++)
                {
                    if (i != 0)
                        formatter.Write(", ");

                    this.WriteExpression(value[i], formatter);
                }
            }

            /// <summary>
            /// Prints "default(T)".
            /// </summary>
            private void WriteGenericDefaultExpression(IGenericDefaultExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("default");
                formatter.Write("(");
                this.WriteType(value.GenericArgument, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "__gettype(expr)" for the type of a typed reference.
            /// </summary>
            private void WriteTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("__gettype");
                formatter.Write("(");
                this.WriteExpression(value.Expression, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "__refvalue(expr, Type)".
            /// </summary>
            private void WriteValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("__refvalue");
                formatter.Write("(");
                this.WriteExpression(value.Expression, formatter);
                formatter.Write(", ");
                this.WriteType(value.TargetType, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Object-initializer member assignment, e.g. "Name = value".
            /// </summary>
            private void WriteMemberInitializerExpression(IMemberInitializerExpression value, IFormatter formatter)
            {
                this.WriteMemberReference(value.Member, formatter);
                formatter.Write(" = ");
                this.WriteExpression(value.Value, formatter);
            }

            /// <summary>
            /// Each kind check is independent, so a member implementing several reference
            /// interfaces is written once for each of them.
            /// </summary>
            private void WriteMemberReference(IMemberReference memberReference, IFormatter formatter)
            {
                IFieldReference fieldReference = memberReference as IFieldReference;
                if (fieldReference != null)
                    this.WriteFieldReference(fieldReference, formatter);

                IMethodReference methodReference = memberReference as IMethodReference;
                if (methodReference != null)
                    this.WriteMethodReference(methodReference, formatter);

                IPropertyReference propertyReference = memberReference as IPropertyReference;
                if (propertyReference != null)
                    this.WritePropertyReference(propertyReference, formatter);

                IEventReference eventReference = memberReference as IEventReference;
                if (eventReference != null)
                    this.WriteEventReference(eventReference, formatter);
            }

            /// <summary>
            /// Target of a member access; written as an ordinary expression.
            /// </summary>
            private void WriteTargetExpression(IExpression expression, IFormatter formatter)
            {
                this.WriteExpression(expression, formatter);
            }

            /// <summary>
            /// Prints "typeof(Type)".
            /// </summary>
            private void WriteTypeOfExpression(ITypeOfExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("typeof");
                formatter.Write("(");
                this.WriteType(value.Type, formatter);

                ITypeReference reference = value.Type as ITypeReference;
                // For a type reference with generic arguments but no generic definition the
                // argument count is appended, e.g. "<2>" for a definition with two parameters.
                if (reference != null && reference.GenericArguments.Count > 0 && reference.GenericType == null)
                {
                    formatter.Write("<");
                    formatter.Write(reference.GenericArguments.Count.ToString());
                    formatter.Write(">");
                }

                formatter.Write(")");
            }

            /// <summary>
            /// Prints "fieldof(Type.Field[, Type])".
            /// </summary>
            private void WriteFieldOfExpression(IFieldOfExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("fieldof");
                formatter.Write("(");
                this.WriteType(value.Field.DeclaringType, formatter);
                formatter.Write(".");
                formatter.WriteReference(value.Field.Name, this.GetFieldReferenceDescription(value.Field), value.Field);
                if (value.Type != null)
                {
                    formatter.Write(", ");
                    this.WriteType(value.Type, formatter);
                }

                formatter.Write(")");
            }

            /// <summary>
            /// Prints "methodof(Type.Method[, Type])" with the method name as a reference.
            /// </summary>
            private void WriteMethodOfExpression(IMethodOfExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("methodof");
                formatter.Write("(");
                this.WriteType(value.Method.DeclaringType, formatter);
                formatter.Write(".");
                formatter.WriteReference(value.Method.Name, GetMethodReferenceDescription(value.Method), value.Method);
                if (value.Type != null)
                {
                    formatter.Write(", ");
                    this.WriteType(value.Type, formatter);
                }

                formatter.Write(")");
            }

            /// <summary>
            /// Non-empty initializers print as "array of([a, b])"; otherwise "new Type[dims]" with
            /// the dimension expressions.
            /// </summary>
            private void WriteArrayCreateExpression(IArrayCreateExpression expression, IFormatter formatter)
            {
                IBlockExpression initializer = expression.Initializer;
                if (initializer != null && initializer.Expressions.Count > 0)
                {
                    formatter.WriteKeyword("array");
                    formatter.Write(" ");
                    formatter.WriteKeyword("of");
                    formatter.Write("(");
                    this.WriteBlockExpression(initializer, formatter);
                    formatter.Write(")");
                }
                else
                {
                    formatter.WriteKeyword("new");
                    formatter.Write(" ");
                    this.WriteType(expression.Type, formatter);
                    formatter.Write("[");
                    this.WriteExpressionList(expression.Dimensions, formatter);
                    formatter.Write("]");
                }
            }

            /// <summary>
            /// Square-bracketed comma list, e.g. "[1, 2, 3]".
            /// </summary>
            private void WriteBlockExpression(IBlockExpression value, IFormatter formatter)
            {
                formatter.Write("[");
                this.WriteExpressionList(value.Expressions, formatter);
                formatter.Write("]");
            }

            /// <summary>
            /// Base references print as "inherited " with a trailing space; member writers then
            /// omit the "." after it, giving "inherited Foo".
            /// </summary>
            private void WriteBaseReferenceExpression(IBaseReferenceExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("inherited");
                formatter.Write(" ");
            }

            /// <summary>
            /// Try-casts print as "Type(expr)".
            /// </summary>
            private void WriteTryCastExpression(ITryCastExpression expression, IFormatter formatter)
            {
                this.WriteType(expression.TargetType, formatter);
                formatter.Write("(");
                this.WriteExpression(expression.Expression, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Type tests print as "(expr is Type)".
            /// </summary>
            private void WriteCanCastExpression(ICanCastExpression expression, IFormatter formatter)
            {
                formatter.Write("(");
                this.WriteExpression(expression.Expression, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("is");
                formatter.Write(" ");
                this.WriteType(expression.TargetType, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Casts print as "(expr as Type)".
            /// </summary>
            private void WriteCastExpression(ICastExpression expression, IFormatter formatter)
            {
                formatter.Write("(");
                this.WriteExpression(expression.Expression, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("as");
                formatter.Write(" ");
                this.WriteType(expression.TargetType, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Conditional expressions use the switch keyword followed by condition, then-value and
            /// else-value separated by commas.
            /// </summary>
            private void WriteConditionExpression(IConditionExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("switch");

                this.WriteExpression(expression.Condition, formatter);
                formatter.Write(", ");
                this.WriteExpression(expression.Then, formatter);
                formatter.Write(", ");
                this.WriteExpression(expression.Else, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "new DelegateType(target).Method)".
            /// </summary>
            private void WriteDelegateCreateExpression(IDelegateCreateExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("new");
                formatter.Write(" ");
                this.WriteTypeReference(expression.DelegateType, formatter);
                formatter.Write("(");
                this.WriteTargetExpression(expression.Target, formatter);
                formatter.Write(").");
                this.WriteMethodReference(expression.Method, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "delegate [(params)] begin ... end" with the body indented.
            /// </summary>
            private void WriteAnonymousMethodExpression(IAnonymousMethodExpression value, IFormatter formatter)
            {
                bool lambda = false;

                // The parameter list is written when any parameter has a non-empty name;
                // all-unnamed parameters produce no list.
                for (int i = 0; i < value.Parameters.Count; i++)
                {
                    if (value.Parameters[i].Name != null && value.Parameters[i].Name.Length > 0)
                        lambda = true;
                }

                formatter.WriteKeyword("delegate");
                formatter.Write(" ");
                if (lambda)
                {
                    formatter.Write("(");
                    this.WriteParameterDeclarationList(value.Parameters, formatter, this.configuration);
                    formatter.Write(")");
                    formatter.Write(" ");
                }

                formatter.WriteLine();
                formatter.WriteKeyword("begin");
                formatter.WriteLine();
                formatter.WriteIndent();
                this.WriteBlockStatement(value.Body, formatter);
                formatter.WriteOutdent();
                formatter.WriteLine();
                formatter.WriteKeyword("end");
            }

            /// <summary>
            /// A type used as an expression prints as its type reference.
            /// </summary>
            private void WriteTypeReferenceExpression(ITypeReferenceExpression expression, IFormatter formatter)
            {
                this.WriteTypeReference(expression.Type, formatter);
            }

            /// <summary>
            /// Prints "target.Field", or just "Field" for a static access with no target.
            /// </summary>
            private void WriteFieldReferenceExpression(IFieldReferenceExpression expression, IFormatter formatter)
            {
                if (expression.Target != null)
                {
                    this.WriteTargetExpression(expression.Target, formatter);
                    // After a base reference the "inherited " text already ends in a space, so no
                    // dot is added.
                    if (!(expression.Target is IBaseReferenceExpression))
                        formatter.Write(".");
                }

                this.WriteFieldReference(expression.Field, formatter);
            }

            /// <summary>
            /// Writes the argument name as a reference whose tooltip is its parameter declaration
            /// plus " (argument)", built in a throwaway TextFormatter.
            /// </summary>
            private void WriteArgumentReferenceExpression(IArgumentReferenceExpression expression, IFormatter formatter)
            {
                // The tooltip formatter is created without configuration, so attributes never
                // appear in the tooltip.
                IFormatter description = new TextFormatter();
                this.WriteParameterDeclaration(expression.Parameter.Resolve(), description, null);
                description.Write(" (argument)");

                // A parameter without a name writes nothing at all.
                if (expression.Parameter.Name != null)
                    this.WriteReference(expression.Parameter.Name, description.ToString(), null, formatter);
            }

            /// <summary>
            /// Prints the __arglist keyword.
            /// </summary>
            private void WriteArgumentListExpression(IArgumentListExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("__arglist");
            }

            private void WriteVariableReferenceExpression(IVariableReferenceExpression expression, IFormatter formatter)
            {
                this.WriteVariableReference(expression.Variable, formatter);
            }

            /// <summary>
            /// Resolves the variable and writes its name as a reference whose tooltip is "var name:
            /// Type (local variable)".
            /// </summary>
            private void WriteVariableReference(IVariableReference variableReference, IFormatter formatter)
            {
                IVariableDeclaration resolved = variableReference.Resolve();
                IFormatter description = new TextFormatter();
                this.WriteVariableDeclaration(resolved, description);
                description.Write(" (local variable)");

                formatter.WriteReference(resolved.Name, description.ToString(), null);
            }

            /// <summary>
            /// Indexed property access prints as "target[i, j]".
            /// </summary>
            private void WritePropertyIndexerExpression(IPropertyIndexerExpression expression, IFormatter formatter)
            {
                this.WriteTargetExpression(expression.Target, formatter);
                formatter.Write("[");
                bool flag = true;
                foreach (IExpression expression2 in expression.Indices)
                {
                    if (flag)
                        flag = false;
                    else
                        formatter.Write(", ");

                    this.WriteExpression(expression2, formatter);
                }

                formatter.Write("]");
            }

            /// <summary>
            /// Array element access prints as "target[i, j]".
            /// </summary>
            private void WriteArrayIndexerExpression(IArrayIndexerExpression expression, IFormatter formatter)
            {
                this.WriteTargetExpression(expression.Target, formatter);
                formatter.Write("[");
                for (int i = 0; i < expression.Indices.Count; i++)
                {
                    if (i != 0)
                        formatter.Write(", ");

                    this.WriteExpression(expression.Indices[i], formatter);
                }

                formatter.Write("]");
            }

            /// <summary>
            /// Calls to a method named ReferenceEquals on a type named Object with exactly two
            /// arguments print as "(a == b)"; both names are compared case-insensitively.
            /// </summary>
            private void WriteMethodInvokeExpression(IMethodInvokeExpression expression, IFormatter formatter)
            {
                IMethodReferenceExpression implementsExpression = expression.Method as IMethodReferenceExpression;
                // The check needs a method-reference target that is a type-reference expression;
                // other call shapes fall through to the general form.
                if (implementsExpression != null && expression.Arguments.Count == 2 &&
                    implementsExpression.Target is ITypeReferenceExpression && (implementsExpression.Target as ITypeReferenceExpression).Type.Name.ToLower(CultureInfo.InvariantCulture) == "object" &&
                    expression.Method is IMethodReferenceExpression && (expression.Method as IMethodReferenceExpression).Method.Name.ToLower(CultureInfo.InvariantCulture) == "referenceequals")
                {
                    formatter.Write("(");
                    this.WriteExpression(expression.Arguments[0], formatter);
                    formatter.Write(" == ");
                    this.WriteExpression(expression.Arguments[1], formatter);
                    formatter.Write(")");
                    return;
                }

                // Calls through a method reference print as "target.Method"; any other callee
                // prints as "(callee.Invoke)".
                if (implementsExpression != null)
                    this.WriteMethodReferenceExpression(implementsExpression, formatter);
                else
                {
                    formatter.Write("(");
                    this.WriteExpression(expression.Method, formatter);
                    formatter.Write(".Invoke");
                    formatter.Write(")");
                }

                // Argument parentheses appear only when there are arguments, so a parameterless
                // call prints as "obj.Method".
                if (expression.Arguments.Count > 0)
                {
                    formatter.Write("(");
                    this.WriteExpressionList(expression.Arguments, formatter);
                    formatter.Write(")");
                }
            }

            /// <summary>
            /// Prints "target.Method", with the target parenthesised when it is a binary
            /// expression, e.g. "((a + b)).ToString" since binary expressions add their own
            /// parentheses too.
            /// </summary>
            private void WriteMethodReferenceExpression(IMethodReferenceExpression expression, IFormatter formatter)
            {
                if (expression.Target != null)
                {
                    if (expression.Target is IBinaryExpression)
                    {
                        formatter.Write("(");
                        this.WriteExpression(expression.Target, formatter);
                        formatter.Write(")");
                    }
                    else
                        this.WriteTargetExpression(expression.Target, formatter);

                    // No dot after a base reference, as for fields and properties.
                    if (!(expression.Target is IBaseReferenceExpression))
                        formatter.Write(".");
                }

                this.WriteMethodReference(expression.Method, formatter);
            }

            /// <summary>
            /// Prints "target.Event" or just "Event" without a target.
            /// </summary>
            private void WriteEventReferenceExpression(IEventReferenceExpression expression, IFormatter formatter)
            {
                if (expression.Target != null)
                {
                    this.WriteTargetExpression(expression.Target, formatter);
                    if (!(expression.Target is IBaseReferenceExpression))
                        formatter.Write(".");
                }

                this.WriteEventReference(expression.Event, formatter);
            }

            /// <summary>
            /// Delegate calls print as "target(args)", with the parentheses written even for no
            /// arguments.
            /// </summary>
            private void WriteDelegateInvokeExpression(IDelegateInvokeExpression expression, IFormatter formatter)
            {
                if (expression.Target != null)
                    this.WriteTargetExpression(expression.Target, formatter);

                formatter.Write("(");
                this.WriteExpressionList(expression.Arguments, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "new Type(args) [initializer]"; the constructor, when known, is the reference
            /// target and provides the tooltip.
            /// </summary>
            private void WriteObjectCreateExpression(IObjectCreateExpression value, IFormatter formatter)
            {
                formatter.WriteKeyword("new");
                formatter.Write(" ");
                // Without a constructor the type is written plainly with no tooltip.
                if (value.Constructor != null)
                    this.WriteTypeReference(value.Type as ITypeReference, this.GetMethodReferenceDescription(value.Constructor), value.Constructor, formatter);
                else
                    this.WriteType(value.Type, formatter);

                IBlockExpression initializer = value.Initializer;

                // write constructor call
                if (value.Arguments.Count > 0)
                {
                    formatter.Write("(");
                    this.WriteExpressionList(value.Arguments, formatter);
                    formatter.Write(")");
                }

                // write initializer
                if (initializer != null && initializer.Expressions.Count > 0)
                {
                    // A non-empty initializer follows after a space as a bracketed block
                    // expression.
                    formatter.Write(" ");
                    this.WriteExpression(initializer, formatter);
                }
            }

            /// <summary>
            /// Prints "target.Property" or just "Property" for static access.
            /// </summary>
            private void WritePropertyReferenceExpression(IPropertyReferenceExpression expression, IFormatter formatter)
            {
                if (expression.Target != null)
                {
                    this.WriteTargetExpression(expression.Target, formatter);
                    if (!(expression.Target is IBaseReferenceExpression))
                        formatter.Write(".");
                }

                this.WritePropertyReference(expression.Property, formatter);
            }

            /// <summary>
            /// The this reference prints as the Self keyword.
            /// </summary>
            private void WriteThisReferenceExpression(IThisReferenceExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("Self");
            }

            /// <summary>
            /// Address-of prints as "Addr(expr)".
            /// </summary>
            private void WriteAddressOfExpression(IAddressOfExpression expression, IFormatter formatter)
            {
                formatter.Write("Addr(");
                this.WriteExpression(expression.Expression, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints the __makeref keyword directly followed by the expression.
            /// </summary>
            private void WriteAddressReferenceExpression(IAddressReferenceExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("__makeref");
                this.WriteExpression(expression.Expression, formatter);
            }

            /// <summary>
            /// Prints "out expr" for out arguments.
            /// </summary>
            private void WriteAddressOutExpression(IAddressOutExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("out");
                formatter.Write(" ");
                this.WriteExpression(expression.Expression, formatter);
            }

            /// <summary>
            /// A dereference of an address-of collapses to the inner expression, so "*&amp;x"
            /// prints as "x"; any other dereference prints its operand with no marker.
            /// </summary>
            private void WriteAddressDereferenceExpression(IAddressDereferenceExpression expression, IFormatter formatter)
            {
                IAddressOfExpression addressOfExpression = expression.Expression as IAddressOfExpression;
                if (addressOfExpression != null)
                {
                    this.WriteExpression(addressOfExpression.Expression, formatter);
                    return;
                }
                else
                {
                    this.WriteExpression(expression.Expression, formatter);
                    return;
                }
            }

            /// <summary>
            /// Prints "sizeof(Type)".
            /// </summary>
            private void WriteSizeOfExpression(ISizeOfExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("sizeof");
                formatter.Write("(");
                this.WriteType(expression.Type, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "stackalloc Type[count]".
            /// </summary>
            private void WriteStackAllocateExpression(IStackAllocateExpression expression, IFormatter formatter)
            {
                formatter.WriteKeyword("stackalloc");
                formatter.Write(" ");
                this.WriteType(expression.Type, formatter);
                formatter.Write("[");
                this.WriteExpression(expression.Expression, formatter);
                formatter.Write("]");
            }

            /// <summary>
            /// Parentheses surround the parameters only when there are two or more, e.g. "x =&gt;
            /// body" but "(a, b) =&gt; body"; no parameters gives " =&gt; body".
            /// </summary>
            private void WriteLambdaExpression(ILambdaExpression value, IFormatter formatter)
            {
                if (value.Parameters.Count > 1)
                    formatter.Write("(");

                for (int i = 0; i < value.Parameters.Count; i++)
                {
                    if (i != 0)
                        formatter.Write(", ");

                    this.WriteDeclaration(value.Parameters[i].Name, formatter);
                }

                if (value.Parameters.Count > 1)
                    formatter.Write(")");

                formatter.Write(" ");
                formatter.Write("=>");
                formatter.Write(" ");

                this.WriteExpression(value.Body, formatter);
            }

            /// <summary>
            /// Query expressions are parenthesised; the body moves to an indented new line when it
            /// has clauses or a continuation and stays on the same line otherwise.
            /// </summary>
            private void WriteQueryExpression(IQueryExpression value, IFormatter formatter)
            {
                formatter.Write("(");
                this.WriteFromClause(value.From, formatter);

                // The same condition is tested again after the body so the indent is closed
                // exactly when it was opened.
                if (value.Body.Clauses.Count > 0 || value.Body.Continuation != null)
                {
                    formatter.WriteLine();
                    formatter.WriteIndent();
                }
                else
                    formatter.Write(" ");

                this.WriteQueryBody(value.Body, formatter);

                formatter.Write(")");

                if (value.Body.Clauses.Count > 0 || value.Body.Continuation != null)
                    formatter.WriteOutdent();
            }

            /// <summary>
            /// Each clause is followed by a newline, then the final select or group operation, then
            /// an optional "into" continuation.
            /// </summary>
            private void WriteQueryBody(IQueryBody value, IFormatter formatter)
            {
                for (int i = 0; i < value.Clauses.Count; i++)
                {
                    this.WriteQueryClause(value.Clauses[i], formatter);
                    formatter.WriteLine();
                }

                this.WriteQueryOperation(value.Operation, formatter);

                // A continuation recurses into another query body after "into name".
                if (value.Continuation != null)
                {
                    formatter.Write(" ");
                    this.WriteQueryContinuation(value.Continuation, formatter);
                }
            }

            /// <summary>
            /// Prints "into name", a newline, then the continued query body.
            /// </summary>
            private void WriteQueryContinuation(IQueryContinuation value, IFormatter formatter)
            {
                formatter.WriteKeyword("into");
                formatter.Write(" ");
                this.WriteDeclaration(value.Variable.Name, formatter);
                formatter.WriteLine();
                this.WriteQueryBody(value.Body, formatter);
            }

            /// <summary>
            /// Dispatches by clause kind; an unknown clause kind throws NotSupportedException.
            /// </summary>
            private void WriteQueryClause(IQueryClause value, IFormatter formatter)
            {
                if (value is IWhereClause)
                {
                    this.WriteWhereClause(value as IWhereClause, formatter);
                    return;
                }

                if (value is ILetClause)
                {
                    this.WriteLetClause(value as ILetClause, formatter);
                    return;
                }

                if (value is IFromClause)
                {
                    this.WriteFromClause(value as IFromClause, formatter);
                    return;
                }

                if (value is IJoinClause)
                {
                    this.WriteJoinClause(value as IJoinClause, formatter);
                    return;
                }

                if (value is IOrderClause)
                {
                    this.WriteOrderClause(value as IOrderClause, formatter);
                    return;
                }


                // Reached only for clause kinds other than where, let, from, join and order.
                throw new NotSupportedException();
            }

            /// <summary>
            /// Only select and group operations are supported; others throw.
            /// </summary>
            private void WriteQueryOperation(IQueryOperation value, IFormatter formatter)
            {
                if (value is ISelectOperation)
                {
                    this.WriteSelectOperation(value as ISelectOperation, formatter);
                    return;
                }

                if (value is IGroupOperation)
                {
                    this.WriteGroupOperation(value as IGroupOperation, formatter);
                    return;
                }

                throw new NotSupportedException();
            }

            /// <summary>
            /// Prints "from x in source".
            /// </summary>
            private void WriteFromClause(IFromClause value, IFormatter formatter)
            {
                formatter.WriteKeyword("from");
                formatter.Write(" ");
                this.WriteDeclaration(value.Variable.Name, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("in");
                formatter.Write(" ");
                this.WriteExpression(value.Expression, formatter);
            }

            private void WriteWhereClause(IWhereClause value, IFormatter formatter)
            {
                formatter.WriteKeyword("where");
                formatter.Write(" ");
                this.WriteExpression(value.Expression, formatter);
            }

            private void WriteLetClause(ILetClause value, IFormatter formatter)
            {
                formatter.WriteKeyword("let");
                formatter.Write(" ");
                this.WriteDeclaration(value.Variable.Name, formatter);
                formatter.Write(" = ");
                this.WriteExpression(value.Expression, formatter);
            }

            /// <summary>
            /// Prints "join x in source on a equals b [into g]".
            /// </summary>
            private void WriteJoinClause(IJoinClause value, IFormatter formatter)
            {
                formatter.WriteKeyword("join");
                formatter.Write(" ");
                this.WriteDeclaration(value.Variable.Name, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("in");
                formatter.Write(" ");
                this.WriteExpression(value.In, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("on");
                formatter.Write(" ");
                this.WriteExpression(value.On, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("equals");
                formatter.Write(" ");
                this.WriteExpression(value.Equality, formatter);

                if (value.Into != null)
                {
                    formatter.Write(" ");
                    formatter.WriteKeyword("into");
                    formatter.Write(" ");
                    this.WriteDeclaration(value.Into.Name, formatter);
                }
            }

            /// <summary>
            /// Prints "orderby a, b descending"; ascending adds no keyword.
            /// </summary>
            private void WriteOrderClause(IOrderClause value, IFormatter formatter)
            {
                // True before the first key so no leading comma is written, then false for the
                // rest.
                bool comma = true;
                formatter.WriteKeyword("orderby");
                formatter.Write(" ");
                foreach (IExpressionAndDirection expression in value.ExpressionAndDirections)
                {
                    if (!comma) formatter.Write(", ");
                    comma = false;

                    this.WriteExpression(expression.Expression, formatter);

                    if (expression.Direction == OrderDirection.Descending)
                    {
                        formatter.Write(" ");
                        formatter.WriteKeyword("descending");
                    }
                }
            }

            /// <summary>
            /// Prints "select expr".
            /// </summary>
            private void WriteSelectOperation(ISelectOperation value, IFormatter formatter)
            {
                formatter.WriteKeyword("select");
                formatter.Write(" ");
                this.WriteExpression(value.Expression, formatter);
            }

            /// <summary>
            /// Prints "group item by key".
            /// </summary>
            private void WriteGroupOperation(IGroupOperation value, IFormatter formatter)
            {
                formatter.WriteKeyword("group");
                formatter.Write(" ");
                this.WriteExpression(value.Item, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("by");
                formatter.Write(" ");
                this.WriteExpression(value.Key, formatter);
            }

            /// <summary>
            /// Snippets are written verbatim as a comment.
            /// </summary>
            private void WriteSnippetExpression(ISnippetExpression expression, IFormatter formatter)
            {
                // comment literal
                formatter.WriteComment(expression.Value);
            }

            /// <summary>
            /// Unary operators not listed throw NotSupportedException carrying the operator name.
            /// </summary>
            private void WriteUnaryExpression(IUnaryExpression expression, IFormatter formatter)
            {
                switch (expression.Operator)
                {
                    default: throw new NotSupportedException(expression.Operator.ToString());
                    case UnaryOperator.Negate:
                        formatter.Write("-");
                        this.WriteExpression(expression.Expression, formatter);
                        break; // -a
                    case UnaryOperator.BooleanNot:
                        formatter.WriteKeyword("NOT");
                        formatter.Write(" ");
                        this.WriteExpression(expression.Expression, formatter);
                        break;
                    case UnaryOperator.BitwiseNot:
                        formatter.WriteKeyword("NOT");
                        formatter.Write(" ");
                        this.WriteExpression(expression.Expression, formatter);
                        break;
                    // Pre- and post-forms print the same, so "i++" and "++i" both give "inc(i)",
                    // and both decrements give "dec(i)".
                    case UnaryOperator.PreIncrement:
                    case UnaryOperator.PostIncrement:
                        formatter.Write("inc(");
                        this.WriteExpression(expression.Expression, formatter);
                        formatter.Write(")");
                        break; // inc(a)
                    case UnaryOperator.PreDecrement:
                    case UnaryOperator.PostDecrement:
                        formatter.Write("dec(");
                        this.WriteExpression(expression.Expression, formatter);
                        formatter.Write(")");
                        break; // dec(a)
                }
            }

            /// <summary>
            /// Every binary expression is fully parenthesised, so "a + b * c" prints as "(a + (b *
            /// c))" without needing operator precedence.
            /// </summary>
            private void WriteBinaryExpression(IBinaryExpression expression, IFormatter formatter)
            {
                formatter.Write("(");
                this.WriteExpression(expression.Left, formatter);
                formatter.Write(" ");
                this.WriteBinaryOperator(expression.Operator, formatter);
                formatter.Write(" ");
                this.WriteExpression(expression.Right, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Unlisted operators throw NotSupportedException carrying the operator name.
            /// </summary>
            private void WriteBinaryOperator(BinaryOperator operatorType, IFormatter formatter)
            {
                switch (operatorType)
                {
                    default: throw new NotSupportedException(operatorType.ToString());
                    case BinaryOperator.Add: formatter.Write("+"); break;
                    case BinaryOperator.Subtract: formatter.Write("-"); break;
                    case BinaryOperator.Multiply: formatter.Write("*"); break;
                    case BinaryOperator.Divide: formatter.WriteKeyword("Div"); break;
                    case BinaryOperator.Modulus: formatter.WriteKeyword("mod"); break;
                    case BinaryOperator.ShiftLeft: formatter.WriteKeyword("shl"); break;
                    case BinaryOperator.ShiftRight: formatter.WriteKeyword("shr"); break;
                    // Identity and value comparisons share "=" and "<>"; bitwise and boolean
                    // and/or share the same keywords.
                    case BinaryOperator.IdentityEquality:
                    case BinaryOperator.ValueEquality: formatter.Write("="); break;
                    case BinaryOperator.IdentityInequality:
                    case BinaryOperator.ValueInequality: formatter.Write("<>"); break;
                    case BinaryOperator.BitwiseOr: formatter.WriteKeyword("or"); break;
                    case BinaryOperator.BitwiseAnd: formatter.WriteKeyword("and"); break;
                    case BinaryOperator.BitwiseExclusiveOr: formatter.WriteKeyword("xor"); break;
                    case BinaryOperator.BooleanOr: formatter.WriteKeyword("or"); break;
                    case BinaryOperator.BooleanAnd: formatter.WriteKeyword("and"); break;
                    case BinaryOperator.LessThan: formatter.Write("<"); break;
                    case BinaryOperator.LessThanOrEqual: formatter.Write("<="); break;
                    case BinaryOperator.GreaterThan: formatter.Write(">"); break;
                    case BinaryOperator.GreaterThanOrEqual: formatter.Write(">="); break;
                }
            }

            /// <summary>
            /// Builds a Pascal string literal: printable runs go in single quotes and control
            /// characters become "#code" outside quotes. For example "ab" + newline + "cd" becomes
            /// 'ab'#10'cd'.
            /// </summary>
            private string QuoteSnippetString(string value)
            {
                bool inSingle = false;
                StringBuilder builder = new StringBuilder(value.Length + 5);

                // An empty string returns the empty quoted literal '' from the end of the method.
                if (value != null && value.Length > 0)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        char ch = value[i];
                        // Characters below space close any open quoted run before the "#" code is
                        // appended.
                        if (ch < ' ')
                        {
                            if (inSingle)
                            {
                                builder.Append('\'');
                                inSingle = false;
                            }

                            builder.Append('#');
                            builder.Append(((ushort)ch).ToString());
                        }
                        else if (ch == '\'')
                        {
                            // Inside a quoted run a quote is doubled; outside one a single quote
                            // is appended and the run state is left unchanged.
                            if (inSingle)
                                builder.Append("''");
                            else
                                builder.Append("'");
                        }
                        else
                        {
                            if (!inSingle)
                            {
                                builder.Append('\'');
                                inSingle = true;
                            }

                            builder.Append(ch);
                        }
                    }

                    // Closes the last quoted run, if any.
                    if (inSingle)
                    {
                        builder.Append('\'');
                        inSingle = false;
                    }

                    return builder.ToString();
                }

                return "''";
            }

            /// <summary>
            /// Picks the literal form by runtime type of the value: nil, #code for chars, quoted
            /// strings, integers through WriteNumber, invariant-culture floats, true/false and
            /// "$hh" byte arrays. Any other type throws ArgumentException.
            /// </summary>
            private void WriteLiteralExpression(ILiteralExpression value, IFormatter formatter)
            {
                if (value.Value == null)
                {
                    formatter.WriteLiteral("nil");
                    return;
                }

                // A char prints as its code, e.g. 'A' gives "#65".
                if (value.Value is char)
                {
                    formatter.WriteLiteral("#" + ((ushort)((char)value.Value)).ToString());
                    return;
                }

                if (value.Value is string)
                {
                    formatter.WriteLiteral(this.QuoteSnippetString((string)value.Value));
                    return;
                }

                // Each integer width is boxed as IConvertible so WriteNumber can read its value
                // and format it in decimal or hex.
                if (value.Value is byte)
                {
                    this.WriteNumber((IConvertible)(byte)value.Value, formatter);
                    return;
                }

                if (value.Value is sbyte)
                {
                    this.WriteNumber((IConvertible)(sbyte)value.Value, formatter);
                    return;
                }

                if (value.Value is short)
                {
                    this.WriteNumber((IConvertible)(short)value.Value, formatter);
                    return;
                }

                if (value.Value is ushort)
                {
                    this.WriteNumber((IConvertible)(ushort)value.Value, formatter);
                    return;
                }

                if (value.Value is int)
                {
                    this.WriteNumber((IConvertible)(int)value.Value, formatter);
                    return;
                }

                if (value.Value is uint)
                {
                    this.WriteNumber((IConvertible)(uint)value.Value, formatter);
                    return;
                }

                if (value.Value is long)
                {
                    this.WriteNumber((IConvertible)(long)value.Value, formatter);
                    return;
                }

                if (value.Value is ulong)
                {
                    this.WriteNumber((IConvertible)(ulong)value.Value, formatter);
                    return;
                }

                // Floats use the invariant culture so the decimal separator is always ".".
                if (value.Value is float)
                {
                    formatter.WriteLiteral(((float)value.Value).ToString(CultureInfo.InvariantCulture));
                    return;
                }

                // Doubles use the "r" round-trip format so the printed text parses back to the
                // same value.
                if (value.Value is double)
                {
                    formatter.WriteLiteral(((double)value.Value).ToString("r", CultureInfo.InvariantCulture));
                    return;
                }

                if (value.Value is decimal)
                {
                    formatter.WriteLiteral(((decimal)value.Value).ToString(CultureInfo.InvariantCulture));
                    return;
                }

                if (value.Value is bool)
                {
                    formatter.WriteLiteral((bool)value.Value ? "true" : "false");
                    return;
                }

                // Byte arrays print as a bracketed list of two-digit lower-case hex bytes, e.g.
                // "[$0a, $ff]".
                if (value.Value is byte[])
                {
                    formatter.Write("[");
                    byte[] array = (byte[])value.Value;
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (i != 0)
                            formatter.Write(", ");
                        formatter.WriteLiteral("$" + array[i].ToString("x2", CultureInfo.InvariantCulture));
                    }
                    formatter.Write("]");
                    return;
                }

                // Reached for value types with no branch above.
                throw new ArgumentException(Reflector.SR.UnsupportedValueType, Reflector.SR.PARAM_Value);
            }

            /// <summary>
            /// Writes an integer literal either as "$" plus lower-case hex digits or as
            /// invariant-culture decimal, as chosen by GetNumberFormat.
            /// </summary>
            private void WriteNumber(IConvertible value, IFormatter formatter)
            {
                IFormattable raw = (IFormattable)value; // works ok for enum values - since they satisfy  this constraint.
                switch (this.GetNumberFormat(value))
                {
                    case IntegerLiteralFormat.Hexadecimal:
                        formatter.WriteLiteral("$" + raw.ToString("x", CultureInfo.InvariantCulture));
                        break;
                    
                    case IntegerLiteralFormat.Decimal:
                    default:
                        formatter.WriteLiteral(raw.ToString(null, CultureInfo.InvariantCulture));
                        break;
                }
            }

            /// <summary>
            /// Returns the configured format unless it is Auto; Auto picks decimal for small or
            /// round numbers and hex for the rest.
            /// </summary>
            private  IntegerLiteralFormat GetNumberFormat(IConvertible value)
            {
                IntegerLiteralFormat integerLiteralFormat = this.m_IntegerLiteralFormat;
                if (integerLiteralFormat == IntegerLiteralFormat.Auto)
                {
                    // ulong values are cast to long, so values above long.MaxValue become negative
                    // and therefore print in decimal under Auto.
                    long number = (value is ulong) ? ((long)((ulong)((object)value))) : value.ToInt64(CultureInfo.InvariantCulture);
                    // Anything below 16, negative values included, prints in decimal, e.g. 15 and
                    // -5.
                    if (number < 16) return IntegerLiteralFormat.Decimal;
                    // Multiples of 10 under 1000 stay decimal, e.g. 200; other values switch to
                    // hex, e.g. 255 gives "$ff" and 1000 gives "$3e8".
                    if (((number % 10) == 0) && (number < 1000)) return IntegerLiteralFormat.Decimal;
                    return IntegerLiteralFormat.Hexadecimal;
                }
                else
                {
                    return integerLiteralFormat;
                }
            }

            #endregion

            #region Type References - provide Delphi syntax



            /// <summary>
            /// Convenience overload that routes through WriteType so the namespace-qualified
            /// tooltip is added.
            /// </summary>
            private void WriteTypeReference(ITypeReference typeReference, IFormatter formatter)
            {
                this.WriteType(typeReference, formatter);
            }

            /// <summary>
            /// Writes the type name as a reference; a constructed generic links to its generic
            /// definition and appends its arguments, e.g. "List&lt;Int32&gt;".
            /// </summary>
            private void WriteTypeReference(ITypeReference typeReference, string description, object target, IFormatter formatter)
            {
                string name = typeReference.Name;
                // Only System-namespace types are renamed, and only when their simple name is a
                // key in specialTypeNames.
                if (typeReference.Namespace == "System" && specialTypeNames.Contains(name))
                    name = (string)specialTypeNames[name];

                // For a constructed generic the reference target is the definition rather than the
                // passed target.
                if (typeReference.GenericType != null)
                {
                    this.WriteReference(name, description, typeReference.GenericType, formatter);
                    this.WriteGenericArgumentList(typeReference.GenericArguments, formatter);
                }
                else
                    this.WriteReference(name, description, target, formatter);
            }
            #endregion

            #region Field References - provide Delphi syntax

            /// <summary>
            /// Field name as a reference with a "Type Owner.Name;" tooltip.
            /// </summary>
            private void WriteFieldReference(IFieldReference fieldReference, IFormatter formatter)
            {
                this.WriteReference(fieldReference.Name, GetFieldReferenceDescription(fieldReference), fieldReference, formatter);
            }
            #endregion
            #region Method References - provide Delphi syntax

            /// <summary>
            /// Generic method instances link to their generic definition and append their type
            /// arguments; other methods link to themselves.
            /// </summary>
            private void WriteMethodReference(IMethodReference methodReference, IFormatter formatter)
            {
                if (methodReference.GenericMethod != null)
                {
                    this.WriteReference(methodReference.Name, GetMethodReferenceDescription(methodReference), methodReference.GenericMethod, formatter);
                    this.WriteGenericArgumentList(methodReference.GenericArguments, formatter);
                }
                else
                    this.WriteReference(methodReference.Name, GetMethodReferenceDescription(methodReference), methodReference, formatter);
            }
            #endregion
            #region Property References - provide Delphi syntax

            /// <summary>
            /// Property name as a reference with the property tooltip.
            /// </summary>
            private void WritePropertyReference(IPropertyReference propertyReference, IFormatter formatter)
            {
                this.WriteReference(propertyReference.Name, GetPropertyReferenceDescription(propertyReference), propertyReference, formatter);
            }

            #endregion
            #region Event References - provide Delphi syntax

            /// <summary>
            /// Event name as a reference with the event tooltip.
            /// </summary>
            private void WriteEventReference(IEventReference eventReference, IFormatter formatter)
            {
                this.WriteReference(eventReference.Name, GetEventReferenceDescription(eventReference), eventReference, formatter);
            }
            #endregion

            #region Statements - provide Delphi syntax

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="WriteStatement(IStatement)"]/*'/>
            public void WriteStatement(Reflector.CodeModel.IStatement value)
            {
                // Public entry point; renders to the writer's own formatter, passing lastStatement
                // as false.
                this.WriteStatement(value, this.formatter);
            }

            /// <summary>
            /// Statements written through this overload are never treated as the last statement of
            /// their list.
            /// </summary>
            private void WriteStatement(IStatement value, IFormatter formatter)
            {
                WriteStatement(value, formatter, false);
            }
            /// <summary>
            /// Dispatches on statement kind; lastStatement is passed only to return statements,
            /// which use it to decide whether a bare "result := expr" is enough. An unknown kind
            /// throws ArgumentException.
            /// </summary>
            private void WriteStatement(IStatement value, IFormatter formatter, bool lastStatement)
            {
                if (value is IBlockStatement) { this.WriteBlockStatement(value as IBlockStatement, formatter); return; }
                if (value is IExpressionStatement) { this.WriteExpressionStatement(value as IExpressionStatement, formatter); return; }
                if (value is IGotoStatement) { this.WriteGotoStatement(value as IGotoStatement, formatter); return; }
                if (value is ILabeledStatement) { this.WriteLabeledStatement(value as ILabeledStatement, formatter); return; }
                if (value is IConditionStatement) { this.WriteConditionStatement(value as IConditionStatement, formatter); return; }
                if (value is IMethodReturnStatement) { this.WriteMethodReturnStatement(value as IMethodReturnStatement, formatter, lastStatement); return; }
                if (value is IForStatement) { this.WriteForStatement(value as IForStatement, formatter); return; }
                if (value is IForEachStatement) { this.WriteForEachStatement(value as IForEachStatement, formatter); return; }
                if (value is IUsingStatement) { this.WriteUsingStatement(value as IUsingStatement, formatter); return; }
                if (value is IFixedStatement) { this.WriteFixedStatement(value as IFixedStatement, formatter); return; }
                if (value is IWhileStatement) { this.WriteWhileStatement(value as IWhileStatement, formatter); return; }
                if (value is IDoStatement) { this.WriteDoStatement(value as IDoStatement, formatter); return; }
                if (value is ITryCatchFinallyStatement) { this.WriteTryCatchFinallyStatement(value as ITryCatchFinallyStatement, formatter); return; }
                if (value is IThrowExceptionStatement) { this.WriteThrowExceptionStatement(value as IThrowExceptionStatement, formatter); return; }
                if (value is IAttachEventStatement) { this.WriteAttachEventStatement(value as IAttachEventStatement, formatter); return; }
                if (value is IRemoveEventStatement) { this.WriteRemoveEventStatement(value as IRemoveEventStatement, formatter); return; }
                if (value is ISwitchStatement) { this.WriteSwitchStatement(value as ISwitchStatement, formatter); return; }
                if (value is IBreakStatement) { this.WriteBreakStatement(value as IBreakStatement, formatter); return; }
                if (value is IContinueStatement) { this.WriteContinueStatement(value as IContinueStatement, formatter); return; }
                if (value is IMemoryCopyStatement) { this.WriteMemoryCopyStatement(value as IMemoryCopyStatement, formatter); return; }
                if (value is IMemoryInitializeStatement) { this.WriteMemoryInitializeStatement(value as IMemoryInitializeStatement, formatter); return; }
                if (value is IDebugBreakStatement) { this.WriteDebugBreakStatement(value as IDebugBreakStatement, formatter); return; }
                if (value is ILockStatement) { this.WriteLockStatement(value as ILockStatement, formatter); return; }
                if (value is ICommentStatement) { this.WriteCommentStatement(value as ICommentStatement, formatter); return; }

                // Comment statements and the listed kinds are the only ones supported; anything
                // else aborts writing the body.
                throw new ArgumentException(Reflector.SR.UnsupportedStatement, Reflector.SR.PARAM_Value);
            }

            #region statements ensure equivalent and idiomatic syntax

            /// <summary>
            /// Closes an indent deferred by MakePendingOutdent; with nothing pending it does
            /// nothing.
            /// </summary>
            private void WritePendingOutdent(IFormatter formatter)
            {
                if (pendingOutdent > 0)
                {
                    formatter.WriteOutdent();
                    pendingOutdent = 0;
                }
            }

            /// <summary>
            /// Defers closing the current indent until the next separator or explicit flush, so a
            /// single-statement catch body ends before the next clause.
            /// </summary>
            private void MakePendingOutdent()
            {
                pendingOutdent = 1;
            }


            /// <summary>
            /// Every statement writer calls this first. The first statement after firstStmt was set
            /// writes no separator; later ones write ";" and a newline unless forLoop suppresses
            /// it. Any pending outdent is then flushed.
            /// </summary>
            private void WriteStatementSeparator(IFormatter formatter)
            {
                if (firstStmt)
                    firstStmt = false;
                else
                {
                    // The forLoop flag suppresses the separator so statements written inside a
                    // header are not split by ";".
                    if (!forLoop)
                    {
                        formatter.Write(";");
                        formatter.WriteLine();
                    }
                }

                // Flushing after the separator places the outdent at the start of the next
                // statement's line.
                this.WritePendingOutdent(formatter);
            }

            #endregion

            /// <summary>
            /// Counts nesting while the block's statements are written, so a return inside a nested
            /// block sees a level above 1.
            /// </summary>
            private void WriteBlockStatement(IBlockStatement statement, IFormatter formatter)
            {
                // The method body block raises the level from 0 to 1.
                blockStatementLevel++;

                if (statement.Statements.Count > 0)
                    this.WriteStatementList(statement.Statements, formatter);

                blockStatementLevel--;
            }

            /// <summary>
            /// Starts a fresh statement list: firstStmt stops a leading separator, and the last
            /// statement is flagged so a trailing return can be written bare.
            /// </summary>
            private void WriteStatementList(IStatementCollection statements, IFormatter formatter)
            {
                // Nested lists reset firstStmt as well, so each block's first statement also
                // begins without a separator.
                firstStmt = true;
                for (int i = 0; i < statements.Count; i++)
                    this.WriteStatement(statements[i], formatter, (i == statements.Count - 1));
            }

            /// <summary>
            /// Prints "memorycopy(dest, src, length)".
            /// </summary>
            private void WriteMemoryCopyStatement(IMemoryCopyStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("memorycopy");
                formatter.Write("(");
                this.WriteExpression(statement.Destination, formatter);
                formatter.Write(", ");
                this.WriteExpression(statement.Source, formatter);
                formatter.Write(", ");
                this.WriteExpression(statement.Length, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Prints "memoryinitialize(offset, value, length)".
            /// </summary>
            private void WriteMemoryInitializeStatement(IMemoryInitializeStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("memoryinitialize");
                formatter.Write("(");
                this.WriteExpression(statement.Offset, formatter);
                formatter.Write(", ");
                this.WriteExpression(statement.Value, formatter);
                formatter.Write(", ");
                this.WriteExpression(statement.Length, formatter);
                formatter.Write(")");
            }

            /// <summary>
            /// Debugger break statements print as the breakpoint keyword.
            /// </summary>
            private void WriteDebugBreakStatement(IDebugBreakStatement value, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("breakpoint");
            }

            /// <summary>
            /// Prints "lock(expr) do begin", the indented body, then "end".
            /// </summary>
            private void WriteLockStatement(ILockStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("lock");
                formatter.Write("(");
                this.WriteExpression(statement.Expression, formatter);
                formatter.Write(") ");
                formatter.WriteKeyword("do");
                formatter.Write(" ");
                formatter.WriteKeyword("begin");
                formatter.WriteIndent();
                if (statement.Body != null)
                    this.WriteStatement(statement.Body, formatter);
                formatter.WriteLine();
                formatter.WriteOutdent();
                formatter.WriteKeyword("end");
            }

            /// <summary>
            /// Starts a top-level variable scan with no var section opened yet.
            /// </summary>
            private void WriteVariableList(IStatementCollection statements, IFormatter formatter)
            {
                this.WriteVariableList(statements, formatter, false, false);
            }

            /// <summary>
            /// Scans statements, descending into condition, for, foreach, fixed and do bodies, and
            /// writes a "var" section with one declaration per declared local. hasvar records
            /// whether the section header is already written; nested calls leave closing to the
            /// outermost call.
            /// </summary>
            private void WriteVariableList(IStatementCollection statements, IFormatter formatter, bool hasvar, bool nested)
            {
                foreach (IStatement statement in statements)
                {
                    IVariableDeclarationExpression variableDeclarationExpression = null;
                    IVariableDeclaration variableDeclaration = null;

                    // Declarations are found as the target of an assignment or as the whole
                    // expression of an expression statement.
                    IAssignExpression assignExpression = statement as IAssignExpression;
                    if (assignExpression != null)
                        variableDeclarationExpression = assignExpression.Target as IVariableDeclarationExpression;

                    IExpressionStatement expressionStatement = statement as IExpressionStatement;
                    if (expressionStatement != null)
                        variableDeclarationExpression = expressionStatement.Expression as IVariableDeclarationExpression;

                    // Both branches of an if are scanned; a declaration found there opens the var
                    // section in the nested call, and the hasvar value is passed down but not
                    // returned.
                    IConditionStatement conditionStatement = statement as IConditionStatement;
                    if (conditionStatement != null)
                    {
                        this.WriteVariableList(conditionStatement.Then.Statements, formatter, hasvar, true);
                        this.WriteVariableList(conditionStatement.Else.Statements, formatter, hasvar, true);
                    }

                    // A for loop contributes the variables in its body and the one declared in its
                    // initializer, whose target is cast to the concrete
                    // VariableDeclarationExpression type.
                    IForStatement forStatement = statement as IForStatement;
                    if (forStatement != null)
                    {
                        this.WriteVariableList(forStatement.Body.Statements, formatter, hasvar, true);
                        variableDeclarationExpression = ((IAssignExpression)forStatement.Initializer).Target as Reflector.CodeModel.Memory.VariableDeclarationExpression;
                    }

                    IForEachStatement forEachStatement = statement as IForEachStatement;
                    if (forEachStatement != null)
                        this.WriteVariableList(forEachStatement.Body.Statements, formatter, hasvar, true);

                    IFixedStatement fixedStatement = statement as IFixedStatement;
                    if (fixedStatement != null)
                        this.WriteVariableList(fixedStatement.Body.Statements, formatter, hasvar, true);

                    IDoStatement doStatement = statement as IDoStatement;
                    if (doStatement != null)
                        this.WriteVariableList(doStatement.Body.Statements, formatter, hasvar, true);

                    if (variableDeclarationExpression != null)
                        variableDeclaration = variableDeclarationExpression.Variable;

                    // The first declaration found opens the section with "var" and an indent;
                    // later ones are written after it.
                    if (variableDeclaration != null)
                    {
                        if (!hasvar)
                        {
                            formatter.WriteLine();
                            formatter.WriteKeyword("var");
                            formatter.WriteLine();
                            formatter.WriteIndent();
                            hasvar = true;
                        }

                        this.WriteVariableDeclaration(variableDeclaration, formatter);
                    }
                }

                // Only the outermost call closes up: an outdent if a section was opened, otherwise
                // a blank line.
                if (!nested)
                {
                    if (hasvar)
                        formatter.WriteOutdent();
                    else
                        formatter.WriteLine();
                }
            }

            private void WriteCommentStatement(ICommentStatement statement, IFormatter formatter)
            {
                if (statement.Comment.Text.IndexOf("*/") == -1)
                {
                    formatter.WriteComment("/*");
                    formatter.WriteComment(statement.Comment.Text);
                    formatter.WriteLine();
                }
                else
                {
                    formatter.WriteComment("{");
                    formatter.WriteComment(statement.Comment.Text);
                    formatter.WriteComment("}");
                    formatter.WriteLine();
                }
            }

            /// <summary>
            /// Returns print as "exit" with no value; with a value, a final return at the top block
            /// prints "result := expr", and any other return is wrapped as "begin result := expr;
            /// exit end".
            /// </summary>
            private void WriteMethodReturnStatement(IMethodReturnStatement statement, IFormatter formatter, bool lastStatement)
            {
                this.WriteStatementSeparator(formatter);

                // A return with no value needs no result assignment.
                if (statement.Expression == null)
                {
                    formatter.WriteKeyword("exit");
                    return;
                }

                // The bare form is used only when this is the last statement and
                // blockStatementLevel is 1 or less, i.e. the return closes the method body.
                if (!lastStatement || blockStatementLevel > 1)
                {
                    formatter.WriteKeyword("begin");
                    formatter.WriteLine();
                    formatter.WriteIndent();
                }

                formatter.Write("result := ");

                this.WriteExpression(statement.Expression, formatter);
                if (!lastStatement || blockStatementLevel > 1)
                {
                    formatter.Write(";");
                    formatter.WriteLine();
                    formatter.WriteKeyword("exit");
                    this.WritePendingOutdent(formatter);
                    formatter.WriteLine();
                    formatter.WriteOutdent();
                    formatter.WriteKeyword("end");
                }
            }

            /// <summary>
            /// Prints "if(cond) then", with begin/end only when a branch has more than one
            /// statement; single statements are just indented.
            /// </summary>
            private void WriteConditionStatement(IConditionStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("if");
                formatter.Write("(");
                this.WriteExpression(statement.Condition, formatter);
                formatter.Write(") ");
                formatter.WriteKeyword("then");
                formatter.Write(" ");

                // The then-branch line break and indent are always written; begin/end depend on
                // the statement count.
                if (statement.Then.Statements.Count > 1)
                    formatter.WriteKeyword("begin");
                formatter.WriteLine();
                formatter.WriteIndent();
                this.WriteStatement(statement.Then, formatter);

                if (statement.Then.Statements.Count > 1)
                {
                    formatter.WriteLine();
                    formatter.WriteOutdent();
                    formatter.WriteKeyword("end");
                }
                else
                    formatter.WriteOutdent();

                // An else branch is written only when it exists and has statements.
                if (statement.Else != null && statement.Else.Statements.Count > 0)
                {
                    formatter.WriteLine();
                    formatter.WriteKeyword("else");
                    formatter.Write(" ");

                    if (statement.Else.Statements.Count > 1)
                        formatter.WriteKeyword("begin");

                    formatter.WriteLine();
                    formatter.WriteIndent();
                    this.WriteStatement(statement.Else, formatter);

                    if (statement.Else.Statements.Count > 1)
                    {
                        formatter.WriteLine();
                        formatter.WriteOutdent();
                        formatter.WriteKeyword("end");
                    }
                    else
                        formatter.WriteOutdent();
                }
            }


            /// <summary>
            /// Prints try/except/finally. The try keyword is written twice when there are both
            /// catch clauses and a finally block, and once when there is only one of them.
            /// </summary>
            private void WriteTryCatchFinallyStatement(ITryCatchFinallyStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);

                // This first "try" and indent are written only when both a non-empty finally and
                // catch clauses exist.
                if (statement.Finally != null && statement.Finally.Statements.Count > 0 && statement.CatchClauses.Count > 0)
                {
                    formatter.WriteKeyword("try");
                    formatter.WriteLine();
                    formatter.WriteIndent();
                }

                // Writes the try keyword and indent for any statement with catch clauses or a
                // non-empty finally block.
                if ((statement.Finally != null && statement.Finally.Statements.Count > 0) || statement.CatchClauses.Count > 0)
                {
                    formatter.WriteKeyword("try");
                    formatter.WriteLine();
                    formatter.WriteIndent();
                }

                if (statement.Try != null)
                    this.WriteStatement(statement.Try, formatter);

                // A pending outdent from inside the try body is flushed first, then the try body's
                // indent is closed.
                this.WritePendingOutdent(formatter);
                formatter.WriteLine();
                formatter.WriteOutdent();

                // Catch clauses become "except" followed by one "on" handler per clause.
                if (statement.CatchClauses.Count > 0)
                {
                    formatter.WriteKeyword("except");
                    formatter.WriteLine();
                    formatter.WriteIndent();

                    // Reset so the first handler gets no separator; later handlers are separated
                    // by ";".
                    firstStmt = true;
                    foreach (ICatchClause catchClause in statement.CatchClauses)
                    {
                        this.WriteStatementSeparator(formatter);
                        formatter.WriteKeyword("on");

                        // variable declaration
                        bool unnamedException = catchClause.Variable.Name.Length == 0;
                        // A clause catching System.Exception without a variable name prints only
                        // "on" and its body; otherwise "on [name:] Type do" is written.
                        bool systemException = IsType(catchClause.Variable.VariableType, "System", "Exception");
                        // The type and do are written when the clause is named or its type is not
                        // System.Exception.
                        if (!unnamedException || !systemException)
                        {
                            if (!unnamedException)
                            {
                                formatter.Write(" ");
                                formatter.WriteDeclaration(catchClause.Variable.Name);
                                formatter.Write(":");
                            }

                            formatter.Write(" ");
                            this.WriteType(catchClause.Variable.VariableType, formatter);
                            formatter.Write(" ");
                            formatter.WriteKeyword("do");
                            formatter.WriteLine();
                        }

                        // write condition
                        if (catchClause.Condition != null)
                        {
                            // Exception filters print as " if(cond) then" after the handler
                            // header.
                            formatter.Write(" ");
                            formatter.WriteKeyword("if");
                            formatter.Write("(");
                            this.WriteExpression(catchClause.Condition, formatter);
                            formatter.Write(") ");
                            formatter.WriteKeyword("then");
                        }

                        // Multi-statement handler bodies get begin/end; single statements only get
                        // an indent that is closed later through MakePendingOutdent.
                        if (catchClause.Body != null && catchClause.Body.Statements.Count > 1)
                        {
                            formatter.WriteKeyword("begin");
                            formatter.WriteLine();
                        }
                        formatter.WriteIndent();
                        if (catchClause.Body != null)
                            this.WriteStatement(catchClause.Body, formatter);

                        // A multi-statement body closes its own indent; a single-statement body
                        // defers the outdent to the next separator or the closing flush.
                        if (catchClause.Body != null && catchClause.Body.Statements.Count > 1)
                        {
                            this.WritePendingOutdent(formatter);
                            formatter.WriteLine();
                            formatter.WriteOutdent();
                            formatter.WriteKeyword("end");
                        }
                        else
                            MakePendingOutdent();
                    }
                }

                // The finally block is written only when it has statements, and ends with "end".
                if (statement.Finally != null && statement.Finally.Statements.Count > 0)
                {
                    formatter.WriteKeyword("finally");
                    formatter.WriteLine();
                    formatter.WriteIndent();
                    if (statement.Finally != null)
                        this.WriteStatement(statement.Finally, formatter);
                    this.WritePendingOutdent(formatter);
                    formatter.WriteLine();
                    formatter.WriteOutdent();
                    formatter.WriteKeyword("end");
                }

                // The except part ends with its own "end" after flushing any deferred outdent from
                // the last handler.
                if (statement.CatchClauses.Count > 0)
                {
                    this.WritePendingOutdent(formatter);
                    formatter.WriteLine();
                    formatter.WriteOutdent();
                    formatter.WriteKeyword("end");
                }
            }

            /// <summary>
            /// Assignments print as "target := value".
            /// </summary>
            private void WriteAssignExpression(IAssignExpression statement, IFormatter formatter)
            {
                this.WriteExpression(statement.Target, formatter);
                formatter.Write(" := ");
                this.WriteExpression(statement.Expression, formatter);
            }

            /// <summary>
            /// Expression statements write the separator and then the expression.
            /// </summary>
            private void WriteExpressionStatement(IExpressionStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                this.WriteExpression(statement.Expression, formatter);
            }

            /// <summary>
            /// Recognises counting loops and prints them as Pascal for loops; anything else becomes
            /// the initializer, then a while (or loop) with the condition, the body and the
            /// increment inside.
            /// </summary>
            private void WriteForStatement(IForStatement statement, IFormatter formatter)
            {


                bool isfor = false;
                this.WriteStatementSeparator(formatter);
                // Each part must have the expected shape; a missing or different node type leaves
                // isfor false.
                IAssignExpression initializer = statement.Initializer as IAssignExpression;
                IAssignExpression increment = statement.Increment as IAssignExpression;
                IBinaryExpression condition = statement.Condition as IBinaryExpression;
                IBinaryExpression incrementCondition = null;
                // Required shape: "v := start", condition "v < end" (or <=, >, >=), increment "v
                // := v + 1" or "v := v - 1", all on one variable.
                if (initializer != null && increment != null && condition != null)
                {

                    IVariableReferenceExpression initTarget = initializer.Target as IVariableReferenceExpression;
                    IVariableReferenceExpression incTarget = increment.Target as IVariableReferenceExpression;
                    incrementCondition = increment.Expression as IBinaryExpression;
                    IVariableReferenceExpression condTarget = condition.Left as IVariableReferenceExpression;
                    if (initTarget != null && incTarget != null && incrementCondition != null && condTarget != null)
                    {
                        // All three parts must refer to the same variable object.
                        if (initTarget.Variable == incTarget.Variable && initTarget.Variable == condTarget.Variable)
                        {
                            IVariableReferenceExpression incTarget2 = incrementCondition.Left as IVariableReferenceExpression;
                            ILiteralExpression incConst = incrementCondition.Right as ILiteralExpression;
                            // The step must be the literal 1, compared with Equals, so a long or
                            // other non-int literal 1 does not match.
                            if (incTarget2 != null && incConst != null && initTarget.Variable == incTarget2.Variable && incConst.Value.Equals(1))
                            {
                                if (incrementCondition.Operator == BinaryOperator.Add)
                                {
                                    if (condition.Operator == BinaryOperator.LessThan || condition.Operator == BinaryOperator.LessThanOrEqual)
                                        isfor = true;
                                }
                                else
                                    if (incrementCondition.Operator == BinaryOperator.Subtract)
                                    {
                                        if (condition.Operator == BinaryOperator.GreaterThan || condition.Operator == BinaryOperator.GreaterThanOrEqual)
                                            isfor = true;
                                    }
                            }
                        }
                    }
                }

                // isfor is true only for +1 with < or <=, or -1 with > or >=.
                if (isfor)
                {
                    formatter.WriteKeyword("for");
                    // Suppresses the separator so the initializer follows the for keyword
                    // directly.
                    this.firstStmt = true;
                    this.WriteStatement(statement.Initializer, formatter);
                    // Counting up uses "to" and counting down uses "downto".
                    if (incrementCondition.Operator == BinaryOperator.Add)
                        formatter.WriteKeyword("to");
                    else
                        formatter.WriteKeyword("downto");
                    this.WriteExpression(condition.Right, formatter);
                    // Strict bounds are converted to inclusive ones: "i < 10" gives "10-1" after
                    // the to keyword, and "i > 0" gives "0+1" after downto.
                    if (incrementCondition.Operator == BinaryOperator.Add)
                    {
                        if (condition.Operator == BinaryOperator.LessThan)
                            formatter.WriteLiteral("-1");
                    }
                    else
                        if (condition.Operator == BinaryOperator.GreaterThan)
                            formatter.WriteLiteral("+1");

                }
                else
                {
                    // Fallback form with a comment: initializer, ";", then "while(cond) do begin"
                    // or the loop literal when there is no condition.
                    formatter.WriteComment("/* exact reflection -- manual for loop */");
                    formatter.WriteLine();
                    this.firstStmt = true;
                    if (statement.Initializer != null)
                    {
                        WriteStatement(statement.Initializer, formatter);
                        formatter.Write(";");
                        formatter.WriteLine();
                    }

                    if (statement.Condition != null)
                    {
                        formatter.WriteKeyword("while");
                        formatter.Write("(");
                        this.WriteExpression(statement.Condition, formatter);
                        formatter.Write(") ");
                        formatter.WriteKeyword("do");
                        formatter.Write(" ");
                        formatter.WriteKeyword("begin");
                    }
                    else
                        formatter.WriteLiteral("loop");
                }


                formatter.WriteLine();
                formatter.WriteIndent();

                if (statement.Body != null)
                {
                    this.WriteStatement(statement.Body, formatter);
                }

                // In the fallback form the increment is written at the end of the body; a
                // recognised for loop omits it.
                if (!isfor)
                {
                    if (statement.Increment != null)
                    {
                        this.WriteStatement(statement.Increment, formatter);
                    }
                }

                formatter.WriteLine();
                formatter.WriteOutdent();
                formatter.WriteKeyword("end");
            }

            /// <summary>
            /// Prints "foreach x in expr do begin", the indented body, and "end".
            /// </summary>
            private void WriteForEachStatement(IForEachStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                IFormatter description = new TextFormatter();
                this.WriteVariableDeclaration(statement.Variable, description);
                formatter.WriteLine();
                formatter.WriteKeyword("foreach");
                formatter.Write(" ");
                this.WriteDeclaration(statement.Variable.Name, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("in");
                formatter.Write(" ");
                this.WriteExpression(statement.Expression, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("do");
                formatter.Write(" ");
                formatter.WriteKeyword("begin");
                formatter.WriteLine();
                formatter.WriteIndent();
                if (statement.Body != null)
                    this.WriteStatement(statement.Body, formatter);

                formatter.WriteLine();
                formatter.WriteOutdent();
                formatter.WriteKeyword("end");
            }

            /// <summary>
            /// Prints "using x: Type read expr do" followed by the body block; a non-assignment
            /// resource is written as a plain expression.
            /// </summary>
            private void WriteUsingStatement(IUsingStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("using");
                formatter.Write(" ");
                // Set so that nothing written for the resource declaration emits a statement
                // separator.
                forLoop = true;

                IAssignExpression assignment = statement.Expression as IAssignExpression;
                if (assignment != null)
                {
                    IVariableDeclarationExpression declaration = assignment.Target as IVariableDeclarationExpression;
                    if (declaration != null)
                    {
                        this.WriteDeclaration(declaration.Variable.Name, formatter);
                        formatter.Write(": ");
                        this.WriteType(declaration.Variable.VariableType, formatter);
                    }
                    else
                        this.WriteExpression(assignment.Target, formatter);

                    // Cleared once the declaration part is written, before the initial value is
                    // written after read.
                    forLoop = false;
                    formatter.Write(" ");
                    formatter.WriteKeyword("read");
                    formatter.Write(" ");
                    this.WriteExpression(assignment.Expression, formatter);
                }
                else
                    this.WriteExpression(statement.Expression, formatter);

                formatter.Write(" ");
                formatter.WriteKeyword("do");
                formatter.Write(" ");
                if (statement.Body != null)
                    this.WriteBlockStatement(statement.Body, formatter);
            }

            /// <summary>
            /// Prints "fixed (var p: Type = expr)", then begin, the indented body block and end.
            /// </summary>
            private void WriteFixedStatement(IFixedStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("fixed");
                formatter.Write(" ");
                formatter.Write("(");
                this.WriteVariableDeclaration(statement.Variable, formatter);
                formatter.Write(" ");
                formatter.WriteKeyword("=");
                formatter.Write(" ");
                this.WriteExpression(statement.Expression, formatter);
                formatter.Write(")");
                formatter.WriteLine();
                formatter.Write("begin");
                formatter.WriteLine();
                formatter.WriteIndent();
                if (statement.Body != null)
                    this.WriteBlockStatement(statement.Body, formatter);

                formatter.WriteOutdent();
                formatter.Write("end");
            }


            /// <summary>
            /// Prints "while(cond) do begin ... end", or "loop ... end" when there is no condition.
            /// </summary>
            private void WriteWhileStatement(IWhileStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                // A missing condition means an endless loop, written with the loop keyword.
                if (statement.Condition != null)
                {
                    formatter.WriteKeyword("while");
                    formatter.Write("(");
                    this.WriteExpression(statement.Condition, formatter);
                    formatter.Write(") ");
                    formatter.WriteKeyword("do");
                    formatter.Write(" ");
                    formatter.WriteKeyword("begin");
                }
                else
                    formatter.WriteKeyword("loop");
                formatter.WriteLine();
                formatter.WriteIndent();
                if (statement.Body != null)
                    this.WriteStatement(statement.Body, formatter);
                formatter.WriteLine();
                formatter.WriteOutdent();
                formatter.WriteKeyword("end");
            }


            /// <summary>
            /// Post-tested loops print as "repeat ... until not (cond)"; the negation keeps the
            /// meaning, since repeat stops when its test is true. No condition prints "loop ...
            /// end".
            /// </summary>
            private void WriteDoStatement(IDoStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                if (statement.Condition != null)
                    formatter.WriteKeyword("repeat");
                else
                    formatter.WriteKeyword("loop");

                formatter.WriteLine();
                formatter.WriteIndent();
                if (statement.Body != null)
                    this.WriteStatement(statement.Body, formatter);

                formatter.WriteLine();
                formatter.WriteOutdent();
                // For example a loop running while "i < 10" ends with "until not ((i < 10))", the
                // inner parentheses coming from the binary expression.
                if (statement.Condition != null)
                {
                    formatter.WriteKeyword("until");
                    formatter.Write(" ");
                    formatter.WriteKeyword("not");
                    formatter.Write(" (");
                    this.WriteExpression(statement.Condition, formatter);
                    formatter.Write(")");
                }
                else
                    formatter.WriteKeyword("end");
            }


            /// <summary>
            /// Writes break followed by its own ";" and newline.
            /// </summary>
            private void WriteBreakStatement(IBreakStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("break");
                formatter.Write(";");
                formatter.WriteLine();
            }

            /// <summary>
            /// Writes continue followed by its own ";" and newline.
            /// </summary>
            private void WriteContinueStatement(IContinueStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("continue");
                formatter.Write(";");
                formatter.WriteLine();
            }

            /// <summary>
            /// Prints "raise expr"; a rethrow without an expression prints "raise new
            /// System.Exception".
            /// </summary>
            private void WriteThrowExceptionStatement(IThrowExceptionStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("raise");
                formatter.Write(" ");
                // The default text is written as a reference with no target.
                if (statement.Expression != null)
                    this.WriteExpression(statement.Expression, formatter);
                else
                {
                    formatter.WriteKeyword("new");
                    formatter.Write(" ");
                    formatter.WriteReference("System.Exception", "System.Exception", null);
                }
            }

            /// <summary>
            /// A declaration used as an expression prints its full "var name: Type" form.
            /// </summary>
            private void WriteVariableDeclarationExpression(IVariableDeclarationExpression expression, IFormatter formatter)
            {
                this.WriteVariableDeclaration(expression.Variable, formatter);
            }

            /// <summary>
            /// Prints "var" and the name with no space between them, then ": Type".
            /// </summary>
            private void WriteVariableDeclaration(IVariableDeclaration variableDeclaration, IFormatter formatter)
            {
                // Pinned variables are preceded by a marker comment.
                if (variableDeclaration.Pinned)
                    formatter.WriteComment("<pngd> ");

                formatter.WriteKeyword("var");
                this.WriteDeclaration(variableDeclaration.Name, formatter);
                formatter.Write(": ");
                this.WriteType(variableDeclaration.VariableType, formatter);
            }

            /// <summary>
            /// Event subscription prints as "target.Event += listener;" with its own newline.
            /// </summary>
            private void WriteAttachEventStatement(IAttachEventStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                this.WriteEventReferenceExpression(statement.Event, formatter);
                formatter.Write(" += ");
                this.WriteExpression(statement.Listener, formatter);
                formatter.Write(";");
                formatter.WriteLine();
            }

            /// <summary>
            /// Event removal prints as "target.Event -= listener;" with its own newline.
            /// </summary>
            private void WriteRemoveEventStatement(IRemoveEventStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                this.WriteEventReferenceExpression(statement.Event, formatter);
                formatter.Write(" -= ");
                this.WriteExpression(statement.Listener, formatter);
                formatter.Write(";");
                formatter.WriteLine();
            }

            /// <summary>
            /// Prints "case(expr) of", one labelled entry per case ending in ";", then "end".
            /// </summary>
            private void WriteSwitchStatement(ISwitchStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteKeyword("case");
                formatter.Write("(");
                this.WriteExpression(statement.Expression, formatter);
                formatter.Write(") ");
                formatter.WriteKeyword("of");
                formatter.Write(" ");
                formatter.WriteIndent();
                // Condition cases write their labels; the default case writes "otherwise: ".
                foreach (ISwitchCase switchCase in statement.Cases)
                {
                    IConditionCase condition = switchCase as IConditionCase;
                    if (condition != null)
                        this.WriteSwitchCaseCondition(condition.Condition, formatter);

                    IDefaultCase defaultCase = switchCase as IDefaultCase;
                    if (defaultCase != null)
                    {
                        formatter.WriteKeyword("otherwise");
                        formatter.Write(": ");
                    }

                    // Single-statement case bodies follow on the same line; longer ones get
                    // begin/end around an indented body.
                    if (switchCase.Body.Statements.Count == 1)
                        formatter.Write(" ");
                    else
                    {
                        formatter.Write(" ");
                        formatter.WriteKeyword("begin");
                        formatter.WriteLine();
                        formatter.WriteIndent();
                    }

                    if (switchCase.Body != null)
                        this.WriteStatement(switchCase.Body, formatter);

                    if (switchCase.Body.Statements.Count > 1)
                    {
                        this.WritePendingOutdent(formatter);
                        formatter.WriteLine();
                        formatter.WriteOutdent();
                        formatter.WriteKeyword("end");
                    }

                    // Every case entry ends with ";" and a newline, whatever its body size.
                    formatter.Write(";");
                    formatter.WriteLine();
                }

                formatter.WriteOutdent();
                formatter.WriteKeyword("end");
            }


            /// <summary>
            /// Splits a chain of boolean or into separate labels, e.g. "x = 1 or x = 2" yields two
            /// labelled lines.
            /// </summary>
            private void WriteSwitchCaseCondition(IExpression condition, IFormatter formatter)
            {
                IBinaryExpression bin = condition as IBinaryExpression;
                // Recurses left then right, so labels keep source order.
                if (bin != null && bin.Operator == BinaryOperator.BooleanOr)
                {
                    this.WriteSwitchCaseCondition(bin.Left, formatter);
                    this.WriteSwitchCaseCondition(bin.Right, formatter);
                    return;
                }

                this.WriteExpression(condition, formatter);
                formatter.Write(": ");
                formatter.WriteLine();
            }


            /// <summary>
            /// Gotos print a marker comment followed by "goto label".
            /// </summary>
            private void WriteGotoStatement(IGotoStatement statement, IFormatter formatter)
            {
                this.WriteStatementSeparator(formatter);
                formatter.WriteComment("/* goto */");
                formatter.WriteKeyword("goto");
                formatter.Write(" ");
                this.WriteDeclaration(statement.Name, formatter);
            }

            /// <summary>
            /// Labels print as a "goto label:" comment at the outer indent level, followed by the
            /// labelled statement.
            /// </summary>
            private void WriteLabeledStatement(ILabeledStatement statement, IFormatter formatter)
            {
                // The separator is written only when a statement follows the label.
                if (statement.Statement != null)
                    this.WriteStatementSeparator(formatter);

                // The label comment is outdented one level and the indent is restored after it.
                formatter.WriteLine();
                formatter.WriteOutdent();
                formatter.WriteComment("/* goto");
                this.WriteDeclaration(statement.Name, formatter);
                formatter.Write(": */");
                formatter.WriteLine();
                formatter.WriteIndent();
                // The labelled statement starts without a separator.
                this.firstStmt = true;
                if (statement.Statement != null)
                    this.WriteStatement(statement.Statement, formatter);
            }


            #endregion

            #region declaring subordinates

            /// <summary>
            /// Reports the qualified declaring type and its assembly as properties.
            /// </summary>
            private void WriteDeclaringType(ITypeReference typeReference, IFormatter formatter)
            {
                formatter.WriteProperty(Reflector.SR.PROP_DeclaringType, GetDelphiStyleResolutionScope(typeReference));
                this.WriteDeclaringAssembly(Helper.GetAssemblyReference(typeReference), formatter);
            }

            /// <summary>
            /// A null assembly reference writes nothing.
            /// </summary>
            private void WriteDeclaringAssembly(IAssemblyReference value, IFormatter formatter)
            {
                if (value != null)
                {
                    // Uses "Name, Version=x" when both parts exist and the reference's own
                    // ToString otherwise.
                    string description = value.Name == null || value.Version == null
                        ? value.ToString()
                        : value.Name + ", Version=" + value.Version;

                    formatter.WriteProperty(Reflector.SR.PROP_DeclaringAssembly, description);
                }
            }
            #endregion

            #region Description helpers - provide Delphi syntax

            /// <summary>
            /// Tooltip text for a type is its namespace-qualified name.
            /// </summary>
            private string GetTypeReferenceDescription(ITypeReference typeReference)
            {
                return Helper.GetNameWithResolutionScope(typeReference);
            }

            /// <summary>
            /// Builds "Type Owner.Name;" in a TextFormatter, e.g. "Int32 N.C.count;".
            /// </summary>
            private string GetFieldReferenceDescription(IFieldReference fieldReference)
            {
                IFormatter description = new TextFormatter();
                this.WriteType(fieldReference.FieldType, description);
                description.Write(" ");
                description.Write(GetTypeReferenceDescription(fieldReference.DeclaringType as ITypeReference));
                description.Write(".");
                this.WriteDeclaration(fieldReference.Name, description);
                description.Write(";");
                return description.ToString();
            }

            /// <summary>
            /// Builds a method tooltip: for constructors "Owner.TypeName", otherwise "ReturnType
            /// Owner.Name", then generic arguments and "(params);".
            /// </summary>
            private string GetMethodReferenceDescription(IMethodReference methodReference)
            {
                IFormatter description = new TextFormatter();
                // ".ctor" and ".cctor" both use the constructor form.
                if (this.IsConstructor(methodReference))
                {
                    description.Write(GetTypeReferenceDescription(methodReference.DeclaringType as ITypeReference));
                    description.Write(".");
                    description.Write(Helper.GetName(methodReference.DeclaringType as ITypeReference));
                }
                else
                {
                    this.WriteType(methodReference.ReturnType.Type, description);
                    description.Write(" ");
                    description.Write(Helper.GetNameWithResolutionScope(methodReference.DeclaringType as ITypeReference));
                    description.Write(".");
                    description.Write(methodReference.Name);
                }
                // The tooltip parameter list is written without configuration, so attributes never
                // appear in tooltips.
                this.WriteGenericArgumentList(methodReference.GenericArguments, description);
                description.Write("(");
                this.WriteParameterDeclarationList(methodReference.Parameters, description, null);
                if (methodReference.CallingConvention == Reflector.CodeModel.MethodCallingConvention.VariableArguments)
                    description.WriteKeyword("...");
                description.Write(")");
                description.Write(";");
                return description.ToString();
            }

            /// <summary>
            /// Builds "Type Owner.Name[params] {get;set;}"; the suffix is the same whatever
            /// accessors exist.
            /// </summary>
            private string GetPropertyReferenceDescription(IPropertyReference propertyReference)
            {
                IFormatter description = new TextFormatter();
                this.WriteType(propertyReference.PropertyType, description);
                description.Write(" ");
                string name = propertyReference.Name;
                // A property with the exact name "IndexerIndexerInteger" is shown as "this".
                if (name == "IndexerIndexerInteger")
                    name = "this";
                description.Write(GetTypeReferenceDescription(propertyReference.DeclaringType as ITypeReference));
                description.Write(".");
                this.WriteDeclaration(name, description);
                IParameterDeclarationCollection parameters = propertyReference.Parameters;
                if (parameters.Count > 0)
                {
                    description.Write("[");
                    this.WriteParameterDeclarationList(parameters, description, null);
                    description.Write("]");
                }

                description.Write(" ");
                description.Write("{get;set;}");
                return description.ToString();
            }

            /// <summary>
            /// Builds "event Type Owner.Name;".
            /// </summary>
            private string GetEventReferenceDescription(IEventReference eventReference)
            {
                IFormatter description = new TextFormatter();
                description.WriteKeyword("event");
                description.Write(" ");
                this.WriteType(eventReference.EventType, description);
                description.Write(" ");
                description.Write(GetTypeReferenceDescription(eventReference.DeclaringType as ITypeReference));
                description.Write(".");
                this.WriteDeclaration(eventReference.Name, description);
                description.Write(";");
                return description.ToString();
            }


            #endregion

            #region declaration helpers - provide Delphi semantics and some idioms

            #region QuoteString

            private string QuoteLiteralExpression(string text)
            {
                using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        char ch = text[i];
                        ushort cc = ch;
                        // Characters up to 0xff other than those listed are copied as is.
                        if (cc > 0xff)
                            writer.Write(@"\u" + cc.ToString("x4", CultureInfo.InvariantCulture));
                        else
                        {
                            switch (ch)
                            {
                                default: writer.Write(ch); break;
                                case '\'': writer.Write(@"\'"); break;
                                case '\t': writer.Write(@"\t"); break;
                                case '\n': writer.Write(@"\n"); break;
                                case '\r': writer.Write(@"\r"); break;
                                case '\0': writer.Write(@"\0"); break;
                            }
                        }
                    }

                    return writer.ToString();
                }
            }
            #endregion

            /// <summary>
            /// Instance (".ctor") and static (".cctor") constructors are both treated as
            /// constructors.
            /// </summary>
            private bool IsConstructor(IMethodReference value)
            {
                string name = value.Name;
                return name == ".ctor" || name == ".cctor";
            }

            /// <summary>
            /// An event counts as static when any of its add, remove or raise accessors is static;
            /// an event without accessors is not static.
            /// </summary>
            private bool IsStatic(IEventDeclaration value)
            {
                IMethodDeclaration add = null;
                if (value.AddMethod != null)
                    add = value.AddMethod.Resolve();

                IMethodDeclaration remove = null;
                if (value.RemoveMethod != null)
                    remove = value.RemoveMethod.Resolve();

                IMethodDeclaration raise = null;
                if (value.InvokeMethod != null)
                    raise = value.InvokeMethod.Resolve();

                bool isStatic = false;

                if (add != null)
                    isStatic |= add.Static;

                if (remove != null)
                    isStatic |= remove.Static;

                if (raise != null)
                    isStatic |= raise.Static;

                return isStatic;
            }

            /// <summary>
            /// Returns the visibility shared by all present accessors. If present accessors differ,
            /// or none exist, it returns Public.
            /// </summary>
            private MethodVisibility GetVisibility(IEventDeclaration value)
            {
                IMethodDeclaration add = null;
                if (value.AddMethod != null)
                    add = value.AddMethod.Resolve();

                IMethodDeclaration remove = null;
                if (value.RemoveMethod != null)
                    remove = value.RemoveMethod.Resolve();

                IMethodDeclaration raise = null;
                if (value.InvokeMethod != null)
                    raise = value.InvokeMethod.Resolve();

                // With all three accessors present they must all agree; the else-if chain then
                // covers each pair and the single-accessor cases.
                if (add != null && remove != null && raise != null)
                {
                    if (add.Visibility == remove.Visibility && add.Visibility == raise.Visibility)
                        return add.Visibility;
                }
                else if (add != null && remove != null)
                {
                    if (add.Visibility == remove.Visibility)
                        return add.Visibility;
                }
                else if (add != null && raise != null)
                {
                    if (add.Visibility == raise.Visibility)
                        return add.Visibility;
                }
                else if (remove != null && raise != null)
                {
                    if (remove.Visibility == raise.Visibility)
                        return remove.Visibility;
                }
                else
                {
                    if (add != null)
                        return add.Visibility;
                    if (remove != null)
                        return remove.Visibility;
                    if (raise != null)
                        return raise.Visibility;
                }

                // Fallback for mismatched accessors and for events with no accessors.
                return MethodVisibility.Public;
            }

            /// <summary>
            /// A field is an enumeration element when its type equals its declaring type and that
            /// type resolves to an enumeration.
            /// </summary>
            private bool IsEnumerationElement(IFieldDeclaration value)
            {
                IType fieldType = value.FieldType;
                IType declaringType = value.DeclaringType;
                // Only type references can be resolved; other field types give false.
                if (fieldType.Equals(declaringType))
                {
                    ITypeReference reference = fieldType as ITypeReference;
                    if (reference != null)
                        return Helper.IsEnumeration(reference.Resolve());
                }

                return false;
            }

            /// <summary>
            /// Case-insensitive test: the name is upper-cased with the invariant culture before the
            /// lookup, so "begin" and "Begin" both match "BEGIN".
            /// </summary>
            private bool IsKeyword(string name)
            {
                return fIdentifiers.Contains(name.ToUpper(CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// Writes a declaration name, prefixed with "&amp;" when it is a reserved word.
            /// </summary>
            private void WriteDeclaration(string name, IFormatter formatter)
            {
                formatter.WriteDeclaration(this.IsKeyword(name) ? "&" + name : name);
            }

            private void WriteDeclaration(string name, object target, IFormatter formatter)
            {
                formatter.WriteDeclaration(this.IsKeyword(name) ? "&" + name : name, target);
            }

            /// <summary>
            /// Same escaping as WriteDeclaration but written as plain text.
            /// </summary>
            private void WriteIdentifier(string name, IFormatter formatter)
            {
                formatter.Write(this.IsKeyword(name) ? "&" + name : name);
            }

            /// <summary>
            /// Writes a reference name after two substitutions and keyword escaping, which runs
            /// last and wins.
            /// </summary>
            private void WriteReference(string name, string toolTip, object reference, IFormatter formatter)
            {
                string useName = name;
                // "value" becomes "xx__value" since it is not a reserved word; "set" also becomes
                // "xx__value" here but, being reserved, ends up as "&set".
                if (name.Equals("value")) useName = "xx__value";
                if (name.Equals("set")) useName = "xx__value";
                // Tested on the original name, so a substitution made above is replaced whenever
                // the original is reserved.
                if (IsKeyword(name))
                    useName = "&" + name;
                formatter.WriteReference(useName, toolTip, reference);
            }

            #endregion

            #region type recognizers

            /// <summary>Returns true if <paramref name="value"/> is a reference to type System.Object
            /// or false otherwise.</summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static bool IsSystemObject(ITypeReference value)
            {
                // A null reference is treated as not being System.Object.
                if (value == null)
                    return false;

                return IsType(value, "System", "Object");
            }

            /// <summary>Returns true if <paramref name="value"/> is a reference to type System.Void
            /// or false otherwise.</summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static bool IsSystemVoid(ITypeReference value)
            {
                if (value == null)
                    return false;

                return IsType(value, "System", "Void");
            }

            /// <summary>
            /// Matches a type by namespace and name in mscorlib first, then in the second assembly
            /// name.
            /// </summary>
            private static bool IsType(IType value, string ns, string name)
            {
                if (IsType(value, ns, name, "mscorlib"))
                    return true;

                return IsType(value, ns, name, "v2.0.3600.0");
            }

            /// <summary>
            /// Type references match on exact name and namespace, then on assembly name; required
            /// and optional modifiers are unwrapped and the element type tested again.
            /// </summary>
            private static bool IsType(IType value, string ns, string name, string assembly)
            {
                ITypeReference reference = value as ITypeReference;
                if (reference != null)
                {
                    if (reference.Name == name && reference.Namespace == ns)
                        return IsAssemblyReference(reference, assembly);

                    return false;
                }

                IRequiredModifier required = value as IRequiredModifier;
                // The unwrapped element is checked through the three-argument overload, so the
                // passed assembly name is replaced by the two default names.
                if (required != null)
                    return IsType(required.ElementType, ns, name);

                IOptionalModifier optional = value as IOptionalModifier;
                if (optional != null)
                    return IsType(optional.ElementType, ns, name);

                return false;
            }

            /// <summary>
            /// Compares the simple name of the assembly that defines the type.
            /// </summary>
            private static bool IsAssemblyReference(ITypeReference value, string assemblyName)
            {
                IAssemblyReference assembly = Helper.GetAssemblyReference(value);
                return assembly.Name == assemblyName;
            }

            /// <summary>
            /// Looks the attribute up in mscorlib first and then in the second assembly name; null
            /// when neither matches.
            /// </summary>
            private ICustomAttribute GetCustomAttribute(Reflector.CodeModel.ICustomAttributeProvider value, string ns, string name)
            {
                ICustomAttribute attribute = this.GetCustomAttribute(value, ns, name, "mscorlib");
                if (attribute == null)
                    attribute = this.GetCustomAttribute(value, ns, name, "v2.0.3600.0");

                return attribute;
            }

            /// <summary>
            /// Returns the first attribute whose constructor's declaring type matches, in attribute
            /// order; null when none does.
            /// </summary>
            private ICustomAttribute GetCustomAttribute(Reflector.CodeModel.ICustomAttributeProvider value, string ns, string name, string assemblyName)
            {
                foreach (ICustomAttribute attribute in value.Attributes)
                {
                    if (IsType(attribute.Constructor.DeclaringType, ns, name, assemblyName))
                        return attribute;
                }

                return null;
            }

            /// <summary>
            /// Reads a parameter's default value from its DefaultParameterValueAttribute in
            /// mscorlib.
            /// </summary>
            private ILiteralExpression GetDefaultParameterValue(IParameterDeclaration value)
            {
                ICustomAttribute defaultValue = this.GetCustomAttribute(value, "System.Runtime.InteropServices", "DefaultParameterValueAttribute", "mscorlib");
                // The attribute must have exactly one argument; a non-literal argument gives null
                // through the as cast.
                if (defaultValue != null && defaultValue.Arguments.Count == 1)
                    return defaultValue.Arguments[0] as ILiteralExpression;

                return null;
            }
            #endregion
        }
        #endregion

        #region class TextFormatter

        /// <summary>
        /// Plain-text IFormatter used for tooltips: keywords, literals, comments, declarations and
        /// references are all written as raw text, properties are discarded, and ToString returns
        /// everything written so far.
        /// </summary>
        private class TextFormatter : IFormatter
        {
            /// <summary>
            /// Set by WriteLine so the indent is written only when text actually follows a line
            /// break.
            /// </summary>
            private bool newLine;
            private int indent;
            /// <summary>
            /// Accumulates all output; formatting uses the invariant culture.
            /// </summary>
            private StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="ToString"]/*'/>
            public override string ToString()
            {
                return this.writer.ToString();
            }

            #region IFormatter Members

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.Write(String)"]/*'/>
            public void Write(string text)
            {
                // Indentation is applied before the text, not at WriteLine, so empty lines carry
                // no trailing spaces.
                this.ApplyIndent();
                this.writer.Write(text);
            }


            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteDeclaration(String)"]/*'/>
            public void WriteDeclaration(string text)
            {
                // Declarations keep no link target in plain text; the target argument is ignored
                // in the overload below as well.
                this.WriteBold(text);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteDeclaration(String,Object)"]/*'/>
            public void WriteDeclaration(string text, object target)
            {
                this.WriteBold(text);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteComment(String)"]/*'/>
            public void WriteComment(string text)
            {
                this.WriteColor(text, 0x808080);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteLiteral(String)"]/*'/>
            public void WriteLiteral(string text)
            {
                this.WriteColor(text, 0x800000);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteKeyword(String)"]/*'/>
            public void WriteKeyword(string text)
            {
                this.WriteColor(text, 0x000080);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteIndent()"]/*'/>
            public void WriteIndent()
            {
                // Indent changes only take effect on the next line that gets text.
                this.indent++;
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteLine()"]/*'/>
            public void WriteLine()
            {
                // Marks the following text as the start of a new line so ApplyIndent adds the
                // indent.
                this.writer.WriteLine();
                this.newLine = true;
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteOutdent()"]/*'/>
            public void WriteOutdent()
            {
                this.indent--;
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteReference(String,String,Object)"]/*'/>
            public void WriteReference(string text, string toolTip, object reference)
            {
                // References write their text only; the tooltip and target are dropped.
                this.ApplyIndent();
                this.writer.Write(text);
            }

            /// <include file='Documentation/Help.xml' path='Help/Method[@name="IFormatter.WriteProperty(String,String)"]/*'/>
            public void WriteProperty(string propertyName, string propertyValue)
            {
            }
            #endregion

            private void WriteBold(string text)
            {
                this.ApplyIndent();
                this.writer.Write(text);
            }

            // the color is ignored
            private void WriteColor(string text, int color)
            {
                this.ApplyIndent();
                this.writer.Write(text);
            }

            // adds appropriate number of space characters when needed
            private void ApplyIndent()
            {
                // Writes four spaces per indent level once per line; e.g. level 2 gives eight
                // spaces before the first text after a newline.
                if (this.newLine)
                {
                    for (int i = 0; i < this.indent; i++)
                        this.writer.Write("    ");

                    this.newLine = false;
                }
            }
        }
        #endregion
    }
}
