/*
 * Opcode handlers for a stack-based interpreter. Each handler reads its operands from `reader`,
 * pops its inputs from `valueStack` and pushes its result there. Metadata tokens are turned into
 * `Type` objects through a locked per-token cache. Arithmetic handlers pick one operand kind with
 * `GetCommonTypeCode`. Calls run in a fresh interpreter, and deferred arguments are written back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

public partial class BytecodeInterpreter
{
	private void CoerceArgument()
	{
		Type type;
		type = ResolveTypeCached(reader.ReadInt32());
		RuntimeValue value = valueStack.RemoveLast();
		// A value that is not an instance of the resolved type becomes a null `ObjectValue`, so a
		// failed check yields null rather than an exception.
		if (!IsInstanceOf(value.GetValue(), type))
		{
			value = new ObjectValue(null);
		}
		valueStack.AddItem(value);
	}

	private void LoadLocalValue()
	{
		RuntimeValue value = valueStack.GetItem(reader.ReadInt16());
		valueStack.AddItem(value.Clone());
	}

	private Type ResolveTypeCached(int typeToken)
	{
		// The lock makes lookup and insert one step, so two threads cannot both miss and then both
		// call `Add` for the same token, which would throw on the duplicate key.
		lock (fieldCache)
		{
			if (!fieldCache.TryGetValue(typeToken, out var value))
			{
				Type type = module.ResolveType(typeToken);
				fieldCache.Add(typeToken, type);
				return type;
			}
			return (Type)value;
		}
	}

	private void PushWrappedValues()
	{
		short num = reader.ReadInt16();
		RuntimeValue value = valueStack.GetItem(num);
		// Deferred values are refused before being wrapped, with an `ArgumentException`.
		if (value.IsDeferred())
		{
			throw new ArgumentException();
		}
		valueStack.AddItem(new WrappedAccessor(value));
	}

	private void EmitBinaryOperation()
	{
		RuntimeValue right = valueStack.RemoveLast();
		RuntimeValue left = valueStack.RemoveLast();
		byte flags = reader.ReadByte();
		// Bits 0x20 and 0x01 of the operand byte are passed on as separate flags. For example, 33
		// sets both and 1 sets only `lowFlag`.
		bool highFlag = (flags & 32) != 0;
		bool lowFlag = (flags & 1) != 0;
		// Only the four codes below are handled. `Empty`, `Object`, `UInt32` and `UInt64` fall
		// through to the throw.
		switch (GetCommonTypeCode(left, right))
		{
			case TypeCode.Int32:
				valueStack.AddItem(IntValue.Multiply(left, right, lowFlag, highFlag));
				return;
			case TypeCode.Int64:
				valueStack.AddItem(Int64Value.Multiply(left, right, lowFlag, highFlag));
				return;
			case TypeCode.Single:
				valueStack.AddItem(SingleValue.Multiply(left, right, lowFlag, highFlag));
				return;
			case TypeCode.Double:
				valueStack.AddItem(DoubleValue.Multiply(left, right, lowFlag, highFlag));
				return;
		}
		throw new InvalidOperationException();
	}

	private void PushNewValueOfType()
	{
		Type type = ResolveTypeCached(reader.ReadInt32());
		valueStack.AddItem(ConvertValue(valueStack.RemoveLast().GetValue(), type));
	}

	private void PushIntConstant()
	{
		int num = reader.ReadInt32();
		valueStack.AddItem(new IntValue(num));
	}

	private void PopCallArguments()
	{
		OperandReader callReader = new OperandReader();
		// The popped integer is the position of a call descriptor. It holds an argument count,
		// then one type token per argument read from the last argument back to the first, then the
		// return type token.
		callReader.SetCursor(valueStack.RemoveLast().AsInt32());
		byte flags = reader.ReadByte();
		ushort count = (ushort)callReader.ReadInt16();
		Dictionary<int, RuntimeValue> dictionary = new Dictionary<int, RuntimeValue>();
		object[] array = null;
		if (count > 0)
		{
			array = new object[count];
			// Arguments are popped last to first, so each lands at its own index and is converted
			// to the type token read for that index.
			for (int index = count - 1; index >= 0; index--)
			{
				RuntimeValue value = valueStack.RemoveLast();
				if (value.IsDeferred())
				{
					// Deferred arguments are remembered by index so the value left in `array`
					// after the call can be written back into them.
					dictionary[index] = value;
				}
				array[index] = ConvertValue(value, ResolveTypeCached(callReader.ReadInt32())).GetValue();
			}
		}
		int returnTypeToken = callReader.ReadInt32();
		// When flag bit 1 is set, the first argument must be present and non-null, or the call is
		// not run.
		if ((flags & 1) != 0 && (array == null || array[0] == null))
		{
			throw new NullReferenceException();
		}
		// The callee runs in its own interpreter instance, so it has its own stack and does not
		// touch this one.
		object result = new BytecodeInterpreter().ExecuteWithArguments(array, callReader.GetCursor());
		Dictionary<int, RuntimeValue>.Enumerator enumerator = dictionary.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.SetValue(array[enumerator.Current.Key]);
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		// A return token of 0, or one that resolves to `void`, pushes nothing.
		if (returnTypeToken != 0)
		{
			Type type = ResolveTypeCached(returnTypeToken);
			if (type != typeof(void))
			{
				valueStack.AddItem(ConvertValue(result, type));
			}
		}
	}

	private void ThrowPendingException()
	{
		if (pendingException != null)
		{
			ReadFields();
			return;
		}
		reader.PopOffset();
	}

	private void ResolveMethodCall()
	{
		MethodBase methodBase = ResolveMethod(reader.ReadInt32());
		Type type = valueStack.RemoveLast().GetValue().GetType();
		Type declaringType = methodBase.DeclaringType;
		ParameterInfo[] parameters = methodBase.GetParameters();
		Type[] array = new Type[parameters.Length];
		int num = 0;
		foreach (ParameterInfo parameterInfo in parameters)
		{
			array[num++] = parameterInfo.ParameterType;
		}
		// This walks up from the receiver's runtime type toward the declaring type, looking for a
		// declared method with the same signature whose base definition is the resolved method. If
		// none is found, the resolved method is kept.
		while (type != null && type != declaringType)
		{
			MethodInfo method = type.GetMethod(methodBase.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty | BindingFlags.ExactBinding, null, CallingConventions.Any, array, null);
			if (method != null && method.GetBaseDefinition() == methodBase)
			{
				methodBase = method;
				break;
			}
			type = type.BaseType;
		}
		valueStack.AddItem(new MethodBaseWrapper(methodBase));
	}

	private void PushDoubleConstant()
	{
		RuntimeValue value = valueStack.RemoveLast();
		// Finite convertible values are pushed back unchanged, and NaN or infinity throws
		// `OverflowException`. Non-convertible values are replaced by NaN.
		if (value.GetValue() is IConvertible)
		{
			double num = value.AsDouble();
			if (double.IsNaN(num) || double.IsInfinity(num))
			{
				throw new OverflowException();
			}
		}
		else
		{
			value = new DoubleValue(double.NaN);
		}
		valueStack.AddItem(value);
	}

	/// <summary>
	/// For example, Int32 with Int64 gives Int64, Int32 with Double gives Double, and UInt32 with
	/// Int64 gives Empty. Any other pair, including smaller integer codes, gives Int32.
	/// </summary>
	private TypeCode GetCommonTypeCode(RuntimeValue left, RuntimeValue right)
	{
		TypeCode typeCode = left.GetTypeCode();
		TypeCode typeCode2 = right.GetTypeCode();
		if (typeCode == TypeCode.Empty || typeCode2 == TypeCode.Empty)
		{
			return TypeCode.Empty;
		}
		if (typeCode == TypeCode.Object || typeCode2 == TypeCode.Object)
		{
			return TypeCode.Object;
		}
		if (typeCode == TypeCode.UInt32)
		{
			if (typeCode2 == TypeCode.Int32 || typeCode2 == TypeCode.UInt32)
			{
				return TypeCode.UInt32;
			}
			return TypeCode.Empty;
		}
		if (typeCode2 == TypeCode.UInt32)
		{
			if (typeCode == TypeCode.Int32)
			{
				return TypeCode.UInt32;
			}
			return TypeCode.Empty;
		}
		if (typeCode == TypeCode.UInt64)
		{
			if (typeCode2 == TypeCode.Int32 || typeCode2 == TypeCode.Int64 || typeCode2 == TypeCode.UInt64)
			{
				return TypeCode.UInt64;
			}
			return TypeCode.Empty;
		}
		if (typeCode2 == TypeCode.UInt64)
		{
			if (typeCode == TypeCode.Int32 || typeCode == TypeCode.Int64)
			{
				return TypeCode.UInt64;
			}
			return TypeCode.Empty;
		}
		if (typeCode == TypeCode.Double || typeCode2 == TypeCode.Double)
		{
			return TypeCode.Double;
		}
		if (typeCode == TypeCode.Single || typeCode2 == TypeCode.Single)
		{
			return TypeCode.Single;
		}
		if (typeCode == TypeCode.Int64 || typeCode2 == TypeCode.Int64)
		{
			return TypeCode.Int64;
		}
		return TypeCode.Int32;
	}

	private void EmitComparison()
	{
		RuntimeValue right = valueStack.RemoveLast();
		RuntimeValue left = valueStack.RemoveLast();
		TypeCode typeCode = GetCommonTypeCode(left, right);
		// Only Int32 and Int64 operands are combined with `BitwiseAnd`, and every other common
		// code throws.
		if (typeCode == TypeCode.Int32)
		{
			valueStack.AddItem(IntValue.BitwiseAnd(left, right));
			return;
		}
		if (typeCode == TypeCode.Int64)
		{
			valueStack.AddItem(Int64Value.BitwiseAnd(left, right));
			return;
		}
		throw new InvalidOperationException();
	}
}
