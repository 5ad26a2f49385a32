// Stand-in of UnityScript's runtime helpers (Boo.Lang.Runtime, UnityScript.Lang; not served by any registry): late binding by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

        public static object GetProperty(object target, string name)
        {
            FieldInfo f = target.GetType().GetField(name, Members);
            return f != null ? f.GetValue(target) : target.GetType().GetProperty(name, Members).GetValue(target);
        }

        public static void SetProperty(object target, string name, object value)
        {
            FieldInfo f = target.GetType().GetField(name, Members);
            if (f != null) { f.SetValue(target, Coerce(value, f.FieldType)); return; }
            PropertyInfo p = target.GetType().GetProperty(name, Members);
            p.SetValue(target, Coerce(value, p.PropertyType));
        }

        /// <summary>Calls a method by name; on a Type, a static one. The overload whose parameters take the arguments wins.</summary>
        public static object Invoke(object target, string name, object[] args)
        {
            Type type = target as Type ?? target.GetType();
            BindingFlags flags = BindingFlags.Public | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo method = type.GetMethods(flags)
                .Where(m => m.Name == name && !m.IsGenericMethodDefinition && Takes(m.GetParameters(), args))
                .OrderByDescending(m => m.GetParameters().Where((p, i) => args[i] != null && p.ParameterType == args[i].GetType()).Count())
                .FirstOrDefault();
            if (method == null) throw new MissingMethodException(type.Name, name);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = args.Select((a, i) => Coerce(a, parameters[i].ParameterType)).ToArray();
            try { return method.Invoke(target is Type ? null : target, values); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        static bool Takes(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length) return false;
            for (int i = 0; i < args.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i]) && !(IsNumber(args[i]) && IsNumber(p))) return false;
            }
            return true;
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (toType == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
        }

        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

        /// <summary>Numbers of different types compare by value.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs == null || rhs == null) return lhs == rhs;
            if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Only addition, subtraction, greater-than and less-than are handled, and any other name,
        /// such as op_Multiply, which Boo's runtime supports, throws NotSupportedException; any
        /// pair other than two ints adds or subtracts as float, so two doubles also give a float.
        /// </summary>
        public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
        {
            if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return string.Concat(lhs, rhs);
            if (!IsNumber(lhs) || !IsNumber(rhs)) throw new InvalidOperationException(operatorName + " of " + lhs + " and " + rhs);
            double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
            bool whole = lhs is int && rhs is int;
            switch (operatorName)
            {
                case "op_Addition": return whole ? (object)((int)lhs + (int)rhs) : (float)(a + b);
                case "op_Subtraction": return whole ? (object)((int)lhs - (int)rhs) : (float)(a - b);
                case "op_GreaterThan": return a > b;
                case "op_LessThan": return a < b;
            }
            throw new NotSupportedException(operatorName);
        }

        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool) return (bool)value;
            if (IsNumber(value)) return Convert.ToDouble(value) != 0;
            if (value is string) return ((string)value).Length > 0;
            return true;
        }

        static bool IsNumber(object value) { return IsNumber(value.GetType()); }

        static bool IsNumber(Type t)
        {
            return t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }
    }
}

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static object GetProperty(object target, string name) { return Boo.Lang.Runtime.RuntimeServices.GetProperty(target, name); }

        public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
        {
            return Boo.Lang.Runtime.RuntimeServices.Invoke(target, name, args);
        }

        public static IEnumerator GetEnumerator(object target) { return ((IEnumerable)target).GetEnumerator(); }

        /// <summary>Writes back a value-type element changed in a loop; references need nothing.</summary>
        public static void Update(IEnumerator e, object newValue) { }
    }

    /// <summary>UnityScript's growable array: writing at index length appends.</summary>
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(int length) { items.AddRange(new object[length]); }

        public static implicit operator Array(System.Array array)
        {
            var result = new Array();
            foreach (object o in array) result.items.Add(o);
            return result;
        }

        public int length { get { return items.Count; } }

        public object this[int index]
        {
            get { return items[index]; }
            set { if (index == items.Count) items.Add(value); else items[index] = value; }
        }

        public int push(object value) { items.Add(value); return items.Count; }

        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public static class UnityBuiltins
    {
        public static float parseFloat(string value)
        {
            float result;
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : float.NaN;
        }
    }
}
