/*
 * Represents interpreter stack values as objects that read themselves as various primitive types
 * and perform 32- and 64-bit integer arithmetic. StackValue supplies default readers that convert
 * the boxed result of GetValue, and the subclasses override them with direct casts on their stored
 * field. The static operators on Int32Value and Int64Value read both operands through those
 * readers, choosing the signed or unsigned view and checked or unchecked arithmetic from their
 * flags, and wrap the result in a new value object. Operands are never modified.
 */
using System;
using System.Reflection;

public partial class ILInterpreter
{
    private abstract partial class StackValue
    {
        /// <summary>
        /// Default reader: converts the boxed GetValue result with Convert, which throws if the
        /// value lies outside the ushort range. Int32Value and Int64Value override it with a
        /// truncating cast instead.
        /// </summary>
        public virtual ushort AsUInt16()
        {
            return Convert.ToUInt16(GetValue());
        }

        /// <summary>
        /// Writes the field on whatever object GetValue returns, so the stored value is used as the
        /// target instance.
        /// </summary>
        public virtual void AssignField(FieldInfo field, object value)
        {
            field.SetValue(GetValue(), value);
        }

        /// <summary>
        /// Accepts only a boxed nuint. A null value leaves type null, and any other runtime type
        /// (even int or uint) also falls through to the exception.
        /// </summary>
        public virtual nuint ReadNativeUInt()
        {
            object value = GetValue();
            Type type = null;
            if (value != null)
            {
                type = value.GetType();
            }
            if (type == typeof(nuint))
            {
                return (nuint)value;
            }
            throw new InvalidOperationException();
        }

        public virtual int ReadInt32()
        {
            return Convert.ToInt32(GetValue());
        }

        /// <summary>
        /// Base versions of ChangeType and GetTargetType have no conversion rule and always throw;
        /// subclasses that support them must override.
        /// </summary>
        public virtual object ChangeType(Type targetType, bool isUnsigned)
        {
            throw new InvalidOperationException();
        }

        public virtual Type GetTargetType()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Uses Convert.ToBoolean on the boxed value, so numeric values map to true when nonzero.
        /// </summary>
        public virtual bool ReadBoolean()
        {
            return Convert.ToBoolean(GetValue());
        }

        public virtual double ReadDouble()
        {
            return Convert.ToDouble(GetValue());
        }
    }

    /// <summary>
    /// Base for the concrete numeric values. It reports TypeCode.Empty unless a subclass overrides
    /// it, and AsReference hands back the same instance, so callers share the object rather than
    /// receiving a copy.
    /// </summary>
    private abstract class EmptyValueReader : StackValue
    {
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Empty;
        }

