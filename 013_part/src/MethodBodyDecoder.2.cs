/*
 * Nested stack-value classes that let the method-body decoder read, write and copy pointers, boxed
 * structs, arrays, references, fields, array elements and methods through one common interface.
 * PointerAccessor compares or subtracts two operands at the process's pointer width. The others
 * mostly forward to a wrapped value, array slot, field or reflection object, so writes through
 * them reach shared storage. CopyValue decides what a duplicate shares: a wrapper copy points at
 * the same target, while BoxedValueAccessor builds a separate struct instance.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class MethodBodyDecoder
{
	private sealed partial class PointerAccessor : AccessorBase
	{
		/// <summary>
		/// Compare returns exactly one of these three named results, wrapped in an IntValue.
		/// </summary>
		private const int CompareEqual = 2;

		private const int CompareGreater = 16;

		private const int CompareLess = 32;

		public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
		{
			// Whichever operand is the PointerAccessor supplies the width; if neither is one, the
			// cast of right throws InvalidCastException.
			PointerAccessor pointer = left is PointerAccessor ? (PointerAccessor)left : (PointerAccessor)right;
			int result;
			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				if (isUnsigned)
				{
					uint first = left.ToUInt32();
					uint second = right.ToUInt32();
					// Equality is tested first, so the <= branch only sees strict less-than.
					// Unsigned 0xFFFFFFFF vs 1 gives CompareGreater, while the signed branch reads
					// the same bits as -1 and gives CompareLess.
					result = first == second ? CompareEqual : (first <= second ? CompareLess : CompareGreater);
				}
				else
				{
					int first = left.ToInt322();
					int second = right.ToInt322();
					result = first == second ? CompareEqual : (first <= second ? CompareLess : CompareGreater);
				}
			}
			else if (isUnsigned)
			{
				ulong first = left.ToUInt64();
				ulong second = right.ToUInt64();
				result = first == second ? CompareEqual : (first <= second ? CompareLess : CompareGreater);
			}
			else
			{
				long first = left.ToInt642();
				long second = right.ToInt642();
				result = first == second ? CompareEqual : (first <= second ? CompareLess : CompareGreater);
			}
			return new IntValue(result);
		}

		/// <summary>
		/// Computes left minus right at pointer width and boxes the result as an address of the
		/// pointer operand's type. Example: 0x1010 - 0x1000 gives an address of 16.
		/// </summary>
		public static unsafe StackValue CreatePointer(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			PointerAccessor pointer = left is PointerAccessor ? (PointerAccessor)left : (PointerAccessor)right;
			IntPtr address;
			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				int difference;
				if (isUnsigned)
				{
					uint first = left.ToUInt32();
					uint second = right.ToUInt32();
					// checked covers only the subtraction: unsigned 1 - 2 throws OverflowException
					// when checkOverflow is set, and otherwise wraps to 0xFFFFFFFF before the cast
					// to int.
					difference = (int)(checkOverflow ? checked(first - second) : first - second);
				}
				else
				{
					int first = left.ToInt322();
					int second = right.ToInt322();
					difference = checkOverflow ? checked(first - second) : first - second;
				}
				address = new IntPtr(difference);
			}
			else
			{
				long difference;
				if (isUnsigned)
				{
					ulong first = left.ToUInt64();
					ulong second = right.ToUInt64();
					difference = (long)(checkOverflow ? checked(first - second) : first - second);
				}
				else
				{
					long first = left.ToInt642();
					long second = right.ToInt642();
					difference = checkOverflow ? checked(first - second) : first - second;
				}
				address = new IntPtr(difference);
			}
			// Pointer.Box needs a pointer type, so the type taken from the operand must be one.
			object boxedPointer = Pointer.Box(address.ToPointer(), pointer.GetValueType());
			return new PointerAccessor(boxedPointer, pointer.GetValueType());
		}

		public override object ConvertTo(Type type, bool value)
		{
			// Numeric conversions go to the inner value, while GetRawValue hands out the boxed
			// pointer itself.
			return inner.ConvertTo(type, value);
		}

		public override object GetRawValue()
		{
			return boxed;
		}

		public override ulong ToUInt64()
		{
			return inner.ToUInt64();
		}

		public override byte ToByte()
		{
			return inner.ToByte();
		}

		public override Type GetValueType()
		{
			return pointerType;
		}

		public override int ToInt322()
		{
			return inner.ToInt322();
		}

		public override sbyte ToSByte()
		{
			return inner.ToSByte();
		}

		public override ushort ToUInt16()
		{
			return inner.ToUInt16();
		}

		public override TypeCode GetTypeCode()
		{
			// Width follows the running process: 4-byte IntPtr selects UInt32, otherwise UInt64,
			// which sends Compare and CreatePointer down the 32- or 64-bit branches.
			return IntPtr.Size == 4 ? TypeCode.UInt32 : TypeCode.UInt64;
		}
	}

	private sealed partial class BoxedValueAccessor : AccessorBase
	{
		private object boxedValue;

		public override void SetRawValue(object value)
		{
			// Only null or a value type is accepted; a reference-type object throws
			// ArgumentException.
			if (value != null && !(value is ValueType))
			{
				throw new ArgumentException();
			}
			boxedValue = value;
		}

		public override object GetRawValue()
		{
			return boxedValue;
		}

		public override Type GetValueType()
		{
			return typeof(ValueType);
		}

		/// <summary>
		/// Builds an independent instance so that mutating the copy leaves the original box
		/// untouched. Reference-typed fields are copied as references, so their targets stay
		/// shared.
		/// </summary>
		public override StackValue CopyValue()
		{
			object copy = null;
			if (boxedValue != null)
			{
				Type type = boxedValue.GetType();
				FieldInfo[] array = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// Activator.CreateInstance gives a zeroed struct; each instance field, public or
				// not, is then copied across by reflection.
				copy = Activator.CreateInstance(type);
				for (int num2 = 0; num2 < array.Length; num2++)
				{
					FieldInfo fieldInfo = array[num2];
					fieldInfo.SetValue(copy, fieldInfo.GetValue(boxedValue));
				}
			}
			return new BoxedValueAccessor(copy);
		}
	}

	private sealed class ArgsItem : AccessorBase
	{
		private Array array;

		public override StackValue CopyValue()
		{
			// The copy holds the same array reference, so element writes through either item are
			// visible to both.
			return new ArgsItem(array);
		}

		public override object GetRawValue()
		{
			return array;
		}

		public override bool ToBoolean()
		{
			return array != null;
		}

		public override void SetRawValue(object value)
		{
			// A non-Array value throws InvalidCastException here.
			array = (Array)value;
		}

		public ArgsItem(Array array)
		{
			this.array = array;
		}
	}

	private abstract class MemoryAccessor : AccessorBase
	{
		/// <summary>
		/// Every memory-location wrapper reports non-zero regardless of the value it points at.
		/// </summary>
		public override bool IsNonZero()
		{
			return true;
		}
	}

	private sealed class ReferenceItem : MemoryAccessor
	{
		private StackValue wrapped;

		public override bool ToBoolean()
		{
			// Tests the wrapper's target, not the value stored in it.
			return wrapped != null;
		}

		public override void SetRawValue(object value)
		{
			wrapped.SetRawValue(value);
		}

		public override Type GetValueType()
		{
			return wrapped.GetValueType();
		}

		public override object GetRawValue()
		{
			return wrapped.GetRawValue();
		}

		public override StackValue CopyValue()
		{
			// The copy refers to the same wrapped value, so it aliases the original location.
			return new ReferenceItem(wrapped);
		}

		public override void SetFieldValue(FieldInfo field, object instance)
		{
			wrapped.SetFieldValue(field, instance);
		}

		public ReferenceItem(StackValue target)
		{
			wrapped = target;
		}
	}

	private sealed class BoxedValue : AccessorBase
	{
		private StackValue target;

		public override StackValue CopyValue()
		{
			// Duplicating this wrapper is refused with InvalidOperationException.
			throw new InvalidOperationException();
		}

		public override AccessorBase AsNumeric()
		{
			return this;
		}

		public override long ToInt642()
		{
			// Reads call the target first and then a full fence, so later memory operations cannot
			// move ahead of the read.
			long result = target.ToInt642();
			Thread.MemoryBarrier();
			return result;
		}

		public override Type GetValueType()
		{
			return target.GetValueType();
		}

		public override ushort ToUInt16()
		{
			ushort result = target.ToUInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override object GetRawValue()
		{
			object result = target.GetRawValue();
			Thread.MemoryBarrier();
			return result;
		}

		public override sbyte ToSByte()
		{
			sbyte result = target.ToSByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override short ToInt16()
		{
			short result = target.ToInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override double ToDouble()
		{
			double result = target.ToDouble();
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetRawValue(object value)
		{
			// Writes put the fence before the target call, so earlier memory operations complete
			// first; IsNonZero, GetTypeCode and GetValueType forward without a fence.
			Thread.MemoryBarrier();
			target.SetRawValue(value);
		}

		public override float ToSingle()
		{
			float result = target.ToSingle();
			Thread.MemoryBarrier();
			return result;
		}

		public override int ToInt322()
		{
			int result = target.ToInt322();
			Thread.MemoryBarrier();
			return result;
		}

		public override bool IsNonZero()
		{
			return target.IsNonZero();
		}

		public override byte ToByte()
		{
			byte result = target.ToByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override bool ToBoolean()
		{
			bool result = target.ToBoolean();
			Thread.MemoryBarrier();
			return result;
		}

		public override ulong ToUInt64()
		{
			ulong result = target.ToUInt64();
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetFieldValue(FieldInfo field, object instance)
		{
			Thread.MemoryBarrier();
			target.SetFieldValue(field, instance);
		}

		public override TypeCode GetTypeCode()
		{
			return target.GetTypeCode();
		}

		public override uint ToUInt32()
		{
			uint result = target.ToUInt32();
			Thread.MemoryBarrier();
			return result;
		}
	}

	private sealed class BinaryItem : MemoryAccessor
	{
		private StackValue second;

		private StackValue first;

		public override object GetRawValue()
		{
			return first.GetRawValue();
		}

		public override StackValue CopyValue()
		{
			return new BinaryItem(first, second);
		}

		public override void SetRawValue(object value)
		{
			// second is written with first's stored value after first has handled it, so both
			// locations end up holding the same result.
			first.SetRawValue(value);
			second.SetRawValue(first.GetRawValue());
		}

		public override Type GetValueType()
		{
			return first.GetValueType();
		}

		public override bool ToBoolean()
		{
			// Tests that first exists, not its contents.
			return first != null;
		}

		public BinaryItem(StackValue r, StackValue s)
		{
			first = r;
			second = s;
		}
	}

	private sealed class FieldAccessor : MemoryAccessor
	{
		private StackValue owner;

		private FieldInfo field;

		public override Type GetValueType()
		{
			return field.FieldType;
		}

		public override void SetRawValue(object value)
		{
			// Writing the field is delegated to the owner, which knows how to store into its own
			// object or slot.
			owner.SetFieldValue(field, value);
		}

		public override StackValue CopyValue()
		{
			return new FieldAccessor(field, owner);
		}

		public override object GetRawValue()
		{
			object instance;
			// When the owner is a pointer and the field belongs to a struct, the struct is
			// marshalled from the owner's address and the field is read from that copy.
			if (owner.GetValueType().IsPointer && field.DeclaringType.IsValueType)
			{
				instance = Marshal.PtrToStructure(owner.ToIntPtr(), field.DeclaringType);
			}
			else
			{
				instance = owner.GetRawValue();
			}
			return field.GetValue(instance);
		}

		public FieldAccessor(FieldInfo fieldInfo, StackValue instance)
		{
			field = fieldInfo;
			owner = instance;
		}
	}

	private sealed partial class ArrayElement : MemoryAccessor
	{
		private int index;

		private Array array;

		public override void SetRawValue(object value)
		{
			// Primitive element types get the value converted first, so int 1 stored into a bool[]
			// becomes true and 65 into a char[] becomes 'A'. Other element types receive the value
			// unchanged.
			Type elementType = array.GetType().GetElementType();
			switch (Type.GetTypeCode(elementType))
			{
			case TypeCode.Boolean:
				value = Convert.ToBoolean(value);
				break;
			case TypeCode.Single:
				value = Convert.ToSingle(value);
				break;
			case TypeCode.Char:
				value = Convert.ToChar(value);
				break;
			case TypeCode.SByte:
				value = Convert.ToSByte(value);
				break;
			case TypeCode.Byte:
				// Convert throws OverflowException for out-of-range input, such as 300 into a
				// byte[].
				value = Convert.ToByte(value);
				break;
			case TypeCode.Int16:
				value = Convert.ToInt16(value);
				break;
			case TypeCode.UInt16:
				value = Convert.ToUInt16(value);
				break;
			case TypeCode.Int32:
				value = Convert.ToInt32(value);
				break;
			case TypeCode.UInt32:
				value = Convert.ToUInt32(value);
				break;
			case TypeCode.Int64:
				value = Convert.ToInt64(value);
				break;
			case TypeCode.UInt64:
				value = Convert.ToUInt64(value);
				break;
			}
			array.SetValue(value, index);
		}

		public override void SetFieldValue(FieldInfo field, object value)
		{
			// For a struct element GetValue returns a boxed copy; the field is set on that copy
			// and written back so the array sees it. A reference element is changed in place.
			object element = GetRawValue();
			field.SetValue(element, value);
			if (element is ValueType)
			{
				SetRawValue(element);
			}
		}

		public override StackValue CopyValue()
		{
			return new ArrayElement(array, index);
		}

		public override object GetRawValue()
		{
			return array.GetValue(index);
		}

		public override Type GetValueType()
		{
			return array.GetType().GetElementType();
		}
	}

	private sealed partial class MethodAccessor : AccessorBase
	{
		private MethodBase method;

		public override bool ToBoolean()
		{
			return method != (MethodBase)null;
		}

		public override object GetRawValue()
		{
			return method;
		}

		public override nint ToIntPtr()
		{
			// Hands out the native entry point taken from the method's runtime handle.
			RuntimeMethodHandle methodHandle = method.MethodHandle;
			return methodHandle.GetFunctionPointer();
		}

		public override void SetRawValue(object value)
		{
			// A value that is not a MethodBase throws InvalidCastException.
			method = (MethodBase)value;
		}

		public override StackValue CopyValue()
		{
			return new MethodAccessor(method);
		}
	}
}
