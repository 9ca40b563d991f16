/*
 * Shows one bookmark as a list-view row whose Tag holds the bookmark's identifier string. Setting
 * Identifier resolves that string against the owning BookmarkWindow's assembly and xap managers
 * and uses the result to choose the label, icon and colour. Resolve builds a new CodeIdentifier
 * from the Tag on every call, so each call reflects whatever the managers hold at that moment.
 */
namespace Reflector.Application
{
    using Reflector.CodeModel;
    using System.Windows.Forms;
    using System.Drawing;

    internal class BookmarkItem : ListViewItem
    {
        // Properties
        public string Identifier
        {
            get
            { 
                return (string)this.Tag;
            }
            set
            {
                // Tag is assigned before resolving because Resolve reads the identifier back from
                // Tag. The item must already belong to a BookmarkWindow when this runs, or the
                // cast in Resolve fails.
                this.Tag = value;
                object obj2 = this.Resolve(null);
                ITypeReference reference = obj2 as ITypeReference;
                // The resolved object is matched against the reference and container kinds in a
                // fixed order, and the first kind it implements decides the display. An object
                // implementing several kinds is therefore shown as the earliest. The five
                // member-reference kinds take their text from Helper and their icon and colour
                // from IconHelper.
                if (reference != null)
                {
                    this.Text = Helper.GetNameWithResolutionScope(reference);
                    this.ImageIndex = IconHelper.GetImageIndex(reference);
                    this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(reference));
                }
                else
                {
                    IMethodReference reference2 = obj2 as IMethodReference;
                    if (reference2 != null)
                    {
                        this.Text = Helper.GetNameWithDeclaringType(reference2);
                        this.ImageIndex = IconHelper.GetImageIndex(reference2);
                        this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(reference2));
                    }
                    else
                    {
                        IFieldReference reference3 = obj2 as IFieldReference;
                        if (reference3 != null)
                        {
                            this.Text = Helper.GetNameWithDeclaringType(reference3);
                            this.ImageIndex = IconHelper.GetImageIndex(reference3);
                            this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(reference3));
                        }
                        else
                        {
                            IEventReference reference4 = obj2 as IEventReference;
                            if (reference4 != null)
                            {
                                this.Text = Helper.GetNameWithDeclaringType(reference4);
                                this.ImageIndex = IconHelper.GetImageIndex(reference4);
                                this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(reference4));
                            }
                            else
                            {
                                IPropertyReference reference5 = obj2 as IPropertyReference;
                                if (reference5 != null)
                                {
                                    this.Text = Helper.GetNameWithDeclaringType(reference5);
                                    this.ImageIndex = IconHelper.GetImageIndex(reference5);
                                    this.ForeColor = Color.FromArgb(IconHelper.GetColorDeclaringType(reference5));
                                }
                                else
                                {
                                    IAssembly assembly = obj2 as IAssembly;
                                    // Assemblies, xap files, modules and resources get no colour
                                    // lookup, so ForeColor keeps whatever an earlier assignment
                                    // set.
                                    if (assembly != null)
                                    {
                                        this.Text = assembly.Name;
                                        this.ImageIndex = 0x97;
                                    }
                                    else
                                    {
                                        IXapFile xap = obj2 as IXapFile;
                                        if (xap != null)
                                        {
                                            this.Text = xap.Name;
                                            this.ImageIndex = 0xa9;
                                        }
                                        else
                                        {
                                            IModule module = obj2 as IModule;
                                            if (module != null)
                                            {
                                                this.Text = module.Name;
                                                this.ImageIndex = 0x99;
                                            }
                                            else
                                            {
                                                IResource resource = obj2 as IResource;
                                                if (resource != null)
                                                {
                                                    this.Text = resource.Name;
                                                    this.ImageIndex = IconHelper.GetImageIndex(resource);
                                                }
                                                else
                                                {
                                                    // When nothing is resolved, the label falls back to
                                                    // the Identifier text of a CodeIdentifier built from
                                                    // the value, and a fixed image is used.
                                                    this.Text = new CodeIdentifier(value).Identifier;
                                                    this.ImageIndex = 0xa6;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Methods
        public object Resolve(IAssemblyCache assemblyCache)
        {
            // The cast assumes the owning ListView is a BookmarkWindow. An item not yet added has
            // a null ListView, so reading AssemblyManager then throws NullReferenceException, and
            // any other list view type throws InvalidCastException.
            BookmarkWindow bookmarkWindow = ((BookmarkWindow)this.ListView);
            IAssemblyManager assemblyManager = bookmarkWindow.AssemblyManager;
            IXapManager xapManager = bookmarkWindow.XapManager;
            string identifier = (string)this.Tag;
            CodeIdentifier identifier2 = new CodeIdentifier(identifier);
            return identifier2.Resolve(assemblyManager, xapManager, assemblyCache);
        }
        public override string ToString()
        {
            // Returns the displayed label, so anything that turns the item into text sees the same
            // name the list shows.
            return this.Text;
        }
    }
}
