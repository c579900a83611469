/*
 * Provides two kinds of numeric stack value: a 64-bit integer one and a single-precision one, each
 * with its own conversions and arithmetic. Instance overrides read the held field and cast it to
 * each requested type. Static operators such as Add, Subtract, Multiply, Divide, Compare and
 * Negate take two StackValue operands, read them through ToInt642, ToUInt64 or ToSingle, and
 * return a newly built value. The isUnsigned flag decides whether integer operand bits are read as
 * ulong or long, and whether float operands pass through ToUnsigned first. checkOverflow chooses
 * between checked and wrapping integer arithmetic. Comparisons return an Int32Value code rather
 * than a bool.
 */
using System;

public partial class ValueAccessors
{
    #region Int64Value

    /// <summary>
    /// 64 位整数栈值。
    /// </summary>
    private sealed partial class Int64Value : AccessorBase
    {
        /// <summary>
        /// 按类型转换值
        /// </summary>
        /// <param name="type">目标类型</param>
        /// <param name="isUnsigned">是否按无符号数处理原值。</param>
        /// <returns>转换后的值</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public override Object CreateObject(Type type, bool isUnsigned)
        {
            // IntPtr and UIntPtr have no TypeCode of their own, because Type.GetTypeCode reports
            // Object for them. They are therefore matched by type before the switch.
            if (type == typeof(System.IntPtr))
            {   // 是IntPtr类型
                // With isUnsigned the bits are read as ulong and then checked back into long. A
                // held value whose top bit is set, such as -1 read as 18446744073709551615, throws
                // OverflowException instead of becoming a negative pointer.
                return new System.IntPtr(isUnsigned ? checked((long)(ulong)this.longValue) : this.longValue);
            }
            if (type == typeof(System.UIntPtr))
            {   // 无符号类型
                // Unsigned input is reinterpreted without a check, so -1 becomes the all-ones
                // pointer. Signed input goes through a checked cast, so any negative value throws
                // OverflowException.
                return new System.UIntPtr(isUnsigned ? (ulong)this.longValue : checked((ulong)this.longValue));
            }
            // 值类型
            switch (Type.GetTypeCode(type))
            {
                // The integer cases use checked casts, so a value outside the target range throws
                // OverflowException. Example for sbyte with longValue -1: the signed path returns
                // -1, while the unsigned path reads 18446744073709551615 and throws.
                case TypeCode.SByte:    // sbyte 转换
                    return isUnsigned ? checked((sbyte)(ulong)this.longValue) : checked((sbyte)this.longValue);
                case TypeCode.Byte:     // byte 转换
                    return isUnsigned ? checked((byte)(ulong)this.longValue) : checked((byte)this.longValue);
                case TypeCode.Int16:    // short 转换
                    return isUnsigned ? checked((short)(ulong)this.longValue) : checked((short)this.longValue);
                case TypeCode.UInt16:   // ushort 转换
                    return isUnsigned ? checked((ushort)(uint)this.longValue) : checked((ushort)this.longValue);
                case TypeCode.Int32:    // int 转换
                    return isUnsigned ? checked((int)(ulong)this.longValue) : checked((int)this.longValue);
                case TypeCode.UInt32:   // uint 转换
                    return isUnsigned ? checked((uint)(ulong)this.longValue) : checked((uint)this.longValue);
                case TypeCode.Int64:    // long 转换
                    // A signed Int64 needs no conversion, so the held value is returned boxed as
                    // is. The unsigned path fails only when the top bit is set.
                    return isUnsigned ? checked((long)(ulong)this.longValue) : this.longValue;
                case TypeCode.UInt64:   // ulong 转换
                    // This is the reverse of the Int64 case. The unsigned path reinterprets -1 as
                    // 18446744073709551615, and the signed path rejects any negative value.
                    return isUnsigned ? (ulong)this.longValue : checked((ulong)this.longValue);
                case TypeCode.Double:   // double 转换
                    // Double needs no range check, but large magnitudes round. For example, -1
                    // read unsigned becomes 1.8446744073709552E19.
                    return isUnsigned ? (double)(ulong)this.longValue : (double)this.longValue;
                default:    // 其他类型抛出异常
                    // Any other TypeCode, including Single, Decimal, Boolean, Char and Object, is
                    // rejected with ArgumentException.
                    throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// 获取无符号本机结果。
        /// </summary>
        /// <returns>
        /// UIntPtr 结果。
        /// </returns>
        public override System.UIntPtr ToNativeUnsignedInt()
        {
            // When UIntPtr is 4 bytes, only the low 32 bits are kept (0x1_0000_0005 gives 5), so
            // the constructor argument fits the native width. When it is 8 bytes, the bits are
            // reinterpreted whole, so -1 gives the all-ones pointer.
            if (UIntPtr.Size == 4) {
                ulong value = (uint)this.longValue;
                return new System.UIntPtr(value);
            } else {
                ulong value = (ulong)this.longValue;
                return new System.UIntPtr(value);
            }
        }

        /// <summary>
        /// 获取有符号 64 位整数结果。
        /// </summary>
        /// <returns>
        /// Int64 类型的结果。
        /// </returns>
        public override long ToInt642()
        {
            return this.longValue;
        }

        /// <summary>
        /// 获取 32 位整数结果。
        /// </summary>
        /// <returns>
        /// 整数。
        /// </returns>
        public override int ToInt32()
        {
            // Unlike in CreateObject, this cast is not written as checked. In an unchecked build
            // it keeps the low 32 bits, so 0x1_0000_0002 gives 2 and 4294967295 gives -1.
            return (int)this.longValue;
        }

        /// <summary>
        /// 获取双精度浮点数结果。
        /// </summary>
        /// <returns>
        /// Double 类型的结果。
        /// </returns>
        public override double ToDouble()
        {
            // Magnitudes above 2^53 may round to the nearest double.
            return (double)this.longValue;
        }

        /// <summary>
        /// 比较两个值。
        /// </summary>
        /// <returns>
        /// 相等为 64，小于为 2，大于为 16。
        /// </returns>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            // The flag decides how the same bits are ordered. -1 against 1 gives 2 when signed but
            // 16 when unsigned, because -1 read as ulong is 18446744073709551615.
            if (!isUnsigned) {
                long leftValue = left.ToInt642();
                long rightValue = right.ToInt642();
                return new Int32Value(leftValue == rightValue ? 64 : leftValue < rightValue ? 2 : 16);
            } else {
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                return new Int32Value(leftValue == rightValue ? 64 : leftValue < rightValue ? 2 : 16);
            }
        }

        /// <summary>
        /// 检查是否非零。
        /// </summary>
        /// <returns>
        /// 布尔结果。
        /// </returns>
        public override bool ToBoolean()
        {
            return this.longValue != 0;
        }

        /// <summary>
        /// 获取无符号 64 位整数结果。
        /// </summary>
        /// <returns>
        /// UInt64 类型的结果。
        /// </returns>
        public override ulong ToUInt64()
        {
            // The bits are reinterpreted, so -1 gives 18446744073709551615. The unsigned operators
            // below rely on this to read a held value as ulong.
            return (ulong)this.longValue;
        }

        /// <summary>
        /// 减法运算结果。
        /// </summary>
        /// <returns>
        /// 差。
        /// </returns>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // Signed and unsigned subtraction produce the same bits when wrapping but differ when
            // checked. 3 - 5 wraps to -2 on both paths, yet with checkOverflow the unsigned path
            // throws OverflowException while the signed path returns -2.
            if (!isUnsigned) {
                long leftValue = left.ToInt642();
                long rightValue = right.ToInt642();
                long result;
                if (!checkOverflow) {
                    result = unchecked(leftValue - rightValue);
                } else {
                    result = checked(leftValue - rightValue);
                }
                return new Int64Value(result);
            } else {
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                ulong result;
                if (!checkOverflow) {
                    result = unchecked(leftValue - rightValue);
                } else {
                    result = checked(leftValue - rightValue);
                }
                // The ulong result is stored by reinterpreting its bits as long. So
                // 18446744073709551614 is kept as -2 and reads back unchanged through ToUInt64.
                return new Int64Value((long)result);
            }
        }

