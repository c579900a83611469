/*
 * Holds a 64-bit integer, a float or a double as interpreter runtime values, so that opcodes can
 * read each one as any primitive, convert it to a requested CLR type or do arithmetic on it. The
 * static Add, Subtract, Multiply, Divide and Compare methods take two RuntimeValue operands. When
 * the operands are unsigned, each first goes through Identity(), and for Int64Value that returns a
 * UInt64Value holding the same bits. The operands are then read as float or double, and the result
 * is wrapped in a new value object. Pointer conversions use IntPtr.Size to choose 32-bit or 64-bit
 * width.
 */
using System;

public partial class BytecodeInterpreter
{
    private sealed partial class Int64Value : ElementKey
    {
        /// <summary>
        /// Converts the stored long to targetType. When sourceIsUnsigned is true, the long's bits
        /// are read as a ulong. Narrowing casts run in a checked context, so a value that doesn't
        /// fit throws OverflowException. For example, rl = 200 gives byte 200, but rl = 300 throws.
        /// A checked block also checks the inner (ulong) or (uint) cast, so a negative rl throws in
        /// those branches.
        /// </summary>
        public override object ConvertTo(Type targetType, bool sourceIsUnsigned)
        {
            if (targetType == typeof(IntPtr))
            {
                // Casting back to long throws if the unsigned reading exceeds long.MaxValue.
                long value = sourceIsUnsigned ? checked((long)(ulong)rl) : rl;
                return new IntPtr(value);
            }
            if (targetType == typeof(UIntPtr))
            {
                // The unsigned path reinterprets the bits without a check, so -1 gives
                // 18446744073709551615. The signed path throws for any negative value.
                ulong value = sourceIsUnsigned ? unchecked((ulong)rl) : checked((ulong)rl);
                return new UIntPtr(value);
            }
            switch (Type.GetTypeCode(targetType))
            {
                case TypeCode.SByte:
                    return sourceIsUnsigned ? checked((sbyte)(ulong)rl) : checked((sbyte)rl);
                case TypeCode.Byte:
                    return sourceIsUnsigned ? checked((byte)(ulong)rl) : checked((byte)rl);
                case TypeCode.Int16:
                    return sourceIsUnsigned ? checked((short)(ulong)rl) : checked((short)rl);
                case TypeCode.UInt16:
                    // This branch widens through uint rather than ulong. Because it is inside
                    // checked, a negative rl still throws before the ushort range check.
                    return sourceIsUnsigned ? checked((ushort)(uint)rl) : checked((ushort)rl);
                case TypeCode.Int32:
                    return sourceIsUnsigned ? checked((int)(ulong)rl) : checked((int)rl);
                case TypeCode.UInt32:
                    return sourceIsUnsigned ? checked((uint)(ulong)rl) : checked((uint)rl);
                case TypeCode.Int64:
                    // A signed source needs no conversion, so the stored long is returned as is.
                    return sourceIsUnsigned ? checked((long)(ulong)rl) : rl;
                case TypeCode.UInt64:
                    return sourceIsUnsigned ? unchecked((ulong)rl) : checked((ulong)rl);
                case TypeCode.Double:
                    // An unsigned source is read as a ulong first, so rl = -1 becomes about
                    // 1.8446744073709552E19 rather than -1.0.
                    return sourceIsUnsigned ? (double)unchecked((ulong)rl) : (double)rl;
            }
            // Any target not handled above, such as Single, Decimal, Boolean or String, ends here.
            throw new ArgumentException();
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public override void SetValue(object a)
        {
            // Convert.ToInt64 accepts any IConvertible. It rounds fractional inputs to the nearest
            // even integer and throws OverflowException on values outside the long range.
            rl = Convert.ToInt64(a);
        }

        public override IntPtr ToIntPtr()
        {
            // With 4-byte pointers the value is narrowed to int first, because new IntPtr(long)
            // throws on a 32-bit process when the value is outside the int range.
            long value = IntPtr.Size != 4 ? rl : (int)rl;
            return new IntPtr(value);
        }

        /// <summary>
        /// Reinterprets the same 64 bits as unsigned. The arithmetic helpers call this when
        /// unsignedOperands is set, so -1 is treated as 18446744073709551615.
        /// </summary>
        public override RuntimeValue Identity()
        {
            return new UInt64Value((ulong)rl);
        }

        public override ulong AsUInt64()
        {
            // Bit reinterpretation with no range check: negative values wrap to large unsigned
            // numbers.
            return (ulong)rl;
        }

        public Int64Value(long a)
        {
            rl = a;
        }
    }