        public override EmptyValueReader AsReference()
        {
            return this;
        }
    }

    private sealed class Int32Value : EmptyValueReader
    {
        /// <summary>
        /// Result codes for SelectOrdered. Each is a distinct single bit (1, 4, 64), so a caller
        /// can test the result with a mask.
        /// </summary>
        private const int OrderGreater = 1;
        private const int OrderEqual = 4;
        private const int OrderLess = 64;

        private int int32Value;

        public Int32Value(int value)
        {
            int32Value = value;
        }

        public override char AsChar()
        {
            return (char)int32Value;
        }

        /// <summary>
        /// Negation wraps in the default unchecked context, so int.MinValue stays int.MinValue.
        /// </summary>
        public static StackValue Negate(StackValue operand)
        {
            return new Int32Value(-operand.ReadInt32());
        }

        /// <summary>
        /// In the unsigned case the subtraction runs on the uint bit patterns and the result is
        /// reinterpreted as int. Example: 2 - 3 unchecked yields 0xFFFFFFFF, stored as -1. With
        /// checkOverflow set, the same inputs throw OverflowException because the uint result would
        /// be negative.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint leftValue = left.AsUInt32();
                uint rightValue = right.AsUInt32();
                return new Int32Value(unchecked((int)(checkOverflow ? checked(leftValue - rightValue) : leftValue - rightValue)));
            }

            int leftInt = left.ReadInt32();
            int rightInt = right.ReadInt32();
            return new Int32Value(checkOverflow ? checked(leftInt - rightInt) : leftInt - rightInt);
        }

        public static StackValue BitwiseAnd(StackValue left, StackValue right)
        {
            int leftValue = left.ReadInt32();
            int rightValue = right.ReadInt32();
            return new Int32Value(leftValue & rightValue);
        }

        public static StackValue BitwiseXor(StackValue left, StackValue right)
        {
            int leftValue = left.ReadInt32();
            int rightValue = right.ReadInt32();
            return new Int32Value(leftValue ^ rightValue);
        }

        public static StackValue BitwiseOr(StackValue left, StackValue right)
        {
            int leftValue = left.ReadInt32();
            int rightValue = right.ReadInt32();
            return new Int32Value(leftValue | rightValue);
        }

        /// <summary>
        /// Compares the operands and returns OrderEqual, OrderLess or OrderGreater instead of a
        /// boolean. Example: signed 3 vs 5 gives OrderLess (64). With isUnsigned, -1 vs 5 compares
        /// 0xFFFFFFFF with 5 and gives OrderGreater (1).
        /// </summary>
        public static StackValue SelectOrdered(StackValue left, StackValue right, bool isUnsigned)
        {
            int result;
            if (isUnsigned)
            {
                uint leftValue = left.AsUInt32();
                uint rightValue = right.AsUInt32();
                if (leftValue == rightValue)
                {
                    result = OrderEqual;
                }
                else
                {
                    result = leftValue < rightValue ? OrderLess : OrderGreater;
                }
                return new Int32Value(result);
            }

            int leftInt = left.ReadInt32();
            int rightInt = right.ReadInt32();
            if (leftInt == rightInt)
            {
                result = OrderEqual;
            }
            else
            {
                result = leftInt < rightInt ? OrderLess : OrderGreater;
            }
            return new Int32Value(result);
        }

        /// <summary>
        /// Same pattern as Subtract. Unsigned checked multiplication throws when the product
        /// exceeds uint.MaxValue; the unchecked form keeps the low 32 bits.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint leftValue = left.AsUInt32();
                uint rightValue = right.AsUInt32();
                return new Int32Value(unchecked((int)(checkOverflow ? checked(leftValue * rightValue) : leftValue * rightValue)));
            }

            int leftInt = left.ReadInt32();
            int rightInt = right.ReadInt32();
            return new Int32Value(checkOverflow ? checked(leftInt * rightInt) : leftInt * rightInt);
        }

        public static StackValue ShiftLeft(StackValue value, StackValue shift)
        {
            int operand = value.ReadInt32();
            // Only the low five bits of the count are used, so a shift of 33 acts as a shift of 1.
            int shiftAmount = shift.ReadInt32() & 31;
            return new Int32Value(operand << shiftAmount);
        }

        public static StackValue BitwiseNot(StackValue operand)
        {
            return new Int32Value(~operand.ReadInt32());
        }

        public override long AsInt64()
        {
            return int32Value;
        }

        public override bool ReadBoolean()
        {
            // Casting to uint makes every nonzero value true, including negatives.
            return (uint)int32Value > 0u;
        }

        public override double ReadDouble()
        {
            return int32Value;
        }

        public override float ReadSingle()
        {
            return int32Value;
        }

        public override int ReadInt32()
        {
            return int32Value;
        }

        public override byte AsByte()
        {
            return (byte)int32Value;
        }

        public override sbyte AsSByte()
        {
            return (sbyte)int32Value;
        }

        public override short AsInt16()
        {
            return (short)int32Value;
        }

        public override ushort AsUInt16()
        {
            return (ushort)int32Value;
        }

        public override uint AsUInt32()
        {
            return (uint)int32Value;
        }

        /// <summary>
        /// Zero-extends through uint rather than sign-extending: -1 becomes 4294967295, not
        /// ulong.MaxValue.
        /// </summary>
        public override ulong AsUInt64()
        {
            return (uint)int32Value;
        }

        public override nint AsIntPtr()
        {
            return int32Value;
        }

        /// <summary>
        /// Also zero-extends, so negative values become large positive native unsigned integers.
        /// </summary>
        public override nuint ReadNativeUInt()
        {
            return (uint)int32Value;
        }

        /// <summary>
        /// Reinterprets the same 32 bits as an unsigned value object; -1 becomes a UInt32Value
        /// holding 4294967295.
        /// </summary>
        public override StackValue Unwrap()
        {
            return new UInt32Value((uint)int32Value);
        }

        /// <summary>
        /// Returns a fresh instance, so later SetValue calls on either copy do not affect the
        /// other.
        /// </summary>
        public override StackValue Clone()
        {
            return new Int32Value(int32Value);
        }

        public override object GetValue()
        {
            return int32Value;
        }

        /// <summary>
        /// Convert.ToInt32 throws for values outside the int range and for non-convertible types,
        /// leaving the field unchanged.
        /// </summary>
        public override void SetValue(object value)
        {
            int32Value = Convert.ToInt32(value);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        /// <summary>
        /// A zero divisor throws DivideByZeroException in both branches. The unsigned branch
        /// computes on the uint bit patterns, so -1 % 5 treats -1 as 4294967295 and gives 0.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint leftValue = left.AsUInt32();
                uint rightValue = right.AsUInt32();
                return new Int32Value((int)(leftValue % rightValue));
            }

            int leftInt = left.ReadInt32();
            int rightInt = right.ReadInt32();
            return new Int32Value(leftInt % rightInt);
        }

        /// <summary>
        /// Unsigned checked addition throws when the uint sum passes uint.MaxValue; otherwise the
        /// sum's bits are stored as int. Example: 0xFFFFFFFF + 1 unchecked gives 0.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint leftValue = left.AsUInt32();
                uint rightValue = right.AsUInt32();
                uint sum = checkOverflow
                    ? checked(leftValue + rightValue)
                    : leftValue + rightValue;
                return new Int32Value(unchecked((int)sum));
            }

            int leftInt = left.ReadInt32();
            int rightInt = right.ReadInt32();
            if (checkOverflow)
            {
                return new Int32Value(checked(leftInt + rightInt));
            }
            else
            {
                return new Int32Value(leftInt + rightInt);
            }
        }

        /// <summary>
        /// Unsigned shifting is logical and signed shifting is arithmetic. Example: -8 &gt;&gt; 1
        /// gives -4 signed, but 0x7FFFFFFC when isUnsigned is set.
        /// </summary>
        public static StackValue ShiftRight(StackValue value, StackValue shift, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint operand = value.AsUInt32();
                int shiftAmount = shift.ReadInt32() & 31;
                return new Int32Value(unchecked((int)(operand >> shiftAmount)));
            }

            int signedOperand = value.ReadInt32();
            int signedShift = shift.ReadInt32() & 31;
            return new Int32Value(signedOperand >> signedShift);
        }

        /// <summary>
        /// As with Remainder, a zero divisor throws. The unsigned branch divides the uint bit
        /// patterns, so -4 / 2 gives 0x7FFFFFFE.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                uint leftValue = left.AsUInt32();
                uint rightValue = right.AsUInt32();
                return new Int32Value((int)(leftValue / rightValue));
            }

            int leftInt = left.ReadInt32();
            int rightInt = right.ReadInt32();
            return new Int32Value(leftInt / rightInt);
        }
    }

    private sealed partial class Int64Value : EmptyValueReader
    {
        private long int64Value;

        public override object GetValue()
        {
            return int64Value;
        }

        /// <summary>
        /// Keeps only the low 32 bits: 0x1_0000_0001 reads as 1.
        /// </summary>
        public override int ReadInt32()
        {
            return (int)int64Value;
        }

        public override double ReadDouble()
        {
            return int64Value;
        }

        public override long AsInt64()
        {
            return int64Value;
        }

        public override byte AsByte()
        {
            return (byte)int64Value;
        }

        /// <summary>
        /// Reinterprets the 64 bits as unsigned; -1 becomes a UInt64Value holding ulong.MaxValue.
        /// </summary>
        public override StackValue Unwrap()
        {
            return new UInt64Value((ulong)int64Value);
        }

        public override ushort AsUInt16()
        {
            return (ushort)int64Value;
        }

        /// <summary>
        /// Operands are read through AsUInt64 or AsInt64, so an Int32Value operand is zero-extended
        /// on the unsigned path and sign-extended on the signed path before the 64-bit addition.
        /// </summary>
        public static StackValue AddLong(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                long sum = unchecked((long)(checkOverflow ? checked(leftValue + rightValue) : leftValue + rightValue));
                return new Int64Value(sum);
            }

            long leftLong = left.AsInt64();
            long rightLong = right.AsInt64();
            return new Int64Value(checkOverflow ? checked(leftLong + rightLong) : leftLong + rightLong);
        }

        /// <summary>
        /// Unsigned checked subtraction throws when the right operand is larger; unchecked, 0 - 1
        /// wraps to ulong.MaxValue and is stored as -1.
        /// </summary>
        public static StackValue SubtractLong(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                long difference = unchecked((long)(checkOverflow ? checked(leftValue - rightValue) : leftValue - rightValue));
                return new Int64Value(difference);
            }

            long leftLong = left.AsInt64();
            long rightLong = right.AsInt64();
            return new Int64Value(checkOverflow ? checked(leftLong - rightLong) : leftLong - rightLong);
        }

        /// <summary>
        /// Only the low six bits of the count are used, so a shift of 65 acts as a shift of 1. The
        /// unsigned branch shifts in zeros and the signed branch copies the sign bit.
        /// </summary>
        public static StackValue ShiftRightLong(StackValue value, StackValue shift, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong operand = value.AsUInt64();
                int shiftAmount = shift.ReadInt32() & 63;
                return new Int64Value(unchecked((long)(operand >> shiftAmount)));
            }

            long signedOperand = value.AsInt64();
            int signedShift = shift.ReadInt32() & 63;
            return new Int64Value(signedOperand >> signedShift);
        }

        /// <summary>
        /// Division by zero throws DivideByZeroException. The unsigned branch divides the ulong bit
        /// patterns and reinterprets the quotient as long.
        /// </summary>
        public static StackValue DivideLong(StackValue left, StackValue right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong leftValue = left.AsUInt64();
                ulong rightValue = right.AsUInt64();
                return new Int64Value(unchecked((long)(leftValue / rightValue)));
            }

            long leftLong = left.AsInt64();
            long rightLong = right.AsInt64();
            return new Int64Value(leftLong / rightLong);
        }
    }
}
