/*
 * Validates and reads an assembly alter node with exactly six children: a leading part, a from
 * part, an options list, a drop spec, an add spec and a trailing part. CheckStructure checks the
 * count and the types of the middle three parts. It requires the drop list to hold only string
 * constants or a lone All node, and the add list to hold only AssemblyFile nodes. The option
 * accessors scan the third child's children by their text and decode the value held in the
 * option's first child, while the file accessors read the fourth and fifth children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterAssembly : AssemblyBase
    {
        /// <summary>
        /// Token type that the options part must have; GrantOrRevoke compares its options list
        /// against the same value.
        /// </summary>
        private const int OptionListType = 6;

        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST failingElement = base.CheckStructure();

            if (failingElement != null)
                return failingElement;

            antlr.collections.AST AlterAssembly;
            antlr.collections.AST fromPart;
            antlr.collections.AST optionsPart;
            antlr.collections.AST dropPart;
            antlr.collections.AST addFilePart;
            antlr.collections.AST lastPart;

            AlterAssembly = getFirstChild();
            if (AlterAssembly == null)
                return this;
            fromPart = AlterAssembly.getNextSibling();
            if (fromPart == null)
                return this;
            optionsPart = fromPart.getNextSibling();
            if (optionsPart == null)
                return this;
            dropPart = optionsPart.getNextSibling();
            if (dropPart == null)
                return this;
            addFilePart = dropPart.getNextSibling();
            if (addFilePart == null)
                return this;
            lastPart = addFilePart.getNextSibling();
            if (lastPart == null)
                return this;

            // A seventh child fails the check; the sixth child is only required to exist and its
            // type is not checked.
            if (lastPart.getNextSibling() != null)
                return this;

            if (optionsPart.Type != OptionListType)
                return this;

            if (dropPart.Type != ASTParserConstants.FileDropSpec)
                return this;

            // Each drop entry must be a string constant; an All node is accepted only as the sole
            // entry, so a list such as [All, string constant] fails.
            ICollection<Element> filesToDrop = ((Element)dropPart).GetChildren();
            foreach (var option in filesToDrop)
            {
                if (option is Constant)
                {
                    Constant element = (Constant)option;
                    // Bitwise flag test: the constant passes when its ConstantType includes the
                    // StringValue flag.
                    if ((element.ConstantType & ConstantType.StringValue) != 0)
                        continue;
                    return this;
                }
                else if (filesToDrop.Count == 1 && option.Type == ASTParserConstants.All)
                {
                    continue;
                }
                return this;
            }

            if (addFilePart.Type != ASTParserConstants.FileAddSpec)
                return this;

            // FilesToAdd reads the same fifth child whose type was checked just above.
            foreach (var option in FilesToAdd)
            {
                if (option is AssemblyFile == false)
                    return this;
            }
            return null;
        }

        public override AssemblyPermissionSet PermissionSet
        {
            get
            {
                // The first option whose text is permission_set and that has a value child decides
                // the result. An unrecognised value gives Unknown instead of continuing the scan,
                // and no such option gives NotSpecified.
                ICollection<Element> options = getFirstChild().getNextSibling().getNextSibling().GetChildren();
                foreach (var option in options)
                {
                    if (option.getText().Equals("permission_set", StringComparison.OrdinalIgnoreCase) && option.getFirstChild() != null)
                    {
                        string permissionsFound = option.getFirstChild().getText();
                        if (permissionsFound.Equals("safe", StringComparison.OrdinalIgnoreCase))
                        {
                            return AssemblyPermissionSet.Safe;
                        }
                        if (permissionsFound.Equals("external_access", StringComparison.OrdinalIgnoreCase))
                        {
                            return AssemblyPermissionSet.ExternalAccess;
                        }
                        if (permissionsFound.Equals("unsafe", StringComparison.OrdinalIgnoreCase))
                        {
                            return AssemblyPermissionSet.Unsafe;
                        }
                        return AssemblyPermissionSet.Unknown;
                    }
                }
                return AssemblyPermissionSet.NotSpecified;
            }
        }

        public override ICollection<Element> Expressions
        {
            get
            {
                // Returns the children of the second child, the from part, not the options.
                return getFirstChild().getNextSibling().GetChildren();
            }
        }

        public ICollection<string> FilesToDrop
        {
            get
            {
                // OfType<Constant> skips an All node, so a drop-all statement yields an empty
                // list; DropAllFiles tells that case apart.
                return getFirstChild().getNextSibling().getNextSibling().getNextSibling().GetChildren().OfType<Constant>().Select(c => c.StringValue).ToList();
            }
        }

        public bool DropAllFiles
        {
            get
            {
                var firstDropElement = getFirstChild().getNextSibling().getNextSibling().getNextSibling().getFirstChild();
                // True only when the first drop entry is an All node; CheckStructure allows that
                // only when it is the sole entry.
                return firstDropElement != null && firstDropElement.Type == ASTParserConstants.All;
            }
        }

        public ICollection<Element> FilesToAdd
        {
            get
            {
                return getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().GetChildren();
            }
        }

        public AssemblyVisibility Visbility
        {
            get
            {
                // Uses the same first-match scan as PermissionSet, keyed on visibility with on and
                // off as the recognised values.
                ICollection<Element> options = getFirstChild().getNextSibling().getNextSibling().GetChildren();
                foreach (var option in options)
                {
                    if (option.getText().Equals("visibility", StringComparison.OrdinalIgnoreCase) && option.getFirstChild() != null)
                    {
                        string visibility = option.getFirstChild().getText();
                        if (visibility.Equals("on", StringComparison.OrdinalIgnoreCase))
                        {
                            return AssemblyVisibility.VisibilityOn;
                        }
                        if (visibility.Equals("off", StringComparison.OrdinalIgnoreCase))
                        {
                            return AssemblyVisibility.VisibilityOff;
                        }
                        return AssemblyVisibility.Unknown;
                    }
                }
                return AssemblyVisibility.NotSpecified;
            }
        }

        public bool UncheckedData
        {
            get
            {
                ICollection<Element> options = getFirstChild().getNextSibling().getNextSibling().GetChildren();
                foreach (var option in options)
                {
                    // Only presence matters: an unchecked option with any value child returns
                    // true, and the value itself is not inspected.
                    if (option.getText().Equals("unchecked", StringComparison.OrdinalIgnoreCase) && option.getFirstChild() != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
