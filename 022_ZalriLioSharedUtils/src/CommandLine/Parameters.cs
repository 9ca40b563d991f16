using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;

namespace ZalriLio.Shared.Utils.CommandLine
{
	/// <summary>
	///   The 'Parameters' object represents the command-line, in a refined 
	///   and processed state.
	///   <p />
	///   Administrative applications with complex command-lines are usually 
	///   faced with the challenge of 
	///   <list type="bullet">
	///     <item>
	///       processing the raw command line, and
	///     </item>
	///     <item>
	///       rejecting or accepting it depending on whether it's valid.
	///     </item>
	///   </list>
	///   In POSIX-compliant OSes it was normal to configure scripts and scheduled 
	///   tasks using domain-specific languages that were detemined by the syntax 
	///   needs of the individual programs. Importantly, this means that in 
	///   POSIX-based OSes the language is already tidied up before it gets passed 
	///   to the program. 
	///   <p />
	///   Windows has consistently a) allowed a lot looser rein on what is and 
	///   and what isn't acceptable syntax, and b) left it up to the individual 
	///   program to determine what is acceptable or not by handling the partly 
	///   broken-down and tokenized command line.
	///   <p />
	///   To combat this problem, the <see cref="Parameters"/> object and its 
	///   companion class <see cref="CommandLineMetaDefinition"/> provide tools 
	///   to quickly tidy up the command line. The processed <see cref="Parameters"/> 
	///   object then further enforces rudimentary usage rules.
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
	public class Parameters : ICloneable, IEnumerable<KeyValuePair<string, object>>
	{
		//////////////
		// XML element names.
		//////////////
		const string ELEMENT_ARGUMENT = "argument";
		const string ELEMENT_COMMANDLINE = "commandline";
		const string ELEMENT_EXCLUDE = "exclude";
		const string ELEMENT_INCLUDE = "include";
		const string ELEMENT_VALUE = "value";

		//////////////
		// XML attribute names.
		//////////////
		const string ATTR_NAME = "name";
		const string ATTR_VALUE = "value";
		const string ATTR_OBJECTTYPE = "objecttype";
		const string ATTR_MATCHES = "matches";

		//////////////
		// Used to split command-line arguments.
		//////////////
		static readonly Regex SPLITTER = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		static readonly Regex REMOVER = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		//////////////
		// In this dictionary we keep the results when we parse the command line 
		// and extract the processed values.
		//////////////
		readonly IDictionary<string, object> m_Parameters = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

		//////////////
		// We keep a reference to the meta definition of the command-line.
		//////////////
		readonly CommandLineMetaDefinition m_Spec;

		//////////////
		// A collection of rules to be applied to one or more artifacts.
		// The rules also have artifacts of their own, e.g. assemblies
		//  and types.
		//////////////
		RuleSet m_Rules;

		#region COPY CONSTRUCTORS - Clone parameters. Clone parameters with new meta definition.

        public Parameters(Parameters original)
        {
            m_Spec = original.m_Spec;
            m_Parameters = new Dictionary<string, object>(original.m_Parameters, StringComparer.InvariantCultureIgnoreCase);
            if(original.m_Rules != null)
                m_Rules = new RuleSet(original.m_Rules);
        }

        /// <summary>
        /// Keeps the values but takes a new spec from the stream. The values are not checked
        /// against that spec again.
        /// </summary>
        public Parameters(Stream metaDefinitionIn, Parameters original)
		{
			m_Spec = new CommandLineMetaDefinition(metaDefinitionIn);
			m_Parameters = new Dictionary<string, object>(original.m_Parameters, StringComparer.InvariantCultureIgnoreCase);
            if (original.m_Rules != null)
                m_Rules = new RuleSet(original.m_Rules);
		}
		#endregion

        // The constructor when no explicit meta definition is given.
        public Parameters(IEnumerable<string> args) : this(null, args)
		{}

		// The fully-specified constructor.
		internal Parameters(CommandLineMetaDefinition spec, IEnumerable<string> args)
		{
			m_Spec = spec;
			string parameter = null;
			String[] parts;
			foreach (string txt in args)
			{
				// Splits on a leading "-", "--" or "/" and on the first "=" or ":" into at most 3
				// parts. "/out=a:b" gives ["", "out", "a:b"], so a value may itself contain a
				// colon. A bare value gives 1 part and a bare switch gives 2.
				parts = SPLITTER.Split(txt, 3);
				switch (parts.Length)
				{
					// Found a value
					case 1:
						// A bare value that follows no pending switch is silently dropped. It is
						// kept only when it directly follows a name-only switch.
						if (parameter != null)
						{
							string tmp = parts[0];
							// Strips one optional leading and one optional trailing quote. Because
							// each quote is matched on its own side, "'abc" becomes "abc" just as
							// "'abc'" does.
							tmp = REMOVER.Replace(tmp, "$1");
							m_Parameters[parameter] = MaybeProcessMultipleOccurrences(parameter, tmp);
							parameter = null;
						}
						break;

					// Found a parameter name
					case 2:
						// A new switch while another is still pending means the earlier one had no
						// value, so it is stored as boolean true. Setting a boolean a second time
						// is always a duplicate error.
						if (parameter != null)
						{
							//Duplicate switch; die
							if (m_Parameters.ContainsKey(parameter))
							{
								ExitCode.Value = ExitCodes.ZalriLio_Duplication;
								throw new CommandLineException(string.Format(Strings.ERR_DUPLICATESWITCH, parameter));
							}
							m_Parameters[parameter] = true;
						}
						parameter = ConvertParameter(parts[1]);
						break;

					// Parameter with enclosed value
					case 3:
						if (parameter != null)
						{
							//Duplicate switch; die
							if (m_Parameters.ContainsKey(parameter))
							{
								ExitCode.Value = ExitCodes.ZalriLio_Duplication;
								throw new CommandLineException(string.Format(Strings.ERR_DUPLICATESWITCH, parameter));
							}
							m_Parameters[parameter] = true;
						}

						// In the 3-part case parts[0] is whatever came before the separator. It is
						// empty only when the token began with a switch prefix, so "x=y" with no
						// prefix is rejected here.
						string doesnt_start_with_slash = parts[0].Trim();
						//Must NOT gave 2 args given, without a slash (ie, /outfile=OUTPUTFILE INPUTFILE)
						if (doesnt_start_with_slash != "")
						{
							ExitCode.Value = ExitCodes.Usage;
							throw new CommandLineException(string.Format(Strings.ERR_INVALIDARGBECAUSEOFMISSINGSLASH, doesnt_start_with_slash));
						}

						parameter = ConvertParameter(parts[1]);
						parts[2] = REMOVER.Replace(parts[2], "$1");
                        m_Parameters[parameter] = MaybeProcessMultipleOccurrences(parameter, parts[2]);
                        parameter = null;
						break;
				}
			}

			// In case the last arg was a boolean
			if (parameter != null)
			{
				if (m_Parameters.ContainsKey(parameter))
				{
					ExitCode.Value = ExitCodes.ZalriLio_Duplication;
					throw new CommandLineException(string.Format(Strings.ERR_DUPLICATESWITCH, parameter));
				}
				m_Parameters[parameter] = true;
			}

			// This runs with xmlInitDone false, so an /argfile given on the command line is loaded
			// once. That load replaces every parsed value.
			FinishOff(false);

            // The key is looked up as given, which works because the dictionary ignores case. Note
            // that "executiontime" is accepted even when it is absent from the spec.
            if (m_Parameters.ContainsKey("executiontime"))
		        CommandLine.StartExecutionTimer();
		}

