/*
 * Int64Value and FloatValue are boxed numeric stack values: Int64Value keeps a long in `ticks`,
 * FloatValue keeps a float in `singleValue`. Each static operator reads both operands through the
 * StackValue conversion methods (ToInt642, ToUInt64, ToInt322 or ToSingle), computes the result,
 * and returns a new instance rather than changing an operand. The `unsigned` flag makes a method
 * treat the 64 bits as a ulong and then store the bit pattern back as a long. The `checkOverflow`
 * flag turns on checked arithmetic, so overflow throws OverflowException instead of wrapping. The
 * instance To* overrides truncate silently, while ConvertTo uses checked casts.
 */
using System;

public partial class BoxedValues
{
    private sealed partial class Int64Value : BoxedValues.NumericValue
    {
        /// <summary>
        /// Shifts by the low six bits of the right operand. When `unsigned` is true it shifts the
        /// ulong view, so zeros fill from the top: -8 &gt;&gt; 1 gives 0x7FFFFFFFFFFFFFFC there,
        /// but -4 on the signed path, which copies the sign bit.
        /// </summary>
        public static BoxedValues.StackValue ShiftRight(BoxedValues.StackValue left, BoxedValues.StackValue right, bool unsigned)
        {
            if (unsigned)
            {
                ulong unsignedValue = left.ToUInt64();
                int unsignedShift = right.ToInt322();
                // The mask keeps the count in 0..63, so a count of 65 shifts by 1 and a count of
                // 64 leaves the value unchanged.
                return new BoxedValues.Int64Value((long)(unsignedValue >> (unsignedShift & 63)));
            }
            long value = left.ToInt642();
            int shift = right.ToInt322();
            return new BoxedValues.Int64Value(value >> (shift & 63));
        }

        /// <summary>
        /// Keeps only the low 32 bits, so 0x1_0000_0005 becomes 5 and -1 becomes 4294967295.
        /// </summary>
        public override uint ToUInt32()
        {
            return (uint)this.ticks;
        }

        public static BoxedValues.StackValue Negate(BoxedValues.StackValue value)
        {
            return new BoxedValues.Int64Value(-value.ToInt642());
        }

        public static BoxedValues.StackValue And(BoxedValues.StackValue left, BoxedValues.StackValue right)
        {
            return new BoxedValues.Int64Value(left.ToInt642() & right.ToInt642());
        }

        /// <summary>
        /// Keeps the low 16 bits: 70000 becomes 4464 (70000 - 65536).
        /// </summary>
        public override short ToInt16()
        {
            return (short)this.ticks;
        }

        /// <summary>
        /// When `unsigned` is true, both operands are read as ulong and the difference is stored
        /// back as a long bit pattern. With `checkOverflow`, unsigned 1 - 2 throws. Without it,
        /// that result wraps to ulong.MaxValue and is stored as -1. On the signed path, checked
        /// long.MinValue - 1 throws.
        /// </summary>
        public static BoxedValues.StackValue Subtract(BoxedValues.StackValue left, BoxedValues.StackValue right, bool checkOverflow, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong unsignedLeft = left.ToUInt64();
                ulong unsignedRight = right.ToUInt64();
                ulong unsignedResult;
                if (checkOverflow)
                {
                    unsignedResult = checked(unsignedLeft - unsignedRight);
                }
                else
                {
                    unsignedResult = unsignedLeft - unsignedRight;
                }
                result = (long)unsignedResult;
            }
            else
            {
                long signedLeft = left.ToInt642();
                long signedRight = right.ToInt642();
                if (checkOverflow)
                {
                    result = checked(signedLeft - signedRight);
                }
                else
                {
                    result = signedLeft - signedRight;
                }
            }
            return new BoxedValues.Int64Value(result);
        }

