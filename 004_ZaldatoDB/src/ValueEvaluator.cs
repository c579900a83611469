/*
 * Nested accessor classes give the evaluator read and write access to values reached indirectly: a
 * mirrored pair, a wrapped or fenced operand, a boxed struct, a boxed pointer, an argument array,
 * a field, and an array element. Most of them hold another BoxedValue and forward reads, writes
 * and type queries to it. PointerValue keeps a boxed pointer next to an integer copy of its
 * address, and its static Subtract and CompareValues do pointer arithmetic and comparison on that
 * integer form. FieldAccessor and ArrayElementAccessor route writes through the owner's SetField
 * so that changes to value types reach their storage.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ValueEvaluator
{
	#region 辅助类型, 用于Pointer相关接口
	private abstract class SimpleAccessorBase : ValueEvaluator.AccessorBase
	{
		/// <summary>
		/// Every accessor built on this base reports null whatever it wraps, unless it overrides
		/// IsNull.
		/// </summary>
		public override bool IsNull()
		{
			return 1 == 1;
		}
	}

	private sealed class PairAccessor : SimpleAccessorBase
	{
		/// <summary>
		/// second is the operand that is read; first only receives copies of what is written to
		/// second.
		/// </summary>
		private ValueEvaluator.BoxedValue first, second;

		/// <summary>
		/// The parameters come in reverse order, second before first, and Clone passes them in that
		/// same order.
		/// </summary>
		public PairAccessor(ValueEvaluator.BoxedValue secondValue, ValueEvaluator.BoxedValue firstValue)
		{
			this.second = secondValue;
			first = firstValue;
		}

		public override ValueEvaluator.BoxedValue Clone()
		{
			return new PairAccessor(this.second, first);
		}

		public override bool ToBoolean()
		{
			return this.second != null;
		}

		public override object GetValue()
		{
			return this.second.GetValue();
		}

		/// <summary>
		/// The value is written to second, then read back from second and copied into first, so
		/// first gets whatever second actually stored.
		/// </summary>
		public override void SetValue(object o)
		{
			this.second.SetValue(o);
			first.SetValue(second.GetValue());
		}

		public override Type GetRuntimeType()
		{
			return this.second.GetRuntimeType();
		}
	}

	private sealed class WrapOperand : SimpleAccessorBase
	{
		private ValueEvaluator.BoxedValue inner;

		public override Type GetRuntimeType()
		{
			return this.inner.GetRuntimeType();
		}

		public override object GetValue()
		{
			return this.inner.GetValue();
		}

		public WrapOperand(ValueEvaluator.BoxedValue value)
		{
			this.inner = value;
		}

		/// <summary>
		/// True whenever an inner operand exists, whatever its own value is.
		/// </summary>
		public override bool ToBoolean()
		{
			return this.inner != null;
		}

		public override void SetValue(object o)
		{
			this.inner.SetValue(o);
		}

		public override void SetField(FieldInfo field, object o)
		{
			this.inner.SetField(field, o);
		}

		public override ValueEvaluator.BoxedValue Clone()
		{
			return new ValueEvaluator.WrapOperand(this.inner);
		}
	}

	// 辅助类, 基本类型
	private sealed class ReferenceOperand : ValueEvaluator.AccessorBase
	{
		private ValueEvaluator.BoxedValue inner;

		/// <summary>
		/// Null checks go to the wrapped value, unlike SimpleAccessorBase, which always answers
		/// true.
		/// </summary>
		public override bool IsNull()
		{
			return inner.IsNull();
		}

		public ReferenceOperand(ValueEvaluator.BoxedValue value)
		{
			inner = value;
		}

		/// <summary>
		/// Reports itself as numeric, so numeric conversions keep going through the fenced getters
		/// below.
		/// </summary>
		public override ValueEvaluator.AccessorBase AsNumber()
		{
			return this;
		}

		public override TypeCode GetTypeCode()
		{
			return inner.GetTypeCode();
		}

		/// <summary>
		/// Each read copies inner into a local, reads once, then places a full fence after the
		/// read; writes place the fence before the store.
		/// </summary>
		public override object GetValue()
		{
			ValueEvaluator.BoxedValue l = inner;
			object v = l.GetValue();
			System.Threading.Thread.MemoryBarrier();
			return v;
		}

		public override bool ToBoolean()
		{
			ValueEvaluator.BoxedValue l = inner;
			bool b = l.ToBoolean();
			System.Threading.Thread.MemoryBarrier();
			return b;
		}

		public override Type GetRuntimeType()
		{
			return inner.GetRuntimeType();
		}

		/// <summary>
		/// Cloning is not supported and always throws InvalidOperationException.
		/// </summary>
		public override ValueEvaluator.BoxedValue Clone()
		{
			throw new InvalidOperationException();
		}

		public override long ToInt642()
		{
			ValueEvaluator.BoxedValue l = inner;
			long i64 = l.ToInt642();
			System.Threading.Thread.MemoryBarrier();
			return i64;
		}

		public override ulong ToUInt64()
		{
			ValueEvaluator.BoxedValue l = inner;
			ulong ui64 = l.ToUInt64();
			System.Threading.Thread.MemoryBarrier();
			return ui64;
		}

		public override double ToDouble()
		{
			ValueEvaluator.BoxedValue l = inner;
			double d = l.ToDouble();
			System.Threading.Thread.MemoryBarrier();
			return d;
		}

		public override int ToInt322()
		{
			ValueEvaluator.BoxedValue l = inner;
			int i32 = l.ToInt322();
			System.Threading.Thread.MemoryBarrier();
			return i32;
		}

		public override uint ToUInt32()
		{
			ValueEvaluator.BoxedValue l = inner;
			uint ui32 = l.ToUInt32();
			System.Threading.Thread.MemoryBarrier();
			return ui32;
		}

		public override short ToInt16()
		{
			ValueEvaluator.BoxedValue l = inner;
			short i16 = l.ToInt16();
			System.Threading.Thread.MemoryBarrier();
			return i16;
		}

		public override ushort ToUInt16()
		{
			ValueEvaluator.BoxedValue l = inner;
			ushort ui16 = l.ToUInt16();
			System.Threading.Thread.MemoryBarrier();
			return ui16;
		}

		public override sbyte ToSByte()
		{
			ValueEvaluator.BoxedValue l = inner;
			sbyte i8 = l.ToSByte();
			System.Threading.Thread.MemoryBarrier();
			return i8;
		}

		public override byte ToByte()
		{
			ValueEvaluator.BoxedValue l = inner;
			byte ui8 = l.ToByte();
			System.Threading.Thread.MemoryBarrier();
			return ui8;
		}

		public override float ToSingle()
		{
			ValueEvaluator.BoxedValue l = inner;
			float f = l.ToSingle();
			System.Threading.Thread.MemoryBarrier();
			return f;
		}

		public override void SetValue(object o)
		{
			System.Threading.Thread.MemoryBarrier();
			ValueEvaluator.BoxedValue l = inner;
			l.SetValue(o);
		}

		public override void SetField(FieldInfo field, object o)
		{
			System.Threading.Thread.MemoryBarrier();
			ValueEvaluator.BoxedValue l = inner;
			l.SetField(field, o);
		}
	}

	// 辅助类, 值类型
	private sealed partial class HandleValue : ValueEvaluator.AccessorBase
	{
		private object instance;

		public override object GetValue()
		{
			ValueEvaluator.HandleValue self = this;
			object value = self.instance;
			return value;
		}

		public override Type GetRuntimeType()
		{
			// Reports the ValueType base type, not the struct's own runtime type.
			return typeof(ValueType);
		}

		/// <summary>
		/// Accepts null or any boxed value type; any other object throws ArgumentException and the
		/// stored instance stays as it was.
		/// </summary>
		public override void SetValue(object o)
		{
			if (o != null)
			{
				if (!(o is ValueType))
				{
					throw new ArgumentException();
				}
			}

			this.instance = o;
		}

		/// <summary>
		/// Builds a new boxed struct with Activator.CreateInstance and copies every public and
		/// non-public instance field, so writes to the clone do not touch the original box. A null
		/// instance clones to a HandleValue holding null.
		/// </summary>
		public override ValueEvaluator.BoxedValue Clone()
		{
			Object o; Type t;
			if (this.instance != null)
			{
				o = this.instance;

				FieldInfo[] fris;

				{
					t = o.GetType();
					fris = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}

				o = Activator.CreateInstance(t);

				for (int i = 0; i < fris.Length; i++)
				{
					FieldInfo info = fris[i];
					info.SetValue(o, info.GetValue(this.instance));
				}
			}
			else
			{
				o = null;
			}

			return new ValueEvaluator.HandleValue(o);
		}
	}

	// 辅助类, 指针
	private sealed partial class PointerValue : AccessorBase
	{
		/// <summary>
		/// The boxed pointer and its integer form are replaced together, so ToPointer and the
		/// numeric conversions stay in step.
		/// </summary>
		public override void SetValue(object o)
		{
			this.boxedValue = o;
			this.inner = FromObject(o);
		}

		public override Type GetRuntimeType()
		{
			return this.targetType;
		}

		public override unsafe void* ToPointer()
		{
			return System.Reflection.Pointer.Unbox(this.boxedValue);
		}

		public override int ToInt322()
		{
			return inner.ToInt322();
		}

		public override uint ToUInt32()
		{
			return inner.ToUInt32();
		}

		public override nuint ToUIntPtr()
		{
			return inner.ToUIntPtr();
		}

		public override ulong ToUInt64()
		{
			return inner.ToUInt64();
		}

		public override float ToSingle()
		{
			return inner.ToSingle();
		}

		public override double ToDouble()
		{
			return inner.ToDouble();
		}

		public override byte ToByte()
		{
			return inner.ToByte();
		}

		/// <summary>
		/// Turns a boxed pointer into an integer value of the process's pointer width: Int32Value
		/// when IntPtr is 4 bytes, otherwise Int64Value. A null object becomes address zero.
		/// </summary>
		private static unsafe ValueEvaluator.BoxedValue FromObject(Object o)
		{
			IntPtr u;

			if (o != null)
			{
				object obj = o;
				void* v = System.Reflection.Pointer.Unbox(obj);
				u = new IntPtr(v);
			}
			else
			{
				u = IntPtr.Zero;
			}

			if (sizeof(IntPtr) == 4)
			{
				return new ValueEvaluator.Int32Value(u.ToInt32());
			}
			else
			{
				return new ValueEvaluator.Int64Value(u.ToInt64());
			}
		}

		/// <summary>
		/// The pointer operand is left when it is a PointerValue, otherwise right is cast, which
		/// throws InvalidCastException if neither is one. The result keeps that pointer's runtime
		/// type.
		/// </summary>
		public static unsafe ValueEvaluator.BoxedValue Subtract(ValueEvaluator.BoxedValue left, ValueEvaluator.BoxedValue right, bool isChecked, bool isUnsigned)
		{
			ValueEvaluator.PointerValue pointer;

			{
				pointer = ((left as ValueEvaluator.PointerValue) ?? (ValueEvaluator.PointerValue)right);
			}

			int x;

			// A UInt32 type code selects 32-bit arithmetic. For example, unsigned 3 minus 5 wraps
			// to 0xFFFFFFFE, which becomes -2 as int; with isChecked set it throws
			// OverflowException.
			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				if (isUnsigned)
				{
					uint i1 = left.ToUInt32();
					uint i2 = right.ToUInt32();

					x = (int)(!isChecked ? i1 - i2 : checked(i1 - i2));
				}

				else
				{
					int i1, i2;

					{
						i1 = left.ToInt322();
						i2 = right.ToInt322();
					}

					x = !isChecked ? i1 - i2 : checked(i1 - i2);
				}

				void* y = (new IntPtr(x)).ToPointer();

				return new ValueEvaluator.PointerValue(Pointer.Box(y, pointer.GetRuntimeType()), pointer.GetRuntimeType());
			}

			else
			{
				// Any other type code uses 64-bit arithmetic; the unsigned difference is cast to
				// long before it becomes an IntPtr.
				if (isUnsigned)
				{
					ulong i1 = left.ToUInt64();
					ulong i2 = right.ToUInt64();

					long i3 = (long)(!isChecked ? i1 - i2 : checked(i1 - i2));
					IntPtr p1 = new IntPtr(i3);

					void* y = p1.ToPointer();
					return new ValueEvaluator.PointerValue(Pointer.Box(y, pointer.GetRuntimeType()), pointer.GetRuntimeType());
				}

				else
				{
					long i1 = left.ToInt642();
					long i2 = right.ToInt642();

					long i3 = !isChecked ? i1 - i2 : checked(i1 - i2);
					IntPtr p1 = new IntPtr(i3);

					void* y = p1.ToPointer();
					return new ValueEvaluator.PointerValue(Pointer.Box(y, pointer.GetRuntimeType()), pointer.GetRuntimeType());
				}
			}
		}

		/// <summary>
		/// Returns 1 when the operands are equal, 16 when left is lower and 8 when left is higher.
		/// For example, left 5 and right 9 gives 16. Width and signedness are chosen as in
		/// Subtract.
		/// </summary>
		public static ValueEvaluator.BoxedValue CompareValues(ValueEvaluator.BoxedValue left, ValueEvaluator.BoxedValue right, bool isUnsigned)
		{
			ValueEvaluator.PointerValue pointer = ((left as ValueEvaluator.PointerValue) ?? (ValueEvaluator.PointerValue)right);

			int result;

			if (pointer.GetTypeCode() == TypeCode.UInt32)
			{
				if (isUnsigned)
				{
					uint i1 = left.ToUInt32();
					uint i2 = right.ToUInt32();

					result = i1 == i2 ? 1 : (i1 <= i2 ? 16 : 8);
				}

				else
				{
					int i1 = left.ToInt322();
					int i2 = right.ToInt322();

					result = i1 == i2 ? 1 : (i1 <= i2 ? 16 : 8);
				}
			}

			else
			{
				if (isUnsigned)
				{
					ulong i1 = left.ToUInt64();
					ulong i2 = right.ToUInt64();

					result = i1 == i2 ? 1 : (i1 <= i2 ? 16 : 8);
				}

				else
				{
					long i1 = left.ToInt642();
					long i2 = right.ToInt642();

					result = i1 == i2 ? 1 : (i1 <= i2 ? 16 : 8);
				}
			}

			return new ValueEvaluator.Int32Value(result);
		}
	}

	private sealed class ArgumentsRecord : AccessorBase
	{
		/// <summary>
		/// True when an array is held, even an empty one.
		/// </summary>
		public override bool ToBoolean()
		{
			return array != null;
		}

		public override object GetValue()
		{
			ValueEvaluator.ArgumentsRecord self = this;
			object o = self.array;
			return o;
		}

		public override Type GetRuntimeType()
		{
			return typeof(System.Array);
		}

		public override ValueEvaluator.BoxedValue Clone()
		{
			ValueEvaluator.ArgumentsRecord self = this;
			ValueEvaluator.ArgumentsRecord copy = new ValueEvaluator.ArgumentsRecord(self.array);
			return copy;
		}

		/// <summary>
		/// A non-array argument throws InvalidCastException from the cast; null is stored as is.
		/// </summary>
		public override void SetValue(object o)
		{
			this.array = (System.Array)o;
		}

		public ArgumentsRecord(System.Array value)
		{
			this.array = value;
		}

		private System.Array array;
	}

	// 辅助类, 字段
	private sealed partial class FieldAccessor : SimpleAccessorBase
	{
		private ValueEvaluator.BoxedValue owner;
		private FieldInfo field;

		public override Type GetRuntimeType()
		{
			return this.field.FieldType;
		}

		public override ValueEvaluator.BoxedValue Clone()
		{
			return new ValueEvaluator.FieldAccessor(this.field, this.owner);
		}

		/// <summary>
		/// Writes go through the owner's SetField, so an owner that holds a struct can store the
		/// changed copy back.
		/// </summary>
		public override void SetValue(object o)
		{
			this.owner.SetField(this.field, o);
		}

		/// <summary>
		/// When the owner is a pointer and the field belongs to a struct, the struct is copied from
		/// that native address with Marshal.PtrToStructure and the field is read from the copy.
		/// Otherwise it is read from the owner's managed value.
		/// </summary>
		public override object GetValue()
		{
			object target;

			if (this.owner.GetRuntimeType().IsPointer && this.field.DeclaringType.IsValueType)
			{
				target = Marshal.PtrToStructure(this.owner.ToNativeInt(), this.field.DeclaringType);
			}
			else
			{
				target = this.owner.GetValue();
			}

			return this.field.GetValue(target);
		}
	}

	// 辅助类, 固定长度数组or集合
	private sealed partial class ArrayElementAccessor : SimpleAccessorBase
	{
		/// <summary>
		/// The type comes from the array's declared element type, not from the element currently
		/// stored.
		/// </summary>
		public override System.Type GetRuntimeType()
		{
			ValueEvaluator.ArrayElementAccessor self = this;
			return self.array.GetType().GetElementType();
		}

		/// <summary>
		/// For a struct element, GetValue returns a boxed copy. The field is set on that box, and
		/// the box is then written back into the array through SetValue, or the change would be
		/// lost. Reference-type elements are changed in place and need no write-back.
		/// </summary>
		public override void SetField(System.Reflection.FieldInfo field, object value)
		{
			ValueEvaluator.ArrayElementAccessor self = this;
			object obj = self.GetValue();
			FieldInfo fieldInfo = field; object o = obj;

			fieldInfo.SetValue(o, value);

			if (obj is ValueType)
			{
				ValueEvaluator.ArrayElementAccessor target = this;
				target.SetValue(obj);
			}
		}

		private int elementIndex;
		private Array array;
	}
	#endregion
}