		private void SubstituteNumericTypes()
		{
			if (null == m_Spec) return;

			ArgumentMetaDefinition arg;
			object val;
			IList valCollection;
			List<string> args = new List<string>(m_Parameters.Keys);
			foreach (string n in args)
			{
				arg = m_Spec[n];
				// A list is updated element by element, so the same list object stays in the
				// dictionary. Parse uses the current culture, so for example "1,5" versus "1.5"
				// depends on the locale.
				if (arg != null && arg.IsNumeric && m_Parameters.TryGetValue(n, out val) && !(val is Boolean))
				{
					valCollection = val as IList;
					switch (arg.Type)
					{
						case ArgType.Double:
							if (valCollection != null)
							{
								int l = valCollection.Count;
								for (int i = 0; i < l; ++i)
									valCollection[i] = Double.Parse(valCollection[i].ToString());
							}
							else
								m_Parameters[n] = Double.Parse(val.ToString());
							break;
						case ArgType.Float:
							if (valCollection != null)
							{
								int l = valCollection.Count;
								for (int i = 0; i < l; ++i)
									valCollection[i] = Single.Parse(valCollection[i].ToString());
							}
							else
								m_Parameters[n] = Single.Parse(val.ToString());
							break;
						case ArgType.Integer:
							if (valCollection != null)
							{
								int l = valCollection.Count;
								for (int i = 0; i < l; ++i)
									valCollection[i] = Int32.Parse(valCollection[i].ToString());
							}
							else
								m_Parameters[n] = Int32.Parse(val.ToString());
							break;
						case ArgType.Long:
							if (valCollection != null)
							{
								int l = valCollection.Count;
								for (int i = 0; i < l; ++i)
									valCollection[i] = Int64.Parse(valCollection[i].ToString());
							}
							else
								m_Parameters[n] = Int64.Parse(val.ToString());
							break;
					}
				}
			}
		}

		#region Post-process and Validate CommandLine

		// With help of the meta-definition we check that all required 
		// parameters have been given.
		// We also check that the number of values a given parameter 
		// has been given meets the requirements as given in the meta-
		// definition. 
		private void FinishOff(bool xmlInitDone)
		{
			// The order matters. Lists must be split before enum aliases are replaced and checks
			// run, and numeric parsing comes last because the validators still see raw strings.
			// Range checks then receive text unless CheckInRangeComplain parses it.
			ExpandLists();
			ReplaceEnumAliases();
			SetOperationMode();
			CheckComplain();
			WarnDeprecated();
			SubstituteNumericTypes();

			// This bit to check whether we need to read in from the
			// argfile. Didn't want to double up on too many checks.
			if ((this["help"] == null) && (this["argfile"] != null) && !xmlInitDone)
				ReadArgsFromXmlFile2();
		}

		// Converts an XmlLement corresponding to the <include|exclude>
		// tags into an include rule which is then added to the list of
		// things that need to be processed.
		private void HandleIncludeExcludeRule(XmlElement element)
		{
			// All we do here is convert the include/exclude rules XML into a valid
			// format for our command-line.

			string element_name = ConvertParameter(element.Name.ToLower());
			ArgumentMetaDefinition elem = m_Spec[element_name];
			string rule = element.GetAttribute(ATTR_OBJECTTYPE);
			string match = element.GetAttribute(ATTR_MATCHES);
			// With a matches attribute the stored rule is objecttype + delimiter + matches, e.g.
			// "table" + ":" + "dbo.*" gives "table:dbo.*" when the delimiter is ':'. Without one,
			// the element's inner XML is used as the whole rule.
			if (match != null && match.Trim().Length > 0)
			{
				rule += elem.Delimiter;
				rule += match;
			}
			else
				rule = element.InnerXml;

            m_Parameters[element_name] = MaybeProcessMultipleOccurrences(element_name, rule);
		}

		/// <summary>
		/// Handles an internal validation exception when a problem is 
		/// encountered in parsing the XML rules file.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="ev"> The 'ev'. </param>
		public void HandleValidationEvent(object sender, ValidationEventArgs ev)
		{
			if (ev.Exception != null)
			{
				ExitCode.Value = ExitCodes.Configuration;
				throw new CommandLineException(string.Format(Strings.ERR_XMLVALIDATIONERROR, ev.Exception.Message), ev.Exception);
			}
		}

