/*
 * Parses a calling-convention byte, an optional token and a list of types out of a signature blob,
 * and pins objects so native code can see their addresses until disposal. It also defines a small
 * stack of evaluated values. StackValue supplies default conversions that run the boxed GetValue
 * result through Convert, and throws for members a subclass must supply. Int32Value holds a raw
 * int, converts it with plain casts, and provides static arithmetic, compare, shift and bitwise
 * helpers. Those helpers read operands through ToInt322 or ToUInt32, so any StackValue can be an
 * operand, and each returns a new Int32Value.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Reflection;

public partial class ILDecoder
{
	private sealed partial class MemberSignature
	{
		/// <summary>
		/// Maps only the low nibble of Owner, so the 0x10 token flag does not matter here; for
		/// example 0x12 gives StdCall, and nibble 0 or anything from 5 up falls back to Winapi.
		/// </summary>
		internal System.Runtime.InteropServices.CallingConvention CallConvention
		{
			get
			{
				switch ((int)Owner & 0x0F)
				{
				case 1:
					return System.Runtime.InteropServices.CallingConvention.Cdecl;
				case 2:
					return System.Runtime.InteropServices.CallingConvention.StdCall;
				case 3:
					return System.Runtime.InteropServices.CallingConvention.ThisCall;
				case 4:
					return System.Runtime.InteropServices.CallingConvention.FastCall;
				default:
					return System.Runtime.InteropServices.CallingConvention.Winapi;
				}
			}
		}

		/// <summary>
		/// Owner must be set from the first byte before the switch, because both the token check
		/// and the kind dispatch test its bits; for 0x12 a 32-bit token is read first and then
		/// nibble 2 takes the count, return type and parameters path.
		/// </summary>
		internal void ParseSignature(byte[] signature, Module module)
		{
			ByteCursor reader = new ByteCursor(signature);
			Owner = (Codes)reader.ReadByte();
			if (((int)Owner & 0x10) != 0)
			{
				Token = reader.ReadUInt32();
			}
			switch ((int)Owner & 0x0F)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 8:
			case 9:
			case 11:
				{
					uint count = reader.ReadUInt32();
					ReturnType2 = reader.ReadType(module);
					// A count of zero gives an empty array and reads no further types.
					ParameterTypes = new Type[(int)count];
					for (int i = 0; i < count; i++)
					{
						ParameterTypes[i] = reader.ReadType(module);
					}
					return;
				}
			// Kind 6 reads a return type only and does not assign ParameterTypes, so
			// GetParameterTypes returns whatever that field already held.
			case 6:
				ReturnType2 = reader.ReadType(module);
				return;
			// Kinds 7 and 10 carry a parameter list but no return type, so ReturnType2 is not
			// assigned on this path.
			case 7:
			case 10:
				{
					uint count = reader.ReadUInt32();
					ParameterTypes = new Type[(int)count];
					for (int i = 0; i < count; i++)
					{
						ParameterTypes[i] = reader.ReadType(module);
					}
					return;
				}
			default:
				throw new COMException(null, unchecked((int)0x80131239));
			}
		}

		internal Type ReturnType => ReturnType2;

		/// <summary>
		/// Kinds 6, 7, 8 and 10 report false here, even though kind 8 still parses a return type
		/// and parameters above.
		/// </summary>
		internal bool HasThis
		{
			get
			{
				switch ((int)Owner & 0x0F)
				{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 9:
				case 11:
					return true;
				default:
					return false;
				}
			}
		}

		internal Type[] GetParameterTypes() => ParameterTypes;
	}

	/// <summary>
	/// Every address from PinObject stays valid only until Dispose frees its handle; Dispose then
	/// clears the list, so a second call frees nothing twice.
	/// </summary>
	private sealed class PinnedHandles : IDisposable
	{
		private List<GCHandle> pinnedHandles;

		internal PinnedHandles()
		{
			pinnedHandles = new List<GCHandle>();
		}

		public void Dispose()
		{
			foreach (GCHandle current in pinnedHandles)
			{
				current.Free();
			}
			pinnedHandles.Clear();
		}

		internal IntPtr PinObject(object value)
		{
			GCHandle gCHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
			pinnedHandles.Add(gCHandle);
			return gCHandle.AddrOfPinnedObject();
		}
	}

	/// <summary>
	/// ToIntPtr and ToUIntPtr accept only a boxed value of exactly that pointer type and throw for
	/// null or any other type, while the numeric defaults defer to Convert and its range checks.
	/// </summary>
	private abstract class StackValue
	{
		internal abstract void SetValue(object value);

		internal abstract object GetValue();

		internal abstract StackValue Copy();

		internal virtual long ToInt64()
		{
			return Convert.ToInt64(GetValue());
		}

		internal virtual nuint ToUIntPtr()
		{
			object obj = GetValue();
			Type type = obj != null ? obj.GetType() : null;
			if (type == typeof(nuint))
			{
				return (nuint)obj;
			}
			throw new InvalidOperationException();
		}

		internal virtual AccessorBase AsEmptyValue()
		{
			throw new InvalidOperationException();
		}

		internal virtual TypeCode GetTypeCode()
		{
			throw new InvalidOperationException();
		}

		internal virtual uint ToUInt32()
		{
			return Convert.ToUInt32(GetValue());
		}

		internal virtual void StoreField(FieldInfo field, object value)
		{
			field.SetValue(GetValue(), value);
		}

		internal virtual int ToInt322()
		{
			object obj = GetValue();
			return Convert.ToInt32(obj);
		}

		internal virtual bool ToBoolean()
		{
			return Convert.ToBoolean(GetValue());
		}

		internal virtual char ToChar()
		{
			object obj = GetValue();
			return Convert.ToChar(obj);
		}

		internal virtual unsafe void* ToPointer2()
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Returns the same instance, unlike Copy, which subclasses implement to give an
		/// independent value.
		/// </summary>
		internal virtual StackValue Identity()
		{
			return this;
		}

		internal virtual ulong ToUInt64()
		{
			object value = GetValue();
			return Convert.ToUInt64(value);
		}

		/// <summary>
		/// Yields null, not an empty string, when the held value is null.
		/// </summary>
		public override string ToString()
		{
			object value = GetValue();
			if (value == null)
			{
				return null;
			}
			return Convert.ToString(value);
		}

		internal virtual short ToInt16()
		{
			return Convert.ToInt16(GetValue());
		}

		internal virtual sbyte ToSByte()
		{
			return Convert.ToSByte(GetValue());
		}

		internal virtual nint ToIntPtr()
		{
			object obj = GetValue();
			Type type = obj != null ? obj.GetType() : null;
			if (type == typeof(nint))
			{
				return (nint)obj;
			}
			throw new InvalidOperationException();
		}

		internal virtual object ChangeType(Type targetType, bool overflowCheck)
		{
			throw new InvalidOperationException();
		}

		internal virtual byte ToByte()
		{
			return Convert.ToByte(GetValue());
		}

		internal virtual double ToDouble()
		{
			return Convert.ToDouble(GetValue());
		}

		internal virtual bool IsNull()
		{
			return false;
		}

		internal virtual Type GetNativeType()
		{
			throw new InvalidOperationException();
		}

		internal virtual ushort ToUInt16()
		{
			return Convert.ToUInt16(GetValue());
		}

		internal virtual float ToSingle()
		{
			object value = GetValue();
			return Convert.ToSingle(value);
		}
	}

	/// <summary>
	/// Overrides the two base members that otherwise throw, reporting TypeCode.Empty and returning
	/// itself as the empty value.
	/// </summary>
	private abstract class AccessorBase : StackValue
	{
		internal override TypeCode GetTypeCode()
		{
			return TypeCode.Empty;
		}

		internal override AccessorBase AsEmptyValue()
		{
			return this;
		}
	}

	private sealed partial class Int32Value : AccessorBase
	{
		/// <summary>
		/// Compare returns one of these three flags as its result: 4 for greater, 32 for equal and
		/// 64 for less.
		/// </summary>
		private const int CompareGreater = 4;

		private const int CompareEqual = 32;

		private const int CompareLess = 64;

		private int storedValue;

		/// <summary>
		/// Narrowing overrides cast the raw int instead of using Convert, so in an unchecked
		/// context 300 becomes 44 as a byte instead of throwing.
		/// </summary>
		internal override sbyte ToSByte()
		{
			return (sbyte)storedValue;
		}

		internal override TypeCode GetTypeCode()
		{
			return TypeCode.Int32;
		}

		/// <summary>
		/// Sign-extends, so -1 stays -1; ToUInt64 below zero-extends the same value instead.
		/// </summary>
		internal override long ToInt64()
		{
			return storedValue;
		}

		/// <summary>
		/// The unsigned path multiplies as uint and reinterprets the bits as int; with
		/// overflowCheck, 0x80000000 times 2 throws OverflowException, and without it the result is
		/// 0.
		/// </summary>
		internal static StackValue Multiply(StackValue left, StackValue right, bool overflowCheck, bool isUnsigned)
		{
			int value;
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				value = (int)(overflowCheck ? checked(leftValue * rightValue) : leftValue * rightValue);
			}
			else
			{
				int leftValue = left.ToInt322();
				int rightValue = right.ToInt322();
				value = overflowCheck ? checked(leftValue * rightValue) : leftValue * rightValue;
			}
			return new Int32Value(value);
		}

		/// <summary>
		/// Goes through Convert.ToInt32, so out-of-range values throw, and doubles round to nearest
		/// with ties to even, giving 2 for 2.5.
		/// </summary>
		internal override void SetValue(object value)
		{
			storedValue = Convert.ToInt32(value);
		}

		/// <summary>
		/// A zero divisor throws DivideByZeroException. Unsigned, -1 is read as 4294967295, so -1 /
		/// 2 gives 2147483647, whereas signed it gives 0.
		/// </summary>
		internal static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint num = left.ToUInt32();
				uint num2 = right.ToUInt32();
				return new Int32Value((int)(num / num2));
			}
			int num3 = left.ToInt322();
			int num4 = right.ToInt322();
			return new Int32Value(num3 / num4);
		}

		/// <summary>
		/// The signed remainder takes the sign of the dividend, so -7 % 3 gives -1.
		/// </summary>
		internal static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint num2 = left.ToUInt32();
				uint num3 = right.ToUInt32();
				return new Int32Value((int)(num2 % num3));
			}
			int leftValue = left.ToInt322();
			int rightValue = right.ToInt322();
			return new Int32Value(leftValue % rightValue);
		}

		internal override int ToInt322()
		{
			return storedValue;
		}

		internal override object GetValue()
		{
			return storedValue;
		}

		internal override byte ToByte()
		{
			return (byte)storedValue;
		}

		internal static StackValue BitwiseNot(StackValue value)
		{
			int i = ~value.ToInt322();
			return new Int32Value(i);
		}

		internal override char ToChar()
		{
			return (char)storedValue;
		}

		internal static StackValue Negate(StackValue value)
		{
			return new Int32Value(-value.ToInt322());
		}

		/// <summary>
		/// Sign-extends into the native int, while ToUIntPtr zero-extends through uint.
		/// </summary>
		internal override nint ToIntPtr()
		{
			int num = storedValue;
			return new IntPtr(num);
		}

		internal override float ToSingle()
		{
			// Values beyond 2^24 can lose precision, so 16777217 becomes 16777216.
			return storedValue;
		}

		/// <summary>
		/// Same scheme as Multiply: unsigned 0xFFFFFFFF + 1 throws with overflowCheck and otherwise
		/// wraps to 0.
		/// </summary>
		internal static StackValue Add(StackValue left, StackValue right, bool overflowCheck, bool isUnsigned)
		{
			int value;
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				value = (int)(overflowCheck ? checked(leftValue + rightValue) : leftValue + rightValue);
			}
			else
			{
				int leftValue = left.ToInt322();
				int rightValue = right.ToInt322();
				value = overflowCheck ? checked(leftValue + rightValue) : leftValue + rightValue;
			}
			return new Int32Value(value);
		}

		/// <summary>
		/// Zero-extends through uint, so -1 becomes 4294967295.
		/// </summary>
		internal override ulong ToUInt64()
		{
			return (uint)storedValue;
		}

		/// <summary>
		/// Only the low five bits of the count are used, so a shift by 33 acts as a shift by 1.
		/// </summary>
		internal static StackValue ShiftLeft(StackValue value, StackValue shift)
		{
			int leftValue = value.ToInt322();
			int count = shift.ToInt322() & 31;
			return new Int32Value(leftValue << count);
		}

		/// <summary>
		/// After equality is ruled out, &lt;= behaves as &lt;. Comparing -1 with 1 gives 64 when
		/// signed, but 4 when unsigned, because -1 reads as 0xFFFFFFFF.
		/// </summary>
		internal static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				if (leftValue == rightValue)
				{
					result = CompareEqual;
				}
				else
				{
					result = leftValue <= rightValue ? CompareLess : CompareGreater;
				}
			}
			else
			{
				int leftValue = left.ToInt322();
				int rightValue = right.ToInt322();
				if (leftValue == rightValue)
				{
					result = CompareEqual;
				}
				else
				{
					result = leftValue <= rightValue ? CompareLess : CompareGreater;
				}
			}
			return new Int32Value(result);
		}

		internal override uint ToUInt32()
		{
			return (uint)storedValue;
		}

		internal static StackValue And(StackValue left, StackValue right)
		{
			int leftValue = left.ToInt322();
			int rightValue = right.ToInt322();
			return new Int32Value(leftValue & rightValue);
		}

		internal override nuint ToUIntPtr()
		{
			int value = storedValue;
			return new UIntPtr((uint)value);
		}

		internal override short ToInt16()
		{
			return (short)storedValue;
		}

		internal override Type GetNativeType()
		{
			return typeof(int);
		}

		/// <summary>
		/// Returns a separate instance, so SetValue on the copy leaves this one unchanged.
		/// </summary>
		internal override StackValue Copy()
		{
			return new Int32Value(storedValue);
		}

		/// <summary>
		/// The unsigned path shifts logically and the signed path arithmetically, so -8 shifted by
		/// 1 gives 2147483644 unsigned but -4 signed; both mask the count to 0–31.
		/// </summary>
		internal static StackValue ShiftRight(StackValue value, StackValue shift, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint unsignedValue = value.ToUInt32();
				int count = shift.ToInt322() & 31;
				return new Int32Value((int)(unsignedValue >> count));
			}
			int signedValue = value.ToInt322();
			int signedCount = shift.ToInt322() & 31;
			return new Int32Value(signedValue >> signedCount);
		}
	}
}
