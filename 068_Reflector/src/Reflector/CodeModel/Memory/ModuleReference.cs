/*
 * Names a module by string and finds the matching module in the assembly that owns its Context
 * module. Resolve walks Context.Assembly.Modules in order and returns the first module whose Name
 * matches exactly by ordinal string equality, or null if none does. Context, with its Assembly,
 * must be set before Resolve is called.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Runtime.CompilerServices;

    public class ModuleReference : IModuleReference, IComparable
    {
        private IModule context;
        private string name;

        /// <summary>
        /// Uses the same name ordering as Module.CompareTo, so references and declared modules sort
        /// together by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            IModuleReference reference = obj as IModuleReference;
            if (reference != null)
            {
                return this.Name.CompareTo(reference.Name);
            }
            throw new ArgumentException("obj", "obj is not an IAssemblyReference instance");
        }

        public IModule Resolve()
        {
            IModuleCollection modules = this.Context.Assembly.Modules;
            for (int i = 0; i < modules.Count; i++)
            {
                if (this.name == modules[i].Name)
                {
                    return modules[i];
                }
            }
            return null;
        }

        public override string ToString()
        {
            return this.Name;
        }

        public IModule Context
        {
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
    }
}
