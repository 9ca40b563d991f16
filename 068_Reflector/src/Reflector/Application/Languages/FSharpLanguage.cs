/*
 * Describes F# as a language: its name and extension are read from a string table, and each writer
 * request builds a new F# writer from the given formatter and configuration.
 */
using App.Resources;
using Reflector;
using Reflector.CodeModel;
using System.Runtime.CompilerServices;

namespace Reflector.Application.Languages
{
	internal class FSharpLanguage : ILanguage
	{
		public string Name
		{
			get
			{
				return (string)StringTable2.ReadSegment100998x4();
			}
		}

		public string FileExtension
		{
			get
			{
				return (string)StringTable2.DecodeSegment257();
			}
		}

		public ILanguageWriter GetWriter(IFormatter formatter, ILanguageWriterConfiguration configuration)
		{
			return new FSharpLanguageWriter(formatter, configuration);
		}

		public bool Translate
		{
			get
			{
				return true;
			}
		}
	}
}
