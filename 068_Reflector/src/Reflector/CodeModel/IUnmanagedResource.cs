using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IUnmanagedResource
    {
        object Type
        {
            get;
            set;
        }
        object Name
        {
            get;
            set;
        }
        int Language
        {
            get;
            set;
        }
        int CodePage
        {
            get;
            set;
        }
        byte[] Value
        {
            get;
            set;
        }
    }
}
