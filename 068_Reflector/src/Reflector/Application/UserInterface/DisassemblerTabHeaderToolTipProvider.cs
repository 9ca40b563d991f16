/*
 * Builds a tooltip for a tab by resolving the CodeIdentifier in its tag against the loaded
 * assemblies, then listing what it finds in a two-column grid. GetToolTipFor resolves the
 * identifier and sorts the result into member, type, resource, namespace, module and assembly
 * slots. It then fills empty slots from related objects, such as a member's declaring type or a
 * resource's module. Each AddParagraphFor overload turns one slot into a labelled grid row through
 * AddTextBlock, so rows appear in the order they are added.
 */
namespace Reflector.Application.UserInterface
{
    using Reflector.Application.UserInterface.CustomControls;
    using Reflector.CodeModel;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    internal class DisassemblerTabHeaderToolTipProvider : ITabToolTipProvider
    {
        private IAssemblyManager m_AssemblyManager;
        private IXapManager m_XapManager;

        /// <summary>
        /// The xap manager is not checked for null and is passed on to identifier resolution as
        /// given.
        /// </summary>
        public DisassemblerTabHeaderToolTipProvider(IAssemblyManager assemblyManager, IXapManager xapManager)
        {
            if (assemblyManager == null) { throw new ArgumentNullException("assemblyManager", "Must supply assembly manager to resolve identifiers to assemblies"); }
            this.m_AssemblyManager = assemblyManager;
            this.m_XapManager = xapManager;
        }

        #region Helper methods

        /// <summary>
        /// Places the block in the grid's last row, so the caller must add that row before calling
        /// this.
        /// </summary>
        private static void AddTextBlock(Grid target, TextBlock block, int column)
        {
            block.SetValue(Grid.ColumnProperty, column);
            block.SetValue(Grid.RowProperty, target.RowDefinitions.Count - 1);
            target.Children.Add(block);
        }

        private static void AddParagraphFor(Grid target, string prefix, string paragraphText)
        {
            // Adds nothing when both parts are null. Otherwise it adds one row even if only one
            // part is present, putting the bold label and colon in the auto-sized first column and
            // the text in the star-sized second column.
            if (paragraphText == null && prefix == null) { return; }

            target.RowDefinitions.Add(new RowDefinition());

            if (prefix != null)
            {
                AddTextBlock(target,
                    new TextBlock(new Bold(new Run(prefix + ":")))
                        {
                            Padding = new Thickness(2, 2, 4, 2)
                        }, 0);
            }
            if (paragraphText != null)
            {
                AddTextBlock(target,
                    new TextBlock(new Run(paragraphText))
                        {
                            Padding = new Thickness(4, 2, 2, 2)
                        }, 1);
            }
        }

        /// <summary>
        /// A null prefix, as for members that are not events, fields, methods or properties, gives
        /// a row that shows only the name.
        /// </summary>
        private static void AddParagraphFor(Grid target, string memberTypePrefix, IMemberReference member)
        {
            if (member != null) { AddParagraphFor(target, memberTypePrefix, member.Name); }
        }

        private static void AddParagraphFor(Grid target, ITypeReference type)
        {
            if (type != null) { AddParagraphFor(target, "Type", type.Name); }
        }

        private static void AddParagraphFor(Grid target, IResource resource)
        {
            if (resource != null) { AddParagraphFor(target, "Resource", resource.Name); }
        }

        private static void AddParagraphFor(Grid target, INamespace ns)
        {
            if (ns != null) { AddParagraphFor(target, "Namespace", ns.Name); }
        }

        private static void AddParagraphFor(Grid target, IModuleReference module)
        {
            if (module != null) { AddParagraphFor(target, "Module", module.Name); }
        }

        private static void AddParagraphFor(Grid target, IAssemblyReference assembly)
        {
            // Uses ToString rather than Name, so the row shows the full text of the assembly
            // reference.
            if (assembly != null) { AddParagraphFor(target, "Assembly", assembly.ToString()); }
        }
        #endregion

        #region ITabToolTipProvider Members

        public ToolTip GetToolTipFor(ITabModel model)
        {
            if (model == null) { return null; }

            //  Try to resolve model to something we can make a useful tooltip with

            IModuleReference module = null;
            INamespace ns = null;
            string typeNamespace = null;
            IResource resource = null;
            ITypeReference type = null;
            IMemberReference member = null;
            string memberTypePrefix = null;

            CodeIdentifier identifier = model.Tag as CodeIdentifier;
            if (identifier == null) { return null; } // Can't inspect tag, so we can't give a tooltip

            // The two resolutions run separately; an assembly found here takes precedence over any
            // assembly derived further down.
            IAssemblyReference assembly = identifier.ResolveAssembly(this.m_AssemblyManager, null);
            object resolvedValue = identifier.Resolve(this.m_AssemblyManager, this.m_XapManager, null);

            // Only one branch is taken, and the member test comes first, so an object that is also
            // a type reference is treated as a member. Member kinds other than the four listed
            // leave the prefix null.
            if (resolvedValue is IMemberReference)
            {
                if (resolvedValue is IEventReference)
                {
                    memberTypePrefix = "Event";
                }
                else if (resolvedValue is IFieldReference)
                {
                    memberTypePrefix = "Field";
                }
                else if (resolvedValue is IMethodReference)
                {
                    memberTypePrefix = "Method";
                }
                else if (resolvedValue is IPropertyReference)
                {
                    memberTypePrefix = "Property";
                }
                member = resolvedValue as IMemberReference;
            }
			else if (resolvedValue is IModuleReference) { module = resolvedValue as IModuleReference; }
            else if (resolvedValue is INamespace) { ns = resolvedValue as INamespace; }
            else if (resolvedValue is IResource) { resource = resolvedValue as IResource; }
			else if (resolvedValue is ITypeReference) { type = resolvedValue as ITypeReference; }

            // Members contribute their declaring type, so a method tab still shows its type,
            // namespace and assembly.
            if (type == null && member != null) { type = member.DeclaringType as ITypeReference; }

            // When the identifier resolved to a type or member, the namespace comes from the type
            // as a string; ns is only set when the identifier itself resolved to a namespace.
            if (ns == null && type != null) { typeNamespace = type.Namespace; }

            if (module == null && resource != null) { module = resource.Module; }

            // The fallback order is namespace, then module (only when it is a full IModule), then
            // type, then resource. The first non-null slot decides, even if it yields no assembly.
            if (assembly == null)
            {
                if (ns != null) { assembly = ObjectModelResolutionHelper.GetAssemblyReference(ns); }
                else if (module != null)
                {
                    IModule m = module as IModule;
                    if (m != null) { assembly = m.Assembly; }
                }
                else if (type != null) { assembly = ObjectModelResolutionHelper.GetAssemblyReference(type); }
                else if (resource != null)
                {
                    IModule m = resource.Module;
                    if (m != null)
                    {
                        assembly = m.Assembly;
                    }
                }
            }

            // The first column sizes to the widest label, and the second takes the remaining width
            // for the values.
            Grid body = new Grid();
            body.ColumnDefinitions.Add(new ColumnDefinition(){Width = GridLength.Auto});
            body.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star)});

            // Rows go from most to least specific. For example, a resolved method gives Method,
            // Type, Namespace and Assembly rows. A resource gives Resource, Module and Assembly
            // rows, with the last two taken from its module when the identifier gave no assembly.
            if (member != null) { AddParagraphFor(body, memberTypePrefix, member); }
			if (type != null) { AddParagraphFor(body, type); }
            if (resource != null) { AddParagraphFor(body, resource); }

            // Only one namespace row is shown, and the type's namespace string is preferred.
            if (typeNamespace != null) { AddParagraphFor(body, "Namespace", typeNamespace); }
            else if (ns != null) { AddParagraphFor(body, ns); }
            if (module != null) { AddParagraphFor(body, module); }
            if (assembly != null) { AddParagraphFor(body, assembly); }
            return new ToolTip(){Content = body};
        }

        #endregion
    }
}
