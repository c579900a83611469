/*
 * Models values and call signatures for an evaluator that works over typed stack values.
 * MethodSignature decodes a byte blob whose first byte packs a layout kind in its low four bits
 * and a flag in bit 16; the kind also decides the calling convention and IsPrimitive.
 * ArgumentBuffer pins objects and hands back their addresses until it is disposed. StackValue is
 * the base value type: by default its As* conversions go through Convert on ToObject(). Int32Value
 * overrides them with raw casts and adds static 32-bit arithmetic, bitwise and compare helpers
 * that read both operands through AsInt32 or AsUInt32.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ValueAccessors
{
    private sealed partial class MethodSignature
    {
        /// <summary>
        /// Only the low four bits of elementKind count here: 1 to 4 map to a named convention, and
        /// 0 or any value from 5 to 15 gives Winapi. For example, a kind byte of 0x12 has low bits
        /// 2 and gives StdCall.
        /// </summary>
        public CallingConvention CallingConvention
        {
            get
            {
                switch ((int)elementKind & 15)
                {
                    case 1:
                        return CallingConvention.Cdecl;
                    case 2:
                        return CallingConvention.StdCall;
                    case 3:
                        return CallingConvention.ThisCall;
                    case 4:
                        return CallingConvention.FastCall;
                    default:
                        return CallingConvention.Winapi;
                }
            }
        }

        public bool IsPrimitive
        {
            get
            {
                // Low-bit kinds 0 to 5, 9 and 11 report true. Kind 8 is parsed with the same
                // layout as these but reports false.
                switch ((int)elementKind & 15)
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

        /// <summary>
        /// The blob starts with one kind byte. If bit 16 of it is set, a uint argumentCount follows
        /// before anything else. The low four bits then pick the layout, so reading the blob with
        /// the wrong kind byte shifts every later read.
        /// </summary>
        public void ParseSignature(byte[] data, Module module)
        {
            var reader = new ByteReader(data);
            elementKind = (Option)reader.ReadByte();

            if (((int)elementKind & 16) != 0)
                argumentCount = reader.ReadUInt32();

            switch ((int)elementKind & 15)
            {
                // These kinds read a uint count, then the return type, then count parameter types.
                // For example, count 2 means exactly two ReadType calls after the return type.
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
                    returnType = reader.ReadType(module);
                    parameterTypes = new Type[(int)count];
                    for (int i = 0; i < count; i++)
                        parameterTypes[i] = reader.ReadType(module);
                    return;
                }
                // Kind 6 holds only a return type, so parameterTypes is not assigned.
                case 6:
                    returnType = reader.ReadType(module);
                    return;
                // Kinds 7 and 10 have a count and parameter types but no return type, so
                // returnType is not assigned.
                case 7:
                case 10:
                {
                    uint count = reader.ReadUInt32();
                    parameterTypes = new Type[(int)count];
                    for (int i = 0; i < count; i++)
                        parameterTypes[i] = reader.ReadType(module);
                    return;
                }
                // Low-bit kinds 12 to 15 are not accepted, and parsing stops with a COMException
                // that carries this fixed HRESULT.
                default:
                    throw new COMException(null, unchecked((int)0x80131239));
            }
        }

        public Type ReturnType => returnType;

        public Type[] GetParameterTypes() => parameterTypes;
    }

    /// <summary>
    /// Holds a GCHandle for each pinned object so that the addresses Pin returned stay valid until
    /// Dispose.
    /// </summary>
    private sealed class ArgumentBuffer : IDisposable
    {
        private List<GCHandle> handles;

        /// <summary>
        /// Frees every handle and then clears the list, so a second Dispose finds nothing to free.
        /// </summary>
        public void Dispose()
        {
            foreach (GCHandle handle in handles)
                handle.Free();
            handles.Clear();
        }

        /// <summary>
        /// Pinned handles can only be allocated for objects without managed references, such as
        /// blittable arrays. Other objects make GCHandle.Alloc throw ArgumentException before
        /// anything is added to the list.
        /// </summary>
        public IntPtr Pin(object value)
        {
            GCHandle handle = GCHandle.Alloc(value, GCHandleType.Pinned);
            handles.Add(handle);
            return handle.AddrOfPinnedObject();
        }
    }

    /// <summary>
    /// Base class for typed stack values. Every default conversion goes through ToObject() and
    /// System.Convert, and the members that throw InvalidOperationException must be overridden by
    /// the kinds that support them.
    /// </summary>
    private abstract class StackValue
    {
        protected StackValue()
        {
        }

        public abstract void SetValue(object value);
        public abstract object ToObject();
        public abstract StackValue Dereference();

        public override string ToString()
        {
            // A null object gives a null string rather than an empty one.
            object value = ToObject();
            if (value == null)
                return null;
            return Convert.ToString(value);
        }

        public virtual unsafe void* AsPointer() => throw new InvalidOperationException();

        public virtual StackValue ToUnsignedValue() => this;
        public virtual AccessorBase ToNumeric() => throw new InvalidOperationException();

        public virtual TypeCode GetTypeCode() => throw new InvalidOperationException();
        public virtual Type GetValueType() => throw new InvalidOperationException();

        public virtual bool IsUnsigned() => false;

        /// <summary>
        /// Succeeds only when the boxed value's runtime type is exactly IntPtr. A null value has a
        /// null type, so it also throws.
        /// </summary>
        public virtual IntPtr AsNativeInt()
        {
            object value = ToObject();
            Type type = value == null ? null : value.GetType();
            if (type == typeof(IntPtr))
                return (IntPtr)value;
            throw new InvalidOperationException();
        }

        public virtual byte AsByte() => Convert.ToByte(ToObject());
        public virtual sbyte AsSByte() => Convert.ToSByte(ToObject());
        public virtual char AsChar() => Convert.ToChar(ToObject());
        public virtual short AsInt16() => Convert.ToInt16(ToObject());
        public virtual ushort AsUInt16() => Convert.ToUInt16(ToObject());
        public virtual int AsInt32() => Convert.ToInt32(ToObject());
        public virtual uint AsUInt32() => Convert.ToUInt32(ToObject());
        public virtual long AsInt64() => Convert.ToInt64(ToObject());
        public virtual ulong AsUInt64() => Convert.ToUInt64(ToObject());
        public virtual float AsSingle() => Convert.ToSingle(ToObject());
        public virtual double AsDouble() => Convert.ToDouble(ToObject());
        public virtual bool AsBoolean() => Convert.ToBoolean(ToObject());

        /// <summary>
        /// The field is set on the object that ToObject() returns, so the value has to be that
        /// field's declaring instance.
        /// </summary>
        public virtual void SetFieldValue(FieldInfo field, object value)
        {
            field.SetValue(ToObject(), value);
        }

        public virtual object GetObject(Type type, bool fromField) => throw new InvalidOperationException();
    }

    /// <summary>
    /// Numeric values return themselves from ToNumeric, whereas the StackValue default throws.
    /// GetTypeCode stays Empty unless a subclass narrows it.
    /// </summary>
    private abstract class AccessorBase : StackValue
    {
        protected AccessorBase()
        {
        }

        public override TypeCode GetTypeCode() => TypeCode.Empty;

        public override AccessorBase ToNumeric() => this;
    }

    private sealed partial class Int32Value : AccessorBase
    {
        private int intValue;

        /// <summary>
        /// Convert.ToInt32 throws when the value is out of the int range or cannot be converted,
        /// and intValue is left unchanged in that case.
        /// </summary>
        public override void SetValue(object value)
        {
            intValue = Convert.ToInt32(value);
        }

        public override TypeCode GetTypeCode() => TypeCode.Int32;

        /// <summary>
        /// Reinterprets the bits: -1 becomes UInt32Value 4294967295.
        /// </summary>
        public override StackValue ToUnsignedValue() => new UInt32Value((uint)intValue);

        public override IntPtr AsNativeInt() => new IntPtr(intValue);

        public UIntPtr AsNativeUnsigned() => new UIntPtr((uint)intValue);

        /// <summary>
        /// These casts truncate instead of going through Convert, so 300 gives AsByte 44 where
        /// Convert.ToByte would throw.
        /// </summary>
        public override byte AsByte() => (byte)intValue;
        public override sbyte AsSByte() => (sbyte)intValue;
        public override char AsChar() => (char)intValue;
        public override short AsInt16() => (short)intValue;
        public override int AsInt32() => intValue;
        public override uint AsUInt32() => (uint)intValue;
        /// <summary>
        /// AsInt64 sign-extends while AsUInt64 zero-extends through uint: for -1 they give -1 and
        /// 4294967295.
        /// </summary>
        public override long AsInt64() => intValue;
        public override ulong AsUInt64() => (uint)intValue;
        public override float AsSingle() => intValue;
        public override double AsDouble() => intValue;
        public override bool AsBoolean() => intValue != 0;

        public static StackValue Negate(StackValue value)
        {
            return new Int32Value(-value.AsInt32());
        }

        public static StackValue BitwiseNot(StackValue value)
        {
            return new Int32Value(~value.AsInt32());
        }

        /// <summary>
        /// When isUnsigned is set, both operands are read as uint. When checkOverflow is also set,
        /// only the uint addition is inside checked, so 0xFFFFFFFF plus 1 throws OverflowException,
        /// while the unchecked path wraps to 0.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                result = checkOverflow ? (int)checked(x + y) : (int)(x + y);
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                result = checkOverflow ? checked(x + y) : unchecked(x + y);
            }

            return new Int32Value(result);
        }

        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                // With unsigned checking, 1 minus 2 throws OverflowException because uint cannot
                // go below zero. Signed checking of the same operands gives -1.
                result = checkOverflow ? (int)checked(x - y) : (int)(x - y);
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                result = checkOverflow ? checked(x - y) : unchecked(x - y);
            }

            return new Int32Value(result);
        }

        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                result = checkOverflow ? (int)checked(x * y) : (int)(x * y);
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                result = checkOverflow ? checked(x * y) : unchecked(x * y);
            }

            return new Int32Value(result);
        }

        /// <summary>
        /// No overflow flag is taken. A zero divisor throws DivideByZeroException, and signed
        /// int.MinValue divided by -1 throws OverflowException. Unsigned division of -2 by 2 reads
        /// 4294967294 / 2 and gives 2147483647, not -1.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
                result = (int)(left.AsUInt32() / right.AsUInt32());
            else
                result = left.AsInt32() / right.AsInt32();

            return new Int32Value(result);
        }

        /// <summary>
        /// Unsigned mode works on the reinterpreted bits, so -1 % 10 gives 5 here, since 4294967295
        /// % 10 is 5, while the signed path gives -1.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
                return new Int32Value((int)(left.AsUInt32() % right.AsUInt32()));

            return new Int32Value(left.AsInt32() % right.AsInt32());
        }

        public static StackValue ShiftLeft(StackValue left, StackValue right)
        {
            int value = left.AsInt32();
            // Only the low five bits of the shift count are used, so a count of 33 shifts by 1.
            int shift = right.AsInt32() & 31;
            return new Int32Value(value << shift);
        }

        public static StackValue BitwiseAnd(StackValue left, StackValue right)
        {
            return new Int32Value(left.AsInt32() & right.AsInt32());
        }

        public static StackValue BitwiseOr(StackValue left, StackValue right)
        {
            return new Int32Value(left.AsInt32() | right.AsInt32());
        }

        public static StackValue BitwiseXor(StackValue left, StackValue right)
        {
            return new Int32Value(left.AsInt32() ^ right.AsInt32());
        }

        /// <summary>
        /// Returns 2 when the operands are equal, 32 when left is lower and 16 when left is higher.
        /// Signedness changes the result: -1 against 1 gives 32 signed but 16 unsigned, because -1
        /// reads as 4294967295.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint x = left.AsUInt32();
                uint y = right.AsUInt32();
                if (x == y)
                    result = 2;
                else if (x <= y)
                    result = 32;
                else
                    result = 16;
            }
            else
            {
                int x = left.AsInt32();
                int y = right.AsInt32();
                if (x == y)
                    result = 2;
                else if (x <= y)
                    result = 32;
                else
                    result = 16;
            }

            return new Int32Value(result);
        }
    }
}
