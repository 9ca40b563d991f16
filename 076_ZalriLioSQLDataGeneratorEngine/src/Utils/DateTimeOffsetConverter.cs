/*
 * Converts between System.DateTimeOffset and the engine's SDGDateTimeOffset through two small
 * methods emitted as IL when the type initializes. DateTimeOffset is located by name. If that
 * lookup returns null, both delegates stay null and DoesDateTimeOffsetTypeExist returns false;
 * callers must check it first, because either conversion would otherwise throw
 * NullReferenceException. Both directions take and return values typed as object, with the result
 * boxed.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using ZalriLio.SQLDataGenerator.Engine.SDGTypes;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    public static class DateTimeOffsetConverter
    {
        /// <summary>
        /// Type.GetType with a name that has no assembly part searches only the calling assembly
        /// and the core library, returning null rather than throwing when the type is absent.
        /// </summary>
        private static readonly Type s_DateTimeOffsetType = Type.GetType("System.DateTimeOffset");
        private delegate object CreateDateTimeOffsetDelegate(DateTime dateTime, TimeSpan offset);
        /// <summary>
        /// Null when the DateTimeOffset type was not found; invoking it then throws
        /// NullReferenceException.
        /// </summary>
        private static readonly CreateDateTimeOffsetDelegate m_CreateDateTimeOffset;

        private delegate object CreateSDGDateTimeOffsetDelegate(object val);
        private static readonly CreateSDGDateTimeOffsetDelegate m_CreateSDGDateTimeOffset;

        /// <summary>
        /// Runs once before the first use of the class; the delegates are built only when the type
        /// lookup succeeded.
        /// </summary>
        static DateTimeOffsetConverter()
        {
            if (s_DateTimeOffsetType != null)
            {
                m_CreateDateTimeOffset = GenerateCreateDateTimeOffsetDelegate();
                m_CreateSDGDateTimeOffset = GenerateSDGCreateDateTimeOffsetDelegate();
            }
            else
            {
                m_CreateDateTimeOffset = null;
                m_CreateSDGDateTimeOffset = null;
            }
        }

        public static bool DoesDateTimeOffsetTypeExist()
        {
            return s_DateTimeOffsetType != null;
        }

        /// <summary>
        /// The DateTime and Offset of the argument go to the DateTimeOffset(DateTime, TimeSpan)
        /// constructor, so its range and Kind checks on the offset surface here as exceptions.
        /// </summary>
        public static object ConvertToDateTimeOffset(SDGDateTimeOffset dto)
        {
            return m_CreateDateTimeOffset(dto.DateTime, dto.Offset);
        }

        public static bool IsDateTimeOffset(object val)
        {
            // Exact runtime type match; a null argument throws NullReferenceException from
            // GetType.
            return val.GetType() == s_DateTimeOffsetType;
        }

        public static object ConvertToSDGDateTimeOffset(object val)
        {
            // The argument must be a boxed DateTimeOffset; otherwise the emitted unbox throws
            // InvalidCastException, and a null argument throws NullReferenceException.
            return m_CreateSDGDateTimeOffset(val);
        }

        /// <summary>
        /// Emits object f(object v) =&gt; (object)new SDGDateTimeOffset(v.DateTime, v.Offset). The
        /// getters are called on the unboxed argument, so the argument must really be a
        /// DateTimeOffset.
        /// </summary>
        private static CreateSDGDateTimeOffsetDelegate GenerateSDGCreateDateTimeOffsetDelegate()
        {
            // Based on GenerateCreateDateTimeOffsetDelegate.
            ConstructorInfo createSdgDateTimeOffsetConstructor = typeof(SDGDateTimeOffset).GetConstructor
                (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] {typeof(DateTime), typeof(TimeSpan)}, null);
            // The single object parameter matches the delegate's signature, so CreateDelegate
            // below succeeds.
            Type[] parameters = new[] { typeof(object) };
            // Associated with this class's module, so the emitted IL can call the constructor even
            // if it is not public, which the NonPublic binding flags allow the lookup to return.
            DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, typeof(object), parameters, typeof(DateTimeOffsetConverter).Module);
            ILGenerator dynamicMethodIL = dynamicMethod.GetILGenerator();

            dynamicMethodIL.Emit(OpCodes.Ldarg_0);
            // Unbox yields a pointer to the boxed value, so the getter runs on it without copying;
            // the argument is loaded and unboxed once for each getter.
            dynamicMethodIL.Emit(OpCodes.Unbox, s_DateTimeOffsetType);
            dynamicMethodIL.EmitCall(OpCodes.Call, s_DateTimeOffsetType.GetProperty("DateTime").GetGetMethod(), null);
            dynamicMethodIL.Emit(OpCodes.Ldarg_0);
            dynamicMethodIL.Emit(OpCodes.Unbox, s_DateTimeOffsetType);
            dynamicMethodIL.EmitCall(OpCodes.Call, s_DateTimeOffsetType.GetProperty("Offset").GetGetMethod(), null);
            // DateTime and then TimeSpan are now on the stack in constructor parameter order; Box
            // turns the new value into the object the delegate returns.
            dynamicMethodIL.Emit(OpCodes.Newobj, createSdgDateTimeOffsetConstructor);
            dynamicMethodIL.Emit(OpCodes.Box, typeof(SDGDateTimeOffset));
            dynamicMethodIL.Emit(OpCodes.Ret);

            return (CreateSDGDateTimeOffsetDelegate)dynamicMethod.CreateDelegate(typeof(CreateSDGDateTimeOffsetDelegate));
        }


        private static CreateDateTimeOffsetDelegate GenerateCreateDateTimeOffsetDelegate()
        {
            // This array serves both as the constructor lookup signature and as the dynamic
            // method's parameter list, so both match the delegate's (DateTime, TimeSpan).
            Type[] parameterTypes = { typeof(DateTime), typeof(TimeSpan) };

            ConstructorInfo dtoConstructor = s_DateTimeOffsetType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null,
                parameterTypes,
                null);

            DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, typeof(object), parameterTypes, typeof(DateTimeOffsetConverter).Module);
            ILGenerator dynamicMethodIL = dynamicMethod.GetILGenerator();

            // Pushes both arguments in constructor order, constructs the DateTimeOffset, and boxes
            // it so the method can return object.
            dynamicMethodIL.Emit(OpCodes.Ldarg_0);
            dynamicMethodIL.Emit(OpCodes.Ldarg_1);
            dynamicMethodIL.Emit(OpCodes.Newobj, dtoConstructor);
            dynamicMethodIL.Emit(OpCodes.Box, s_DateTimeOffsetType);
            dynamicMethodIL.Emit(OpCodes.Ret);

            return (CreateDateTimeOffsetDelegate)dynamicMethod.CreateDelegate(typeof(CreateDateTimeOffsetDelegate));
        }
    }
}