		// Checks whether there was at least one child element
		// in this element. Returns true if there was, or false
		// otherwise.
		private bool HasChildElements(XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes)
				if (node is XmlElement)
					return true;

			return false;
		}

		// Handles a XML element that denotes a command-line argument
		// by extracting the relevant name-value pairs.
		private void HandleArgumentElement2(XmlElement element)
		{
			string element_name = ConvertParameter(element.Name);

			ArgumentMetaDefinition argSpec = m_Spec[element_name];
			if (argSpec == null || !argSpec.IsSupported)
			{
				// This is OK for backwards compatibility.
				if ("executiontime" == element_name)
				{
					m_Parameters[element_name] = true;
					return;
				}
				ExitCode.Value = ExitCodes.Configuration;
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDARG, element_name));
			}
			else if ("argfile".ToLower() == element_name.ToLower())
			{
				ExitCode.Value = ExitCodes.Usage;
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDARGINXML, "argfile"));
			}

			// Handle this simple case immediately.
			if (ValueMultiplicity.None != argSpec.Values && !HasChildElements(element))
			{
				m_Parameters[element_name] = MaybeProcessMultipleOccurrences(element_name, element.InnerText);
				return;
			}

			// At this point:
			// a) the element is not a boolean type, ie it needs a value, and
			// b) the element has a child element, ie it has one or more values, or
			//      it's a typed parameter.
			// If it has more than one value, or is a typed parameter, then
			// synthesize a new command line value and let that be processed in 
			// the normal way.
			if (ValueMultiplicity.Multi == argSpec.Values || ArgType.Compound == argSpec.Type)
			{
				string argValue = null;
				foreach (XmlNode valueNode in element.ChildNodes)
				{
					if (valueNode is XmlElement && ELEMENT_VALUE == valueNode.Name)
					{
						// A null start tells "no <value> children" apart from one empty <value>,
						// which yields "".
						if (argValue != null)
							argValue += argSpec.Delimiter;
						else
							argValue = "";
						argValue += valueNode.InnerText;
					}
				}

				// A value spec but no values. Die.
				if (null == argValue)
				{
					ExitCode.Value = ExitCodes.Usage;
					throw new CommandLineException(string.Format(Strings.ERR_NOVALUES, element_name));
				}

				m_Parameters[element_name] = MaybeProcessMultipleOccurrences(element_name, argValue);
				return;
			}

			// This is a value analysed as a boolean.
			// The file is malformed, but assume the switch was meant to be set.
			if (ValueMultiplicity.None == argSpec.Values)
			{
				//Duplicate switch; die
				if (m_Parameters.ContainsKey(element_name))
				{
					ExitCode.Value = ExitCodes.ZalriLio_Duplication;
					throw new CommandLineException(string.Format(Strings.ERR_DUPLICATESWITCH, element_name));
				}
				m_Parameters[element_name] = true;
				return;
			}

			// Reached only by a single-valued, non-compound argument whose element has child
			// elements.
			ExitCode.Value = ExitCodes.Usage;
			throw new CommandLineException(string.Format(Strings.ERR_ILLEGALARGSPEC, element_name));
		}
        
		// This method extracts the arguments from an 'argfile'
		// provided in the XML format.
		private void ReadArgsFromXmlFile2()
		{
			// Load the XML document
			XmlDocument xmldoc = new XmlDocument();
			string fileName = (string)this["argfile"];
			try
			{
				XmlTextReader reader = new XmlTextReader(fileName);
				try
				{
					// A null resolver stops the reader from fetching external DTDs or entities that
					// the file refers to.
					reader.XmlResolver = null;
					xmldoc.Load(reader);
				}
				finally
				{
					reader.Close();
				}

				// Get the root element. Must be a commandline.
				XmlElement root = xmldoc.DocumentElement;
				// The comparison is case-sensitive, so the root must be exactly "commandline".
				if (ELEMENT_COMMANDLINE != root.Name)
				{
					ExitCode.Value = ExitCodes.DataError;
					throw new CommandLineException(string.Format(Strings.ERR_XMLWRONGFORMAT, root.Name));
				}

				// Clear any existing arguments
				m_Parameters.Clear();

				// Read all the arguments and their corresponding values
				foreach (XmlNode node in root.ChildNodes)
				{
					if (node is XmlElement)
					{
						switch (node.Name)
						{
							case ELEMENT_INCLUDE:
								HandleIncludeExcludeRule((XmlElement)node);
								break;
							case ELEMENT_EXCLUDE:
								HandleIncludeExcludeRule((XmlElement)node);
								break;
							default:
								// This method deals with values as well.
								HandleArgumentElement2((XmlElement)node);
								break;
						}
					}
				}

				// Validation runs again over the file's values only. Passing true keeps it from
				// reloading the file.
				FinishOff(true);
			}
			catch (ArgumentException ex)
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
				throw new CommandLineException(ex.Message, ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				ExitCode.Value = ExitCodes.NoPermission;
				throw new CommandLineException(string.Format(Strings.ERR_ACCESSDENIED, fileName, ex.Message), ex);
			}
			catch (System.Security.SecurityException ex)
			{
				ExitCode.Value = ExitCodes.NoPermission;
				throw new CommandLineException(string.Format(Strings.ERR_ACCESSDENIED, fileName, ex.Message), ex);
			}
			catch (XmlException ex)
			{
				ExitCode.Value = ExitCodes.DataError;
				throw new CommandLineException(string.Format(Strings.ERR_REPORTXMLEXCEPTION, fileName, ex.Message), ex);
			}
			catch (XmlSchemaException ex)
			{
				ExitCode.Value = ExitCodes.DataError;
				throw new CommandLineException(string.Format(Strings.ERR_REPORTXMLSCHEMAEXCEPTION, fileName, ex.Message), ex);
			}
			catch (FileNotFoundException ex)
			{
				ExitCode.Value = ExitCodes.IOError;
				throw new CommandLineException(string.Format(Strings.ERR_REPORTXMLFILENOTFOUND, fileName), ex);
			}
			catch (IOException ex)
			{
				ExitCode.Value = ExitCodes.IOError;
				throw new CommandLineException(string.Format(Strings.ERR_XMLIOERROR, fileName, ex.Message), ex);
			}
		}

		// Concatenates the contents of the argname with the arg value
		private object MaybeProcessMultipleOccurrences(string parameter, object argValue)
		{
			// A repeated name is allowed only when the spec permits multiple occurrences, or when
			// there is no spec at all. The values then build up into an ArrayList in the order
			// they appear.
			if (m_Parameters.ContainsKey(parameter))
			{
				ArgumentMetaDefinition arg = null;
				if (m_Spec != null)
				{
				    arg = m_Spec[parameter];
				    if (arg == null || !arg.IsSupported)
				    {
				        // This is OK for backwards compatibility.
				        if ("executiontime" == parameter)
				            return true;
				        ExitCode.Value = ExitCodes.Usage;
				        throw new CommandLineException(string.Format(Strings.ERR_INVALIDARG, parameter));
				    }
				}
                
				// arg is never null here when m_Spec is set, because the unknown case returned or
				// threw above.
				if (m_Spec == null || arg.Occurrences == ArgOccurs.Multi)
				{
					// Add simple value or Convert list into multi value
					object val = m_Parameters[parameter];
					IList list = val as IList;
					if (list == null)
					{
						// The first occurrence was a scalar, so it is wrapped and keeps its first
						// place in the list.
						list = new ArrayList();
						list.Add(val);
					}
					list.Add(argValue);
					argValue = list;
				}
				else
				{
					ExitCode.Value = ExitCodes.ZalriLio_Duplication;
					throw new CommandLineException(string.Format(Strings.ERR_DUPLICATESWITCH, parameter));
				}
			}
			return argValue;
		}
		#endregion

		// Accesses a particular parameter ensuring that any unspecified but 
		// defaulted parameters are filled in.
		public object this[string param]
		{
			get
			{
				ArgumentMetaDefinition arg = null;

				if (m_Spec != null)
					m_Spec.Arguments.TryGetValue(param, out arg);

				object val = null;
				// A default is returned only for arguments known to the spec and absent from the
				// command line. It is never written into m_Parameters, so the key loops and the
				// XML output skip defaults.
				if (!m_Parameters.TryGetValue(param, out val) && arg != null && arg.HasDefault)
					val = arg.Default;

				return val;
			}
			set
			{
				// Assigning null removes the key, so the dictionary never stores null values.
				if (value == null)
					m_Parameters.Remove(param);
				else
					m_Parameters[param] = value;
			}
		}

		// Sets the operation mode. Our special language makes this explicit.
		private void SetOperationMode()
		{
			// Verbose wins when both verbose and quiet are present.
			if (this["verbose"] != null)
				CommandLine.OperationMode = OperationMode.Verbose;
			else if (this["quiet"] != null)
				CommandLine.OperationMode = OperationMode.Quiet;
		}

		#region Validation check for command-line

		// With help of the meta-definition we check that all required 
		// parameters have been given.
		private void CheckRequiredComplain()
		{
			if (null == m_Spec) return;

			IDictionary<string, ArgumentMetaDefinition> argSpecs = m_Spec.Arguments;
			StringBuilder reqdis = new StringBuilder();
			foreach (KeyValuePair<string, ArgumentMetaDefinition> pair in argSpecs)
			{
				// Only check the canonical name, not its synonyms.
				if (pair.Key == pair.Value.Alias)
					continue;

				if (pair.Value.IsRequired && this[pair.Key] == null && this["argfile"] == null)
				{
					if (reqdis.Length > 0)
						reqdis.Append(", ");
					reqdis.Append("/" + pair.Key);
				}
			}

			if (reqdis.Length > 0)
			{
				ExitCode.Value = ExitCodes.Usage;
				throw new CommandLineException(string.Format(Strings.ERR_MISSINGREQUIRED, reqdis));				
			}

            // A command line that only names an argfile skips the require-one-of check. The file's
            // contents are checked when the nested FinishOff runs.
            if (this["argfile"] != null)
                return;

            IList<string> requireOneOf = m_Spec.RequireOneOf;
		    if (requireOneOf == null)
		        return;

		    // Passes as soon as any listed option has a value, counting defaults. If none do, the
		    // error lists all of them.
		    foreach (string s in requireOneOf)
		    {
		        if (this[s] != null)
		            return;
		        if (reqdis.Length > 0)
		            reqdis.Append(", ");
		        reqdis.Append("/" + s);
		    }
		    ExitCode.Value = ExitCodes.Usage;
		    throw new CommandLineException(string.Format(Strings.ERR_ATLEASTONEREQUIRED, reqdis));				

        }

		private void CheckExclusionsComplain(string argName)
		{
			if (null == m_Spec)
				return;

			ArgumentMetaDefinition arg = m_Spec[argName];
			if (arg == null && "executiontime" == argName) return;

			// For a parameter that is unknown to the spec and is not "executiontime", arg is null
			// here and this line throws.
			string[] exclusions = arg.Excludes;
			if (null == exclusions || 0 == exclusions.Length)
				return;

			ArgumentMetaDefinition exclArg;
			foreach (string excl in exclusions)
			{
				// "*" excludes every other given argument except verbose and quiet. Only
				// explicitly given keys count, not defaults.
				if ("*" == excl)
				{
					foreach (string a in m_Spec.Arguments.Keys)
						if (m_Parameters.ContainsKey(a) && a != argName && "verbose" != a && "quiet" != a)
						{
							ExitCode.Value = ExitCodes.ZalriLio_Dependency;
							throw new CommandLineException(string.Format(Strings.ERR_EXCLUDES, argName, a));
						}
				}
				else if (this[excl] != null)
				{
					exclArg = m_Spec[excl];
					if (null == exclArg)
					{
						ExitCode.Value = ExitCodes.Usage;
						throw new CommandLineException(string.Format(Strings.ERR_INVALIDARG, excl));
					}

					if (m_Parameters.ContainsKey(excl))
					{
						ExitCode.Value = ExitCodes.ZalriLio_Dependency;
						throw new CommandLineException(string.Format(Strings.ERR_EXCLUDES, argName, excl));
					}
				}
			}
		}

		private void CheckExclusionsComplain()
		{
			foreach (string p in m_Parameters.Keys)
				CheckExclusionsComplain(p);
		}

		private void CheckDependenciesComplain(string argName)
		{
			if (null == m_Spec)
				return;

			ArgumentMetaDefinition arg = m_Spec[argName];
			if (arg == null && "executiontime" == argName) return;

			string[] depends = arg.Depends;
			if (null == depends || 0 == depends.Length)
				return;

			foreach (string dep in depends)
			{
				// A dependency is also met by a default value in the spec.
				if (this[dep] == null)
				{
					ExitCode.Value = ExitCodes.ZalriLio_Dependency;
					throw new CommandLineException(string.Format(Strings.ERR_DEPENDS, argName, dep));
				}
			}
		}

		private void CheckDependenciesComplain()
		{
			foreach (string p in m_Parameters.Keys)
				CheckDependenciesComplain(p);
		}

		private void CheckEnumValuesComplain(ArgumentMetaDefinition def)
		{
			object val;
			if (m_Parameters.TryGetValue(def.Name, out val))
			{
				string valStr = val as string;
				IList valList = val as IList;
				if (valStr != null)
				{
					if (!def.Enumeration.ContainsValue(valStr))
					{
						ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
						throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, def.Name, valStr));
					}
				}
				else if (valList != null)
				{
					// The foreach casts each element to string, so a non-string element throws
					// InvalidCastException instead of a CommandLineException.
					foreach (string aVal in valList)
					{
						if (!def.Enumeration.ContainsValue(aVal))
						{
							ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
							throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, def.Name, aVal));
						}
					}
				}
				else
				{
					ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
					throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, def.Name, val));
				}
			}
		}

		private void CheckEnumValuesComplain(ArgumentMetaDefinition def, SubTypeMetaDefinition subType, int index)
		{
			if (null == m_Spec)
				return;

			// After ExpandLists each compound value is a list of occurrences, and each occurrence
			// is a list of its component strings.
			IList val = m_Parameters[def.Name] as IList;
			if (null == val) return;

			EnumMetaDefinition enumSpec = m_Spec.GetEnumeration(subType.Reference);
			if (null == enumSpec)
			{
				ExitCode.Value = ExitCodes.Software;
				throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDENUMREF, def.Name, subType.Reference));
			}

			string subVal;
			foreach (IList cmp in val)
			{
				// An occurrence with too few components for this enum's position is rejected. The
				// error message shows the occurrence joined back with the delimiter.
				if (cmp.Count <= index)
				{
					string u = "";
					int l = cmp.Count;
					for (int i = 0; i < l; ++i)
					{
						if (i > 0)
							u += def.Delimiter;
						u += cmp[i];
					}
					ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
					throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, def.Name, u));
				}

				subVal = (string)cmp[index];
				if (subType.IsMultiValued)
				{
					// A multi-valued component holds several enum values joined by the subtype's
					// own delimiter.
					foreach (string v in subVal.Split(subType.Delimiter))
						if (!enumSpec.ContainsValue(v))
						{
							ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
							throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, def.Name, v));
						}
				}
				else if (!enumSpec.ContainsValue((string)cmp[index]))
				{
					ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
					throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, def.Name, cmp[index]));
				}
			}
		}

		private void CheckEnumValuesComplain(string argName)
		{
			if (null == m_Spec) return;

			ArgumentMetaDefinition def = m_Spec[argName];
			if (null == def)
			{
				// This is OK for backwards compatibility.
				if ("executiontime" == argName)
					return;
				
				ExitCode.Value = ExitCodes.Usage;
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDARG, argName));
			}

			switch (def.Type)
			{
				case ArgType.Enum:
					CheckEnumValuesComplain(def);
					break;
				case ArgType.Compound:
					CompoundTypeMetaDefinition subTypes = def.CompoundDefinition;
					SubTypeMetaDefinition subDef;
					int l = subTypes.Count;
					for (int i = 0; i < l; ++i)
					{
						subDef = subTypes[i];
						if (ArgType.Enum == subDef.Type)
							CheckEnumValuesComplain(def, subDef, i);
					}
					break;
			}
		}

		private void CheckEnumValuesComplain()
		{
			foreach (string p in m_Parameters.Keys)
				CheckEnumValuesComplain(p);
		}

		private void CheckParameterValuesComplain()
		{
			if (null == m_Spec) return;

			ArgumentMetaDefinition def;
			foreach (string parameter in m_Parameters.Keys)
			{
				def = m_Spec[parameter];

				// Must be an additional parameter, just skip checking this.
				if (null == def)
					continue;

				switch (def.Values)
				{
					case ValueMultiplicity.None:
						// A switch that takes no value must be present as boolean true. Any text
						// given to it is an error.
						if (!(this[parameter] is bool && (bool)this[parameter]))
						{
							ExitCode.Value = ExitCodes.ZalriLio_DoesNotAcceptValue;
							throw new CommandLineException(string.Format(Strings.ERR_VALUESNOTACCEPTED, parameter));
						}
					    break;

					case ValueMultiplicity.Single:
						// No value given, probably a boolean type.
						if (this[parameter] is bool && (bool)this[parameter])
						{
							ExitCode.Value = ExitCodes.Usage;
							throw new CommandLineException(string.Format(Strings.ERR_NOVALUES, parameter));
						}
						break;

					case ValueMultiplicity.Multi:
						// Multi-valued arguments must have been turned into lists by ExpandLists.
						if (!(this[parameter] is IList))
						{
							ExitCode.Value = ExitCodes.Usage;
							throw new CommandLineException(string.Format(Strings.ERR_NOVALUES, parameter));
						}
						break;
				}
			}
		}

		private void CheckNumericValuesComplain()
		{
			if (null == m_Spec) return;

			ArgumentMetaDefinition arg;
			IList valList;
			foreach (string parameter in m_Parameters.Keys)
			{
				arg = m_Spec[parameter];

				// Must be an additional parameter, or not a numeric type, or not multi-valued; just skip.
				if (null == arg || !arg.IsNumeric || ValueMultiplicity.None == arg.Values)
					continue;

				valList = this[parameter] as IList;
				switch (arg.Values)
				{
					case ValueMultiplicity.Single:
						arg.CheckInRangeComplain(this[parameter]);
						break;
					case ValueMultiplicity.Multi:
						// Expected a bunch of values here.
						if (null == valList)
						{
							ExitCode.Value = ExitCodes.Usage;
							throw new CommandLineException(string.Format(Strings.ERR_NOVALUES, parameter));
						}
						foreach (object val in valList)
							arg.CheckInRangeComplain(val);
						break;
				}
			}
		}

		private void CheckValidPathNameComplain(ArgumentMetaDefinition arg, object path)
		{
			// Only empty or whitespace paths are rejected. Existence and characters are not
			// checked. No exit code is set here, unlike the other validators.
			if (null == path || path.ToString().Trim().Length == 0)
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDPATH, arg.Name));
		}

		private void CheckPathNamesComplain()
		{
			if (null == m_Spec) return;

			ArgumentMetaDefinition arg;
			IList valList;
			foreach (string parameter in m_Parameters.Keys)
			{
				arg = m_Spec[parameter];

				// Must be an additional parameter, or not a path type, or not multi-valued; just skip.
				if (null == arg || (ArgType.File != arg.Type && ArgType.Directory != arg.Type) || ValueMultiplicity.None == arg.Values)
					continue;

				valList = this[parameter] as IList;
				switch (arg.Values)
				{
					case ValueMultiplicity.Single:
						CheckValidPathNameComplain(arg, this[parameter]);
						break;
					case ValueMultiplicity.Multi:
						// Expected a bunch of values here.
						if (null == valList)
						{
							ExitCode.Value = ExitCodes.Usage;
							throw new CommandLineException(string.Format(Strings.ERR_NOVALUES, parameter));
						}
						foreach (object val in valList)
							CheckValidPathNameComplain(arg, val);
						break;
				}
			}
		}

        void CheckComplain()
        {
            if (null == m_Spec)
                return;

            // Under /help the presence and value checks are skipped so that help can print without
            // a valid command line. Numeric range checks still run.
            if (this["help"] == null)
            {
                CheckRequiredComplain();
                CheckExclusionsComplain();
                CheckDependenciesComplain();
                CheckEnumValuesComplain();
                CheckParameterValuesComplain();
                CheckPathNamesComplain();
            }
            CheckNumericValuesComplain();
        }
		#endregion // Validation routines

		#region Warnings
		void WarnDeprecated()
		{
			if (null == m_Spec) return;

			ArgumentMetaDefinition argSpec;
			foreach (var pair in m_Parameters)
			{
				// A key missing from the spec, such as "executiontime" when unlisted, is skipped.
				if (!m_Spec.Arguments.TryGetValue(pair.Key, out argSpec))
					continue;
				if (argSpec.IsDeprecated)
					Logger.Warn(argSpec.GetChildElementText("additionalText"));
				if (argSpec.Type == ArgType.Enum)
				{
					EnumMetaDefinition def = argSpec.Enumeration;
					string str = pair.Value as string;
					if (null != str)
					{
						if (def[str].IsDeprecated)
							Logger.Warn(def[str].Text);
					}
					else
					{
						// A boolean value for an enum would fail this cast. ReplaceEnumAliases has
						// already turned boolean true into the enum's "true" value.
						foreach (string val in (IEnumerable)pair.Value)
							if (def[val].IsDeprecated)
								Logger.Warn(def[val].Text);
					}
				}
			}
		}
		#endregion

		// Resolves the identifier from the command-line into the 
		// discrete address defined by its spec.
		private string ConvertParameter(string parameter)
		{
			if (null == m_Spec) return parameter;

			ArgumentMetaDefinition argSpec;
			// Lookup goes through Arguments, which also holds synonyms. The canonical Name is
			// returned, so every later key is canonical.
			if (!m_Spec.Arguments.TryGetValue(parameter, out argSpec) || !argSpec.IsSupported)
			{
				// This is OK for backwards compatibility.
				if ("executiontime" == parameter)
					return "executiontime";
				
				ExitCode.Value = ExitCodes.Usage;
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDARG, parameter));
			}
			return argSpec.Name;
		}

		private IList SplitCompoundOrMultiType(ArgumentMetaDefinition argSpec, object raw)
		{
			IList multiArgList = new ArrayList();

			// A null raw value throws here. Callers pass only string values.
			string[] specs = ((string)raw).Split(argSpec.Delimiter);
			foreach (string s in specs)
				multiArgList.Add(s);

			return multiArgList;
		}

		private void SplitCompoundType(ArgumentMetaDefinition argSpec, object raw)
		{
			// Convert this to a compound multi value. We'll initialise it using
			// the <values><value> element style below.
			IList options = new ArrayList();
			options.Add(SplitCompoundOrMultiType(argSpec, raw));
			m_Parameters[argSpec.Name] = options;
		}

		// Converts a multi/split compound into a Lists of Lists of subcomponents.
		private void ExpandList(ArgumentMetaDefinition argSpec)
		{
			object val;
			m_Parameters.TryGetValue(argSpec.Name, out val);
			string txt = val as string;
			IList list = val as IList;
			if (null == val)
				return;

			// A string value for a multi-valued argument is split into a list. A compound one is
			// also wrapped, so it becomes a list holding one occurrence.
			if (null != txt)
			{
				switch (argSpec.Values)
				{
					case ValueMultiplicity.Multi:
						m_Parameters[argSpec.Name] = SplitCompoundOrMultiType(argSpec, val);
						if (ArgType.Compound == argSpec.Type)
						{
							IList newList = new ArrayList();
							newList.Add(m_Parameters[argSpec.Name]);
							m_Parameters[argSpec.Name] = newList;
						}
						break;
					default:
						switch (argSpec.Occurrences)
						{
							// Single-valued, multi-occurrence arguments that were given once are
							// still turned into lists, so consumers always see a list.
							case ArgOccurs.Multi:
								if (ArgType.Compound == argSpec.Type)
								{
									SplitCompoundType(argSpec, val);
								}
								else
								{
									IList vals = new ArrayList();
									vals.Add(val);
									m_Parameters[argSpec.Name] = vals;
								}
								break;
							default:
								return;
						}
						break;
				}
			}
			else if (null != list)
			{
				string multiVal;
				string[] compoundVals;
				switch (argSpec.Type)
				{
					// A list from repeated occurrences: each compound string is split into its own
					// component list. Elements already split are left alone.
					case ArgType.Compound:
						int l = list.Count;
						for (int i = 0; i < l; ++i)
						{
							multiVal = list[i] as string;
							if (null != multiVal)
							{
								compoundVals = multiVal.Split(argSpec.Delimiter);
								IList newList = new ArrayList();
								if (null != compoundVals)
									foreach (string s in compoundVals)
										newList.Add(s);
								
								list[i] = newList;
							}
						}
						break;
					default:
						switch (argSpec.Values)
						{
							// Repeated occurrences of a multi-valued argument are flattened. For
							// example, "a,b" then "c" gives [a, b, c].
							case ValueMultiplicity.Multi:
								IList vals = new ArrayList();
								foreach (object o in list)
								{
									multiVal = o as string;
									if (null != multiVal)
									{
										string[] singed = multiVal.Split(argSpec.Delimiter);
										if (null != singed)
											foreach (string s in singed)
												vals.Add(s);
									}
									else
										vals.Add(o);
								}
								m_Parameters[argSpec.Name] = vals;
								break;
							default:
								return;
						}
						break;
				}
			}
			else
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, argSpec.Name, val));
			}
		}

		// If any args that have compound components also have multiple values/occurrences,
		// or if the args have multiple values, convert them to a List of Lists of their components.
		private void ExpandLists()
		{
			if (null == m_Spec) return;

			IDictionary <string, ArgumentMetaDefinition> argSpecs = m_Spec.Arguments;
			ArgumentMetaDefinition argSpec;
			foreach (var pair in argSpecs)
			{
				argSpec = pair.Value;
				if (argSpec == null || pair.Key == argSpec.Alias) continue;

				if (ValueMultiplicity.Multi == argSpec.Values || ArgOccurs.Multi == argSpec.Occurrences || ArgType.Compound == argSpec.Type)
					ExpandList(argSpec);
			}
		}

		// Converts the enum value, if necessary.
		private string GetReplacementValue(ArgumentMetaDefinition argSpec, EnumMetaDefinition enumSpec, string raw)
		{
			if (!enumSpec.ContainsValue(raw))
			{
				ExitCode.Value = ExitCodes.ZalriLio_InvalidValue;
				throw new CommandLineException(string.Format(Strings.ERR_INVALIDVALUE, argSpec.Name, raw));
			}

			return enumSpec[raw].UserValue;
		}

		// Scans all enum args that may have non-canonical operands (ie aliases),
		// and replaces them.
		private void ReplaceEnumAliases(ArgumentMetaDefinition argSpec)
		{
			object val;
			m_Parameters.TryGetValue(argSpec.Name, out val);
			string asTxt = val as string;
			string[] asArr = val as string[];
			IList asList = val as IList;
			bool? asBool = val as bool?;
			if (null == val)
				return;

			EnumMetaDefinition enumSpec = argSpec.Enumeration;
			if (null == enumSpec)
			{
				ExitCode.Value = ExitCodes.Software;
				throw new CommandLineMetaDefinitionException(string.Format(Strings.ERR_INVALIDENUMREF, argSpec.Name, argSpec.Reference));
			}

			if (null != asTxt)
			{
				m_Parameters[argSpec.Name] = GetReplacementValue(argSpec, enumSpec, asTxt);
				return;
			}

			// A switch given with no value is looked up as the enum value "true".
			if (asBool == true)
			{
				m_Parameters[argSpec.Name] = GetReplacementValue(argSpec, enumSpec, "true");
				return;
			}

			if (null != asArr)
			{
				int l = asArr.Length;
				for (int i = 0; i < l; ++i)
					asArr[i] = GetReplacementValue(argSpec, enumSpec, asArr[i]);
				m_Parameters[argSpec.Name] = asArr;
				return;
			}

			// Elements are replaced in place. Elements that are themselves lists, such as compound
			// occurrences, are passed as ToString() and will not match.
			if (null != asList)
			{
				int l = asList.Count;
				for (int i = 0; i < l; ++i)
					asList[i] = GetReplacementValue(argSpec, enumSpec, asList[i].ToString());
				m_Parameters[argSpec.Name] = asList;
			}
		}

		// Converts any enum alias names (instead of canonical language neutral names) back to its canonical name.
		private void ReplaceEnumAliases()
		{
			if (null == m_Spec) return;

			IDictionary<string, ArgumentMetaDefinition> argSpecs = m_Spec.Arguments;
			ArgumentMetaDefinition argSpec;
			foreach (var pair in argSpecs)
			{
				argSpec = pair.Value;
				if (null == argSpec || pair.Key == argSpec.Alias) continue;
				if (ArgType.Enum == argSpec.Type)
					ReplaceEnumAliases(argSpec);
			}
		}

		/// <summary>
		/// Initializes the rules for this Parameter set.
		/// </summary>
		/// <param name="ruleFactory"> The factory to create Rule objects. </param>
		/// <param name="matcherFactory"> The factory to create IRuleMatcher objects. </param>
		public void InitRules(IRuleFactory ruleFactory, IRuleMatcherFactory matcherFactory)
		{
			// Rules are built only once. Later calls keep the first factories.
			if (null != m_Rules)
				return;
			m_Rules = new RuleSet(this, ruleFactory, matcherFactory);
		}

		/// <summary>
		/// Returns the collection of Rules.
		/// Returns null if the rules have not yet been initialized.
		/// </summary>
		public RuleSet Rules
		{
			get { return m_Rules; }
		}

		// Handles argument elements.
		private void AddArguments(StringBuilder builder)
		{
			object val;
			ICollection valCollection;
			foreach (string paramName in m_Parameters.Keys)
			{
				if (paramName != ELEMENT_INCLUDE && paramName != ELEMENT_EXCLUDE)
				{
					builder.Append("    <argument name=\"");
					builder.Append(paramName);
					builder.Append("\"");

					val = this[paramName];
					if (val != null && !(val is Boolean))
					{
						valCollection = val as ICollection;
						if (valCollection != null)
						{
							builder.Append(">\n");
							foreach (object o in valCollection)
							{
								builder.Append("        <value>");
								builder.Append(o.ToString());
								builder.Append("</value>\n");
							}
							builder.Append("    </argument>");
						}
						else
						{
							builder.Append(" value=\"");
							builder.Append(val.ToString());
							builder.Append("\"/>\n");
						}
					}
					else
						builder.Append("/>\n");
				}
			}
		}

		// Handles argument elements.
		private void AddArguments2(StringBuilder builder)
		{
			object val;
			ICollection valCollection;
			// Keys are written as element names without escaping, and values are written as
			// escaped text. Booleans become empty elements, which the reader takes as a set
			// switch.
			foreach (string paramName in m_Parameters.Keys)
			{
				if (paramName != ELEMENT_INCLUDE && paramName != ELEMENT_EXCLUDE)
				{
					builder.Append("    <");
					builder.Append(paramName);

					val = this[paramName];
					if (val != null && !(val is Boolean))
					{
						valCollection = val as ICollection;
						if (valCollection != null)
						{
							builder.Append(">\n");
							foreach (object o in valCollection)
							{
								builder.Append("        <value>");
								builder.Append(System.Security.SecurityElement.Escape(o.ToString()));
								builder.Append("</value>\n");
							}
							builder.Append("    </");
							builder.Append(paramName);
							builder.Append(">\n");
						}
						else
						{
							builder.Append(">");
							builder.Append(System.Security.SecurityElement.Escape(val.ToString()));
							builder.Append("</");
							builder.Append(paramName);
							builder.Append(">\n");
						}
					}
					else
						builder.Append("/>\n");
				}
			}
		}

		// Handles include rules
		private void AddIncludes(StringBuilder builder)
		{
			object val;
			string txt;
			ICollection valCollection;
			IList list;
			foreach (string paramName in m_Parameters.Keys)
			{
				if (paramName == ELEMENT_INCLUDE)
				{
					val = this[paramName];

					valCollection = val as ICollection;
					if (val != null)
					{
						if (valCollection == null)
						{
							list = new ArrayList();
							list.Add(val);
							valCollection = list;
						}
						foreach (object o in valCollection)
						{
							if (o != null)
							{
								txt = o.ToString();
								if (txt.IndexOf(":") < 0)
								{
									builder.Append("    <include>" + txt + "</include>\n");
									continue;
								}
								builder.Append("    <include objecttype=\"");
								// Rules are split at the first ':', whatever the spec delimiter
								// is. A rule with no ':' is written as element text, which the
								// reader takes as the whole rule.
								builder.Append(txt.Substring(0, txt.IndexOf(":")));
								builder.Append("\" matches=\"");
								builder.Append(txt.Substring(txt.IndexOf(":") + 1));
								builder.Append("\"/>\n");
							}
						}
					}
				}
			}
		}

		// Handles exclude rules
		private void AddExcludes(StringBuilder builder)
		{
			object val;
			string txt;
			ICollection valCollection;
			IList list;
			foreach (string paramName in m_Parameters.Keys)
			{
				if (paramName == ELEMENT_EXCLUDE)
				{
					val = this[paramName];

					valCollection = val as ICollection;
					if (val != null)
					{
						if (valCollection == null)
						{
							list = new ArrayList();
							list.Add(val);
							valCollection = list;
						}
						foreach (object o in valCollection)
						{
							if (o != null)
							{
								txt = o.ToString();
								if (txt.IndexOf(":") < 0)
								{
									builder.Append("    <exclude>" + txt + "</exclude>\n");
									continue;
								}
								builder.Append("    <exclude objecttype=\"");
								builder.Append(txt.Substring(0, txt.IndexOf(":")));
								builder.Append("\" matches=\"");
								builder.Append(txt.Substring(txt.IndexOf(":") + 1));
								builder.Append("\"/>\n");
							}
						}
					}
				}
			}
		}

		// Recreates an 'argsfile' in its XML representation.
		private string ToXmlStringNewAndImproved()
		{
			StringBuilder xml = new StringBuilder();
			xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n");
			xml.Append("<commandline>\n");
			AddArguments2(xml);
			AddIncludes(xml);
			AddExcludes(xml);
			xml.Append("</commandline>");
			return xml.ToString();
		}
		
		public string ToXmlString()
		{
			return ToXmlStringNewAndImproved();
		}

		#region Implementation of ICloneable
		/// <summary>
		/// Copies the dictionary shallowly, so list values are shared with the original. The rule
		/// set is copied and the spec is shared.
		/// </summary>
		public Parameters Clone()
		{
			return new Parameters(this);
		}

		///<see cref="Clone()"/>
		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion

		#region Implementation of IEnumerable

		/// <see cref="IEnumerable.GetEnumerator"/>
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return m_Parameters.GetEnumerator();
		}

		///<see cref="GetEnumerator()"/>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
