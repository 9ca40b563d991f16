/*
 * Builds an in-memory model of a command line from XML specs: first an optional embedded common
 * spec, then the caller's product spec, each optionally validated against an embedded schema. Each
 * spec's argument, enum and exit-code elements are merged into shared collections. A later spec
 * may replace an earlier entry only when that entry comes from another spec and the new one is
 * marked as an override. Arguments are indexed case-insensitively under their name and every
 * alias, and are also kept in a separate ordered list. Once both specs are loaded, cross-reference
 * checks throw CommandLineMetaDefinitionException on the first problem, usually after setting
 * ExitCode.Value. Product texts come from the entry assembly first and from the spec otherwise,
 * and help output is handed to a printer chosen by an html flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ZalriLio.Shared.Utils.CommandLine
{
    internal sealed class CommandLineMetaDefinition : AbstractMetaDefinition
    {
        public const Int32 CONSOLE_WIDTH = 80;

        public const Int32 INDENT_SIZE = 4;

        /// <summary>
        /// Every loaded spec's root element must be in exactly this namespace; InitFromDefinition
        /// rejects a document in any other namespace after it has parsed.
        /// </summary>
        public const string NAMESPACEURI = "http://www.zalrilio.com/CommandLine/CommandLineMetaDefinition.xsd";

        private const string ATTR_NAME = "name";

        private const string ATTR_REQUIREONEOF = "requireOneOf";

        private const string ELEMENT_COMMANDLINE = "commandLine";

        private const string ELEMENT_PRODUCT = "product";

        private const string ELEMENT_COPYRIGHT = "copyright";

        private const string ELEMENT_ADDITIONAL_COPYRIGHT = "additional";

        private const string ELEMENT_COMMAND = "command";

        private const string ELEMENT_DESCRIPTION = "description";

        private const String ELEMENT_EXITCODE = "exitCode";

        private const String ELEMEMT_ARGUMENT = "argument";

        private const string ELEMENT_ENUM = "enum";

        /// <summary>
        /// Serves as the key for the entry assembly version in m_AssemblyData and as the child
        /// element name GetValue falls back to.
        /// </summary>
        private const string VERSION_ENUM = "version";

        /// <summary>
        /// Stays null unless some loaded spec's root carries a requireOneOf attribute; names from
        /// the common and the product spec accumulate in one list.
        /// </summary>
        private IList<string> m_RequireOneOf;

        /// <summary>
        /// Maps each argument's name and each of its aliases, ignoring case, to the same object, so
        /// Values yields an argument once per key and every check over Values visits it that many
        /// times.
        /// </summary>
        private IDictionary<string, ArgumentMetaDefinition> m_Args;

        /// <summary>
        /// Holds one entry per argument name in definition order; an override moves that name to
        /// the end.
        /// </summary>
        private IList<ArgumentMetaDefinition> m_OrderedArgs;

        /// <summary>
        /// Filled from the entry assembly before the product spec is read; GetValue prefers these
        /// values over text in the spec.
        /// </summary>
        private IDictionary<string, string> m_AssemblyData;

        /// <summary>
        /// Uses the default string comparison, so enum names are case-sensitive, unlike the
        /// argument keys.
        /// </summary>
        private IDictionary<String, EnumMetaDefinition> m_Enums;

        /// <summary>
        /// Passed as the callback when the embedded schema is read: any event carrying an
        /// exception, warning or error alike, becomes a CommandLineMetaDefinitionException that
        /// wraps it.
        /// </summary>
        public void HandleValidationEvent(object sender, ValidationEventArgs ev)
        {
            if (ev.Exception != null)
            {
                throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_PARSEMETADEFINITION, ev.Exception.Message), ev.Exception);                
            }
        }

        /// <summary>
        /// Loads the common spec first and validates both specs against the schema.
        /// </summary>
        public CommandLineMetaDefinition(Stream metaDefinitionIn) : this(metaDefinitionIn, true) {}
        
        public CommandLineMetaDefinition(Stream metaDefinitionIn, bool useCommon) : 
            this(metaDefinitionIn, useCommon, true) {}

        /// <summary>
        /// Accumulates exitCode elements from every loaded spec; InitFromDefinition sorts it again
        /// after each spec.
        /// </summary>
        private List<ExitCodeMetaDefinition> m_ExitCodes = new List<ExitCodeMetaDefinition>();

        /// <summary>
        /// The order matters: the common spec is merged first so the product spec can override its
        /// entries. The consistency checks run only once every argument and enum from both specs is
        /// known, so references across specs resolve.
        /// </summary>
        public CommandLineMetaDefinition(Stream metaDefinitionIn, bool useCommon, bool schemaValidate) {
            Assembly a = Assembly.GetAssembly(typeof(CommandLineMetaDefinition));

            XmlSchema schema = null;
            if (schemaValidate) {
                // With schemaValidate false the schema stays null, and InitFromDefinition loads
                // the specs without validation.
                schema = XmlSchema.Read(a.GetManifestResourceStream("ZalriLio.Shared.Utils.CommandLine.CommandLineMetaDefinition.xsd"), HandleValidationEvent);
            }
            
            // Case-insensitive keys let /Help and /help reach the same argument, and make a name
            // and an alias clash when they differ only by case.
            m_Args = new Dictionary<string, ArgumentMetaDefinition>(StringComparer.InvariantCultureIgnoreCase);
            m_OrderedArgs = new List<ArgumentMetaDefinition>();
            m_Enums = new Dictionary<string, EnumMetaDefinition>();

			if (useCommon) {
				// productSpecific is false, so the common spec never becomes Definition.
				InitFromDefinition(schema, a.GetManifestResourceStream("ZalriLio.Shared.Utils.CommandLine.CommonCommandLineSpec.xml"), false);
			}

            PopulateAssembyData();
            
            InitFromDefinition(schema, metaDefinitionIn, true);         
            
            CheckComplain();
        }

        private void PopulateAssembyData() {
            m_AssemblyData = new Dictionary<string, string>();
            Assembly assembly = Assembly.GetEntryAssembly();

            if (assembly != null) {
                AssemblyName assemblyName = assembly.GetName();
                if (assemblyName != null) {
                    Version version = assemblyName.Version;
                    // The command is the assembly name plus .exe; for example, name Tool gives
                    // Tool.exe.
                    m_AssemblyData.Add(ELEMENT_COMMAND, assemblyName.Name + ".exe");
                    if (version != null) {
                        m_AssemblyData.Add(VERSION_ENUM, version.ToString());
                    }
                }

                foreach (Attribute attribute in assembly.GetCustomAttributes(true)) {
                    AssemblyCopyrightAttribute copyright = attribute as AssemblyCopyrightAttribute;
                    AssemblyDescriptionAttribute description = attribute as AssemblyDescriptionAttribute;
                    // Despite its name, this variable holds the title attribute, which supplies
                    // the product value.
                    AssemblyTitleAttribute version = attribute as AssemblyTitleAttribute;

                    if (copyright != null) {
                        m_AssemblyData.Add(ELEMENT_COPYRIGHT, string.Format("Copyright {0}", copyright.Copyright));
                    }
                    if (description != null) {
                        m_AssemblyData.Add(ELEMENT_DESCRIPTION, description.Description);
                    }
                    if (version != null) {
                        m_AssemblyData.Add(ELEMENT_PRODUCT, version.Title);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the checks in this fixed sequence, and each throws on its first violation. Later
        /// checks therefore only see definitions that passed the earlier ones.
        /// </summary>
        private void CheckComplain() {
            CheckEnumsComplain();
            CheckCompoundEnumsComplain();
            CheckDependenciesComplain();
            CheckExclusionsComplain();
            CheckNumericComplain();
        }
        
        /// <summary>
        /// Every enum-typed argument must have a resolved enumeration, and its default, when it has
        /// one, must be among that enumeration's values.
        /// </summary>
        private void CheckEnumsComplain() {
            foreach (ArgumentMetaDefinition argSpec in m_Args.Values) {
                if (ArgType.Enum == argSpec.Type) {
                    if (argSpec.Enumeration == null) {
                    	ExitCode.Value = ExitCodes.ZalriLio_InvalidReference;
                        throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDENUMREF, argSpec.Name, argSpec.Reference));                        
                    }
                    if (argSpec.HasDefault && !argSpec.Enumeration.ContainsValue((string)argSpec.Default)) {
                    	ExitCode.Value = ExitCodes.ZalriLio_InvalidDefault;
                        throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDENUMDEFAULT, argSpec.Default, argSpec.Enumeration.Name, argSpec.Name));
                    }
                }
            }
        }

        /// <summary>
        /// A compound argument needs a compound definition with at least two subtypes, and every
        /// enum subtype must name an enum that GetEnumeration finds among the loaded enums.
        /// </summary>
        private void CheckCompoundEnumsComplain(ArgumentMetaDefinition arg) {
            CompoundTypeMetaDefinition compoundDef = arg.CompoundDefinition;
            if (compoundDef == null) {
                throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_NOCOMPOUNDTYPE, arg.Name));            	
            }            
            if (compoundDef.Count < 2) {
                throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDCOMPOUNDTYPE, arg.Name));
            }
            for (int i = 0, c = compoundDef.Count; i < c; i++) {
                SubTypeMetaDefinition subTypeDef = compoundDef[i];
                if (ArgType.Enum == subTypeDef.Type && 
                    GetEnumeration(subTypeDef.Reference) == null) {
                    	
                	ExitCode.Value = ExitCodes.ZalriLio_InvalidReference;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDCOMPOUNDENUMREF, 
                                                                                arg.Name, arg.Reference, subTypeDef.DisplayName));
                }
            }
        }
        
        private void CheckCompoundEnumsComplain() {
            foreach (ArgumentMetaDefinition arg in m_Args.Values) {
                if (ArgType.Compound == arg.Type) {
                    CheckCompoundEnumsComplain(arg);
                }
            }
        }

        /// <summary>
        /// Checks one argument's depends list. Entries of * are skipped. Every other name must
        /// resolve through the indexer, by name or alias, and must not be the argument itself. The
        /// target must not exclude this argument, and this argument must not also exclude the
        /// target.
        /// </summary>
        private void CheckDependenciesComplain(ArgumentMetaDefinition arg) {
            String[] defargs = arg.Depends;
            
            if (defargs == null) {
                return;
            }            
            
            foreach (String defarg in defargs) {
                if ("*" == defarg) {
                    continue;
                }
                // The indexer returns null for unknown names, which is reported as an undefined
                // dependency.
                ArgumentMetaDefinition argdef = this[defarg];
                if (argdef == null) {
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_UNDEFINEDDEPENDENCY, arg.Name, defarg));
                }
                if (argdef == arg) {
                	ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_SELFDEPENDENCY, arg.Name));
                }
                if (argdef.IsExcluded(arg)) {
                	ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_EXCLUDINGDEPENDENCY, arg.Name, defarg));                    
                }
                if (arg.IsExcluded(defarg)) {
                	ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_BOTH, defarg, arg.Name));
                }                                
            }
        }

        private void CheckDependenciesComplain() {
            foreach (ArgumentMetaDefinition arg in m_Args.Values) {
                CheckDependenciesComplain(arg);
            }
        }

        /// <summary>
        /// Checks one argument's excludes list. An entry of * excludes every other argument, which
        /// is allowed only if no argument other than this one is required.
        /// </summary>
        private void CheckExclusionsComplain(ArgumentMetaDefinition arg) {
            String[] excargs = arg.Excludes;
            
            if (excargs == null) {
                return;
            }
            
            foreach (String excarg in excargs) {
                if ("*" == excarg) {
                	if (HasRequiredArguments) {
                		// RequiredArguments lists a name once per key in m_Args, so the loop
                		// removes every copy of this argument's own name. Example: a required X
                		// with one alias gives [X, X], removing X leaves nothing, and X may
                		// exclude *.
                		IList<String> req = RequiredArguments;
                		while (req.Remove(arg.Name)) {
                		}
                		if (req.Count > 0) {
                			ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                			throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_REQUIREDEXCLUDED, arg.Name, StringUtils.GetDisplayableList(req, "/", ", ")));
                		}
                	}                	
                    continue;
                }
                // A named exclusion must resolve and must not be the argument itself, and the
                // excluded argument must not depend on this one.
                ArgumentMetaDefinition argdef = this[excarg];                
                if (argdef == null) {
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_UNDEFINEDEXCLUSION, arg.Name, excarg));
                }
                if (argdef == arg) {
                	ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_SELFEXCLUSION, arg.Name));
                }
                if (argdef.IsDependency(arg)) {
                	ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_DEPENDENTEXCLUSION, arg.Name, excarg));                                        
                }
                // An excluded argument may not be required, and this argument may not be required
                // either, because being always present it would always rule out the one it
                // excludes.
                if (argdef.IsRequired) {
                	ExitCode.Value = ExitCodes.ZalriLio_Dependency;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_REQUIREDEXCLUDED, arg.Name, "/" + argdef.Name));
                }
                if (arg.IsRequired) {
                	ExitCode.Value = ExitCodes.ZalriLio_Unreachable;
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_UNUSABLEARGUMENT, arg.Name, argdef.Name));                    
                }
                // An argument that both depends on and excludes the same name cannot be satisfied.
                if (arg.IsDependency(excarg)) {
                    throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_BOTH, excarg, arg.Name));
                }
            }
        }

        private void CheckExclusionsComplain() {
            foreach (ArgumentMetaDefinition arg in m_Args.Values) {
                CheckExclusionsComplain(arg);
            }
        }

        /// <summary>
        /// Range and allowed-value rules are checked by each argument itself.
        /// </summary>
        private void CheckNumericComplain() {
            foreach (ArgumentMetaDefinition arg in m_Args.Values) {
                arg.CheckRangeComplain();
                arg.CheckAllowsValuesComplain();
            }
        }

        /// <summary>
        /// Splits the root's requireOneOf attribute on commas, trims each part and drops empty
        /// parts; " a, ,b" adds a and b.
        /// </summary>
        private void InitRequireOneOfArguments(XmlDocument document) {
            if (document.DocumentElement.HasAttribute(ATTR_REQUIREONEOF))  {
                if (m_RequireOneOf == null) {
                    m_RequireOneOf = new List<String>();
                }                
                String[] roo = document.DocumentElement.GetAttribute(ATTR_REQUIREONEOF).Split(new Char[] {','});
                if (roo != null) {
                    foreach (String arg in roo) {
                        String arg1 = arg.Trim();
                        if (arg1.Length > 0) {
                            m_RequireOneOf.Add(arg1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes any earlier entry with the same name, ignoring case, and then appends, so an
        /// override ends up last. Example: [help, out] plus an override of help gives [out, help].
        /// Walking backwards keeps RemoveAt from shifting indexes that have not been visited yet.
        /// </summary>
        private void AddToOrderedList(ArgumentMetaDefinition argSpec) {
            // To overwrite the previous definition
            for (int i = m_OrderedArgs.Count - 1; i >= 0; i--) {
                ArgumentMetaDefinition argdef = m_OrderedArgs[i];
                if (String.Equals(argdef.Name, argSpec.Name, StringComparison.InvariantCultureIgnoreCase)) {
                    m_OrderedArgs.RemoveAt(i);
                }                
            }          
            m_OrderedArgs.Add(argSpec);
        }
        
        /// <summary>
        /// Parses one spec stream and merges its exitCode, argument and enum elements into the
        /// shared collections. productSpecific marks the caller's own spec, which may become
        /// Definition.
        /// </summary>
        private void InitFromDefinition(XmlSchema schema, Stream metaDefinitionIn, bool productSpecific) {
            XmlDocument document = new XmlDocument();
            
            XmlTextReader reader = null;
            XmlReader reader1 = null;
            
            try {
                reader = new XmlTextReader(metaDefinitionIn);
                // With the resolver cleared, the reader does not fetch external DTDs or entities.
                reader.XmlResolver = null;
                
                if (schema != null) {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.Schemas.Add(schema);
                    readerSettings.ValidationType = ValidationType.Schema;
                    // The validating reader wraps the text reader. No handler is set on these
                    // settings, so a validation error is thrown as an XmlSchemaException and
                    // caught below.
                    reader1 = XmlReader.Create(reader, readerSettings);
                }
                
                document.Load(schema == null ? reader : reader1);
            } catch (XmlSchemaException ex) {
            	ExitCode.Value = ExitCodes.DataError;
                throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_VALIDATEMETADEFINITION, ex), ex);
            } finally {
                if (reader1 != null) {
                    try {
                        reader1.Close();
                    } catch (IOException){
                    } catch (XmlException){
                    } catch (XmlSchemaException){
                    }                
                }
                if (reader != null) {
                    try {
                        reader.Close();
                    } catch (IOException){
                    } catch (XmlException){
                    }                               
                }
            }
                        
            if (document.DocumentElement.NamespaceURI != NAMESPACEURI) {            	
            	ExitCode.Value = ExitCodes.DataError;
            	throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDMETADEFNAMESPACE, 
                                                                              NAMESPACEURI, document.DocumentElement.NamespaceURI));
            }
            
            // Only a product spec sets Definition, and only if none is set yet.
            if (Definition == null) {
            	if (productSpecific) {
                	Definition = document.DocumentElement;           		
            	}
            }
            
            InitRequireOneOfArguments(document);
            
            // Each argument and enum receives this spec name. The duplicate checks compare
            // CommandLineSpecName to tell a redefinition in the same spec from an override that
            // comes from another spec.
            String defName = document.DocumentElement.Attributes[ATTR_NAME].Value;
                        
            // Setup all child argument specs
            foreach (XmlNode childNode in document.DocumentElement.ChildNodes) {
                if (childNode is XmlElement) {
                	// Elements other than exitCode, argument and enum are ignored.
                	switch(childNode.Name) {
						case ELEMENT_EXITCODE :
							m_ExitCodes.Add(new ExitCodeMetaDefinition((XmlElement)childNode));
							break;
						case ELEMEMT_ARGUMENT :
		                    ArgumentMetaDefinition argSpec =
		                        new ArgumentMetaDefinition(this, defName, (XmlElement)childNode);
		      
		                    // A second definition of a name is allowed only from a different spec,
		                    // and only if it is marked as an override. The old alias keys are
		                    // removed so they no longer map to the replaced argument.
		                    if (m_Args.ContainsKey(argSpec.Name)) {
		                    	// The same name twice within one spec is always a duplicate,
		                    	// override flag or not.
		                    	if (m_Args[argSpec.Name].CommandLineSpecName == argSpec.CommandLineSpecName) {
		                    		ExitCode.Value = ExitCodes.ZalriLio_Duplication;
		                        	throw new CommandLineMetaDefinitionException(String.Format(Strings.ERR_DUPLICATEARGDEF, argSpec.Name));
		                    	}
		                    	if (!argSpec.IsOverride) {
		                    		ExitCode.Value = ExitCodes.ZalriLio_InvalidOverride;
		                        	throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDARGOVERRIDE, argSpec.Name, defName));                    		
		                    	}
		                    	// The replaced argument's alias keys are dropped first, so the new
		                    	// definition may reuse those aliases without tripping the checks
		                    	// below.
		                    	if (m_Args[argSpec.Name].HasAlias) {
		                    		m_Args.Remove(m_Args[argSpec.Name].Alias);
		                    	}
		                    	foreach (String oldAlias in m_Args[argSpec.Name].UndocumentedAliases) {
		                    		m_Args.Remove(oldAlias);
		                    	}
		                    }
		                    // The name key is set before the aliases, so the alias checks below
		                    // find this new argument under its name.
		                    m_Args[argSpec.Name] = argSpec;                 
		                    if (argSpec.HasAlias) {
		                    	ArgumentMetaDefinition existingArg;
		                    	// An alias that is already taken is an error when its holder comes
		                    	// from the same spec or is a different argument.
		                    	if (m_Args.TryGetValue(argSpec.Alias, out existingArg)) {
		                    		if (existingArg.CommandLineSpecName == argSpec.CommandLineSpecName || 
		                    				existingArg.Name != argSpec.Name) {
		                    			ExitCode.Value = ExitCodes.ZalriLio_Duplication;
		                    			throw new CommandLineMetaDefinitionException(String.Format(Strings.ERR_DUPLICATEARGDEF, argSpec.Alias));
		                    		}
		                    	}
		                        m_Args[argSpec.Alias] = argSpec;
		                    }
		                    // Undocumented aliases are registered under the same rules as the
		                    // documented alias.
		                    if (argSpec.UndocumentedAliases.Length > 0) 
		                    {
		                    	for (int j = 0; j < argSpec.UndocumentedAliases.Length; j++) 
		                    	{
		                    		String alias = argSpec.UndocumentedAliases[j];
			                    	ArgumentMetaDefinition existingArg;
			                    	if (m_Args.TryGetValue(alias, out existingArg)) {
			                    		if (existingArg.CommandLineSpecName == argSpec.CommandLineSpecName ||
			                    				existingArg.Name != argSpec.Name) {
			                    			ExitCode.Value = ExitCodes.ZalriLio_Duplication;
			                    			throw new CommandLineMetaDefinitionException(String.Format(Strings.ERR_DUPLICATEARGDEF, alias));
			                    		}
			                    	}
			                        m_Args[alias] = argSpec;		                    		
		                    	}
		                    }
		                    AddToOrderedList(argSpec);
		                    break;
		                case ELEMENT_ENUM :
                    		EnumMetaDefinition enumSpec = 
                    			new EnumMetaDefinition(defName, (XmlElement)childNode);
                    		// Enums follow the argument rules: a repeated name within one spec is
                    		// an error, and from another spec the new enum must be marked
                    		// override; the later one then replaces the earlier.
                    		if (m_Enums.ContainsKey(enumSpec.Name)) {
                    			if (m_Enums[enumSpec.Name].CommandLineSpecName == enumSpec.CommandLineSpecName) {
                    				ExitCode.Value = ExitCodes.ZalriLio_InvalidOverride;
                    				throw new CommandLineMetaDefinitionException(String.Format(Strings.ERR_DUPLICATEENUMDEF, enumSpec.Name));
                    			}
                    			if (!enumSpec.IsOverride) {
                    				ExitCode.Value = ExitCodes.ZalriLio_InvalidOverride;
                    				throw new CommandLineMetaDefinitionException(String.Format(Strings.ERR_INVALIDENUMOVERRIDE, enumSpec.Name, defName));
                    			}
                    		}
                    		m_Enums[enumSpec.Name] = enumSpec;
                    		break;
						default:
							break;
                	}
                }
            }
            // Sorting after each spec keeps DefinedExitCodes in the element type's default order,
            // whichever spec added an entry.
            m_ExitCodes.Sort();
        }

        /// <summary>
        /// Looks up by name or alias, ignoring case, and returns null instead of throwing for an
        /// unknown key.
        /// </summary>
        internal ArgumentMetaDefinition this[String argName] {
            get {
                ArgumentMetaDefinition argSpec;
                m_Args.TryGetValue(argName, out argSpec);
                return argSpec;
            }
        }

        internal String Name {
            get { return GetAttributeStringValue(ATTR_NAME); }
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        internal IList<ExitCodeMetaDefinition> DefinedExitCodes {
            get {
                return m_ExitCodes;
            }
        }

        /// <summary>
        /// Null when no loaded spec had a requireOneOf attribute.
        /// </summary>
        internal IList<String> RequireOneOf {
            get { return m_RequireOneOf; }
        }

        /// <summary>
        /// Assembly data takes precedence. Only keys absent from it, such as additional or a value
        /// the entry assembly lacked, fall back to the text of the spec's child element.
        /// </summary>
        private string GetValue(string name) {
            string result;
            if (m_AssemblyData.TryGetValue(name, out result)) {
                return result;
            }
            return GetChildElementText(name);           
        }
        
        internal String Product {
            get { return String.Format("{0} V{1}", GetValue(ELEMENT_PRODUCT), GetValue(VERSION_ENUM)); }
        }
        
        internal String Copyright {
            get { 
                string copyright = GetValue(ELEMENT_COPYRIGHT);
                copyright = copyright.Replace("(c)", "©");
                return copyright;
            }
        }

        internal String AdditionalCopyright
        {
            get
            {
                string additionalCopyright = GetValue(ELEMENT_ADDITIONAL_COPYRIGHT);
                // A null lookup becomes an empty string, so callers can print the value without a
                // check.
                if (additionalCopyright == null)
                    return string.Empty;
                return additionalCopyright;
            }
        }

        internal String Command
        {
            get { return GetValue(ELEMENT_COMMAND); }
        }
                    
        internal String Description
        {
            get { return GetValue(ELEMENT_DESCRIPTION); }
        }

        public void PrintHelpMessage(TextWriter writer, bool html) {
            // A new printer is created for each call and disposed at the end of it; html selects
            // which kind of printer.
            using (IHelpPrinter printer = HelpPrinterFactory.CreateHelpPrinter(html)) {
                printer.PrintHelp(this, writer);
            }
        }
        
        public void PrintHelpMessage(bool html) {
            PrintHelpMessage(Console.Out, html);
        }
        
        public void PrintProductTitleLine(TextWriter writer, bool html) {
            using (IHelpPrinter printer = HelpPrinterFactory.CreateHelpPrinter(html)) {
                printer.PrintProductTitleLine(this, writer);
            }
        }
        
        public void PrintProductTitleLine(bool html) {
			PrintProductTitleLine(Console.Out, html);
        }        

        /// <summary>
        /// True as soon as any registered argument is required.
        /// </summary>
        public bool HasRequiredArguments {
            get {
                foreach (ArgumentMetaDefinition arg in m_Args.Values) {
                    if (arg.IsRequired) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Builds a new list on each call with one entry per key in m_Args, so a required argument
        /// that has aliases appears more than once.
        /// </summary>
        public IList<String> RequiredArguments {
            get {
                IList<String> reqArgs = new List<String>();
                foreach (ArgumentMetaDefinition arg in m_Args.Values) {
                    if (arg.IsRequired) {
                        reqArgs.Add(arg.Name);
                    }
                }
                return reqArgs;
            }
        }

        /// <summary>
        /// Exposes the live dictionary, including the alias keys that point to the same argument
        /// objects.
        /// </summary>
        public IDictionary<String, ArgumentMetaDefinition> Arguments {
            get { return m_Args; }
        }

        internal IList<ArgumentMetaDefinition> OrderedArguments {
            get { return m_OrderedArgs; }
        }

        /// <summary>
        /// Returns null for an unknown name; the match is case-sensitive.
        /// </summary>
        internal EnumMetaDefinition GetEnumeration(String name) {
            EnumMetaDefinition enumeration;
            m_Enums.TryGetValue(name, out enumeration);
            return enumeration;
        }        
    }
            
    /// <summary>
    /// Raised for every problem found while a spec is loaded or checked; the protected constructor
    /// supports deserialization.
    /// </summary>
    [Serializable]    
    internal class CommandLineMetaDefinitionException : CommandLineException {
        public CommandLineMetaDefinitionException() {}
        
        public CommandLineMetaDefinitionException(String message) : base(message) {}

        public CommandLineMetaDefinitionException(String message, Exception innerException) : base(message, innerException) {}

        protected CommandLineMetaDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
