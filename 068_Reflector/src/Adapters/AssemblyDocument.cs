/*
 * Wraps one assembly file for display: it checks the file and its arguments, builds the chosen
 * output language plus a fixed C++ fallback, and reads the file's signature once in the
 * constructor. The assembly itself is loaded lazily through the host's assembly manager the first
 * time its types are counted or enumerated. LanguageName is chosen from the access level and is
 * passed to the translator manager when a translator is created. Type enumeration wraps each
 * declaration of every module in a TypeEntry that keeps a reference back to this document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Resources;
using Binary.Images;
using Contracts;
using ModuleOutput;
using Reflector;
using Reflector.CodeModel;

namespace Adapters
{
	internal sealed class AssemblyDocument : INameProvider, ILanguageProvider
	{
		/// <summary>
		/// Any value outside the five handled enum members throws instead of returning a null
		/// language.
		/// </summary>
		private static ILanguage CreateLanguage(IHostContext host, SourceLanguage language)
		{
			switch (language)
			{
			case SourceLanguage.CSharp:
				return LanguageFactory.CreateCSharpLanguage(host);
			case SourceLanguage.VisualBasic:
				return LanguageFactory.CreateVisualBasicLanguage(host);
			case SourceLanguage.FSharp:
				return LanguageFactory.CreateFSharpLanguage(host);
			case SourceLanguage.Cpp:
				return LanguageFactory.CreateCppLanguage(host);
			case SourceLanguage.Other:
				return LanguageFactory.CreateOtherLanguage(host);
			default:
				throw new InvalidOperationException(StringTable2.ReadSegment214392x48());
			}
		}

		/// <summary>
		/// Arguments are checked in order: null file name, then a missing file, then null host,
		/// then null homepage, so an earlier failure hides later ones.
		/// </summary>
		public AssemblyDocument(string fileName, Uri homepage, IHostContext host, SourceLanguage language, AccessLevel accessLevel, bool requireSignature)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException(StringTable2.ReadSegment213840x20());
			}
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException(StringTable2.ReadSegment213526x82(), fileName);
			}
			if (host == null)
			{
				throw new ArgumentNullException(StringTable2.ReadHostParameterName());
			}
			if (homepage == null)
			{
				throw new ArgumentNullException(StringTable2.ReadSegment212296x20());
			}
			this.fileName = fileName;
			this.host = host;
			this.assemblyManager = host.AssemblyManager;
			this.language = AssemblyDocument.CreateLanguage(host, language);
			// The default language is always the C++ language, whatever language was requested.
			this.defaultLanguage = AssemblyDocument.CreateLanguage(host, SourceLanguage.Cpp);
			this.translatorManager = host.TranslatorManager;
			this.accessLevel = accessLevel;
			// The stream is open only while the signature is read; later loads go through the
			// assembly manager by file name.
			using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				PortableExecutableReader reader = new PortableExecutableReader(fileStream);
				this.signature = reader.Signature;
				// With requireSignature, a file with no signature fails, and so does one whose
				// signature type is not Xml; without it, a missing signature only makes
				// HasSignature false.
				if (requireSignature)
				{
					if (this.signature == null)
					{
						throw new InvalidOperationException(StringTable2.ReadSegment211886x86());
					}
					if (this.signature.Type != OutputFormat.Xml)
					{
						throw new InvalidOperationException(StringTable2.ReadSegment210888x128());
					}
				}
			}
			this.homepage = homepage;
		}

		/// <summary>
		/// Loaded on first use, not in the constructor, so building a document does not load the
		/// assembly. The loaded value is kept for later calls.
		/// </summary>
		private IAssembly Assembly
		{
			get
			{
				if (this.assembly == null)
				{
					this.assembly = this.assemblyManager.LoadFile(this.GetDisplayName);
				}
				return this.assembly;
			}
		}

		public ILanguage Language
		{
			get
			{
				return this.language;
			}
		}

		public ILanguage DefaultLanguage
		{
			get
			{
				return this.defaultLanguage;
			}
		}

		public Uri LanguageHomepage
		{
			get
			{
				return this.homepage;
			}
		}

		public ITranslator CreateTranslator()
		{
			if (this.translatorManager == null)
			{
				return null;
			}
			return this.translatorManager.CreateDisassembler(null, this.LanguageName);
		}

		/// <summary>
		/// Only Private, Internal and Public map to a name; any other access level leaves the
		/// result null, and CreateTranslator then passes null.
		/// </summary>
		public string LanguageName
		{
			get
			{
				string result = null;
				switch (this.accessLevel)
				{
				case AccessLevel.Private:
					result = StringTable2.ReadTextAt17120Len6();
					break;
				case AccessLevel.Internal:
					result = StringTable2.ReadSegment42364x6();
					break;
				case AccessLevel.Public:
					result = StringTable2.ReadSegment1016x6();
					break;
				}
				return result;
			}
		}

		public string GetDisplayName
		{
			get
			{
				return this.fileName;
			}
		}

		public bool HasSignature
		{
			get
			{
				return this.signature != null;
			}
		}

		/// <summary>
		/// Sums type counts over all modules. The first call loads the assembly.
		/// </summary>
		public int CountTypes
		{
			get
			{
				int num = 0;
				foreach (IModule module in this.Assembly.Modules)
				{
					num += module.Types.Count;
				}
				return num;
			}
		}

		/// <summary>
		/// Deferred iterator: nothing is loaded until enumeration starts, and each pass yields new
		/// TypeEntry objects.
		/// </summary>
		public IEnumerable<IModuleInfo> EnumerateTypes
		{
			get
			{
				foreach (IModule module in this.Assembly.Modules)
				{
					foreach (ITypeDeclaration typeDeclaration in module.Types)
					{
						yield return new TypeEntry(this, typeDeclaration);
					}
				}
			}
		}

		private readonly IHostContext host;

		private readonly IAssemblyManager assemblyManager;

		private readonly ILanguage language;

		private ILanguage defaultLanguage;

		private readonly AccessLevel accessLevel;

		private readonly ITranslatorManager translatorManager;

		private readonly string fileName;

		private readonly CliSignature signature;

		private readonly Uri homepage;

		private IAssembly assembly;
	}
}
