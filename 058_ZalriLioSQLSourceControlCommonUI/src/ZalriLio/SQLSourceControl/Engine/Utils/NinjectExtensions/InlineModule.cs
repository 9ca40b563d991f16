using System;
using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions
{
    /// <summary>
    /// A module named by its caller whose bindings are made by the given action.
    /// </summary>
    public class InlineModule : NinjectModule
    {
        private readonly string m_Name;
        private readonly Action<NinjectModule> m_Load;

        public InlineModule(string name, Action<NinjectModule> load)
        {
            m_Name = name;
            m_Load = load;
        }

        public override string Name
        {
            get { return m_Name; }
        }

        public override void Load()
        {
            m_Load(this);
        }
    }
}
