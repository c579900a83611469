/*
 * Defines nested stack-value kinds for ExpressionBuilder, each deriving from ValueBase and
 * overriding the conversions, getters and setters its storage supports. Some hold their data
 * directly: an array, a boxed struct, a method or a native pointer. Others forward to another
 * StackValue: ReferenceNode and ArrayWrapper pass calls to an inner value, PairValue writes
 * through to two values, FieldAccessNode targets one field of an owner, and ArrayElementRef
 * targets one array slot. GetElementAccessor usually returns a new object over the same target,
 * except that ObjectHandle copies its struct field by field and ArrayWrapper refuses.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class ExpressionBuilder
{
	private sealed partial class PointerValue : ValueBase
	{
		/// <summary>
		/// If left is a PointerValue, it supplies the width and pointee type; otherwise right is
		/// cast to one, and that cast throws InvalidCastException if it is not. The pointer's type
		/// code chooses 32-bit or 64-bit arithmetic. The unsigned flag sets how both operands are
		/// read, and checkOverflow makes an overflowing addition throw OverflowException.
		/// </summary>
		public static unsafe StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned)
		{
			PointerValue pointer = left as PointerValue ?? (PointerValue)right;
			IntPtr address;

			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				int sum;
				if (unsigned)
				{
					uint a = left.ToUInt32();
					uint b = right.ToUInt32();
					// The uint sum is reinterpreted as an int, so 0xFFFFFFF0 + 0x8 gives
					// 0xFFFFFFF8, stored as -8. Checking only guards the uint addition itself.
					sum = (int)(checkOverflow ? checked(a + b) : a + b);
				}
				else
				{
					int a = left.ToInt322();
					int b = right.ToInt322();
					sum = checkOverflow ? checked(a + b) : a + b;
				}
				address = new IntPtr(sum);
			}
			else
			{
				long sum;
				if (unsigned)
				{
					ulong a = left.ToUInt64();
					ulong b = right.ToUInt64();
					sum = (long)(checkOverflow ? checked(a + b) : a + b);
				}
				else
				{
					long a = left.ToInt642();
					long b = right.ToInt642();
					sum = checkOverflow ? checked(a + b) : a + b;
				}
				// On a 32-bit process, new IntPtr(long) throws OverflowException when the sum does
				// not fit in 32 bits.
				address = new IntPtr(sum);
			}

			// The new address is boxed as a System.Reflection.Pointer carrying the original
			// pointer's type, so the pointee type carries over to the result.
			object boxed = Pointer.Box(address.ToPointer(), pointer.GetValueType());
			return new PointerValue(boxed, pointer.GetValueType());
		}
	}

	private sealed partial class ObjectHandle : ValueBase
	{
		private object value;

		/// <summary>
		/// Returns an independent copy rather than a shared reference. A fresh instance of the
		/// runtime type is created, and every instance field, public and non-public, is copied into
		/// it by reflection. FieldInfo.SetValue on the boxed copy mutates that box in place, so
		/// later writes through the copy never reach value. A null value yields a handle over null.
		/// </summary>
		public override StackValue GetElementAccessor()
		{
			object copy = null;
			if (value != null)
			{
				Type type = value.GetType();
				FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				copy = Activator.CreateInstance(type);
				for (int n = 0; n < fields.Length; n++)
				{
					FieldInfo field = fields[n];
					field.SetValue(copy, field.GetValue(value));
				}
			}
			return new ObjectHandle(copy);
		}

		public override Type GetValueType()
		{
			// Reports the ValueType base, not the boxed struct's actual type.
			return typeof(ValueType);
		}

		public override void SetValue(object o)
		{
			// Null is accepted, but any reference-type object throws ArgumentException.
			if (o != null && !(o is ValueType))
				throw new ArgumentException();
			value = o;
		}

		public override object GetValue()
		{
			return value;
		}
	}

	private sealed class ArrayValue : ValueBase
	{
		private Array array;

		public override bool ToBoolean()
		{
			return array != null;
		}

		public override object GetValue()
		{
			return array;
		}

		public override StackValue GetElementAccessor()
		{
			// Shares the same array instance, so no elements are copied.
			return new ArrayValue(array);
		}

		public override void SetValue(object o)
		{
			// A non-array throws InvalidCastException, while null is stored as is.
			array = (Array)o;
		}

		public override Type GetValueType()
		{
			return typeof(Array);
		}

		public ArrayValue(Array a)
		{
			array = a;
		}
	}

	private abstract class ContainerValue : ValueBase
	{
		/// <summary>
		/// Derived containers report having a value unless they override this.
		/// </summary>
		public override bool HasValue()
		{
			return true;
		}
	}

	private sealed partial class ReferenceNode : ContainerValue
	{
		private StackValue inner;

		public override void SetField(FieldInfo fi, object o)
		{
			inner.SetField(fi, o);
		}

		public override object GetValue()
		{
			return inner.GetValue();
		}

		public override void SetValue(object o)
		{
			inner.SetValue(o);
		}

		public override Type GetValueType()
		{
			return inner.GetValueType();
		}

		public override StackValue GetElementAccessor()
		{
			// The new node wraps the same inner value, so writes through either node reach the
			// same target.
			return new ReferenceNode(inner);
		}

		public override bool ToBoolean()
		{
			// Truthiness tests whether an inner value exists, not the inner value's own
			// truthiness.
			return inner != null;
		}
	}

	/// <summary>
	/// Forwards to an inner value with a full memory barrier placed after each read and before each
	/// write. Later memory accesses therefore cannot move ahead of a read, and earlier ones cannot
	/// move past a write. Type queries and HasValue are forwarded without a barrier.
	/// </summary>
	private sealed class ArrayWrapper : ValueBase
	{
		private StackValue inner;

		public override double ToDouble()
		{
			double result = inner.ToDouble();
			Thread.MemoryBarrier();
			return result;
		}

		public override byte ToByte()
		{
			byte result = inner.ToByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override int ToInt322()
		{
			int result = inner.ToInt322();
			Thread.MemoryBarrier();
			return result;
		}

		public override ValueBase AsFixedAccessor()
		{
			return this;
		}

		public override bool ToBoolean()
		{
			bool result = inner.ToBoolean();
			Thread.MemoryBarrier();
			return result;
		}

		public override uint ToUInt32()
		{
			uint result = inner.ToUInt32();
			Thread.MemoryBarrier();
			return result;
		}

		public override float ToSingle()
		{
			float result = inner.ToSingle();
			Thread.MemoryBarrier();
			return result;
		}

		public override bool HasValue()
		{
			return inner.HasValue();
		}

		public override ulong ToUInt64()
		{
			ulong result = inner.ToUInt64();
			Thread.MemoryBarrier();
			return result;
		}

		public override TypeCode GetTypeCode()
		{
			return inner.GetTypeCode();
		}

		public override long ToInt642()
		{
			long result = inner.ToInt642();
			Thread.MemoryBarrier();
			return result;
		}

		public override ushort ToUInt16()
		{
			ushort result = inner.ToUInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override sbyte ToSByte()
		{
			sbyte result = inner.ToSByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override StackValue GetElementAccessor()
		{
			// No element accessor exists for this wrapper; asking for one throws.
			throw new InvalidOperationException();
		}

		public override void SetValue(object o)
		{
			Thread.MemoryBarrier();
			inner.SetValue(o);
		}

		public override void SetField(FieldInfo fi, object o)
		{
			Thread.MemoryBarrier();
			inner.SetField(fi, o);
		}

		public override short ToInt16()
		{
			short result = inner.ToInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override object GetValue()
		{
			object result = inner.GetValue();
			Thread.MemoryBarrier();
			return result;
		}

		public override Type GetValueType()
		{
			return inner.GetValueType();
		}
	}

	private sealed partial class PairValue : ContainerValue
	{
		/// <summary>
		/// Second is the primary target for reads, while first mirrors each write.
		/// </summary>
		private StackValue first;
		private StackValue second;

		public override bool ToBoolean()
		{
			return second != null;
		}

		public override StackValue GetElementAccessor()
		{
			// The result has the two values swapped, so the old first becomes the primary.
			return new PairValue(second, first);
		}

		public override void SetValue(object o)
		{
			second.SetValue(o);
			// First receives the value as second reports it after the write, not the raw o. Any
			// conversion second applies on store therefore carries into first.
			first.SetValue(second.GetValue());
		}

		public override Type GetValueType()
		{
			return second.GetValueType();
		}

		public override object GetValue()
		{
			return second.GetValue();
		}
	}

	private sealed partial class FieldAccessNode : ContainerValue
	{
		private StackValue owner;
		private FieldInfo field;

		public override void SetValue(object o)
		{
			// The write goes through the owner, so the owner decides how the changed field is
			// stored back.
			owner.SetField(field, o);
		}

		public override StackValue GetElementAccessor()
		{
			return new FieldAccessNode(field, owner);
		}

		public override Type GetValueType()
		{
			return field.FieldType;
		}

		public override object GetValue()
		{
			object target;
			// When the owner holds a pointer to a struct, the struct is read from unmanaged memory
			// at that address with Marshal.PtrToStructure. The field is then read from that copy.
			if (owner.GetValueType().IsPointer && field.DeclaringType.IsValueType)
				target = Marshal.PtrToStructure(owner.ToNativeInt(), field.DeclaringType);
			else
				target = owner.GetValue();
			return field.GetValue(target);
		}
	}

	private sealed class ArrayElementRef : ContainerValue
	{
		private int index;
		private Array array;

		public override void SetValue(object o)
		{
			// Array.SetValue does not narrow between primitive types, for example a boxed int into
			// a byte[] or char[]. The value is therefore converted to the element type first:
			// storing 65 into a char[] yields 'A'. Out-of-range values make Convert throw
			// OverflowException. Other element types pass through unchanged.
			switch (Type.GetTypeCode(array.GetType().GetElementType()))
			{
			case TypeCode.Char:		o = Convert.ToChar(o);		break;
			case TypeCode.SByte:	o = Convert.ToSByte(o);		break;
			case TypeCode.Byte:		o = Convert.ToByte(o);		break;
			case TypeCode.Int16:	o = Convert.ToInt16(o);		break;
			case TypeCode.UInt16:	o = Convert.ToUInt16(o);	break;
			case TypeCode.Int32:	o = Convert.ToInt32(o);		break;
			case TypeCode.UInt32:	o = Convert.ToUInt32(o);	break;
			case TypeCode.Int64:	o = Convert.ToInt64(o);		break;
			case TypeCode.UInt64:	o = Convert.ToUInt64(o);	break;
			}
			array.SetValue(o, index);
		}

		public override void SetField(FieldInfo fi, object o)
		{
			// For a struct element, GetValue returns a boxed copy, so the field is set on that box
			// and the box is then written back into the slot. For a reference element, the change
			// lands on the shared object and no write-back is needed.
			object instance = GetValue();
			fi.SetValue(instance, o);
			if (!(instance is ValueType))
				return;
			SetValue(instance);
		}

		public override Type GetValueType()
		{
			return array.GetType().GetElementType();
		}

		public override object GetValue()
		{
			return array.GetValue(index);
		}

		public override StackValue GetElementAccessor()
		{
			// Points at the same array and index.
			return new ArrayElementRef(array, index);
		}

		public ArrayElementRef(Array a, int i)
		{
			array = a;
			index = i;
		}
	}

	private sealed partial class MethodCallNode : ValueBase
	{
		private MethodBase method;

		public override object GetValue()
		{
			return method;
		}

		public override StackValue GetElementAccessor()
		{
			return new MethodCallNode(method);
		}

		public override IntPtr ToNativeInt()
		{
			// Returns the native entry point taken from the method's runtime handle.
			return method.MethodHandle.GetFunctionPointer();
		}

		public override bool ToBoolean()
		{
			return method != null;
		}

		public override void SetValue(object o)
		{
			method = (MethodBase)o;
		}
	}

	private sealed partial class IntPtrValue : ValueBase
	{
		/// <summary>
		/// The raw pointer answers GetValue, ToNativeInt, ToPointer2 and ToBoolean, while all
		/// numeric conversions and GetTypeCode go to converted.
		/// </summary>
		private StackValue converted;
		private IntPtr pointer;

		public override ushort ToUInt16()
		{
			return converted.ToUInt16();
		}

		public override double ToDouble()
		{
			return converted.ToDouble();
		}

		private static StackValue FromIntPtr(IntPtr ptr)
		{
			// Builds the integer form at the process's pointer width: Int32Value for 4-byte
			// pointers and Int64Value otherwise.
			if (IntPtr.Size == 4)
				return new Int32Value(ptr.ToInt32());
			return new Int64Value(ptr.ToInt64());
		}

		public override unsafe void* ToPointer2()
		{
			return pointer.ToPointer();
		}

		public override object ConvertTo(Type t, bool b)
		{
			return converted.ConvertTo(t, b);
		}

		public override long ToInt642()
		{
			return converted.ToInt642();
		}

		public override object GetValue()
		{
			return pointer;
		}

		public override ulong ToUInt64()
		{
			return converted.ToUInt64();
		}

		public override IntPtr ToNativeInt()
		{
			return pointer;
		}

		public override sbyte ToSByte()
		{
			return converted.ToSByte();
		}

		public override uint ToUInt32()
		{
			return converted.ToUInt32();
		}

		public override float ToSingle()
		{
			return converted.ToSingle();
		}

		public override int ToInt322()
		{
			return converted.ToInt322();
		}

		public override short ToInt16()
		{
			return converted.ToInt16();
		}

		public override bool ToBoolean()
		{
			// True for any non-zero address.
			return pointer != IntPtr.Zero;
		}

		public override UIntPtr ToNativeUnsigned()
		{
			return converted.ToNativeUnsigned();
		}

		public override TypeCode GetTypeCode()
		{
			return converted.GetTypeCode();
		}

		public override byte ToByte()
		{
			return converted.ToByte();
		}
	}
}
