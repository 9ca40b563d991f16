/*
 * An exception-handling clause given in IL terms: its ExceptionHandlerType, the try and handler
 * regions as offset and length pairs, a filter offset and a catch type. All of these are plain
 * settable values.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IExceptionHandler
    {
        ExceptionHandlerType Type
        {
            get;
            set;
        }
        int TryOffset
        {
            get;
            set;
        }
        int TryLength
        {
            get;
            set;
        }
        int HandlerOffset
        {
            get;
            set;
        }
        int HandlerLength
        {
            get;
            set;
        }
        int FilterOffset
        {
            get;
            set;
        }
        IType CatchType
        {
            get;
            set;
        }
    }
}
