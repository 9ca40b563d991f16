/*
 * Plain mutable holder for a resource's name, a value object and an exception; it has no logic,
 * the three fields start null and nothing ties one to another.
 */
using System;
using System.Security;

namespace Reflector.Application
{
    internal class Resource
    {
        public Resource()
        {
        }

        private string name;
        public string Name
        {
            get {
return name;
            }
            set {
name = value;
            }
        }

        private object value;
        public object Value
        {
            get {
return this.value;
            }
            set {
this.value = value;
            }
        }

        private Exception exception;
        public Exception Exception
        {
            get {
return exception;
            }
            set {
exception = value;
            }
        }
    }
}