        /// <summary>
        /// 除法运算结果。
        /// </summary>
        /// <returns>
        /// 商。
        /// </returns>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            // Integer division by zero throws DivideByZeroException on both paths, and the
            // quotient truncates toward zero. For example, -7 / 2 gives -3 signed, while -7 read
            // unsigned is 18446744073709551609 and gives 9223372036854775804.
            long result;
            if (isUnsigned) {
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                result = (long)(leftValue / rightValue);
            } else {
                long leftValue = left.ToInt642();
                long rightValue = right.ToInt642();
                result = leftValue / rightValue;
            }
            return new Int64Value(result);
        }

        /// <summary>
        /// 按位左移结果。
        /// </summary>
        /// <returns>
        /// 按位左移的结果。
        /// </returns>
        public static StackValue ShiftLeft(StackValue value, StackValue shift)
        {
            // The shift count is masked to the range 0 to 63. A count of 64 leaves the value
            // unchanged, and a count of 65 shifts by 1.
            long leftValue = value.ToInt642();
            int count = shift.ToInt32();
            return new Int64Value(leftValue << (count & 63));
        }

        /// <summary>
        /// 类型的类型代码。
        /// </summary>
        /// <returns>
        /// 类型代码。
        /// </returns>
        public override System.TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        /// <summary>
        /// 取负运算结果。
        /// </summary>
        /// <returns>
        /// 取负的结果。
        /// </returns>
        public static StackValue Negate(StackValue value)
        {
            // Negation is unchecked, so long.MinValue negates to itself instead of throwing.
            return new Int64Value(unchecked(-value.ToInt642()));
        }