        /// <summary>
        /// Truncates to the low byte as signed, so 200 becomes -56.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)this.ticks;
        }

        public override int ToInt322()
        {
            return (int)this.ticks;
        }

        /// <summary>
        /// Truncates to the low byte, so 300 becomes 44.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)this.ticks;
        }

        public override long ToInt642()
        {
            return this.ticks;
        }

        public override ulong ToUInt64()
        {
            // Reinterprets the bits: -1 becomes 18446744073709551615.
            return (ulong)this.ticks;
        }

        public static BoxedValues.StackValue Xor(BoxedValues.StackValue left, BoxedValues.StackValue right)
        {
            return new BoxedValues.Int64Value(left.ToInt642() ^ right.ToInt642());
        }

        /// <summary>
        /// Unlike ShiftRight, there is no unsigned variant, because a left shift gives the same
        /// bits either way. The count is masked the same way, to 0..63.
        /// </summary>
        public static BoxedValues.StackValue ShiftLeft(BoxedValues.StackValue left, BoxedValues.StackValue right)
        {
            long value = left.ToInt642();
            int shift = right.ToInt322();
            return new BoxedValues.Int64Value(value << (shift & 63));
        }

        /// <summary>
        /// Goes through ToIntPtr, so on a 4-byte platform only the low 32 bits reach the pointer.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            IntPtr pointer = this.ToIntPtr();
            return pointer.ToPointer();
        }

        /// <summary>
        /// On a 4-byte platform, the value is cut to its low 32 bits first, because the
        /// IntPtr(long) constructor throws there when a value does not fit. For example,
        /// 0x1_0000_0005 becomes 5. On other platforms all 64 bits are kept.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = this.ticks;
            }
            else
            {
                value = (int)this.ticks;
            }
            return new IntPtr(value);
        }

        /// <summary>
        /// Produces a boxed value of the requested type. Checked casts throw OverflowException when
        /// the value does not fit. With `unsigned` set, `ticks` is first cast to ulong. Inside a
        /// checked expression that inner cast is checked too, so a negative `ticks` throws there,
        /// except on the unchecked UInt64 path. Any type not listed, such as Single, Decimal or
        /// Boolean, ends in ArgumentException.
        /// </summary>
        public override object ConvertTo(Type type, bool unsigned)
        {
            if (type == typeof(IntPtr))
            {
                long pointerValue;
                if (unsigned)
                {
                    // The ulong step makes a negative value throw, and a value above long.MaxValue
                    // cannot reach IntPtr.
                    pointerValue = checked((long)(ulong)this.ticks);
                }
                else
                {
                    pointerValue = this.ticks;
                }
                return new IntPtr(pointerValue);
            }
            if (type == typeof(UIntPtr))
            {
                ulong pointerValue;
                if (!unsigned)
                {
                    // The signed view is checked, so a negative value such as -1 throws instead of
                    // becoming UIntPtr.MaxValue.
                    pointerValue = checked((ulong)this.ticks);
                }
                else
                {
                    pointerValue = (ulong)this.ticks;
                }
                return new UIntPtr(pointerValue);
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    if (!unsigned)
                    {
                        return checked((sbyte)this.ticks);
                    }
                    return checked((sbyte)(ulong)this.ticks);

                case TypeCode.Byte:
                    if (!unsigned)
                    {
                        return checked((byte)this.ticks);
                    }
                    return checked((byte)(ulong)this.ticks);

                case TypeCode.Int16:
                    if (!unsigned)
                    {
                        return checked((short)this.ticks);
                    }
                    return checked((short)(ulong)this.ticks);

                case TypeCode.UInt16:
                    if (!unsigned)
                    {
                        // The unsigned form goes through uint, a checked cast that throws when the
                        // value is negative or above uint.MaxValue.
                        return checked((ushort)this.ticks);
                    }
                    return checked((ushort)(uint)this.ticks);

                case TypeCode.Int32:
                    if (!unsigned)
                    {
                        return checked((int)this.ticks);
                    }
                    return checked((int)(ulong)this.ticks);

                case TypeCode.UInt32:
                    if (!unsigned)
                    {
                        return checked((uint)this.ticks);
                    }
                    return checked((uint)(ulong)this.ticks);

                case TypeCode.Int64:
                    if (!unsigned)
                    {
                        // Already a long, so no conversion or check is needed.
                        return this.ticks;
                    }
                    return checked((long)(ulong)this.ticks);

                case TypeCode.UInt64:
                    if (!unsigned)
                    {
                        return checked((ulong)this.ticks);
                    }
                    // Unchecked on purpose here: -1 becomes 18446744073709551615. The signed
                    // branch above throws for that same value.
                    return (ulong)this.ticks;

                case TypeCode.Double:
                    if (!unsigned)
                    {
                        // No range check is possible. Large magnitudes lose precision, and with
                        // `unsigned` set, -1 becomes about 1.8446744073709552E19.
                        return (double)this.ticks;
                    }
                    return (double)(ulong)this.ticks;
            }
            throw new ArgumentException();
        }

        public static BoxedValues.StackValue Or(BoxedValues.StackValue left, BoxedValues.StackValue right)
        {
            return new BoxedValues.Int64Value(left.ToInt642() | right.ToInt642());
        }

        /// <summary>
        /// Returns `ticks` boxed as a long, so callers get a System.Int64.
        /// </summary>
        public override object ToObject()
        {
            return this.ticks;
        }

        /// <summary>
        /// A separate instance, so a later AssignObject on the copy leaves this value unchanged.
        /// </summary>
        public override BoxedValues.StackValue CloneValue()
        {
            return new BoxedValues.Int64Value(this.ticks);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        /// <summary>
        /// Same structure as Subtract. Unsigned checked multiplication throws when the product
        /// exceeds ulong.MaxValue, for example 2^32 * 2^32. Signed checked multiplication throws
        /// outside the long range.
        /// </summary>
        public static BoxedValues.StackValue Multiply(BoxedValues.StackValue left, BoxedValues.StackValue right, bool checkOverflow, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong unsignedLeft = left.ToUInt64();
                ulong unsignedRight = right.ToUInt64();
                ulong unsignedResult;
                if (checkOverflow)
                {
                    unsignedResult = checked(unsignedLeft * unsignedRight);
                }
                else
                {
                    unsignedResult = unsignedLeft * unsignedRight;
                }
                result = (long)unsignedResult;
            }
            else
            {
                long signedLeft = left.ToInt642();
                long signedRight = right.ToInt642();
                if (checkOverflow)
                {
                    result = checked(signedLeft * signedRight);
                }
                else
                {
                    result = signedLeft * signedRight;
                }
            }
            return new BoxedValues.Int64Value(result);
        }

        /// <summary>
        /// The implicit conversion rounds to the nearest float, so 16777217 becomes 16777216.
        /// </summary>
        public override float ToSingle()
        {
            return this.ticks;
        }

        /// <summary>
        /// On a 4-byte platform only the low 32 bits are kept, because UIntPtr(ulong) throws there
        /// on larger values. For example, -1 becomes 4294967295.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            long value;
            if (UIntPtr.Size == 4)
            {
                value = (uint)this.ticks;
            }
            else
            {
                value = this.ticks;
            }
            return new UIntPtr((ulong)value);
        }

        /// <summary>
        /// Any nonzero value, including negative ones, is true.
        /// </summary>
        public override bool ToBoolean()
        {
            return this.ticks != 0L;
        }

        /// <summary>
        /// Returns an Int32Value instead of a new Int64Value. Equal operands give 16, a left
        /// operand less than the right gives 64, and otherwise 8. With `unsigned` set, -1 compares
        /// as the largest value, so -1 against 1 gives 8, while the signed path gives 64.
        /// </summary>
        public static BoxedValues.StackValue Compare(BoxedValues.StackValue left, BoxedValues.StackValue right, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                ulong unsignedLeft = left.ToUInt64();
                ulong unsignedRight = right.ToUInt64();
                if (unsignedLeft == unsignedRight)
                {
                    result = 16;
                }
                else if (unsignedLeft < unsignedRight)
                {
                    result = 64;
                }
                else
                {
                    result = 8;
                }
            }
            else
            {
                long signedLeft = left.ToInt642();
                long signedRight = right.ToInt642();
                if (signedLeft == signedRight)
                {
                    result = 16;
                }
                else if (signedLeft < signedRight)
                {
                    result = 64;
                }
                else
                {
                    result = 8;
                }
            }
            return new BoxedValues.Int32Value(result);
        }

        /// <summary>
        /// Integer remainder throws DivideByZeroException when the right operand is 0. On the
        /// signed path the sign follows the left operand, so -7 % 3 is -1. Read as unsigned, the
        /// same bits give a non-negative result.
        /// </summary>
        public static BoxedValues.StackValue Remainder(BoxedValues.StackValue left, BoxedValues.StackValue right, bool unsigned)
        {
            if (unsigned)
            {
                ulong unsignedLeft = left.ToUInt64();
                ulong unsignedRight = right.ToUInt64();
                return new BoxedValues.Int64Value((long)(unsignedLeft % unsignedRight));
            }
            long signedLeft = left.ToInt642();
            long signedRight = right.ToInt642();
            return new BoxedValues.Int64Value(signedLeft % signedRight);
        }

        /// <summary>
        /// Keeps the same 64 bits in a UInt64Value, so -1 becomes 18446744073709551615.
        /// </summary>
        public override BoxedValues.StackValue ToUnsignedValue()
        {
            return new BoxedValues.UInt64Value((ulong)this.ticks);
        }

        /// <summary>
        /// Convert.ToInt64 turns null into 0 and rounds fractions to even, so 2.5 becomes 2. It
        /// throws for values that are out of range or not convertible.
        /// </summary>
        public override void AssignObject(object value)
        {
            this.ticks = Convert.ToInt64(value);
        }

        /// <summary>
        /// Same structure as Subtract. Unsigned checked ulong.MaxValue + 1 throws, and without the
        /// check it wraps to 0.
        /// </summary>
        public static BoxedValues.StackValue Add(BoxedValues.StackValue left, BoxedValues.StackValue right, bool checkOverflow, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong unsignedLeft = left.ToUInt64();
                ulong unsignedRight = right.ToUInt64();
                ulong unsignedResult;
                if (checkOverflow)
                {
                    unsignedResult = checked(unsignedLeft + unsignedRight);
                }
                else
                {
                    unsignedResult = unsignedLeft + unsignedRight;
                }
                result = (long)unsignedResult;
            }
            else
            {
                long signedLeft = left.ToInt642();
                long signedRight = right.ToInt642();
                if (checkOverflow)
                {
                    result = checked(signedLeft + signedRight);
                }
                else
                {
                    result = signedLeft + signedRight;
                }
            }
            return new BoxedValues.Int64Value(result);
        }

        /// <summary>
        /// Keeps the low 16 bits as a UTF-16 code unit, so 65 becomes 'A'.
        /// </summary>
        public override char ToChar()
        {
            return (char)this.ticks;
        }

        /// <summary>
        /// Integer division truncates toward zero, so -7 / 2 is -3. A zero divisor throws
        /// DivideByZeroException on both paths.
        /// </summary>
        public static BoxedValues.StackValue Divide(BoxedValues.StackValue left, BoxedValues.StackValue right, bool unsigned)
        {
            long result;
            if (unsigned)
            {
                ulong unsignedLeft = left.ToUInt64();
                ulong unsignedRight = right.ToUInt64();
                result = (long)(unsignedLeft / unsignedRight);
            }
            else
            {
                long signedLeft = left.ToInt642();
                long signedRight = right.ToInt642();
                result = signedLeft / signedRight;
            }
            return new BoxedValues.Int64Value(result);
        }

        public override double ToDouble()
        {
            return this.ticks;
        }

        public override ushort ToUInt16()
        {
            return (ushort)this.ticks;
        }

        /// <summary>
        /// Bitwise NOT: 0 becomes -1 and 5 becomes -6.
        /// </summary>
        public static BoxedValues.StackValue Complement(BoxedValues.StackValue value)
        {
            return new BoxedValues.Int64Value(~value.ToInt642());
        }

        public Int64Value(long value)
        {
            this.ticks = value;
        }
    }

    private sealed partial class FloatValue : BoxedValues.NumericValue
    {
        /// <summary>
        /// The only state of this class. Every conversion and operator reads it.
        /// </summary>
        private float singleValue;

        /// <summary>
        /// With `unsigned` set, each operand is first turned into its unsigned value and then into
        /// a float, so an Int64Value of -1 divides as about 1.8446744E19. Float division does not
        /// throw: x / 0 gives infinity and 0 / 0 gives NaN.
        /// </summary>
        public static BoxedValues.StackValue DivideSingle(BoxedValues.StackValue left, BoxedValues.StackValue right, bool unsigned)
        {
            BoxedValues.StackValue leftOperand = !unsigned ? left : left.ToUnsignedValue();
            float dividend = leftOperand.ToSingle();
            BoxedValues.StackValue rightOperand = !unsigned ? right : right.ToUnsignedValue();
            float divisor = rightOperand.ToSingle();
            return new BoxedValues.FloatValue(dividend / divisor);
        }

        /// <summary>
        /// Operands are prepared as in DivideSingle. Float multiplication never throws; a product
        /// too large for a float becomes infinity.
        /// </summary>
        public static BoxedValues.StackValue MultiplySingle(BoxedValues.StackValue left, BoxedValues.StackValue right, bool checkOverflow, bool unsigned)
        {
            BoxedValues.StackValue leftOperand = !unsigned ? left : left.ToUnsignedValue();
            float multiplicand = leftOperand.ToSingle();
            BoxedValues.StackValue rightOperand = !unsigned ? right : right.ToUnsignedValue();
            float multiplier = rightOperand.ToSingle();
            return new BoxedValues.FloatValue(multiplicand * multiplier);
        }

        /// <summary>
        /// The fraction is dropped, so 3.7 gives 3. Only values that fit the target width convert
        /// meaningfully.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            ulong value;
            if (IntPtr.Size == 4)
            {
                value = (uint)this.singleValue;
            }
            else
            {
                value = (ulong)this.singleValue;
            }
            return new UIntPtr(value);
        }

        /// <summary>
        /// Convert.ToSingle turns null into 0. It throws for objects that cannot be converted.
        /// </summary>
        public override void AssignObject(object value)
        {
            this.singleValue = Convert.ToSingle(value);
        }

        public static BoxedValues.StackValue NegateSingle(BoxedValues.StackValue value)
        {
            return new BoxedValues.FloatValue(-value.ToSingle());
        }

        public override float ToSingle()
        {
            return this.singleValue;
        }

        /// <summary>
        /// Truncates toward zero. Only values between 0 and 65535 give a meaningful result.
        /// </summary>
        public override ushort ToUInt16()
        {
            return (ushort)this.singleValue;
        }

        public override byte ToByte()
        {
            return (byte)this.singleValue;
        }

        public override uint ToUInt32()
        {
            return (uint)this.singleValue;
        }

        /// <summary>
        /// Truncates toward zero, so -2.9 becomes -2.
        /// </summary>
        public override long ToInt642()
        {
            return (long)this.singleValue;
        }

        /// <summary>
        /// Returns `singleValue` boxed as a float, so callers get a System.Single.
        /// </summary>
        public override object ToObject()
        {
            return this.singleValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        /// <summary>
        /// Truncates toward zero, so 7.9 becomes 7.
        /// </summary>
        public override int ToInt322()
        {
            return (int)this.singleValue;
        }
    }
}
