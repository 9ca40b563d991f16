/*
 * Looks up types, constructors, fields, properties and methods by name through reflection,
 * including non-public and static members. It reads, writes or invokes them with casts to
 * caller-chosen types. Private helpers resolve the member info and throw MissingMemberException or
 * MissingFieldException when nothing matches, and the public wrappers then call GetValue, SetValue
 * or Invoke on it. Field and property lookups walk up the base-type chain. Constructor and method
 * lookups make one GetConstructor or GetMethod call with exact parameter types taken from the
 * generic arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
  public static class ReflectionUtils
  {
    private const BindingFlags c_BindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Matches on the assembly's simple name, not its full display name, and takes the first loaded
    /// match. Passing true to GetType makes a missing type throw instead of returning null.
    /// </summary>
    private static Type GetTypeInternal(string assemblyName, string typeName)
    {
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assembly.GetName().Name == assemblyName)
          return assembly.GetType(typeName, true);
      }
      // Reached when no loaded assembly has that name; nothing is loaded on demand.
      throw new InvalidOperationException(string.Format("Assembly {0} not loaded in this app domain", assemblyName));
    }

    public static Type GetType(string assemblyName, string typeName)
    {
      return ReflectionUtils.GetTypeInternal(assemblyName, typeName);
    }

    /// <summary>
    /// Considers instance constructors only, public or not, matched on the exact parameter type
    /// list. The exception message lists the wanted signature, for example .ctor(System.String,
    /// System.Int32).
    /// </summary>
    private static ConstructorInfo GetConstructorInfo(Type type, params Type[] args)
    {
      ConstructorInfo constructor = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, (Binder) null, args, (ParameterModifier[]) null);
      if (constructor != null)
        return constructor;
      throw new MissingMemberException(type.FullName, string.Format(".ctor({0})", string.Join(", ", Array.ConvertAll<Type, string>(args, t => t.FullName))));
    }

    public static TInstance Create<TInstance>(Type type, Type[] constructorArgTypes, params object[] constructorArgs)
    {
      // constructorArgTypes picks the overload and constructorArgs are passed as given, so the two
      // arrays must line up in length and order.
      return (TInstance) ReflectionUtils.GetConstructorInfo(type, constructorArgTypes).Invoke(constructorArgs);
    }

    public static TInstance Create<TInstance>(Type type)
    {
      return (TInstance) ReflectionUtils.GetConstructorInfo(type, Array.Empty<Type>()).Invoke(new object[0]);
    }

    /// <summary>
    /// The constructor is chosen by the static type TArg, not by the runtime type of arg.
    /// Create&lt;object, Foo&gt;(t, "x") looks for Foo(object), not Foo(string).
    /// </summary>
    public static TInstance Create<TArg, TInstance>(Type type, TArg arg)
    {
      return (TInstance) ReflectionUtils.GetConstructorInfo(type, typeof (TArg)).Invoke(new object[1]{ arg });
    }

    public static TInstance Create<TArg1, TArg2, TInstance>(Type type, TArg1 arg1, TArg2 arg2)
    {
      return (TInstance) ReflectionUtils.GetConstructorInfo(type, typeof (TArg1), typeof (TArg2)).Invoke(new object[2]
      {
        arg1,
        arg2
      });
    }

    public static TInstance Create<TArg1, TArg2, TArg3, TInstance>(
      Type type,
      TArg1 arg1,
      TArg2 arg2,
      TArg3 arg3)
    {
      return (TInstance) ReflectionUtils.GetConstructorInfo(type, typeof (TArg1), typeof (TArg2), typeof (TArg3)).Invoke(new object[3]
      {
        arg1,
        arg2,
        arg3
      });
    }

    /// <summary>
    /// Walks from the given type up through each BaseType, because GetField on a derived type does
    /// not return private fields declared on a base class. The nearest declaring class wins.
    /// </summary>
    private static FieldInfo GetFieldInfo(Type type, string field)
    {
      for (Type searchType = type; searchType != null; searchType = searchType.BaseType)
      {
        FieldInfo fieldInfo = searchType.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        if (fieldInfo != null)
          return fieldInfo;
      }
      throw new MissingFieldException(type.FullName, field);
    }

    /// <summary>
    /// Uses the runtime type of the instance, so a null instance throws NullReferenceException
    /// here.
    /// </summary>
    private static FieldInfo GetFieldInfo(object instance, string field)
    {
      return ReflectionUtils.GetFieldInfo(instance.GetType(), field);
    }

    public static TValue GetFieldValue<TValue>(object instance, string field)
    {
      return (TValue) ReflectionUtils.GetFieldInfo(instance, field).GetValue(instance);
    }

    /// <summary>
    /// Passes null as the target, so the named field must be static; an instance field makes
    /// GetValue throw.
    /// </summary>
    public static TValue GetStaticFieldValue<TValue>(Type type, string field)
    {
      return (TValue) ReflectionUtils.GetFieldInfo(type, field).GetValue(null);
    }

    /// <summary>
    /// Reads the current value, passes it to updater and writes back the result. The read and the
    /// write are two separate reflection calls with no lock around them.
    /// </summary>
    public static void UpdateFieldValue<TInstance, TValue>(
      TInstance instance,
      string field,
      Func<TValue, TValue> updater)
    {
      FieldInfo fieldInfo = ReflectionUtils.GetFieldInfo(instance, field);
      TValue obj = (TValue) fieldInfo.GetValue(instance);
      TValue newValue = updater(obj);
      fieldInfo.SetValue(instance, newValue);
    }

    public static void UpdateStaticFieldValue<TValue>(Type type, string field, Func<TValue, TValue> updater)
    {
      FieldInfo fieldInfo = ReflectionUtils.GetFieldInfo(type, field);
      TValue obj = (TValue) fieldInfo.GetValue(null);
      TValue newValue = updater(obj);
      fieldInfo.SetValue(null, newValue);
    }

    public static void SetFieldValue<TInstance, TValue>(TInstance instance, string field, TValue newValue)
    {
      ReflectionUtils.GetFieldInfo(instance, field).SetValue(instance, newValue);
    }

    public static void SetStaticFieldValue<TValue>(Type type, string field, TValue newValue)
    {
      ReflectionUtils.GetFieldInfo(type, field).SetValue(null, newValue);
    }

    /// <summary>
    /// Walks the base-type chain like GetFieldInfo but reports absence through the return value
    /// instead of throwing. propertyInfo stays null when the result is false.
    /// </summary>
    private static bool TryGetPropertyInfo(
      Type type,
      string property,
      out PropertyInfo propertyInfo)
    {
      propertyInfo = null;
      for (Type searchType = type; searchType != null; searchType = searchType.BaseType)
      {
        PropertyInfo candidate = searchType.GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        if (candidate != null)
        {
          propertyInfo = candidate;
          return true;
        }
      }
      return false;
    }

    private static PropertyInfo GetPropertyInfo(Type type, string property)
    {
      PropertyInfo propertyInfo;
      if (!ReflectionUtils.TryGetPropertyInfo(type, property, out propertyInfo))
        throw new MissingMemberException(type.FullName, property);
      return propertyInfo;
    }

    private static PropertyInfo GetPropertyInfo(object instance, string property)
    {
      return ReflectionUtils.GetPropertyInfo(instance.GetType(), property);
    }

    public static TValue GetPropertyValue<TValue>(object instance, string property)
    {
      return (TValue) ReflectionUtils.GetPropertyInfo(instance, property).GetValue(instance, new object[0]);
    }

    /// <summary>
    /// Unlike GetPropertyValue, a missing property returns false and leaves value at its default. A
    /// property that exists but whose getter throws still propagates, wrapped by reflection.
    /// </summary>
    public static bool TryGetPropertyValue<TInstance, TValue>(
      TInstance instance,
      string property,
      out TValue value)
    {
      value = default (TValue);
      PropertyInfo propertyInfo;
      if (!ReflectionUtils.TryGetPropertyInfo(instance.GetType(), property, out propertyInfo))
        return false;
      value = (TValue) propertyInfo.GetValue(instance, new object[0]);
      return true;
    }

    public static TValue GetStaticPropertyValue<TValue>(Type type, string property)
    {
      return (TValue) ReflectionUtils.GetPropertyInfo(type, property).GetValue(null, new object[0]);
    }

    public static void SetPropertyValue<TInstance, TValue>(
      TInstance instance,
      string property,
      TValue newValue)
    {
      ReflectionUtils.GetPropertyInfo(instance, property).SetValue(instance, newValue, new object[0]);
    }

    public static void SetStaticPropertyValue<TValue>(Type type, string property, TValue newValue)
    {
      ReflectionUtils.GetPropertyInfo(type, property).SetValue(null, newValue, new object[0]);
    }

    /// <summary>
    /// Checks the compile-time type TInstace, not any derived runtime type, so a property declared
    /// only on a subclass gives false.
    /// </summary>
    public static bool HasProperty<TInstace>(string property)
    {
      PropertyInfo propertyInfo;
      return ReflectionUtils.TryGetPropertyInfo(typeof (TInstace), property, out propertyInfo);
    }

    /// <summary>
    /// Makes a single GetMethod call with exact parameter types and any calling convention, so an
    /// empty args array matches only a parameterless overload. Throws MissingMemberException naming
    /// the method when nothing matches.
    /// </summary>
    public static MethodInfo GetMethodInfo(Type type, string method, params Type[] args)
    {
      MethodInfo methodInfo = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, (Binder) null, CallingConventions.Any, args, (ParameterModifier[]) null);
      if (methodInfo != null)
        return methodInfo;
      throw new MissingMemberException(type.FullName, method);
    }

    private static MethodInfo GetMethodInfo<TInstance>(
      TInstance instance,
      string method,
      params Type[] args)
    {
      return ReflectionUtils.GetMethodInfo(instance.GetType(), method, args);
    }

    /// <summary>
    /// Casts the result of Invoke to TResult; for a void method Invoke returns null.
    /// </summary>
    public static TResult CallMethod<TInstance, TResult>(TInstance instance, string method)
    {
      return (TResult) ReflectionUtils.GetMethodInfo<TInstance>(instance, method, Array.Empty<Type>()).Invoke(instance, new object[0]);
    }

    /// <summary>
    /// As with Create, the overload is resolved by the generic argument types. Passing a derived
    /// object under a base TArg finds the overload that takes the base type.
    /// </summary>
    public static void CallMethod<TInstance, TArg>(TInstance instance, string method, TArg arg)
    {
      ReflectionUtils.GetMethodInfo<TInstance>(instance, method, typeof (TArg)).Invoke(instance, new object[1]
      {
        arg
      });
    }

    public static TResult CallMethod<TInstance, TArg, TResult>(
      TInstance instance,
      string method,
      TArg arg)
    {
      return (TResult) ReflectionUtils.GetMethodInfo<TInstance>(instance, method, typeof (TArg)).Invoke(instance, new object[1]
      {
        arg
      });
    }

    public static TResult CallStaticMethod<TArg, TResult>(Type type, string method, TArg arg)
    {
      return (TResult) ReflectionUtils.GetMethodInfo(type, method, typeof (TArg)).Invoke(null, new object[1]
      {
        arg
      });
    }

    public static void CallMethod<TInstance, TArg1, TArg2>(
      TInstance instance,
      string method,
      TArg1 arg1,
      TArg2 arg2)
    {
      ReflectionUtils.GetMethodInfo<TInstance>(instance, method, typeof (TArg1), typeof (TArg2)).Invoke(instance, new object[2]
      {
        arg1,
        arg2
      });
    }

    public static TResult CallMethod<TInstance, TArg1, TArg2, TResult>(
      TInstance instance,
      string method,
      TArg1 arg1,
      TArg2 arg2)
    {
      return (TResult) ReflectionUtils.GetMethodInfo<TInstance>(instance, method, typeof (TArg1), typeof (TArg2)).Invoke(instance, new object[2]
      {
        arg1,
        arg2
      });
    }

    public static void CallMethod<TInstance, TArg1, TArg2, TArg3>(
      TInstance instance,
      string method,
      TArg1 arg1,
      TArg2 arg2,
      TArg3 arg3)
    {
      ReflectionUtils.GetMethodInfo<TInstance>(instance, method, typeof (TArg1), typeof (TArg2), typeof (TArg3)).Invoke(instance, new object[3]
      {
        arg1,
        arg2,
        arg3
      });
    }

    public static TResult CallMethod<TInstance, TArg1, TArg2, TArg3, TResult>(
      TInstance instance,
      string method,
      TArg1 arg1,
      TArg2 arg2,
      TArg3 arg3)
    {
      return (TResult) ReflectionUtils.GetMethodInfo<TInstance>(instance, method, typeof (TArg1), typeof (TArg2), typeof (TArg3)).Invoke(instance, new object[3]
      {
        arg1,
        arg2,
        arg3
      });
    }

    private static bool TryGetMethodInfo(
      Type type,
      string method,
      out MethodInfo methodInfo,
      params Type[] args)
    {
      methodInfo = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, (Binder) null, CallingConventions.Any, args, (ParameterModifier[]) null);
      return methodInfo != null;
    }

    private static bool TryGetMethodInfo<TInstance>(
      TInstance instance,
      string method,
      out MethodInfo methodInfo,
      params Type[] args)
    {
      return ReflectionUtils.TryGetMethodInfo(instance.GetType(), method, out methodInfo, args);
    }

    /// <summary>
    /// Probes first with TryGetMethodInfo, then looks the parameterless method up again through
    /// GetMethodInfo to invoke it. On a miss, result is default and false is returned.
    /// </summary>
    public static bool TryCallMethod<TInstance, TResult>(
      TInstance instance,
      out TResult result,
      string method)
    {
      bool methodInfo = ReflectionUtils.TryGetMethodInfo<TInstance>(instance, method, out MethodInfo _, Array.Empty<Type>());
      result = !methodInfo ? default (TResult) : (TResult) ReflectionUtils.GetMethodInfo<TInstance>(instance, method).Invoke(instance, new object[0]);
      return methodInfo;
    }

    /// <summary>
    /// Prepends value to the delegate stored in the event's backing field. Delegate.Combine(value,
    /// old) puts value first in the invocation list, so it runs before the existing handlers. When
    /// there are no handlers (old is null), Combine returns value alone.
    /// </summary>
    public static void ListenFirstForEvent<TInstance>(
      TInstance instance,
      string backingField,
      Delegate value)
    {
      ReflectionUtils.UpdateFieldValue<TInstance, Delegate>(instance, backingField, (Func<Delegate, Delegate>) (oldValue => Delegate.Combine(value, oldValue)));
    }

    /// <summary>
    /// Reads only the attributes declared directly on the assembly (inherit false) and requires
    /// exactly one. None, or two or more, throws a plain Exception.
    /// </summary>
    public static T GetAttribute<T>(Assembly assembly)
    {
      object[] customAttributes = assembly.GetCustomAttributes(typeof (T), false);
      if (((IEnumerable<object>) customAttributes).Count<object>() == 0)
        throw new Exception("Attribute not found");
      if (((IEnumerable<object>) customAttributes).Count<object>() >= 2)
        throw new Exception("Multiple attributes found");
      return (T) customAttributes[0];
    }
  }
}
