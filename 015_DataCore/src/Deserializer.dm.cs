/*
 * Wrappers for evaluation-stack values and storage locations: pointer subtraction and comparison,
 * a handle to a value-type object, arrays, and locations that are a forwarded value, a field or an
 * array element. The MemoryValue subclasses read and write through another value, field or array
 * slot instead of holding their own data. Clones of these location wrappers share the same target,
 * so a write through either clone reaches the same storage. BoxedValue wraps another value and
 * puts a full memory barrier after each read and before each write, giving volatile-style
 * ordering.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class Deserializer
{
	private sealed partial class PointerValue : ValueBase
	{
		/// <summary>
		/// Subtracts right from left at 32 or 64 bits, chosen by the pointer operand's type code.
		/// The difference is wrapped as a pointer of that operand's type. With isUnsigned and 32
		/// bits, 3 - 5 throws OverflowException when checkOverflow is set. Otherwise it wraps to
		/// 4294967294, and the (int) cast outside the checked block turns that into -2.
		/// </summary>
		public unsafe static StackValue ComputeDifference(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			// Whichever operand is a PointerValue supplies the width and the result type. If left
			// is not one, right is cast, which throws InvalidCastException when neither operand is
			// a PointerValue.
			PointerValue pointer = left is PointerValue ? (PointerValue)left : (PointerValue)right;
			IntPtr value;
			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				int num;
				if (isUnsigned)
				{
					uint other = left.ToUInt32();
					uint other2 = right.ToUInt32();
					num = (int)(checkOverflow ? checked(other - other2) : (other - other2));
				}
				else
				{
					int other3 = left.ToInt322();
					int other4 = right.ToInt322();
					num = checkOverflow ? checked(other3 - other4) : (other3 - other4);
				}
				value = new IntPtr(num);
			}
			else
			{
				long num2;
				if (isUnsigned)
				{
					ulong other5 = left.ToUInt64();
					ulong other6 = right.ToUInt64();
					num2 = (long)(checkOverflow ? checked(other5 - other6) : (other5 - other6));
				}
				else
				{
					long other7 = left.ToInt642();
					long other8 = right.ToInt642();
					num2 = checkOverflow ? checked(other7 - other8) : (other7 - other8);
				}
				value = new IntPtr(num2);
			}
			void* pv = value.ToPointer();
			object boxed = System.Reflection.Pointer.Box(pv, pointer.GetValueType());
			Type type = pointer.GetValueType();
			return new PointerValue(boxed, type);
		}

		/// <summary>
		/// Returns a flag code rather than a bool: 64 when the operands are equal, 8 when left is
		/// less, 2 when left is greater. Width and signedness are picked the same way as in
		/// ComputeDifference. For example, unsigned 0xFFFFFFFF against 1 gives 2, while signed -1
		/// against 1 gives 8.
		/// </summary>
		public static StackValue ComparePointers(StackValue left, StackValue right, bool isUnsigned)
		{
			PointerValue pointer = left is PointerValue ? (PointerValue)left : (PointerValue)right;
			int result;
			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				if (isUnsigned)
				{
					uint other = left.ToUInt32();
					uint other2 = right.ToUInt32();
					result = (other == other2) ? 64 : ((other <= other2) ? 8 : 2);
				}
				else
				{
					int other3 = left.ToInt322();
					int other4 = right.ToInt322();
					result = (other3 == other4) ? 64 : ((other3 <= other4) ? 8 : 2);
				}
			}
			else if (isUnsigned)
			{
				ulong other5 = left.ToUInt64();
				ulong other6 = right.ToUInt64();
				result = (other5 == other6) ? 64 : ((other5 <= other6) ? 8 : 2);
			}
			else
			{
				long other7 = left.ToInt642();
				long other8 = right.ToInt642();
				result = (other7 == other8) ? 64 : ((other7 <= other8) ? 8 : 2);
			}
			return new IntValue(result);
		}

		/// <summary>
		/// Gives back the raw address stored in the boxed pointer.
		/// </summary>
		public unsafe override void* ToPointer()
		{
			return System.Reflection.Pointer.Unbox(RawPointer);
		}

		public override float ToSingle()
		{
			return Inner.ToSingle();
		}
	}

	private sealed partial class HandleValue : ValueBase
	{
		private object Target;

		/// <summary>
		/// Makes a shallow copy by creating a new instance of the runtime type and copying every
		/// instance field, public or not, by reflection. Fields that hold references still point at
		/// the same objects after the copy. A null target clones to a handle with a null target.
		/// </summary>
		public override StackValue Clone()
		{
			FieldInfo[] array;
			object result;
			if (Target != null)
			{
				object obj = Target;
				Type type = obj.GetType();
				FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				object obj2 = Activator.CreateInstance(type);
				array = fields;
				for (int i = 0; i < array.Length; i++)
				{
					FieldInfo fieldInfo = array[i];
					object value = fieldInfo.GetValue(Target);
					fieldInfo.SetValue(obj2, value);
				}
				result = obj2;
			}
			else
			{
				result = null;
			}
			return new HandleValue(result);
		}

		public override object GetValue()
		{
			return Target;
		}

		/// <summary>
		/// Accepts only null or a value type, so the handle always holds a struct or nothing;
		/// anything else throws ArgumentException.
		/// </summary>
		public override void SetValue(object e)
		{
			if (e != null && !(e is ValueType))
			{
				throw new ArgumentException();
			}
			Target = e;
		}
	}

	private sealed partial class ArrayValue : ValueBase
	{
		private Array Array;

		public override void SetValue(object e)
		{
			// The cast throws InvalidCastException for a non-array; null is kept as null.
			Array = (Array)e;
		}

		/// <summary>
		/// The new wrapper refers to the same array instance, so element writes through either
		/// wrapper are seen by both.
		/// </summary>
		public override StackValue Clone()
		{
			return new ArrayValue(Array);
		}

		public override object GetValue()
		{
			return Array;
		}

		public override bool ToBoolean()
		{
			return Array != null;
		}
	}

	/// <summary>
	/// Base for location wrappers; they report IsNullValue as true unless a subclass overrides it.
	/// </summary>
	private abstract class MemoryValue : ValueBase
	{
		public override bool IsNullValue()
		{
			return true;
		}
	}

	/// <summary>
	/// Passes reads, writes and field stores straight to Inner. Clone shares Inner, so both copies
	/// write to the same target.
	/// </summary>
	private sealed class ForwardingValue : MemoryValue
	{
		private StackValue Inner;

		public override Type GetValueType()
		{
			return Inner.GetValueType();
		}

		public override void SetFieldValue(FieldInfo e, object i)
		{
			Inner.SetFieldValue(e, i);
		}

		public override object GetValue()
		{
			return Inner.GetValue();
		}

		/// <summary>
		/// Reports only whether a target exists, not the truth of the target's value.
		/// </summary>
		public override bool ToBoolean()
		{
			return Inner != null;
		}

		public override void SetValue(object e)
		{
			StackValue obj = Inner;
			object o = e;
			obj.SetValue(o);
		}

		public override StackValue Clone()
		{
			return new ForwardingValue(Inner);
		}

		public ForwardingValue(StackValue e)
		{
			Inner = e;
		}
	}

	/// <summary>
	/// Each read is followed by Thread.MemoryBarrier, so later memory accesses cannot move before
	/// it. Each write is preceded by one, so earlier accesses cannot move after it.
	/// </summary>
	private sealed class BoxedValue : ValueBase
	{
		private StackValue Inner;

		public override int ToInt322()
		{
			int result = Inner.ToInt322();
			Thread.MemoryBarrier();
			return result;
		}

		public override ushort ToUInt16()
		{
			ushort result = Inner.ToUInt16();
			Thread.MemoryBarrier();
			return result;
		}

		/// <summary>
		/// Cloning this wrapper is refused on every call.
		/// </summary>
		public override StackValue Clone()
		{
			throw new InvalidOperationException();
		}

		public override TypeCode GetTypeCode()
		{
			return Inner.GetTypeCode();
		}

		public override ulong ToUInt64()
		{
			ulong result = Inner.ToUInt64();
			Thread.MemoryBarrier();
			return result;
		}

		public override bool IsNullValue()
		{
			return Inner.IsNullValue();
		}

		public override bool ToBoolean()
		{
			bool result = Inner.ToBoolean();
			Thread.MemoryBarrier();
			return result;
		}

		public override float ToSingle()
		{
			float result = Inner.ToSingle();
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetFieldValue(FieldInfo e, object i)
		{
			Thread.MemoryBarrier();
			StackValue obj = Inner;
			FieldInfo e2 = e;
			obj.SetFieldValue(e2, i);
		}

		public override sbyte ToSByte()
		{
			sbyte result = Inner.ToSByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override Type GetValueType()
		{
			return Inner.GetValueType();
		}

		public override short ToInt16()
		{
			short result = Inner.ToInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetValue(object e)
		{
			Thread.MemoryBarrier();
			StackValue obj = Inner;
			object o = e;
			obj.SetValue(o);
		}

		public override uint ToUInt32()
		{
			uint result = Inner.ToUInt32();
			Thread.MemoryBarrier();
			return result;
		}

		public override object GetValue()
		{
			object result = Inner.GetValue();
			Thread.MemoryBarrier();
			return result;
		}

		public override double ToDouble()
		{
			double result = Inner.ToDouble();
			Thread.MemoryBarrier();
			return result;
		}

		public override long ToInt642()
		{
			long result = Inner.ToInt642();
			Thread.MemoryBarrier();
			return result;
		}

		public override byte ToByte()
		{
			byte result = Inner.ToByte();
			Thread.MemoryBarrier();
			return result;
		}

		/// <summary>
		/// Returns itself, so the barriers stay in place after conversion to a primitive.
		/// </summary>
		public override ValueBase ToPrimitive()
		{
			return this;
		}
	}

	/// <summary>
	/// The constructor stores its first argument in Second and its second in First. Reads and the
	/// value type come from Second only.
	/// </summary>
	private sealed class ConvertedValue : MemoryValue
	{
		private StackValue First;

		private StackValue Second;

		/// <summary>
		/// Second is written first and then read back, so First receives whatever Second actually
		/// stored, not the raw argument.
		/// </summary>
		public override void SetValue(object e)
		{
			Second.SetValue(e);
			First.SetValue(Second.GetValue());
		}

		public override StackValue Clone()
		{
			// Arguments go in constructor order, so the two roles are kept in the copy.
			return new ConvertedValue(Second, First);
		}

		public override object GetValue()
		{
			return Second.GetValue();
		}

		public override bool ToBoolean()
		{
			return Second != null;
		}

		public override Type GetValueType()
		{
			return Second.GetValueType();
		}

		public ConvertedValue(StackValue e, StackValue i)
		{
			Second = e;
			First = i;
		}
	}

	private sealed partial class FieldStore : MemoryValue
	{
		private StackValue Owner;

		private FieldInfo Field;

		/// <summary>
		/// When the owner is a pointer and the field belongs to a struct, the struct is copied out
		/// of unmanaged memory with Marshal.PtrToStructure before the field is read. Otherwise the
		/// field is read from the owner's managed value.
		/// </summary>
		public override object GetValue()
		{
			object obj;
			if (Owner.GetValueType().IsPointer && Field.DeclaringType.IsValueType)
			{
				IntPtr ptr = Owner.ToIntPtr();
				obj = Marshal.PtrToStructure(ptr, Field.DeclaringType);
			}
			else
			{
				obj = Owner.GetValue();
			}
			object e = obj;
			return Field.GetValue(e);
		}

		public override StackValue Clone()
		{
			return new FieldStore(Field, Owner);
		}

		/// <summary>
		/// The owner decides how the field is written, for example writing a changed struct copy
		/// back to its own storage.
		/// </summary>
		public override void SetValue(object e)
		{
			Owner.SetFieldValue(Field, e);
		}

		public override Type GetValueType()
		{
			return Field.FieldType;
		}
	}

	private sealed partial class ArrayElementAccess : MemoryValue
	{
		private int Index;

		private Array Array;

		/// <summary>
		/// For a struct element, GetValue returns a boxed copy and FieldInfo.SetValue changes only
		/// that box. The box is therefore stored back into the array. A reference-type element is
		/// changed in place and needs no write-back.
		/// </summary>
		public override void SetFieldValue(FieldInfo e, object i)
		{
			object value = GetValue();
			e.SetValue(value, i);
			if (value is ValueType)
			{
				SetValue(value);
			}
		}

		public override StackValue Clone()
		{
			Array array = Array;
			int num = Index;
			return new ArrayElementAccess(array, num);
		}

		public override object GetValue()
		{
			Array array = Array;
			int num = Index;
			return array.GetValue(num);
		}

		/// <summary>
		/// Array.SetValue will not narrow a value, so the value is first converted to the element's
		/// primitive type with Convert. Boxed int 200 into a byte[] becomes byte 200, while 300
		/// makes Convert.ToByte throw OverflowException. Single, Double, Decimal, String and object
		/// elements get the value unchanged.
		/// </summary>
		public override void SetValue(object e)
		{
			Type elementType = Array.GetType().GetElementType();
			TypeCode typeCode = Type.GetTypeCode(elementType);
			switch (typeCode)
			{
			case TypeCode.Boolean:
				e = Convert.ToBoolean(e);
				break;
			case TypeCode.Char:
				e = Convert.ToChar(e);
				break;
			case TypeCode.SByte:
				e = Convert.ToSByte(e);
				break;
			case TypeCode.Byte:
				e = Convert.ToByte(e);
				break;
			case TypeCode.Int16:
				e = Convert.ToInt16(e);
				break;
			case TypeCode.UInt16:
				e = Convert.ToUInt16(e);
				break;
			case TypeCode.Int32:
				e = Convert.ToInt32(e);
				break;
			case TypeCode.UInt32:
				e = Convert.ToUInt32(e);
				break;
			case TypeCode.Int64:
				e = Convert.ToInt64(e);
				break;
			case TypeCode.UInt64:
				e = Convert.ToUInt64(e);
				break;
			}
			Array.SetValue(e, Index);
		}

		public override Type GetValueType()
		{
			return Array.GetType().GetElementType();
		}
	}

	private sealed partial class MethodValue : ValueBase
	{
		private MethodBase Method;
	}
}
