// Stand-in for the Boo runtime's RuntimeServices (Boo.Lang.Runtime): the late-bound coercions, member access, calls and operators that converted UnityScript calls, done by reflection.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (toType == typeof(string))
			{
				return value.ToString();
			}
			if (toType.IsEnum && IsNumeric(value))
			{
				return Enum.ToObject(toType, value);
			}
			if ((IsNumeric(value) || value is Enum) && IsNumericType(toType))
			{
				return Convert.ChangeType(value, toType);
			}
			MethodInfo op = FindConversion(value.GetType(), toType) ?? FindConversion(toType, toType, value.GetType());
			if (op != null)
			{
				return op.Invoke(null, new object[] { value });
			}
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static object GetProperty(object target, string name)
		{
			// Members are found only by plain reflection; Boo's runtime first lets a target that
			// implements IQuackFu answer the lookup itself, as it also does for Invoke.
			MemberInfo member = FindMember(target.GetType(), name);
			if (member is PropertyInfo)
			{
				return ((PropertyInfo)member).GetValue(target);
			}
			return ((FieldInfo)member).GetValue(target);
		}

		public static object SetProperty(object target, string name, object value)
		{
			MemberInfo member = FindMember(target.GetType(), name);
			if (member is PropertyInfo)
			{
				PropertyInfo property = (PropertyInfo)member;
				value = Coerce(value, property.PropertyType);
				property.SetValue(target, value);
				return value;
			}
			FieldInfo field = (FieldInfo)member;
			value = Coerce(value, field.FieldType);
			field.SetValue(target, value);
			return value;
		}

		public static object Invoke(object target, string name, object[] args)
		{
			Type type = target.GetType();
			MethodInfo method = BestMethod(type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy), name, args);
			if (method == null)
			{
				throw new MissingMethodException(type.FullName, name);
			}
			return method.Invoke(method.IsStatic ? null : target, CoerceArgs(method, args));
		}

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName == "op_Addition" && (lhs is string || rhs is string))
			{
				return string.Concat(lhs, rhs);
			}
			if (IsNumeric(lhs) && IsNumeric(rhs))
			{
				return NumericOperator(operatorName, lhs, rhs);
			}
			object[] args = new object[] { lhs, rhs };
			MethodInfo method = null;
			if (lhs != null)
			{
				method = BestMethod(lhs.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy), operatorName, args);
			}
			if (method == null && rhs != null)
			{
				method = BestMethod(rhs.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy), operatorName, args);
			}
			if (method == null)
			{
				throw new MissingMethodException("No " + operatorName + " for " + lhs + " and " + rhs);
			}
			return method.Invoke(null, CoerceArgs(method, args));
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			if (lhs == null)
			{
				return rhs.Equals(lhs);
			}
			if (rhs == null)
			{
				return lhs.Equals(rhs);
			}
			if (IsNumeric(lhs) && IsNumeric(rhs))
			{
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			return lhs.Equals(rhs);
		}

		public static bool ToBool(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			if (IsNumeric(value))
			{
				return Convert.ToDouble(value) != 0;
			}
			if (value is string)
			{
				return ((string)value).Length != 0;
			}
			// UnityEngine.Object and the like say themselves whether they count (destroyed objects do not).
			MethodInfo op = FindConversion(value.GetType(), typeof(bool));
			if (op != null)
			{
				return (bool)op.Invoke(null, new object[] { value });
			}
			return true;
		}

		public static float UnboxSingle(object value)
		{
			return Convert.ToSingle(value);
		}

		public static System.Array AddArrays(Type elementType, System.Array lhs, System.Array rhs)
		{
			System.Array result = System.Array.CreateInstance(elementType, lhs.Length + rhs.Length);
			System.Array.Copy(lhs, 0, result, 0, lhs.Length);
			System.Array.Copy(rhs, 0, result, lhs.Length, rhs.Length);
			return result;
		}

		public static int NormalizeArrayIndex(System.Array target, int index)
		{
			return index < 0 ? index + target.Length : index;
		}

		// The property or field of that name, public or not, the most derived one first.
		static MemberInfo FindMember(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo property = t.GetProperty(name, flags);
				if (property != null)
				{
					return property;
				}
				FieldInfo field = t.GetField(name, flags);
				if (field != null)
				{
					return field;
				}
			}
			throw new MissingMemberException(type.FullName, name);
		}

		static bool IsNumeric(object value)
		{
			return value != null && !(value is Enum) && IsNumericType(value.GetType());
		}

		static bool IsNumericType(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return !type.IsEnum;
			}
			return false;
		}

		// Addition, the one operator src asks for, with promotion as in C#: double beats float beats long beats int.
		static object NumericOperator(string operatorName, object lhs, object rhs)
		{
			// Only op_Addition is computed for a pair of numbers; any other operator throws
			// MissingMethodException here, while Boo's runtime also works out subtraction,
			// multiplication, division and the other arithmetic operators on primitive numbers.
			if (operatorName != "op_Addition")
			{
				throw new MissingMethodException("No numeric " + operatorName);
			}
			if (lhs is double || rhs is double || lhs is decimal || rhs is decimal)
			{
				return Convert.ToDouble(lhs) + Convert.ToDouble(rhs);
			}
			if (lhs is float || rhs is float)
			{
				return Convert.ToSingle(lhs) + Convert.ToSingle(rhs);
			}
			if (lhs is long || rhs is long || lhs is ulong || rhs is ulong || lhs is uint || rhs is uint)
			{
				return Convert.ToInt64(lhs) + Convert.ToInt64(rhs);
			}
			return Convert.ToInt32(lhs) + Convert.ToInt32(rhs);
		}

		// A user-defined op_Implicit or op_Explicit, declared on declaringType, from fromType to toType.
		static MethodInfo FindConversion(Type declaringType, Type toType, Type fromType = null)
		{
			fromType = fromType ?? declaringType;
			foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && method.ReturnType == toType && method.GetParameters()[0].ParameterType.IsAssignableFrom(fromType))
				{
					return method;
				}
			}
			return null;
		}

		// The method of that name whose parameters take the arguments best: an exact fit counts more than a numeric coercion.
		static MethodInfo BestMethod(MethodInfo[] methods, string name, object[] args)
		{
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo method in methods)
			{
				if (method.Name != name || method.IsGenericMethodDefinition)
				{
					continue;
				}
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length != args.Length)
				{
					continue;
				}
				int score = 0;
				for (int i = 0; i < args.Length && score >= 0; i++)
				{
					Type type = parameters[i].ParameterType;
					object arg = args[i];
					if (arg == null ? !type.IsValueType : type.IsInstanceOfType(arg))
					{
						score += 2;
					}
					else if (IsNumeric(arg) && (IsNumericType(type) || type.IsEnum))
					{
						score += 1;
					}
					else
					{
						score = -1;
					}
				}
				if (score > bestScore)
				{
					best = method;
					bestScore = score;
				}
			}
			return best;
		}

		static object[] CoerceArgs(MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				result[i] = Coerce(args[i], parameters[i].ParameterType);
			}
			return result;
		}
	}
}
