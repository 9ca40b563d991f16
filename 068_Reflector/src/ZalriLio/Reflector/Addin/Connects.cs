/*
 * Gives later host versions their own COM-visible entry points by overriding the hooks in Connect.
 * Connect9 switches the symbol path engine to one built on Debugger3, and Connect10 inherits that
 * engine. Each class returns its own registry subkey and version text.
 */
using EnvDTE80;
using App.Resources;
using AssemblyCaching;
using ZalriLio.Reflector.Addin.Engine;

namespace ZalriLio.Reflector.Addin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Connect9 : Connect
    {
        protected override ISymbolPathEngine CreateSymbolPathEngine(DTE2 applicationObject)
        {
            // The as cast yields null when the host debugger is not a Debugger3, and that null is
            // passed on unchanged.
            EnvDTE90.Debugger3 debugger = applicationObject.Debugger as EnvDTE90.Debugger3;
            return new Debugger3SymbolPathEngine(debugger);
        }

        protected override string UserRegistrySubkey
        {
            get
            {
                return (string)StringTable2.TextAt108172Len70();
            }
        }

        protected override string VsVersion()
        {
            return (string)StringTable2.TextAt35636Len8();
        }
    }


    [System.Runtime.InteropServices.ComVisible(true)]
    public class Connect10 : Connect9
    {
        protected override string UserRegistrySubkey
        {
            get
            {
                return (string)StringTable2.TextAt107306Len72();
            }
        }

        protected override string VsVersion()
        {
            return (string)StringTable2.TextAt53532Len8();
        }
    }
}
