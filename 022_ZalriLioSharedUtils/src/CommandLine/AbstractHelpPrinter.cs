using System;
using System.Collections.Generic;
using System.IO;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Prints a command line's help in a fixed order, leaving each section's form to the
    /// subclass: the title line is header, product and copyright; the help is command,
    /// description, exit codes, the options with the values of their enumerations, the deprecated
    /// options, and the footer.
    /// </summary>
    internal abstract class AbstractHelpPrinter : IHelpPrinter
    {
        private CommandLineMetaDefinition m_Spec;
        private TextWriter m_Writer;

        protected CommandLineMetaDefinition Spec
        {
            get { return m_Spec; }
        }

        protected TextWriter Writer
        {
            get { return m_Writer; }
        }

        public virtual void PrintProductTitleLine(CommandLineMetaDefinition spec, TextWriter writer)
        {
            m_Spec = spec;
            m_Writer = writer;

            PrintHeader();
            PrintProduct();
            PrintCopyright();
        }

        /// <summary>
        /// The title line is not repeated here: the caller prints it first (the HTML printer
        /// from its own PrintHelp, inside the document's header).
        /// </summary>
        public virtual void PrintHelp(CommandLineMetaDefinition spec, TextWriter writer)
        {
            m_Spec = spec;
            m_Writer = writer;

            PrintCommand();
            PrintDescription();

            IList<ExitCodeMetaDefinition> exitCodes = spec.DefinedExitCodes;
            if (exitCodes != null && exitCodes.Count > 0)
            {
                PrintExitCodesHeading();
                foreach (ExitCodeMetaDefinition code in exitCodes)
                {
                    PrintExitCode(code);
                }
                PrintExitCodesFooter();
            }

            List<ArgumentMetaDefinition> deprecated = new List<ArgumentMetaDefinition>();
            PrintOptionsHeading();
            foreach (ArgumentMetaDefinition arg in spec.OrderedArguments)
            {
                if (arg.IsDeprecated)
                    deprecated.Add(arg);
                else
                    PrintArgument(arg);
            }

            if (deprecated.Count > 0)
            {
                PrintDeprecatedHeader();
                foreach (ArgumentMetaDefinition arg in deprecated)
                {
                    PrintArgument(arg);
                }
            }

            PrintFooter();
            writer.Flush();
        }

        private void PrintArgument(ArgumentMetaDefinition arg)
        {
            PrintArgumentBasicInformation(arg);
            PrintArgumentDescription(arg);

            if (arg.Type == ArgType.Enum)
            {
                PrintEnumeration(null, arg.Enumeration);
            }
            else if (arg.Type == ArgType.Compound && arg.CompoundDefinition != null)
            {
                CompoundTypeMetaDefinition compound = arg.CompoundDefinition;
                for (int i = 0; i < compound.Count; i++)
                {
                    if (compound[i].Type == ArgType.Enum)
                    {
                        PrintEnumeration(compound[i], Spec.GetEnumeration(compound[i].Reference));
                    }
                }
            }
        }

        /// <summary>
        /// The enumeration's values in the order of the XML, the deprecated ones after their own
        /// header.
        /// </summary>
        private void PrintEnumeration(SubTypeMetaDefinition subType, EnumMetaDefinition enumeration)
        {
            if (enumeration == null)
                return;

            List<EnumValMetaDefinition> deprecated = new List<EnumValMetaDefinition>();
            PrintEnumerationValuesHeader(subType);
            foreach (EnumValMetaDefinition value in enumeration.OrderedValues)
            {
                if (value.IsDeprecated)
                    deprecated.Add(value);
                else
                    PrintEnumValueDefinition(value);
            }
            if (deprecated.Count > 0)
            {
                PrintDeprecatedEnumValHeader();
                foreach (EnumValMetaDefinition value in deprecated)
                {
                    PrintEnumValueDefinition(value);
                }
            }
            PrintEnumerationFooter();
        }

        protected abstract void PrintHeader();
        protected abstract void PrintProduct();
        protected abstract void PrintCopyright();
        protected abstract void PrintFooter();
        protected abstract void PrintCommand();
        protected abstract void PrintDescription();
        protected abstract void PrintExitCodesHeading();
        protected abstract void PrintExitCode(ExitCodeMetaDefinition code);
        protected abstract void PrintExitCodesFooter();
        protected abstract void PrintOptionsHeading();
        protected abstract void PrintArgumentBasicInformation(ArgumentMetaDefinition arg);
        protected abstract void PrintArgumentDescription(ArgumentMetaDefinition arg);
        protected abstract void PrintDeprecatedHeader();
        protected abstract void PrintEnumerationValuesHeader(SubTypeMetaDefinition subType);
        protected abstract void PrintEnumValueDefinition(EnumValMetaDefinition valDef);
        protected abstract void PrintDeprecatedEnumValHeader();
        protected abstract void PrintEnumerationFooter();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
