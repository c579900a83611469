public partial class bj
{
    private sealed partial class cb : bj.bz
    {
        /// <summary>
        /// Reinterprets the stored 64-bit pattern as unsigned without range checking, so a stored
        /// -1 comes back as 18446744073709551615.
        /// </summary>
        public override ulong __n44f8281614f6e04092f9ae9e()
        {
            return (ulong)ux;
        }

        /// <summary>
        /// Integer division in either interpretation, with the quotient's bits stored back as a
        /// long; for -2 and 2, the unsigned branch gives 9223372036854775807 and the signed branch
        /// gives -1.
        /// </summary>
        public static bj.bx Divide(bj.bx left, bj.bx right, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.__n44f8281614f6e04092f9ae9e();
                ulong y = right.__n44f8281614f6e04092f9ae9e();
                // The ulong quotient is cast back to long bit for bit, so a quotient above
                // long.MaxValue is stored as a negative number; a zero divisor throws
                // DivideByZeroException.
                result = (long)(x / y);
            }
            else
            {
                long x = left.__nb497c8fdf0f12c755af667fe();
                long y = right.__nb497c8fdf0f12c755af667fe();
                // A zero divisor throws DivideByZeroException, and long.MinValue / -1 throws
                // OverflowException in C#.
                result = x / y;
            }
            return new bj.cb(result);
        }

        public override char __n12a82d7caebca037a6987c81()
        {
            return (char)ux;
        }

        public static bj.bx And(bj.bx left, bj.bx right)
        {
            long x = left.__nb497c8fdf0f12c755af667fe();
            long y = right.__nb497c8fdf0f12c755af667fe();
            return new bj.cb(x & y);
        }

        public override System.Type __n958680d7875371baa4d90275()
        {
            return typeof(long);
        }

        /// <summary>
        /// Checked or wrapping subtraction, chosen per call, on either the unsigned or signed view
        /// of both operands.
        /// </summary>
        public static bj.bx Subtract(bj.bx left, bj.bx right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.__n44f8281614f6e04092f9ae9e();
                ulong y = right.__n44f8281614f6e04092f9ae9e();
                // Unsigned underflow only throws when checkOverflow is set; otherwise 1 - 2 wraps
                // to ulong.MaxValue, which is stored as -1.
                ulong difference = checkOverflow ? checked(x - y) : x - y;
                result = (long)difference;
            }
            else
            {
                long x = left.__nb497c8fdf0f12c755af667fe();
                long y = right.__nb497c8fdf0f12c755af667fe();
                result = checkOverflow ? checked(x - y) : x - y;
            }
            return new bj.cb(result);
        }

        /// <summary>
        /// Signed left shift whose count is read as an int from the right operand.
        /// </summary>
        public static bj.bx ShiftLeft(bj.bx left, bj.bx right)
        {
            long value = left.__nb497c8fdf0f12c755af667fe();
            int count = right.__nd2e4f51c8f44e7bea6c60c4d();
            // Masking with 63 keeps the count in 0–63, so a count of 65 shifts by 1 and a count of
            // 64 shifts by 0.
            return new bj.cb(value << (count & 63));
        }

        /// <summary>
        /// Converts the stored value to the requested type, with range checks on narrowing.
        /// fromUnsigned makes the bits count as a ulong first, so -1 becomes 18446744073709551615;
        /// that overflows a Byte and throws OverflowException. Without fromUnsigned, -1 to Byte
        /// also throws, but -1 to Int64 is returned unchanged. Types with no case, such as Single
        /// or Decimal, throw ArgumentException.
        /// </summary>
        public override object __n66798de8b393ba7d9c488634(System.Type type, bool fromUnsigned)
        {
            if (type == typeof(nint))
            {
                // With fromUnsigned, a value whose top bit is set cannot fit in a long, so the
                // checked cast throws instead of producing a negative pointer.
                return new System.IntPtr(fromUnsigned ? checked((long)(ulong)ux) : ux);
            }
            if (type == typeof(nuint))
            {
                return new System.UIntPtr(fromUnsigned ? (ulong)ux : checked((ulong)ux));
            }
            switch (System.Type.GetTypeCode(type))
            {
                case System.TypeCode.SByte:
                    return fromUnsigned ? checked((sbyte)(ulong)ux) : checked((sbyte)ux);
                case System.TypeCode.Byte:
                    return fromUnsigned ? checked((byte)(ulong)ux) : checked((byte)ux);
                case System.TypeCode.Int16:
                    return fromUnsigned ? checked((short)(ulong)ux) : checked((short)ux);
                case System.TypeCode.UInt16:
                    return fromUnsigned ? checked((ushort)(uint)ux) : checked((ushort)ux);
                case System.TypeCode.Int32:
                    return fromUnsigned ? checked((int)(ulong)ux) : checked((int)ux);
                case System.TypeCode.UInt32:
                    return fromUnsigned ? checked((uint)(ulong)ux) : checked((uint)ux);
                case System.TypeCode.Int64:
                    return fromUnsigned ? checked((long)(ulong)ux) : ux;
                case System.TypeCode.UInt64:
                    // Unsigned targets without fromUnsigned reject negative values through the
                    // checked cast.
                    return fromUnsigned ? (ulong)ux : checked((ulong)ux);
                case System.TypeCode.Double:
                    return fromUnsigned ? (double)(ulong)ux : (double)ux;
                default:
                    throw new System.ArgumentException();
            }
        }

        public override double __ne0efad3960652f97d70660d1()
        {
            return ux;
        }

        public override ushort __nceb008e389a2aaa272655b97()
        {
            return (ushort)ux;
        }

        public override void __ne5badf7ede03f0df0051296b(object value)
        {
            ux = System.Convert.ToInt64(value);
        }

        public override nuint __nbd49bb2fbde1aa1aa2593c00()
        {
            // On 4-byte pointers only the low 32 bits are kept, as unsigned, so -1 becomes
            // 4294967295. This keeps the value in range for a 32-bit UIntPtr, whose ulong
            // constructor throws on larger values.
            long value = System.UIntPtr.Size != 4 ? ux : (uint)ux;
            return new System.UIntPtr((ulong)value);
        }

        public override System.TypeCode __n17ba0c35776f8033fbdcb699()
        {
            return System.TypeCode.Int64;
        }

        /// <summary>
        /// Encodes the ordering as flags in a new ca: 4 for equal, 1 for less and 8 for greater.
        /// For -1 against 1, the signed branch gives 1, while the unsigned branch sees
        /// 18446744073709551615 and gives 8.
        /// </summary>
        public static bj.bx Compare(bj.bx left, bj.bx right, bool isUnsigned)
        {
            int flags;
            if (isUnsigned)
            {
                ulong x = left.__n44f8281614f6e04092f9ae9e();
                ulong y = right.__n44f8281614f6e04092f9ae9e();
                // The equality test comes first, so the x <= y test only has to separate less from
                // greater.
                flags = x == y ? 4 : (x <= y ? 1 : 8);
            }
            else
            {
                long x = left.__nb497c8fdf0f12c755af667fe();
                long y = right.__nb497c8fdf0f12c755af667fe();
                flags = x == y ? 4 : (x <= y ? 1 : 8);
            }
            return new bj.ca(flags);
        }

        public override bool __n5eec842e770f569102ac319c()
        {
            return ux != 0;
        }

        public override float __n582f9d5604268e805da650e9()
        {
            return ux;
        }

        public override short __nd17b0e9a6edd85c37f80432a()
        {
            return (short)ux;
        }

        /// <summary>
        /// The pointer is built from the nint conversion, so on 4-byte platforms it carries the
        /// same 32-bit truncation.
        /// </summary>
        public override unsafe void* __ndb1f999a456ae580bac66c0b()
        {
            nint pointer = __n81e22d366239cbf1c95caf7d();
            return ((System.IntPtr)pointer).ToPointer();
        }

        public override int __nd2e4f51c8f44e7bea6c60c4d()
        {
            return (int)ux;
        }

        public static bj.bx Not(bj.bx operand)
        {
            return new bj.cb(~operand.__nb497c8fdf0f12c755af667fe());
        }

        public override object __n194d71a2a20aa6d4c6dfe6cf()
        {
            return ux;
        }

        /// <summary>
        /// The unsigned branch shifts in zeros and the signed branch copies the sign bit. For -8
        /// &gt;&gt; 1, the signed result is -4 and the unsigned result is 9223372036854775804; both
        /// mask the count to 0–63.
        /// </summary>
        public static bj.bx ShiftRight(bj.bx left, bj.bx right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong unsignedValue = left.__n44f8281614f6e04092f9ae9e();
                int unsignedCount = right.__nd2e4f51c8f44e7bea6c60c4d();
                return new bj.cb((long)(unsignedValue >> (unsignedCount & 63)));
            }
            long value = left.__nb497c8fdf0f12c755af667fe();
            int count = right.__nd2e4f51c8f44e7bea6c60c4d();
            return new bj.cb(value >> (count & 63));
        }

        public static bj.bx Negate(bj.bx operand)
        {
            return new bj.cb(-operand.__nb497c8fdf0f12c755af667fe());
        }

        public static bj.bx Xor(bj.bx left, bj.bx right)
        {
            long x = left.__nb497c8fdf0f12c755af667fe();
            long y = right.__nb497c8fdf0f12c755af667fe();
            return new bj.cb(x ^ y);
        }

        public override nint __n81e22d366239cbf1c95caf7d()
        {
            // On 4-byte pointers the value is truncated to int, which keeps it within IntPtr's
            // 32-bit range; otherwise the IntPtr(long) constructor would throw there.
            long value = System.IntPtr.Size == 4 ? (int)ux : ux;
            return new System.IntPtr(value);
        }

        /// <summary>
        /// Multiplication with the same structure as Add and Subtract: read both operands in the
        /// chosen interpretation, then optionally check, then store the bits as a long.
        /// </summary>
        public static bj.bx Multiply(bj.bx left, bj.bx right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.__n44f8281614f6e04092f9ae9e();
                ulong y = right.__n44f8281614f6e04092f9ae9e();
                // Checked unsigned multiplication throws when the product exceeds 64 bits, for
                // example 4294967296 * 4294967296; unchecked, that product wraps to 0.
                ulong product = checkOverflow ? checked(x * y) : x * y;
                result = (long)product;
            }
            else
            {
                long x = left.__nb497c8fdf0f12c755af667fe();
                long y = right.__nb497c8fdf0f12c755af667fe();
                result = checkOverflow ? checked(x * y) : x * y;
            }
            return new bj.cb(result);
        }

        public override long __nb497c8fdf0f12c755af667fe()
        {
            return ux;
        }

        /// <summary>
        /// Builds a cm from the bits read as ulong. cc.Compare and cc.Divide call this override
        /// when they are given a cb with isUnsigned set.
        /// </summary>
        public override bj.bx __n4e47de96818f979f6b852ab1()
        {
            return new bj.cm((ulong)ux);
        }

        /// <summary>
        /// The signed remainder takes the dividend's sign, so -7 % 2 gives -1; the unsigned branch
        /// reads -7 as 18446744073709551609, which gives 1. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static bj.bx Remainder(bj.bx left, bj.bx right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong unsignedLeft = left.__n44f8281614f6e04092f9ae9e();
                ulong unsignedRight = right.__n44f8281614f6e04092f9ae9e();
                return new bj.cb((long)(unsignedLeft % unsignedRight));
            }
            long x = left.__nb497c8fdf0f12c755af667fe();
            long y = right.__nb497c8fdf0f12c755af667fe();
            return new bj.cb(x % y);
        }

        public override uint __n4c34e5d419150b228bee2d19()
        {
            return (uint)ux;
        }

        public static bj.bx Or(bj.bx left, bj.bx right)
        {
            long x = left.__nb497c8fdf0f12c755af667fe();
            long y = right.__nb497c8fdf0f12c755af667fe();
            return new bj.cb(x | y);
        }

        /// <summary>
        /// Returns a separate cb holding the same value, so a later write through the copy's setter
        /// leaves this instance unchanged.
        /// </summary>
        public override bj.bx __n4aab99690459c948d25ad954()
        {
            return new bj.cb(ux);
        }

        /// <summary>
        /// Addition on either interpretation of the operands; overflow throws only when
        /// checkOverflow is set, otherwise the sum wraps.
        /// </summary>
        public static bj.bx Add(bj.bx left, bj.bx right, bool checkOverflow, bool isUnsigned)
        {
            long result;
            if (isUnsigned)
            {
                ulong x = left.__n44f8281614f6e04092f9ae9e();
                ulong y = right.__n44f8281614f6e04092f9ae9e();
                // Unchecked, ulong.MaxValue + 1 wraps to 0; checked, it throws OverflowException.
                ulong sum = checkOverflow ? checked(x + y) : x + y;
                result = (long)sum;
            }
            else
            {
                long x = left.__nb497c8fdf0f12c755af667fe();
                long y = right.__nb497c8fdf0f12c755af667fe();
                result = checkOverflow ? checked(x + y) : x + y;
            }
            return new bj.cb(result);
        }

        public override sbyte __nc7e9e6a0726fe5a5682533c7()
        {
            return (sbyte)ux;
        }
    }

    private sealed partial class cc : bj.bz
    {
        /// <summary>
        /// The only state of cc; every accessor below derives its result from this single-precision
        /// value.
        /// </summary>
        private float vl;

        /// <summary>
        /// When isUnsigned is set, both operands first pass through their own
        /// __n4e47de96818f979f6b852ab1 before being read as float. Flags follow the integer
        /// Compare: 4 for equal, 8 for greater and 1 otherwise. A NaN fails both the equality and
        /// greater-than tests, so any comparison involving NaN yields 1.
        /// </summary>
        public static bj.bx Compare(bj.bx left, bj.bx right, bool isUnsigned)
        {
            bj.bx leftOperand = isUnsigned ? left.__n4e47de96818f979f6b852ab1() : left;
            float x = leftOperand.__n582f9d5604268e805da650e9();
            bj.bx rightOperand = isUnsigned ? right.__n4e47de96818f979f6b852ab1() : right;
            float y = rightOperand.__n582f9d5604268e805da650e9();
            int flags;
            if (x == y)
            {
                flags = 4;
            }
            else
            {
                flags = x > y ? 8 : 1;
            }
            return new bj.ca(flags);
        }

        /// <summary>
        /// Float division never throws: 1 / 0 gives positive infinity and 0 / 0 gives NaN.
        /// </summary>
        public static bj.bx Divide(bj.bx left, bj.bx right, bool isUnsigned)
        {
            bj.bx leftOperand = isUnsigned ? left.__n4e47de96818f979f6b852ab1() : left;
            float x = leftOperand.__n582f9d5604268e805da650e9();
            bj.bx rightOperand = isUnsigned ? right.__n4e47de96818f979f6b852ab1() : right;
            float y = rightOperand.__n582f9d5604268e805da650e9();
            return new bj.cc(x / y);
        }

        public override double __ne0efad3960652f97d70660d1()
        {
            return vl;
        }

        public override nint __n81e22d366239cbf1c95caf7d()
        {
            // The cast truncates toward zero, so -3.7f becomes -3; on 4-byte pointers it goes
            // through int so that the value fits a 32-bit IntPtr.
            long value = System.IntPtr.Size == 4 ? (int)vl : (long)vl;
            return new System.IntPtr(value);
        }

        public override long __nb497c8fdf0f12c755af667fe()
        {
            return (long)vl;
        }

        /// <summary>
        /// Convert.ToSingle accepts numeric types and numeric strings, and throws for values it
        /// cannot convert.
        /// </summary>
        public override void __ne5badf7ede03f0df0051296b(object value)
        {
            vl = System.Convert.ToSingle(value);
        }

        public override ushort __nceb008e389a2aaa272655b97()
        {
            return (ushort)vl;
        }

        public override char __n12a82d7caebca037a6987c81()
        {
            // The value passes through ushort, so 65.9f truncates to 65 and yields 'A'.
            return (char)(ushort)vl;
        }

        public override byte __n12ea08d0451a5e4e92a2ec6f()
        {
            return (byte)vl;
        }

        public override ulong __n44f8281614f6e04092f9ae9e()
        {
            return (ulong)vl;
        }

        public override uint __n4c34e5d419150b228bee2d19()
        {
            return (uint)vl;
        }

        public override float __n582f9d5604268e805da650e9()
        {
            return vl;
        }

        public static bj.bx Negate(bj.bx operand)
        {
            return new bj.cc(-operand.__n582f9d5604268e805da650e9());
        }

        public override int __nd2e4f51c8f44e7bea6c60c4d()
        {
            return (int)vl;
        }

        public override nuint __nbd49bb2fbde1aa1aa2593c00()
        {
            // Mirrors the nint conversion: on 4-byte pointers the float is narrowed through uint
            // before the UIntPtr is built.
            ulong value = System.IntPtr.Size == 4 ? (uint)vl : (ulong)vl;
            return new System.UIntPtr(value);
        }
    }
}