    /// <summary>
    /// Wraps a single-precision float. The As* accessors cast directly to the requested type and
    /// truncate toward zero, so 3.9f reads as 3 and -3.9f reads as -3.
    /// </summary>
    private sealed class SingleValue : ElementKey
    {
        private float singleValue;

        public override UIntPtr ToUIntPtr()
        {
            // Width follows the process pointer size. A 32-bit process receives a uint so that
            // UIntPtr's constructor gets a value it can hold.
            ulong value = IntPtr.Size != 4 ? (ulong)singleValue : (uint)singleValue;
            return new UIntPtr(value);
        }

        public override RuntimeValue Clone()
        {
            // Returns an independent copy, so a later SetValue on either object leaves the other
            // unchanged.
            return new SingleValue(singleValue);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)singleValue;
        }

        public override byte AsByte()
        {
            return (byte)singleValue;
        }

        public override void SetValue(object a)
        {
            // Convert.ToSingle accepts any IConvertible, for example a boxed int or double, and
            // rounds doubles to the nearest float.
            singleValue = Convert.ToSingle(a);
        }

        public override int AsInt32()
        {
            return (int)singleValue;
        }

        public override IntPtr ToIntPtr()
        {
            long value = IntPtr.Size == 4 ? (int)singleValue : (long)singleValue;
            return new IntPtr(value);
        }

        public override double AsDouble()
        {
            return singleValue;
        }

        public override ushort AsUInt16()
        {
            return (ushort)singleValue;
        }

        public override float AsSingle()
        {
            return singleValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        public override long AsInt64()
        {
            return (long)singleValue;
        }

        public static RuntimeValue Negate(RuntimeValue a)
        {
            float value = a.AsSingle();
            // Negating 0f yields -0f, and NaN stays NaN.
            return new SingleValue(-value);
        }

        /// <summary>
        /// Operands of any runtime type are read through AsSingle, so an Int64Value operand is
        /// converted to float and can lose precision above 2^24. checkOverflow does not affect the
        /// result: float overflow gives Infinity.
        /// </summary>
        public static RuntimeValue Multiply(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            float leftValue = leftOperand.AsSingle();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            float rightValue = rightOperand.AsSingle();
            return new SingleValue(leftValue * rightValue);
        }

        public override object GetValue()
        {
            return singleValue;
        }

        /// <summary>
        /// Float division never throws: 1f / 0f is PositiveInfinity and 0f / 0f is NaN.
        /// </summary>
        public static RuntimeValue Divide(RuntimeValue left, RuntimeValue right, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            float leftValue = leftOperand.AsSingle();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            float rightValue = rightOperand.AsSingle();
            return new SingleValue(leftValue / rightValue);
        }

        public static RuntimeValue Subtract(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            float leftValue = leftOperand.AsSingle();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            float rightValue = rightOperand.AsSingle();
            return new SingleValue(leftValue - rightValue);
        }

        public override short AsInt16()
        {
            return (short)singleValue;
        }

        /// <summary>
        /// Returns 8 for equal, 32 when left is greater, and 2 otherwise. If either side is NaN,
        /// both tests fail, so the result is 2. For example, 1f vs 2f gives 2, 2f vs 1f gives 32,
        /// and NaN vs 1f gives 2.
        /// </summary>
        public static RuntimeValue Compare(RuntimeValue left, RuntimeValue right, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            float leftValue = leftOperand.AsSingle();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            float rightValue = rightOperand.AsSingle();
            int result;
            if (leftValue == rightValue)
            {
                result = 8;
            }
            else if (!(leftValue > rightValue))
            {
                result = 2;
            }
            else
            {
                result = 32;
            }
            return new IntValue(result);
        }

        public override bool AsBoolean()
        {
            // Convert.ToBoolean on a float is true for any nonzero value, so 0.5f is true and both
            // 0f and -0f are false.
            return Convert.ToBoolean(singleValue);
        }

        public override uint AsUInt32()
        {
            return (uint)singleValue;
        }

        public override ulong AsUInt64()
        {
            return (ulong)singleValue;
        }

        public override Type GetClrType()
        {
            return typeof(float);
        }

        public override char AsChar()
        {
            // Goes through ushort so the character is the 16-bit code unit of the truncated value.
            // For example, 65.7f becomes 'A'.
            return (char)(ushort)singleValue;
        }

        /// <summary>
        /// Uses the same operand handling as Multiply: both sides go through Identity() when
        /// unsigned, and the sum is rounded to float.
        /// </summary>
        public static RuntimeValue Add(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            float leftValue = leftOperand.AsSingle();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            float rightValue = rightOperand.AsSingle();
            return new SingleValue(leftValue + rightValue);
        }

        public SingleValue(float a)
        {
            singleValue = a;
        }
    }

