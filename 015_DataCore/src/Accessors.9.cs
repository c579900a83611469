/*
 * Accessor classes that each wrap one storage location and expose it through the shared
 * StackValue/AccessorBase overrides: GetObject and the AsX methods read, while Assign and SetField
 * write. The locations are a boxed pointer, a boxed struct, an array, an array element, a field, a
 * method, an IntPtr, and wrappers around another StackValue. Several wrappers forward Assign and
 * SetField to an inner value, so a write reaches the real location. For example, writing a field
 * through FieldAccessor calls its instance's SetField, and when that instance is an
 * ArrayElementAccessor the changed struct is stored back into the array.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class Accessors
{
	private sealed partial class CallNode : AccessorBase
	{
		/// <summary>
		/// The operand that is a CallNode supplies the pointer type. A UInt32 type code selects
		/// 32-bit arithmetic, and any other code selects 64-bit arithmetic. The difference is boxed
		/// again as a pointer of the same native type.
		/// </summary>
		public static unsafe StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			// If left is not a CallNode, right is cast instead, so an InvalidCastException is
			// thrown when neither operand is one.
			CallNode pointer = left is CallNode ? (CallNode)left : (CallNode)right;
			IntPtr result;
			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				int difference;
				if (isUnsigned)
				{
					uint leftValue = left.AsUInt32();
					uint rightValue = right.AsUInt32();
					// Only the subtraction is checked; the cast to int reinterprets the bits.
					// Example: 0x10 - 0x1000 throws OverflowException when checked, but unchecked
					// it wraps to 0xFFFFF010, which becomes -4080.
					difference = (int)(checkOverflow ? checked(leftValue - rightValue) : leftValue - rightValue);
				}
				else
				{
					int leftValue = left.AsInt32();
					int rightValue = right.AsInt32();
					difference = checkOverflow ? checked(leftValue - rightValue) : leftValue - rightValue;
				}
				result = new IntPtr(difference);
				// A pointer type code of UInt32 means 32-bit pointers, so the int result fits
				// IntPtr on every platform.
				return new CallNode(Pointer.Box(result.ToPointer(), pointer.GetNativeType()), pointer.GetNativeType());
			}
			long wideDifference;
			if (isUnsigned)
			{
				ulong leftValue = left.AsUInt64();
				ulong rightValue = right.AsUInt64();
				// The unsigned 64-bit difference is reinterpreted as signed so it can go into the
				// IntPtr(long) constructor.
				wideDifference = (long)(checkOverflow ? checked(leftValue - rightValue) : leftValue - rightValue);
			}
			else
			{
				long leftValue = left.AsInt64();
				long rightValue = right.AsInt64();
				wideDifference = checkOverflow ? checked(leftValue - rightValue) : leftValue - rightValue;
			}
			// On a 32-bit process, IntPtr(long) throws OverflowException when the difference lies
			// outside the int range.
			result = new IntPtr(wideDifference);
			return new CallNode(Pointer.Box(result.ToPointer(), pointer.GetNativeType()), pointer.GetNativeType());
		}

		/// <summary>
		/// The object view returns the boxed pointer itself, while the numeric reads below delegate
		/// to address.
		/// </summary>
		public override object GetObject()
		{
			return boxedValue;
		}

		public override short AsInt16()
		{
			return address.AsInt16();
		}

		public override IntPtr AsIntPtr()
		{
			return address.AsIntPtr();
		}

		public override unsafe void* AsPointer()
		{
			// System.Reflection.Pointer.Unbox returns the raw address held by the box.
			return Pointer.Unbox(boxedValue);
		}

		public override UIntPtr AsUIntPtr()
		{
			return address.AsUIntPtr();
		}

		public override ushort AsUInt16()
		{
			return address.AsUInt16();
		}

		public override long AsInt64()
		{
			return address.AsInt64();
		}

		public override StackValue Clone()
		{
			// The new node shares the same boxed pointer and pointer type.
			return new CallNode(boxedValue, pointerType);
		}

		public override object ConvertTo(Type targetType, bool checkOverflow)
		{
			return address.ConvertTo(targetType, checkOverflow);
		}

		public override byte AsByte()
		{
			return address.AsByte();
		}

		public override float AsSingle()
		{
			return address.AsSingle();
		}
	}

	private sealed partial class HandleValue : AccessorBase
	{
		/// <summary>
		/// Holds null or a boxed value type, as Assign enforces.
		/// </summary>
		private object target;

		/// <summary>
		/// Makes a shallow copy by building a fresh instance and copying every instance field
		/// through reflection. Reference-typed fields therefore stay shared between the original
		/// and the copy. A null target gives a HandleValue holding null.
		/// </summary>
		public override StackValue Clone()
		{
			object copy = null;
			if (target != null)
			{
				Type type = target.GetType();
				FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				copy = Activator.CreateInstance(type);
				for (int index = 0; index < fields.Length; index++)
				{
					FieldInfo field = fields[index];
					field.SetValue(copy, field.GetValue(target));
				}
			}
			return new HandleValue(copy);
		}

		public override void Assign(object value)
		{
			// Reference types are rejected with ArgumentException; null is accepted.
			if (value != null && !(value is ValueType))
			{
				throw new ArgumentException();
			}
			target = value;
		}

		public override object GetObject()
		{
			return target;
		}

		public override Type GetNativeType()
		{
			// Reports ValueType itself, whatever struct is actually boxed.
			return typeof(ValueType);
		}
	}

	private sealed partial class ArgumentsValue : AccessorBase
	{
		private Array array;

		public override void Assign(object value)
		{
			// The cast throws InvalidCastException for non-arrays; null is stored as is.
			array = (Array)value;
		}

		public override object GetObject()
		{
			return array;
		}

		public override bool AsBoolean()
		{
			// The truth value is whether an array is held, not whether it has any elements.
			return array != null;
		}

		public override StackValue Clone()
		{
			return new ArgumentsValue(array);
		}
	}

	private abstract class ObjectAccessorBase : AccessorBase
	{
		public override bool IsNull()
		{
			return true;
		}
	}

	private sealed partial class ForwardingAccessor : ObjectAccessorBase
	{
		private StackValue inner;

		public override object GetObject()
		{
			return inner.GetObject();
		}

		/// <summary>
		/// Tests the wrapper's reference to inner, not the object inner refers to.
		/// </summary>
		public override bool AsBoolean()
		{
			return inner != null;
		}

		public override void Assign(object value)
		{
			inner.Assign(value);
		}

		public override void SetField(FieldInfo field, object value)
		{
			inner.SetField(field, value);
		}

		public override StackValue Clone()
		{
			// The clone shares the same inner value, so writes through either copy reach the same
			// location.
			return new ForwardingAccessor(inner);
		}

		public override Type GetNativeType()
		{
			return inner.GetNativeType();
		}
	}

	/// <summary>
	/// A full memory barrier follows every read and precedes every write. A read therefore cannot
	/// move after later memory operations, and a write cannot move before earlier ones.
	/// </summary>
	private sealed class ByRefValue : AccessorBase
	{
		private StackValue inner;

		public override bool AsBoolean()
		{
			bool value = inner.AsBoolean();
			Thread.MemoryBarrier();
			return value;
		}

		public override TypeCode GetTypeCode()
		{
			return inner.GetTypeCode();
		}

		public override byte AsByte()
		{
			byte value = inner.AsByte();
			Thread.MemoryBarrier();
			return value;
		}

		public override bool IsNull()
		{
			return inner.IsNull();
		}

		public override StackValue Clone()
		{
			// Cloning is always refused with InvalidOperationException.
			throw new InvalidOperationException();
		}

		public override short AsInt16()
		{
			short value = inner.AsInt16();
			Thread.MemoryBarrier();
			return value;
		}

		public override float AsSingle()
		{
			float value = inner.AsSingle();
			Thread.MemoryBarrier();
			return value;
		}

		public override Type GetNativeType()
		{
			return inner.GetNativeType();
		}

		public override ushort AsUInt16()
		{
			ushort value = inner.AsUInt16();
			Thread.MemoryBarrier();
			return value;
		}

		public override AccessorBase AsPrimitive()
		{
			// Returns itself rather than inner, so primitive reads keep passing through the
			// barriers.
			return this;
		}

		public override int AsInt32()
		{
			int value = inner.AsInt32();
			Thread.MemoryBarrier();
			return value;
		}

		public override long AsInt64()
		{
			long value = inner.AsInt64();
			Thread.MemoryBarrier();
			return value;
		}

		public override void SetField(FieldInfo field, object value)
		{
			Thread.MemoryBarrier();
			inner.SetField(field, value);
		}

		public override void Assign(object value)
		{
			Thread.MemoryBarrier();
			inner.Assign(value);
		}

		public override double AsDouble()
		{
			double value = inner.AsDouble();
			Thread.MemoryBarrier();
			return value;
		}

		public override uint AsUInt32()
		{
			uint value = inner.AsUInt32();
			Thread.MemoryBarrier();
			return value;
		}

		public override sbyte AsSByte()
		{
			sbyte value = inner.AsSByte();
			Thread.MemoryBarrier();
			return value;
		}

		public override ulong AsUInt64()
		{
			ulong value = inner.AsUInt64();
			Thread.MemoryBarrier();
			return value;
		}

		public override object GetObject()
		{
			object value = inner.GetObject();
			Thread.MemoryBarrier();
			return value;
		}
	}

	private sealed partial class ConvertedValue : ObjectAccessorBase
	{
		/// <summary>
		/// The value mirrored by Assign. Reads never use it.
		/// </summary>
		private StackValue first;

		/// <summary>
		/// The value every read goes to.
		/// </summary>
		private StackValue second;

		public override object GetObject()
		{
			return second.GetObject();
		}

		public override StackValue Clone()
		{
			return new ConvertedValue(second, first);
		}

		public override Type GetNativeType()
		{
			return second.GetNativeType();
		}

		public override bool AsBoolean()
		{
			return second != null;
		}

		public override void Assign(object value)
		{
			// Order matters: second is written first, and then whatever object second produces is
			// copied into first, so the two stay in step.
			second.Assign(value);
			first.Assign(second.GetObject());
		}
	}

	private sealed partial class FieldAccessor : ObjectAccessorBase
	{
		private StackValue instance;

		private FieldInfo field;

		public override Type GetNativeType()
		{
			return field.FieldType;
		}

		/// <summary>
		/// Writes go through the instance's SetField, so an instance that is an array element or
		/// forwarding wrapper can store the changed struct back.
		/// </summary>
		public override void Assign(object value)
		{
			instance.SetField(field, value);
		}

		public override object GetObject()
		{
			object target;
			// For a pointer to a struct, the struct is copied out of unmanaged memory with
			// Marshal.PtrToStructure and the field is read from that copy. Otherwise the field is
			// read from the instance's object.
			if (instance.GetNativeType().IsPointer && field.DeclaringType.IsValueType)
			{
				target = Marshal.PtrToStructure(instance.AsIntPtr(), field.DeclaringType);
			}
			else
			{
				target = instance.GetObject();
			}
			return field.GetValue(target);
		}

		public override StackValue Clone()
		{
			return new FieldAccessor(field, instance);
		}
	}

	private sealed class ArrayElementAccessor : ObjectAccessorBase
	{
		private int index;

		private Array array;

		public override void SetField(FieldInfo field, object value)
		{
			// For a value-type element, GetValue returns a boxed copy. The field is set on that
			// copy and the copy is then written back through Assign; a reference element is
			// changed in place.
			object element = GetObject();
			field.SetValue(element, value);
			if (element is ValueType)
			{
				Assign(element);
			}
		}

		public override Type GetNativeType()
		{
			return array.GetType().GetElementType();
		}

		public override StackValue Clone()
		{
			return new ArrayElementAccessor(array, index);
		}

		public override void Assign(object value)
		{
			// Array.SetValue does not narrow, so the value is first converted to the element's
			// exact integral or char type. Example: boxed int 200 into a byte[] becomes byte 200,
			// while 300 makes Convert.ToByte throw OverflowException. Any other element type is
			// stored unchanged.
			switch (Type.GetTypeCode(array.GetType().GetElementType()))
			{
			case TypeCode.Char:
				value = Convert.ToChar(value);
				break;
			case TypeCode.SByte:
				value = Convert.ToSByte(value);
				break;
			case TypeCode.Byte:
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

		public override object GetObject()
		{
			return array.GetValue(index);
		}

		public ArrayElementAccessor(Array array, int index)
		{
			this.array = array;
			this.index = index;
		}
	}

	private sealed partial class MethodAccessor : AccessorBase
	{
		private MethodBase method;

		public override object GetObject()
		{
			return method;
		}

		public override StackValue Clone()
		{
			return new MethodAccessor(method);
		}

		public override IntPtr AsIntPtr()
		{
			RuntimeMethodHandle handle = method.MethodHandle;
			// Gives the native entry address of the method from its runtime handle.
			return handle.GetFunctionPointer();
		}

		public override bool AsBoolean()
		{
			return method != null;
		}

		public override void Assign(object value)
		{
			// The cast throws InvalidCastException for anything that is not a MethodBase.
			method = (MethodBase)value;
		}
	}

	private sealed partial class IntPtrAccessor : AccessorBase
	{
		/// <summary>
		/// Numeric reads and the type code come from this value, which Assign rebuilds.
		/// </summary>
		private StackValue inner;

		private IntPtr handle;

		public override TypeCode GetTypeCode()
		{
			return inner.GetTypeCode();
		}

		public override ulong AsUInt64()
		{
			return inner.AsUInt64();
		}

		public override void Assign(object value)
		{
			// Unboxing throws unless the value is an IntPtr; the handle is kept and inner is
			// rebuilt from it by CreateFromIntPtr.
			handle = (IntPtr)value;
			inner = CreateFromIntPtr(handle);
		}

		public override int AsInt32()
		{
			return inner.AsInt32();
		}
	}
}
