/*
 * Wraps interpreter stack values so that IL operations can read, write and copy them through one
 * set of overrides. Compare reduces two integer operands to one of three result codes, using
 * 32-bit or 64-bit, signed or unsigned comparison. The other wrappers are location-like: boxed
 * structs, arrays, array elements, fields, method handles and native pointers. Most of them
 * forward conversions and writes to an inner value, array or reflection member. SynchronizedValue
 * places a full memory barrier after each forwarded read it guards and before each forwarded
 * write.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class ILInterpreter
{
	sealed partial class ArithmeticOp : ValueAccessorBase
	{
		/// <summary>
		/// Compare returns exactly one of these three distinct codes.
		/// </summary>
		const int CompareLess = 4;
		const int CompareEqual = 16;
		const int CompareGreater = 64;

		/// <summary>
		/// Only one operand has to be an ArithmeticOp, and its type code sets the width. For
		/// example, with 3 and 5 the values differ, and since 3 &lt;= 5 the result is CompareLess.
		/// Equality is tested first, so the &lt;= branch only sees strictly smaller values.
		/// </summary>
		public static StackValue Compare(StackValue left, StackValue right, bool unsigned)
		{
			var op = left is ArithmeticOp ? (ArithmeticOp)left : (ArithmeticOp)right;
			int result;
			// A UInt32 type code gives a 32-bit comparison; every other type code gives a 64-bit
			// one.
			if (op.GetTypeCode() == TypeCode.UInt32)
			{
				if (unsigned)
				{
					uint x = left.ToUInt32();
					uint y = right.ToUInt32();
					result = x == y ? CompareEqual : (x <= y ? CompareLess : CompareGreater);
				}
				else
				{
					int x = left.ToInt322();
					int y = right.ToInt322();
					result = x == y ? CompareEqual : (x <= y ? CompareLess : CompareGreater);
				}
			}
			else if (unsigned)
			{
				ulong x = left.ToUInt64();
				ulong y = right.ToUInt64();
				result = x == y ? CompareEqual : (x <= y ? CompareLess : CompareGreater);
			}
			else
			{
				long x = left.ToInt642();
				long y = right.ToInt642();
				result = x == y ? CompareEqual : (x <= y ? CompareLess : CompareGreater);
			}
			return new Int32Value(result);
		}

		public override ushort ToUInt16() => abc.ToUInt16();
	}

	abstract class ReflectionAccessorBase : ValueAccessorBase
	{
		protected ReflectionAccessorBase()
		{
		}

		/// <summary>
		/// Derived location wrappers report non-zero unless they override this.
		/// </summary>
		public override bool IsNonZero() => true;
	}

	sealed partial class HandleConstantFactory : ValueAccessorBase
	{
		object _value;

		/// <summary>
		/// Only null or a value type is accepted, so the wrapper always holds a boxed struct or
		/// nothing.
		/// </summary>
		public override void SetRawValue(object value)
		{
			if (value != null && !(value is ValueType))
				throw new ArgumentException();
			_value = value;
		}

		/// <summary>
		/// Builds a fresh box and copies each public and non-public instance field into it, so the
		/// copy does not share the boxed object with the original. Fields of reference type are
		/// copied as references.
		/// </summary>
		public override StackValue Copy()
		{
			if (_value == null)
				return new HandleConstantFactory(null);
			var type = _value.GetType();
			var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// Activator can create value types without arguments, which the SetRawValue check
			// guarantees.
			var value = Activator.CreateInstance(type);
			for (int index = 0, len = fields.Length; index < len; index++)
			{
				var field = fields[index];
				field.SetValue(value, field.GetValue(_value));
			}
			return new HandleConstantFactory(value);
		}

		public override object ToObject() => _value;
	}

	sealed partial class ArgumentsValue : ValueAccessorBase
	{
		Array _value;

		/// <summary>
		/// The copy wraps the same array instance, so element writes through either wrapper are
		/// seen by both.
		/// </summary>
		public override StackValue Copy() => new ArgumentsValue(_value);

		/// <summary>
		/// A non-null value that is not an Array fails the cast.
		/// </summary>
		public override void SetRawValue(object value) => _value = (Array)value;

		public override Type GetValueType() => typeof(Array);

		public override bool ToBoolean() => _value != null;

		public override object ToObject() => _value;
	}

	sealed partial class BoxedValue : ReflectionAccessorBase
	{
		StackValue _value;

		public override bool ToBoolean() => _value != null;

		public override Type GetValueType() => _value.GetValueType();

		/// <summary>
		/// The copy shares the inner value, so writes through the copy reach the original.
		/// </summary>
		public override StackValue Copy() => new BoxedValue(_value);

		public override void SetRawValue(object value) => _value.SetRawValue(value);

		public override object ToObject() => _value.ToObject();

		public override void SetFieldValue(FieldInfo field, object value) => _value.SetFieldValue(field, value);
	}

	/// <summary>
	/// Forwards to an inner value. Reads take the result first and then issue a barrier; writes
	/// issue the barrier first. GetTypeCode, GetValueType and IsNonZero forward without a barrier.
	/// </summary>
	sealed class SynchronizedValue : ValueAccessorBase
	{
		StackValue _value;

		public override bool ToBoolean()
		{
			var result = _value.ToBoolean();
			Thread.MemoryBarrier();
			return result;
		}

		public override Type GetValueType() => _value.GetValueType();

		public override int ToInt322()
		{
			var result = _value.ToInt322();
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetFieldValue(FieldInfo field, object value)
		{
			Thread.MemoryBarrier();
			_value.SetFieldValue(field, value);
		}

		public override void SetRawValue(object value)
		{
			Thread.MemoryBarrier();
			_value.SetRawValue(value);
		}

		public override ulong ToUInt64()
		{
			var result = _value.ToUInt64();
			Thread.MemoryBarrier();
			return result;
		}

		public override uint ToUInt32()
		{
			var result = _value.ToUInt32();
			Thread.MemoryBarrier();
			return result;
		}

		public override ushort ToUInt16()
		{
			var result = _value.ToUInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override bool IsNonZero() => _value.IsNonZero();

		public override object ToObject()
		{
			var result = _value.ToObject();
			Thread.MemoryBarrier();
			return result;
		}

		public override StackValue Copy()
		{
			// This wrapper cannot be duplicated; any call to Copy throws.
			throw new InvalidOperationException();
		}

		public override short ToInt16()
		{
			var result = _value.ToInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override long ToInt642()
		{
			var result = _value.ToInt642();
			Thread.MemoryBarrier();
			return result;
		}

		public override byte ToByte()
		{
			var result = _value.ToByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override TypeCode GetTypeCode() => _value.GetTypeCode();

		/// <summary>
		/// Returns the wrapper itself, so callers that ask for an accessor keep the barrier
		/// behaviour.
		/// </summary>
		public override ValueAccessorBase GetAccessor() => this;

		public override sbyte ToSByte()
		{
			var result = _value.ToSByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override float ToSingle()
		{
			var result = _value.ToSingle();
			Thread.MemoryBarrier();
			return result;
		}

		public override double ToDouble()
		{
			var result = _value.ToDouble();
			Thread.MemoryBarrier();
			return result;
		}

		public SynchronizedValue(StackValue value)
		{
			this._value = value;
		}
	}

	sealed partial class PairValue : ReflectionAccessorBase
	{
		StackValue _target;
		StackValue _source;

		/// <summary>
		/// The source is written first, and the target then receives the source's resulting object.
		/// This keeps the target equal to whatever the source stored after its own conversion. All
		/// reads come from the source only.
		/// </summary>
		public override void SetRawValue(object value)
		{
			_source.SetRawValue(value);
			_target.SetRawValue(_source.ToObject());
		}

		public override Type GetValueType() => _source.GetValueType();

		public override bool ToBoolean() => _source != null;

		public override object ToObject() => _source.ToObject();

		public override StackValue Copy() => new PairValue(_source, _target);
	}

	sealed partial class FieldReference : ReflectionAccessorBase
	{
		StackValue _value;
		FieldInfo _field;

		public override StackValue Copy() => new FieldReference(_field, _value);

		public override Type GetValueType() => _field.FieldType;

		/// <summary>
		/// The write goes through the container's SetFieldValue, so a container that holds a struct
		/// copy, such as an array element, can store the changed struct back.
		/// </summary>
		public override void SetRawValue(object value) => _value.SetFieldValue(_field, value);

		/// <summary>
		/// When the container is a pointer and the field belongs to a struct, the struct is first
		/// marshalled from that native address and the field is read from that copy. Otherwise the
		/// field is read from the container's object.
		/// </summary>
		public override object ToObject() => _field.GetValue(_value.GetValueType().IsPointer && _field.DeclaringType.IsValueType ? Marshal.PtrToStructure(_value.ToIntPtr(), _field.DeclaringType) : _value.ToObject());
	}

	sealed partial class ArrayElementValue : ReflectionAccessorBase
	{
		Array _value;
		int _index;
		public override Type GetValueType() => _value.GetType().GetElementType();

		/// <summary>
		/// For a struct element, GetValue returns a boxed copy. The field is set on that copy,
		/// which is then written back into the array. A reference-type element is changed in place
		/// and needs no write-back.
		/// </summary>
		public override void SetFieldValue(FieldInfo field, object value)
		{
			var val = ToObject();
			field.SetValue(val, value);
			if (val is ValueType)
				SetRawValue(val);
		}

		public override StackValue Copy() => new ArrayElementValue(_value, _index);

		public override object ToObject() => _value.GetValue(_index);

		/// <summary>
		/// Integer element types are converted to the exact element type before Array.SetValue
		/// stores the value. For example, the int 200 bound for a byte[] becomes the byte 200,
		/// while 300 makes Convert.ToByte throw OverflowException. Strings, objects, booleans,
		/// floating-point, decimal and DateTime values are passed through unchanged.
		/// </summary>
		public override void SetRawValue(object value)
		{
			var type = _value.GetType().GetElementType();
			switch (System.Type.GetTypeCode(type))
			{
				case TypeCode.Int32:
					{
						value = Convert.ToInt32(value);
						break;
					}
				case TypeCode.Int64:
					{
						value = Convert.ToInt64(value);
						break;
					}
				case TypeCode.Int16:
					{
						value = Convert.ToInt16(value);
						break;
					}
				case TypeCode.Char:
					{
						value = Convert.ToChar(value);
						break;
					}
				case TypeCode.String:
					break;
				case TypeCode.Object:
					break;
				case TypeCode.DBNull:
					break;
				case TypeCode.Boolean:
					break;
				case TypeCode.Byte:
					{
						value = Convert.ToByte(value);
						break;
					}
				case TypeCode.DateTime:
					break;
				case TypeCode.Decimal:
					break;
				case TypeCode.Double:
					break;
				case TypeCode.Empty:
					break;
				case TypeCode.SByte:
					{
						value = Convert.ToSByte(value);
						break;
					}
				case TypeCode.Single:
					break;
				case TypeCode.UInt16:
					{
						value = Convert.ToUInt16(value);
						break;
					}
				case TypeCode.UInt32:
					{
						value = Convert.ToUInt32(value);
						break;
					}
				case TypeCode.UInt64:
					{
						value = Convert.ToUInt64(value);
						break;
					}
				default:
					break;
			}
			_value.SetValue(value, _index);
		}
	}

	sealed class MethodReference : ValueAccessorBase
	{
		System.Reflection.MethodBase _value;
		public override bool ToBoolean() => _value != null;

		/// <summary>
		/// Yields the native entry address of the method from its runtime handle.
		/// </summary>
		public override IntPtr ToIntPtr() => _value.MethodHandle.GetFunctionPointer();

		public override object ToObject() => _value;

		public override StackValue Copy() => new MethodReference(_value);

		public override void SetRawValue(object value) => _value = (System.Reflection.MethodBase)value;

		public MethodReference(System.Reflection.MethodBase value)
		{
			this._value = value;
		}
	}

	/// <summary>
	/// Keeps the raw pointer together with a numeric wrapper of the same bits. Pointer queries use
	/// _ptr, and numeric conversions forward to _value.
	/// </summary>
	sealed class NativePointerFactory : ValueAccessorBase
	{
		StackValue _value;
		IntPtr _ptr;
		public override bool ToBoolean() => _ptr != IntPtr.Zero;

		public override StackValue Copy() => new NativePointerFactory(_ptr);

		public override ulong ToUInt64() => _value.ToUInt64();

		public override unsafe void* ToPointer2() => _ptr.ToPointer();

		public override object ToObject() => _ptr;

		public override IntPtr ToIntPtr() => _ptr;

		public override sbyte ToSByte() => _value.ToSByte();

		public override double ToDouble() => _value.ToDouble();

		public override int ToInt322() => _value.ToInt322();

		public override long ToInt642() => _value.ToInt642();

		public override TypeCode GetTypeCode() => _value.GetTypeCode();

		public override UIntPtr ToUIntPtr() => _value.ToUIntPtr();

		public override short ToInt16() => _value.ToInt16();

		public override ushort ToUInt16() => _value.ToUInt16();

		public override float ToSingle() => _value.ToSingle();

		public override byte ToByte() => _value.ToByte();

		public override object ConvertTo(Type to, bool convert) => _value.ConvertTo(to, convert);

		public override uint ToUInt32() => _value.ToUInt32();

		/// <summary>
		/// Both fields are refreshed so that the pointer and its numeric form stay in step.
		/// </summary>
		public override void SetRawValue(object value)
		{
			_ptr = (IntPtr)value;
			_value = CreateValue(_ptr);
		}

		/// <summary>
		/// The wrapper width follows the process pointer size. On 64-bit the full address fits in
		/// Int64Value, where ToInt32 could overflow.
		/// </summary>
		static StackValue CreateValue(IntPtr type)
		{
			if (IntPtr.Size == 8) // 64-bit.
				return new Int64Value(type.ToInt64());
			return new Int32Value(type.ToInt32());
		}

		public NativePointerFactory(IntPtr value)
		{
			this._ptr = value;
			this._value = CreateValue(this._ptr);
		}
	}

	sealed partial class NativeSizedValue : ValueAccessorBase
	{
		StackValue _value;
		UIntPtr _ptr;
	}
}
