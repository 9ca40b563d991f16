/*
 * Renders code-model objects such as assemblies, modules, resources and namespaces as text through
 * an IFormatter, with output choices read from an ILanguageWriterConfiguration. GetWriter checks
 * who is attaching a custom writer delegate and then builds a new LanguageWriter for each call.
 * Each writer holds its own formatter, configuration, delegate scoper, keyword array and
 * integer-literal format, all fixed in the constructor. Two lookup tables are static and shared by
 * every writer. The write methods change the fullyQualifiedTypeNames and ambiguousTypeNames fields
 * only for the length of one call and then restore or clear them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Xml;
using App.Resources;


namespace Reflector.Application.Languages
{
	using Reflector.CodeModel;

	internal partial class CSharpLanguage : ILanguage
	{
		/// <summary>
		/// Reads the name from StringTable2 on every get; this class caches nothing.
		/// </summary>
		public string Name
		{
			get { return (string)StringTable2.ReadFragment33020Len4(); }
		}

		public string FileExtension
		{
			get { return (string)StringTable2.ReadSegment10714x6(); }
		}

		public bool Translate
		{
			get { return true; }
		}

		/// <summary>
		/// The caller check runs only when the configuration implements
		/// ILanguageWriterDelegateConfiguration and carries a non-null WriterDelegate. In every
		/// other case a writer is returned without any check.
		/// </summary>
		public ILanguageWriter GetWriter(IFormatter formatter, ILanguageWriterConfiguration configuration)
		{
			// The 'as' cast yields null for configurations that don't implement the delegate
			// interface, so those configurations skip the assembly check.
			ILanguageWriterDelegateConfiguration config = configuration as ILanguageWriterDelegateConfiguration;
			if ((config != null) && (config.WriterDelegate != null))
			{
				// The comparison is by Assembly object identity, so a call made from inside this
				// same assembly needs no signing check.
				Assembly assemblyBeingExecuted = Assembly.GetExecutingAssembly();
				Assembly callingAssembly = Assembly.GetCallingAssembly();
				// A custom writer delegate may only be attached from this assembly or from a
				// calling assembly that passes SigningHelper.IsZalriLioAssembly. Without a
				// delegate, any caller gets a writer.
				if (assemblyBeingExecuted != callingAssembly)
				{
					if (!SigningHelper.IsZalriLioAssembly(callingAssembly))
					{
						// Don't allow others to set the writer delegate, as this is a security hole....
						throw new PolicyException();
					}
				}
			}
			// A new writer is built on every call, so per-writer state such as ambiguousTypeNames
			// or the fully-qualified flag is never shared between writers.
			return new LanguageWriter(formatter, configuration);
		}
		#region Class LanguageWriter
		private partial class LanguageWriter : ILanguageWriter
		{
			/// <summary>
			/// All text goes to this formatter. The configuration is read by string key, and a
			/// setting counts as on only when its value equals a particular StringTable2 string.
			/// </summary>
			private IFormatter formatter;
			private ILanguageWriterConfiguration configuration;
			/// <summary>
			/// The scoper is always created, even with no delegate, because the possibly null
			/// delegate is wrapped in NullIgnoringLanguageWriterDelegate first.
			/// </summary>
			private readonly LanguageWriterDelegateScoper scoper;
			/// <summary>
			/// Both tables are static and shared by all writers. They are filled once in the static
			/// constructor and only assigned there in this class.
			/// </summary>
			private static readonly Hashtable specialMethodNames;
			private static readonly Hashtable specialTypeNames;
			/// <summary>
			/// This is filled per instance in the constructor, and its order follows the order of
			/// the StringTable2 calls.
			/// </summary>
			private readonly string[] keywords;
			
			/// <summary>
			/// WriteNamespace sets this while it writes a namespace body with usings and resets it
			/// to null at the end.
			/// </summary>
			private ArrayList ambiguousTypeNames;
			private ArrayList ambiguousMemberNames;
			private bool statementLineBreak = true;
			/// <summary>
			/// WriteAssembly and WriteModule set this from configuration only around the attribute
			/// list, then restore the saved value in a finally block.
			/// </summary>
			private bool fullyQualifiedTypeNames;
			private bool brackets = true;
			private bool methodBody;
			
			private NameTable nameTable;
			private IParameterDeclaration valueParameterDeclaration;
			private ITypeDeclaration typeDeclaration;
			private IType declaringType;
			/// <summary>
			/// The integer literal format is chosen once from configuration at construction and
			/// stays fixed for the writer's lifetime.
			/// </summary>
			private IntegerLiteralFormat m_IntegerLiteralFormat;
			/// <summary>
			/// This starts empty for each writer and is not static, so entries do not carry over
			/// between writers.
			/// </summary>
			private readonly Hashtable m_ComRefTable = new Hashtable();

			/// <summary>
			/// The parameters are stored first, then the keyword array, the delegate scoper and the
			/// integer-literal format are built. All of them read the passed configuration
			/// directly.
			/// </summary>
			public LanguageWriter(IFormatter formatter, ILanguageWriterConfiguration configuration)
			{
				this.formatter = formatter;
				this.configuration = configuration;
				// The array is rebuilt for every writer from separate StringTable2 calls rather
				// than being shared statically.
				this.keywords = new[] {
						(string)StringTable2.DecodeAt214Len4(),
						(string)StringTable2.DecodeSpan1352x4(),
						(string)StringTable2.GetTextAt17066(),
						(string)StringTable2.GetTextAt42(),
						(string)StringTable2.DecodeAt684Len4(),
						(string)StringTable2.GetTextAt2396(),
						(string)StringTable2.ReadFragment106Len6(),
						(string)StringTable2.ReadSegment28898x6(),
						(string)StringTable2.GetTextAt5302(),
						(string)StringTable2.DecodeAt1772Len6(),
						(string)StringTable2.DecodeSpan33520x6(),
						(string)StringTable2.DecodeAt14646Len8(),
						(string)StringTable2.ReadFragment67166Len8(),
						(string)StringTable2.ReadFragment117150Len8(),
						(string)StringTable2.GetTextAt35136(),
						(string)StringTable2.ReadFragment38762Len8(),
						(string)StringTable2.DecodeSpan20392x8(),
						(string)StringTable2.TextAt256Len8(),
						(string)StringTable2.TextAt142798Len8(),
						(string)StringTable2.GetTextAt5726(),
						(string)StringTable2.ReadFragment150666Len8(),
						(string)StringTable2.ReadTextAt25474Len8(),
						(string)StringTable2.ReadTextAt11202Len8(),
						(string)StringTable2.TextAt11400Len8(),
						(string)StringTable2.ReadFragment119110Len8(),
						(string)StringTable2.GetTextAt118410(),
						(string)StringTable2.ReadTextAt30282Len10(),
						(string)StringTable2.DecodeSpan167436x10(),
						(string)StringTable2.DecodeAt210Len10(),
						(string)StringTable2.GetTextAt6212Len10(),
						(string)StringTable2.DecodeAt91948Len10(),
						(string)StringTable2.StringSegment206(),
						(string)StringTable2.GetTextAt32222(),
						(string)StringTable2.ReadFragment118254Len10(),
						(string)StringTable2.ReadFragment166992Len10(),
						(string)StringTable2.ReadFragment159912Len10(),
						(string)StringTable2.TextAt5020Len10(),
						(string)StringTable2.ReadFragment166640Len10(),
						(string)StringTable2.GetTextAt2580(),
						(string)StringTable2.DecodeSpan376x10(),
						(string)StringTable2.ReadFragment163680Len12(),
						(string)StringTable2.GetTextAt166450(),
						(string)StringTable2.ReadFragment2210Len12(),
						(string)StringTable2.GetTextAt88(),
						(string)StringTable2.DecodeAt1284Len12(),
						(string)StringTable2.GetTextAt188(),
						(string)StringTable2.TextAt20816Len12(),
						(string)StringTable2.GetTextAt148(),
						(string)StringTable2.ReadFragment72452Len12(),
						(string)StringTable2.DecodeAt222Len12(),
						(string)StringTable2.ReadTextAt20122Len12(),
						(string)StringTable2.GetTextAt179468(),
						(string)StringTable2.KeywordText53(),
						(string)StringTable2.ReadFragment164970Len12(),
						(string)StringTable2.DecodeAt16522Len14(),
						(string)StringTable2.ReadFragment46688Len14(),
						(string)StringTable2.TextAt30986Len14(),
						(string)StringTable2.KeywordText58(),
						(string)StringTable2.DecodeSpan176968x14(),
						(string)StringTable2.GetTextAt141566(),
						(string)StringTable2.GetTextAt128(),
						(string)StringTable2.GetTextAt164244(),
						(string)StringTable2.GetTextAt166(),
						(string)StringTable2.DecodeAt40910Len16(),
						(string)StringTable2.DecodeAt266Len16(),
						(string)StringTable2.KeywordText66(),
						(string)StringTable2.GetTextAt163322(),
						(string)StringTable2.GetTextAt163212(),
						(string)StringTable2.DecodeAt106Len16(),
						(string)StringTable2.KeywordText70(),
						(string)StringTable2.GetTextAt96022(),
						(string)StringTable2.GetTextAt109838(),
						(string)StringTable2.DecodeAt236Len18(),
						(string)StringTable2.ReadFragment11538Len18(),
						(string)StringTable2.GetTextAt1076Len18(),
						(string)StringTable2.KeywordText76()
				};

				// When the configuration has no delegate support, null is passed and the
				// null-ignoring wrapper stands in.
				ILanguageWriterDelegateConfiguration config = configuration as ILanguageWriterDelegateConfiguration;
				scoper = new LanguageWriterDelegateScoper(new NullIgnoringLanguageWriterDelegate(config != null ? config.WriterDelegate : null));

				// A configuration entry selected by a StringTable2 key is handed to
				// IntegerLiteralFormatHelper, which returns the format used for every integer
				// literal this writer emits.
				m_IntegerLiteralFormat = IntegerLiteralFormatHelper.GetIntegerLiteralFormatFor(configuration[(string)StringTable2.GetTextAt31058()]);
			}

			/// <summary>
			/// This runs once before the first use of LanguageWriter. Several type-table values
			/// come from the same StringTable2 methods that also fill the keywords array, for
			/// example GetTextAt118410 and ReadFragment2210Len12.
			/// </summary>
			static LanguageWriter()
			{
				specialMethodNames = new Hashtable();
				specialTypeNames = new Hashtable();

				// Hashtable indexer assignment overwrites on a repeated key instead of throwing,
				// so a later line with the same key would silently replace an earlier one.
				specialTypeNames[StringTable2.TextAt77900Len8()] = StringTable2.GetTextAt118410();
				specialTypeNames[StringTable2.ReadFragment30712Len12()] = StringTable2.ReadFragment2210Len12();
				specialTypeNames[StringTable2.ReadFragment22370Len12()] = StringTable2.ReadFragment72452Len12();

				specialTypeNames[StringTable2.ReadFragment196868Len10()] = StringTable2.ReadFragment166992Len10();
				specialTypeNames[StringTable2.ReadFragment93486Len8()] = StringTable2.ReadFragment117150Len8();
				specialTypeNames[StringTable2.ReadFragment69712Len10()] = StringTable2.ReadFragment159912Len10();

				specialTypeNames[StringTable2.ReadFragment126238Len12()] = StringTable2.ReadFragment164970Len12();
				specialTypeNames[StringTable2.ReadFragment90410Len10()] = StringTable2.ReadFragment106Len6();
				specialTypeNames[StringTable2.ReadFragment176982Len12()] = StringTable2.ReadFragment119110Len8();

				specialTypeNames[StringTable2.ReadFragment30592Len10()] = StringTable2.ReadFragment150666Len8();
				specialTypeNames[StringTable2.ReadFragment176354Len12()] = StringTable2.ReadFragment166640Len10();
				specialTypeNames[StringTable2.ReadFragment60404Len8()] = StringTable2.ReadFragment38762Len8();

				specialTypeNames[StringTable2.ReadFragment115686Len14()] = StringTable2.ReadFragment67166Len8();
				specialTypeNames[StringTable2.ReadFragment63132Len12()] = StringTable2.ReadFragment118254Len10();
				specialTypeNames[StringTable2.ReadFragment92012Len12()] = StringTable2.ReadFragment163680Len12();

				specialTypeNames[StringTable2.ReadFragment46316Len14()] = StringTable2.ReadFragment46688Len14();

				// Several method keys map to the same value; the first two entries and the pair
				// two lines below each share one result string.
				specialMethodNames[StringTable2.GetTextAt115834()] = StringTable2.DecodeAt298Len2();
				specialMethodNames[StringTable2.ReadSegment225290x22()] = StringTable2.DecodeAt298Len2();
				specialMethodNames[StringTable2.GetTextAt171482()] = StringTable2.DecodeAt2506Len4();
				specialMethodNames[StringTable2.ReadSegment224448x32()] = StringTable2.ReadSegment574x2();
				specialMethodNames[StringTable2.ReadSegment223796x28()] = StringTable2.ReadSegment574x2();
				specialMethodNames[StringTable2.GetTextAt113680()] = StringTable2.DecodeAt27976Len4();
				specialMethodNames[StringTable2.ReadSegment222776x22()] = StringTable2.ReadFragment84Len2();
				specialMethodNames[StringTable2.ReadSegment221828x22()] = StringTable2.ReadFragment1188Len2();
				specialMethodNames[StringTable2.ReadSegment167208x20()] = StringTable2.TextAt7736Len2();
				specialMethodNames[StringTable2.ReadSegment220752x26()] = StringTable2.ReadFragment14344Len2();
				specialMethodNames[StringTable2.ReadSegment219862x24()] = StringTable2.DecodeSpan104x2();
				specialMethodNames[StringTable2.ReadSegment219392x28()] = StringTable2.DecodeSpan78x2();
				specialMethodNames[StringTable2.GetTextAt218944()] = StringTable2.ReadTextAt2860Len2();
				specialMethodNames[StringTable2.ReadSegment218274x34()] = StringTable2.DecodeAt151002Len2();
				specialMethodNames[StringTable2.ReadSegment163298x24()] = StringTable2.DecodeSpan105262x4();
				specialMethodNames[StringTable2.ReadSegment162372x26()] = StringTable2.DecodeSpan161654x4();
				specialMethodNames[StringTable2.ReadSegment215806x22()] = StringTable2.StringSegment188();
				specialMethodNames[StringTable2.ReadSegment215236x26()] = StringTable2.DecodeSpan161438x4();
				specialMethodNames[StringTable2.ReadSegment214296x42()] = StringTable2.DecodeSpan28890x4();
				specialMethodNames[StringTable2.ReadSegment104796x36()] = StringTable2.DecodeSpan28834x4();
				specialMethodNames[StringTable2.ReadSegment212486x28()] = StringTable2.TextAt2680Len2();
				specialMethodNames[StringTable2.ReadSegment104796x22()] = StringTable2.TextAt2666Len2();
				specialMethodNames[StringTable2.GetTextAt211388()] = StringTable2.TextAt11400Len8();
				specialMethodNames[StringTable2.GetTextAt211204()] = StringTable2.StringSegment206();
				specialMethodNames[StringTable2.ReadSegment156234x22()] = StringTable2.GetTextAt163212();
				specialMethodNames[StringTable2.ReadSegment209578x22()] = StringTable2.GetTextAt163322();
			}

			/// <summary>
			/// This writes the header keyword and declared name, then an optional version part and
			/// a newline, then an optional attribute block, then location, full name and
			/// assembly-type properties.
			/// </summary>
			public void WriteAssembly(IAssembly value)
			{
				// A null assembly is rejected before any output, so nothing partial reaches the
				// formatter.
				if (value == null) throw new ArgumentNullException((string)StringTable2.TextAt2098Len10());

				formatter.Write((string)StringTable2.GetTextAt152550Len22());
				formatter.Write((string)StringTable2.ReadFragment356Len2());
				formatter.WriteDeclaration(value.Name);

				// When Version is null, the whole version segment is left out and only the name
				// stays on the header line.
				if (value.Version != null)
				{
					formatter.Write((string)StringTable2.ReadFragment932Len4());
					formatter.Write((string)StringTable2.ReadFragment13988Len14());
					formatter.Write((string)StringTable2.ReadFragment356Len2());
					formatter.Write(value.Version.ToString());
				}

				formatter.WriteLine();

				// Both conditions are needed. The setting must equal the on-string exactly, so
				// null or any other value skips the block, and an assembly without attributes
				// writes no empty block.
				if ((configuration[(string)StringTable2.ReadSegment16272x40()] == (string)StringTable2.TextAt11400Len8()) && (value.Attributes.Count != 0))
				{
					// The flag is saved and restored in finally, so an exception from
					// WriteCustomAttributeList doesn't leave later output using the attribute-only
					// naming mode.
					bool saveFullyQualifiedTypeNames = fullyQualifiedTypeNames;
					try
					{
						// A second configuration key decides whether attribute type names are
						// fully qualified, but only inside this block.
						fullyQualifiedTypeNames = configuration[(string)StringTable2.ReadSegment15906x40()] == (string)StringTable2.TextAt11400Len8();
						formatter.WriteLine();
						WriteCustomAttributeList(value, formatter, (string)StringTable2.GetTextAt190160());
						formatter.WriteLine();
					}
					finally
					{
						fullyQualifiedTypeNames = saveFullyQualifiedTypeNames;
					}
				}

				formatter.WriteProperty((string)StringTable2.ReadFragment28734Len16(), value.Location);
				formatter.WriteProperty((string)StringTable2.ReadFragment2572Len8(), value.ToString());
				// Only Console, Application and Library write a type property; any other
				// AssemblyType value falls through and writes none.
				switch (value.Type)
				{
					case AssemblyType.Console:
						formatter.WriteProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.GetTextAt161296());
						break;
					case AssemblyType.Application:
						formatter.WriteProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.GetTextAt160610());
						break;
					case AssemblyType.Library:
						formatter.WriteProperty((string)StringTable2.ReadSegment10284x8(), (string)StringTable2.GetTextAt33194());
						break;
				}
			}

			/// <summary>
			/// This writes a header line with the reference name as a declaration, then its version
			/// and full string as properties.
			/// </summary>
			public void WriteAssemblyReference(IAssemblyReference value)
			{
				if (value == null) throw new ArgumentNullException((string)StringTable2.TextAt2098Len10());

				formatter.Write((string)StringTable2.GetTextAt152550Len42());
				formatter.Write((string)StringTable2.ReadFragment356Len2());
				formatter.WriteDeclaration(value.Name);
				formatter.WriteLine();

				formatter.WriteProperty((string)StringTable2.ReadFragment13988Len14(), value.Version.ToString());
				formatter.WriteProperty((string)StringTable2.ReadFragment2572Len8(), value.ToString());
			}

			/// <summary>
			/// This follows the same header and attribute pattern as WriteAssembly, then adds
			/// version, location, on-disk size, target runtime and an optional platform property.
			/// </summary>
			public void WriteModule(IModule value)
			{
				if (value == null) throw new ArgumentNullException((string)StringTable2.TextAt2098Len10());

				formatter.Write((string)StringTable2.GetTextAt151306Len18());
				formatter.Write((string)StringTable2.ReadFragment356Len2());
				formatter.WriteDeclaration(value.Name);
				formatter.WriteLine();

				if ((configuration[(string)StringTable2.ReadSegment16272x40()] == (string)StringTable2.TextAt11400Len8()) && (value.Attributes.Count != 0))
				{
					bool saveFullyQualifiedTypeNames = fullyQualifiedTypeNames;
					try
					{
						fullyQualifiedTypeNames = configuration[(string)StringTable2.ReadSegment15906x40()] == (string)StringTable2.TextAt11400Len8();
						formatter.WriteLine();
						WriteCustomAttributeList(value, formatter, (string)StringTable2.GetTextAt205112());
						formatter.WriteLine();
					}
					finally
					{
						fullyQualifiedTypeNames = saveFullyQualifiedTypeNames;
					}
				}

				formatter.WriteProperty((string)StringTable2.ReadFragment13988Len14(), value.Version.ToString());
				formatter.WriteProperty((string)StringTable2.ReadFragment28734Len16(), value.Location);

				// Location may hold environment-variable tokens, so it is expanded before the disk
				// check. The size is written only when that expanded path exists, for example a
				// length of 2048 joined with a StringTable2 suffix.
				string resolvedFileName = Environment.ExpandEnvironmentVariables(value.Location);
				if (File.Exists(resolvedFileName))
					formatter.WriteProperty((string)StringTable2.DecodeSpan936x8(), string.Concat(new FileInfo(resolvedFileName).Length, StringTable2.GetTextAt206218()));

				formatter.WriteProperty((string)StringTable2.GetTextAt47122(), value.TargetRuntimeVersion);

				// The platform property is left out entirely when LanguageHelper returns null.
				string platformTarget = LanguageHelper.GetPlatformTarget(value);
				if (platformTarget != null) formatter.WriteProperty((string)StringTable2.GetTextAt104138(), platformTarget);
			}

			public void WriteModuleReference(IModuleReference value)
			{
				if (value == null) throw new ArgumentNullException((string)StringTable2.TextAt2098Len10());

				formatter.Write((string)StringTable2.GetTextAt151306Len38());
				formatter.Write((string)StringTable2.ReadFragment356Len2());
				formatter.WriteDeclaration(value.Name);
				formatter.WriteLine();
			}

			/// <summary>
			/// Public and Private write a visibility keyword; any other visibility writes nothing
			/// between the prefix and the following separator.
			/// </summary>
			public void WriteResource(IResource value)
			{
				formatter.Write((string)StringTable2.DecodeSpan23946x6());
				switch (value.Visibility)
				{
					case ResourceVisibility.Public:
						formatter.WriteKeyword((string)StringTable2.GetTextAt88());
						break;
					case ResourceVisibility.Private:
						formatter.WriteKeyword((string)StringTable2.GetTextAt128());
						break;
				}
				formatter.Write((string)StringTable2.ReadFragment356Len2());
				formatter.WriteKeyword((string)StringTable2.GetTextAt5168());
				formatter.Write((string)StringTable2.ReadFragment356Len2());
				formatter.WriteDeclaration(value.Name, value);
				formatter.WriteLine();

				// A size is written only for embedded resources whose data is not null. The byte
				// length is formatted with the invariant culture, so digits don't vary by locale.
				IEmbeddedResource embedded = value as IEmbeddedResource;
				if ((embedded != null) && (embedded.Value != null))
					formatter.WriteProperty((string)StringTable2.DecodeSpan936x8(), embedded.Value.Length.ToString(CultureInfo.InvariantCulture) + (string)StringTable2.ReadFragment159878Len12());

				// File resources also report their location and their offset, the offset formatted
				// with the invariant culture.
				IFileResource file = value as IFileResource;
				if (file != null)
				{
					formatter.WriteProperty((string)StringTable2.ReadFragment28734Len16(), file.Location);
					formatter.WriteProperty((string)StringTable2.ResourceOffsetLabel(), file.Offset.ToString(CultureInfo.InvariantCulture));
				}
			}

			/// <summary>
			/// An empty name marks a namespace written with no declaration, braces or indentation.
			/// The body is written only when a configuration flag is on. A second flag adds using
			/// lines and the ambiguous-name list before the types.
			/// </summary>
			public void WriteNamespace(INamespace value)
			{
				if (value.Name.Length != 0)
				{
					formatter.WriteKeyword((string)StringTable2.ReadFragment11538Len18());
					formatter.Write((string)StringTable2.ReadFragment356Len2());
					WriteDeclaration(value.Name, formatter);
				}

				// When this setting is off, only the declaration line is written and no types
				// follow.
				if (configuration[(string)StringTable2.ReadSegment15496x34()] == (string)StringTable2.TextAt11400Len8())
				{
					if (value.Name.Length != 0)
					{
						// This opens the block and indents, and the closing outdent at the end of
						// the method mirrors it under the same non-empty-name test.
						formatter.WriteLine();
						formatter.Write((string)StringTable2.ReadFragment442Len2());
						formatter.WriteLine();
						formatter.WriteIndent();
					}

					if (configuration[(string)StringTable2.ReadSegment15906x40()] == (string)StringTable2.TextAt11400Len8())
					{
						// The visitor gathers the namespaces the types refer to, which become both
						// the using lines and the input for the ambiguity check.
						UsingNamespaceVisitor visitor = new UsingNamespaceVisitor();
						visitor.VisitNamespace(value);

						bool namespaceReferenced = false;
						foreach (object obj in visitor.Namespaces)
						{
							string name = (string)obj;
							// Null and empty entries are skipped, so a reference to the global
							// namespace produces no using line.
							if (name != null) if (name.Length != 0)
								{
									formatter.WriteKeyword((string)StringTable2.GetTextAt2580());
									formatter.Write((string)StringTable2.ReadFragment356Len2());
									formatter.Write(name);
									formatter.Write((string)StringTable2.ReadFragment1268Len2());
									formatter.WriteLine();
									namespaceReferenced = true;
								}
						}
						// A single blank line separates the usings from the types, but only if at
						// least one using was written.
						if (namespaceReferenced)
							formatter.WriteLine();

						// The namespace's own name goes first, even when it is empty, followed by
						// every visited namespace including any null or empty ones.
						ArrayList localNames = new ArrayList();
						localNames.Add(value.Name);
						localNames.AddRange(visitor.Namespaces);
						AmbiguousTypeNameCollection ambiguousNames = new AmbiguousTypeNameCollection(localNames, value);

						// Each call replaces the list rather than appending, so names from an
						// earlier namespace never leak into this one.
						ambiguousTypeNames = new ArrayList();
						foreach (string name in ambiguousNames)
						{
							ambiguousTypeNames.Add(name);
						}
					}

					ArrayList orderedTypes = new ArrayList(0);
					foreach (ITypeDeclaration type in value.Types)
					{
						// Types hidden by the configured visibility are dropped before sorting, so
						// they never affect ordering or spacing.
						if (Helper.IsVisible(type, configuration.Visibility)) orderedTypes.Add(type);
					}
					// ArrayList.Sort uses the elements' own IComparable implementation, so the
					// output order is whatever ITypeDeclaration comparison defines.
					orderedTypes.Sort();

					for (int i = 0; i < orderedTypes.Count; i++)
					{
						// The blank line goes before every type except the first, so types are
						// separated without a leading or trailing gap.
						if (i != 0) formatter.WriteLine();
						WriteTypeDeclaration(((ITypeDeclaration)orderedTypes[i]));
					}

					if (value.Name.Length != 0)
					{
						formatter.WriteOutdent();
						formatter.Write((string)StringTable2.TextAt446Len2());
						formatter.WriteLine();
					}
				}

				// This is reset on every path, including when the body or usings were skipped, so
				// later writes outside a namespace see no ambiguous names.
				ambiguousTypeNames = null;
			}
		}
		#endregion
	}
}