        /// <summary>
        /// 获取 16 位整数结果。
        /// </summary>
        /// <returns>
        /// Int16 类型的结果。
        /// </returns>
        public override System.Int16 ToInt16()
        {
            // In an unchecked build this keeps the low 16 bits, so 65537 gives 1.
            return (short)this.longValue;
        }

        /// <summary>
        /// 按位或运算结果。
        /// </summary>
        /// <returns>
        /// 按位或的结果。
        /// </returns>
        public static StackValue BitwiseOr(StackValue left, StackValue right)
        {
            // Operands are read as signed. Bitwise OR yields the same bits under either reading,
            // so no isUnsigned flag is needed.
            return new Int64Value(left.ToInt642() | right.ToInt642());
        }

        /// <summary>
        /// 乘法运算结果。
        /// </summary>
        /// <returns>
        /// 积。
        /// </returns>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // The wrapping product has the same bits under both readings, but checked mode
            // differs. -1 times -1 is 1 when signed, yet it overflows when read unsigned as
            // 18446744073709551615 squared.
            if (isUnsigned) {
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                ulong result;
                if (!checkOverflow) {
                    result = unchecked(leftValue * rightValue);
                } else {
                    result = checked(leftValue * rightValue);
                }
                return new Int64Value((long)result);
            } else {
                long leftValue = left.ToInt642();
                long rightValue = right.ToInt642();
                long result;
                if (!checkOverflow) {
                    result = unchecked(leftValue * rightValue);
                } else {
                    result = checked(leftValue * rightValue);
                }
                return new Int64Value(result);
            }
        }

        /// <summary>
        /// 加法运算结果。
        /// </summary>
        /// <returns>
        /// 和。
        /// </returns>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // Example: 9223372036854775807 + 1 wraps to long.MinValue when signed without
            // checkOverflow, and throws when checked. Read unsigned, the same sum is
            // 9223372036854775808, which is valid even when checked and is stored as
            // long.MinValue.
            if (isUnsigned) {
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                ulong result;
                if (!checkOverflow) {
                    result = unchecked(leftValue + rightValue);
                } else {
                    result = checked(leftValue + rightValue);
                }
                return new Int64Value((long)result);
            } else {
                long leftValue = left.ToInt642();
                long rightValue = right.ToInt642();
                long result;
                if (!checkOverflow) {
                    result = unchecked(leftValue + rightValue);
                } else {
                    result = checked(leftValue + rightValue);
                }
                return new Int64Value(result);
            }
        }
    }
    #endregion

    #region SingleValue

    /// <summary>
    /// 单精度浮点数栈值。
    /// </summary>
    private sealed partial class SingleValue : AccessorBase
    {
        /// <summary>
        /// Holds the single-precision number. GetValue, SetValue and every To conversion read or
        /// write this field.
        /// </summary>
        private float singleValue;

        /// <summary>
        /// 乘法运算结果。
        /// </summary>
        /// <returns>
        /// 积。
        /// </returns>
        public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // Each operand goes through an optional ToUnsigned step and is then read with
            // ToSingle. Float overflow produces infinity rather than an exception, so 3e38f times
            // 10f gives PositiveInfinity.
            float leftValue = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float rightValue = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(leftValue * rightValue);
        }

        /// <summary>
        /// 执行byte类型转换。
        /// </summary>
        /// <returns>
        /// 转换后的结果。
        /// </returns>
        public override byte ToByte()
        {
            // The fraction is dropped toward zero, so 3.9f gives 3. The cast is not written as
            // checked.
            return (byte)this.singleValue;
        }

        /// <summary>
        /// 加法运算结果。
        /// </summary>
        /// <returns>
        /// 和。
        /// </returns>
        public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            // Float carries a 24-bit significand, so small addends can vanish: 16777216f + 1f
            // stays 16777216f.
            float leftValue = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float rightValue = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(leftValue + rightValue);
        }

        /// <summary>
        /// 获取装箱后的值。
        /// </summary>
        /// <returns>
        /// 装箱的 float。
        /// </returns>
        public override object GetValue()
        {
            // The value is returned boxed as a float, not widened to double.
            return this.singleValue;
        }

        /// <summary>
        /// 获取 16 位整数结果。
        /// </summary>
        /// <returns>
        /// Int16 类型的结果。
        /// </returns>
        public override short ToInt16()
        {
            return (short)this.singleValue;
        }

        /// <summary>
        /// 减法运算结果。
        /// </summary>
        /// <returns>
        /// 差。
        /// </returns>
        public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
        {
            float leftValue = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float rightValue = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(leftValue - rightValue);
        }

        /// <summary>
        /// 获取有符号 64 位整数结果。
        /// </summary>
        /// <returns>
        /// Int64 类型的结果。
        /// </returns>
        public override long ToInt642()
        {
            // The fraction is dropped toward zero, so -2.7f gives -2.
            return (long)this.singleValue;
        }

        /// <summary>
        /// 获取双精度浮点数结果。
        /// </summary>
        /// <returns>
        /// Double 类型的结果。
        /// </returns>
        public override double ToDouble()
        {
            return this.singleValue;
        }

        /// <summary>
        /// 检查是否非零。
        /// </summary>
        /// <returns>
        /// 布尔结果。
        /// </returns>
        public override bool ToBoolean()
        {
            // Convert.ToBoolean returns false for 0f and -0f and true for any other value.
            return Convert.ToBoolean(this.singleValue);
        }

        /// <summary>
        /// 比较两个值。
        /// </summary>
        /// <returns>
        /// 相等为 64，大于为 16，其余为 2。
        /// </returns>
        public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
        {
            // Equality is tested first, then greater-than, and everything else falls to 2. So 1f
            // against 2f gives 2, 2f against 1f gives 16, and any comparison involving NaN also
            // gives 2.
            float leftValue = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float rightValue = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            int result;
            if (leftValue == rightValue) {
                result = 64;
            } else if (leftValue > rightValue) {
                result = 16;
            } else {
                result = 2;
            }
            return new Int32Value(result);
        }

        /// <summary>
        /// 除法运算结果。
        /// </summary>
        /// <returns>
        /// 商。
        /// </returns>
        public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
        {
            // Float division does not throw: 1f / 0f gives PositiveInfinity and 0f / 0f gives NaN.
            float leftValue = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
            float rightValue = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
            return new SingleValue(leftValue / rightValue);
        }

        /// <summary>
        /// 获取值的类型。
        /// </summary>
        /// <returns>
        /// System.Type 对象。
        /// </returns>
        public override System.Type GetValueType()
        {
            return typeof(float);
        }

        /// <summary>
        /// 设置内部值。
        /// </summary>
        public override void SetValue(object value)
        {
            // Convert.ToSingle accepts any IConvertible, so a boxed int 2 stores 2f, and a null
            // value stores 0f.
            this.singleValue = Convert.ToSingle(value);
        }

        /// <summary>
        /// 获取 32 位整数结果。
        /// </summary>
        /// <returns>
        /// 整数。
        /// </returns>
        public override int ToInt32()
        {
            return (int)this.singleValue;
        }

        /// <summary>
        /// 获取类型代码。
        /// </summary>
        /// <returns>
        /// 单精度浮点类型代码。
        /// </returns>
        public override System.TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        /// <summary>
        /// 执行sbyte类型转换。
        /// </summary>
        /// <returns>
        /// 转换后的结果。
        /// </returns>
        public override sbyte ToSByte()
        {
            return (sbyte)this.singleValue;
        }

        /// <summary>
        /// 执行ushort类型转换。
        /// </summary>
        /// <returns>
        /// 转换后的结果。
        /// </returns>
        public override ushort ToUInt16()
        {
            return (ushort)this.singleValue;
        }

        /// <summary>
        /// 获取值的副本。
        /// </summary>
        /// <returns>
        /// 本类型的副本。
        /// </returns>
        public override StackValue GetAddress()
        {
            // A new SingleValue holding the same number is returned, so a later SetValue on the
            // result leaves this instance unchanged.
            return new SingleValue(this.singleValue);
        }

        /// <summary>
        /// 获取无符号本机结果。
        /// </summary>
        /// <returns>
        /// UIntPtr 结果。
        /// </returns>
        public override System.UIntPtr ToNativeUnsignedInt()
        {
            // On a 4-byte platform the value is cast through uint so the constructor argument fits
            // in 32 bits; otherwise it goes straight to ulong. Fractions are dropped, so 7.9f
            // gives 7.
            if (IntPtr.Size == 4) {
                ulong value = (uint)this.singleValue;
                return new System.UIntPtr(value);
            }
            return new System.UIntPtr((ulong)this.singleValue);
        }

        /// <summary>
        /// 转换字符类型。
        /// </summary>
        /// <returns>
        /// 转换后的结果。
        /// </returns>
        public override System.Char ToChar()
        {
            // The value is converted through ushort to produce a UTF-16 code unit, so 65.7f gives
            // code unit 65.
            return (char)(ushort)this.singleValue;
        }

        /// <summary>
        /// 获取无符号 64 位整数结果。
        /// </summary>
        /// <returns>
        /// UInt64 类型的结果。
        /// </returns>
        public override ulong ToUInt64()
        {
            return (ulong)this.singleValue;
        }

        /// <summary>
        /// 取负运算结果。
        /// </summary>
        /// <returns>
        /// 取负的结果。
        /// </returns>
        public static StackValue Negate(StackValue value)
        {
            // The operand is read through ToSingle only, with no unsigned step. Negating 0f gives
            // -0f, which still compares equal to 0f in Compare.
            return new SingleValue(-value.ToSingle());
        }

        /// <summary>
        /// 获取本地整数结果。
        /// </summary>
        /// <returns>
        /// IntPtr 结果。
        /// </returns>
        public override System.IntPtr ToNativeInt()
        {
            // The 4-byte path truncates through int so the pointer receives a 32-bit value. Both
            // paths widen into a long so that a single IntPtr(long) construction serves either
            // width.
            long value;
            if (IntPtr.Size == 4) {
                value = (int)this.singleValue;
            } else {
                value = (long)this.singleValue;
            }
            return new System.IntPtr(value);
        }

        /// <summary>
        /// 获取单精度浮点数结果。
        /// </summary>
        /// <returns>
        /// Single 类型的结果。
        /// </returns>
        public override float ToSingle()
        {
            return this.singleValue;
        }

        /// <summary>
        /// 执行uint类型转换。
        /// </summary>
        /// <returns>
        /// 转换后的结果。
        /// </returns>
        public override uint ToUInt32()
        {
            return (uint)this.singleValue;
        }
    }
    #endregion
}
