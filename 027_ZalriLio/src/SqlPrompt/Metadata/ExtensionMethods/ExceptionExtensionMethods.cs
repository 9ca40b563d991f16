/*
 * Helpers for classifying exceptions. One checks whether any frame of an exception's stack trace
 * lies in an assembly whose product attribute matches this product's name. The others check
 * whether an exception, or one in its InnerException chain, is of a given type. Only the single
 * InnerException link is followed at each step.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class ExceptionExtensionMethods
    {
        private static readonly string m_ProductName = ProductInfo.ProductName;

        public static bool IsPromptException(this Exception exception)
        {
            if (exception == null) return false;
            // Only the frames captured for this exception are examined; when there are none, the
            // result is false.
            var trace = new StackTrace(exception);
            var frames = trace.GetFrames();
            return (frames != null && frames.Any(x => IsPromptAssembly(x)));
        }

        public static bool IsPromptAssembly(this StackFrame frame)
        {
            AssemblyProductAttribute attribute;
            // An assembly without a product attribute never counts as this product's, and the
            // product names compare by exact characters.
            return (TryGetAttribute(frame.GetMethod().Module.Assembly, out attribute) && attribute.Product.Equals(m_ProductName));
        }

        private static bool TryGetAttribute<T>(Assembly assembly,out T attribute) where T: Attribute
        {
            var attributes = assembly.GetCustomAttributes(typeof(T), false);
            var length = attributes.Length;
            // More than one matching attribute raises an error rather than picking one.
            if (length < 0 || length > 1)
            {
                throw new InvalidOperationException(
                    string.Format("Unsupported number of attributes. I can only deal with 0 or 1\r\n Actual {0}",
                                  length));
            }
            if (attributes.Length == 1)
            {
                attribute = (T)attributes[0];
                return true;
            }
            attribute = null;
            return false;
            
        }
        public static bool IsOfType<T>(this Exception exception) where T : Exception
        {
            return exception.ExtractException<T>() != null;
        }

        public static T ExtractException<T>(this Exception exception) where T: Exception
        {
            // Tests the exception itself first and then each inner exception in turn, returning
            // the outermost match. Null input gives null.
            while (exception != null)
            {
                var typedException = exception as T;
                if (typedException != null)
                {
                    return typedException;
                }
                exception = exception.InnerException;
            }
            return null;
        }
    }
}
