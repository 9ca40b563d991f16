using System;
using System.Linq;
using System.Reflection;

namespace ZalriLio.SharedSSMS.Util
{
    /// <summary>
    /// Late-bound access to non-public members of the studio's and SMO's objects. A missing member
    /// throws MissingMemberException, except in the Try method.
    /// </summary>
    public static class ReflectionUtils
    {
        private const BindingFlags c_BindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static Type GetType(string assemblyName, string typeName)
        {
            return Assembly.Load(assemblyName).GetType(typeName, true);
        }

        public static TValue GetFieldValue<TInstance, TValue>(this TInstance instance, string field)
        {
            // Private fields of base classes are not returned by GetField on the derived type.
            for (var type = instance.GetType(); type != null; type = type.BaseType)
            {
                var fieldInfo = type.GetField(field, c_BindingFlags);
                if (fieldInfo != null)
                    return (TValue)fieldInfo.GetValue(instance);
            }
            throw new MissingMemberException(instance.GetType().FullName, field);
        }

        public static TValue GetPropertyValue<TInstance, TValue>(this TInstance instance, string property)
        {
            if (!TryGetPropertyValue(instance, property, out TValue value))
                throw new MissingMemberException(instance.GetType().FullName, property);
            return value;
        }

        public static bool TryGetPropertyValue<TInstance, TValue>(this TInstance instance, string property, out TValue value)
        {
            var propertyInfo = GetPropertyInfo(instance.GetType(), property);
            value = propertyInfo == null ? default(TValue) : (TValue)propertyInfo.GetValue(instance, null);
            return propertyInfo != null;
        }

        public static void SetPropertyValue<TInstance, TValue>(this TInstance instance, string property, TValue value)
        {
            var propertyInfo = GetPropertyInfo(instance.GetType(), property);
            if (propertyInfo == null)
                throw new MissingMemberException(instance.GetType().FullName, property);
            propertyInfo.SetValue(instance, value, null);
        }

        public static TResult CallMethod<TInstance, TResult>(this TInstance instance, string method)
        {
            return CallMethodWithUnknownTypes<TInstance, TResult>(instance, method);
        }

        /// <summary>
        /// Finds the method by name and argument count, for methods whose parameter types are
        /// not public.
        /// </summary>
        public static TResult CallMethodWithUnknownTypes<TInstance, TResult>(this TInstance instance, string method, params object[] args)
        {
            for (var type = instance.GetType(); type != null; type = type.BaseType)
            {
                var methodInfo = type.GetMethods(c_BindingFlags | BindingFlags.DeclaredOnly)
                                     .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                if (methodInfo != null)
                    return (TResult)methodInfo.Invoke(instance, args);
            }
            throw new MissingMethodException(instance.GetType().FullName, method);
        }

        public static void CallMethod<TInstance, TArg>(this TInstance instance, string method, TArg arg)
        {
            CallMethodWithUnknownTypes<TInstance, object>(instance, method, arg);
        }

        public static TResult CallMethod<TInstance, TArg, TResult>(this TInstance instance, string method, TArg arg)
        {
            return CallMethodWithUnknownTypes<TInstance, TResult>(instance, method, arg);
        }

        /// <summary>Makes an instance of the type through its constructor taking one TArg.</summary>
        public static TResult Create<TArg, TResult>(this Type type, TArg arg)
        {
            var constructor = type.GetConstructor(c_BindingFlags & ~BindingFlags.Static, null, new[] { typeof(TArg) }, null);
            if (constructor == null)
                throw new MissingMethodException(type.FullName, ".ctor");
            return (TResult)constructor.Invoke(new object[] { arg });
        }

        /// <summary>
        /// Puts the handler before those already in the event's backing field, so it runs first.
        /// </summary>
        public static void ListenFirstForEvent<TInstance>(this TInstance instance, string backingField, Delegate handler)
        {
            for (var type = instance.GetType(); type != null; type = type.BaseType)
            {
                var fieldInfo = type.GetField(backingField, c_BindingFlags);
                if (fieldInfo != null)
                {
                    fieldInfo.SetValue(instance, Delegate.Combine(handler, (Delegate)fieldInfo.GetValue(instance)));
                    return;
                }
            }
            throw new MissingMemberException(instance.GetType().FullName, backingField);
        }

        private static PropertyInfo GetPropertyInfo(Type type, string property)
        {
            for (; type != null; type = type.BaseType)
            {
                var propertyInfo = type.GetProperty(property, c_BindingFlags | BindingFlags.DeclaredOnly);
                if (propertyInfo != null)
                    return propertyInfo;
            }
            return null;
        }
    }
}