    private sealed partial class DoubleValue : ElementKey
    {
        /// <summary>
        /// Wraps a double. It mirrors SingleValue but computes in double precision.
        /// </summary>
        private double doubleValue;

        public override float AsSingle()
        {
            // Narrowing can lose precision, and a magnitude beyond float range becomes Infinity.
            return (float)doubleValue;
        }

        public override object GetValue()
        {
            return doubleValue;
        }

        public override void SetValue(object a)
        {
            // Unboxes directly, so the argument must be a boxed double. A boxed int or float
            // throws InvalidCastException, unlike SingleValue.SetValue, which converts.
            doubleValue = (double)a;
        }

        public override ushort AsUInt16()
        {
            return (ushort)doubleValue;
        }

        public override IntPtr ToIntPtr()
        {
            // On 32-bit processes the value is truncated to int first, because IntPtr(long)
            // rejects values outside the int range there.
            long value = IntPtr.Size != 4 ? (long)doubleValue : (int)doubleValue;
            return new IntPtr(value);
        }

        public override double AsDouble()
        {
            return doubleValue;
        }

        public override uint AsUInt32()
        {
            return (uint)doubleValue;
        }

        public override Type GetClrType()
        {
            return typeof(double);
        }

        public override char AsChar()
        {
            return (char)(ushort)doubleValue;
        }

        /// <summary>
        /// Operands are read through AsDouble after the optional Identity() step. The product
        /// follows IEEE rules, so overflow produces Infinity regardless of checkOverflow.
        /// </summary>
        public static RuntimeValue Multiply(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            double leftValue = leftOperand.AsDouble();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            double rightValue = rightOperand.AsDouble();
            return new DoubleValue(leftValue * rightValue);
        }

        /// <summary>
        /// Uses the same result codes as SingleValue.Compare: 8 equal, 32 greater, and 2 for less
        /// or unordered. For example, 5.0 vs 5.0 gives 8, and NaN vs NaN gives 2.
        /// </summary>
        public static RuntimeValue Compare(RuntimeValue left, RuntimeValue right, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            double leftValue = leftOperand.AsDouble();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            double rightValue = rightOperand.AsDouble();
            int result;
            if (leftValue == rightValue)
            {
                result = 8;
            }
            else if (!(leftValue > rightValue))
            {
                result = 2;
            }
            else
            {
                result = 32;
            }
            return new IntValue(result);
        }

        public override RuntimeValue Clone()
        {
            return new DoubleValue(doubleValue);
        }

        public override UIntPtr ToUIntPtr()
        {
            // A 32-bit process narrows through uint so that UIntPtr's constructor receives a value
            // that fits.
            ulong value = IntPtr.Size != 4 ? (ulong)doubleValue : (uint)doubleValue;
            return new UIntPtr(value);
        }

        public override sbyte AsSByte()
        {
            return (sbyte)doubleValue;
        }

        public override byte AsByte()
        {
            return (byte)doubleValue;
        }

        /// <summary>
        /// IEEE subtraction: Infinity minus Infinity is NaN, and no exception is raised.
        /// </summary>
        public static RuntimeValue Subtract(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            double leftValue = leftOperand.AsDouble();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            double rightValue = rightOperand.AsDouble();
            return new DoubleValue(leftValue - rightValue);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }

        /// <summary>
        /// Each operand is converted to double before adding. An unsigned Int64Value operand first
        /// becomes a UInt64Value through Identity(), so -1 enters the sum as its unsigned value.
        /// </summary>
        public static RuntimeValue Add(RuntimeValue left, RuntimeValue right, bool checkOverflow, bool unsignedOperands)
        {
            RuntimeValue leftOperand = unsignedOperands ? left.Identity() : left;
            double leftValue = leftOperand.AsDouble();
            RuntimeValue rightOperand = unsignedOperands ? right.Identity() : right;
            double rightValue = rightOperand.AsDouble();
            return new DoubleValue(leftValue + rightValue);
        }
    }
}
