/*
 * Implements the integer and float operations on stack values: arithmetic, bitwise logic, shifts
 * and three-way comparison, plus accessors that read the stored number as other primitive types.
 * Each static helper reads its operands through the StackValue As* accessors, so operands are
 * coerced to the helper's width whatever their own kind. The result is wrapped in a new Int32Value
 * or Int64Value. Comparisons return an Int32Value holding one of three codes: 4 for equal, 8 for
 * less (or unordered) and 32 for greater. An unsigned flag makes a helper read operands as
 * uint/ulong and cast the result back. A checkOverflow flag switches to checked arithmetic, which
 * throws OverflowException.
 */
using System;

public partial class Accessors {
   private sealed partial class Int32Value : Accessors.AccessorBase {
      /// <summary>
      /// Produces a three-way comparison code, not a bool. Example: left -1, right 1 gives 8 when
      /// signed, but 32 when unsigned, because -1 reads as 0xFFFFFFFF.
      /// </summary>
      public static Accessors.StackValue Choose(Accessors.StackValue left, Accessors.StackValue right, bool unsigned) {
         int result;
         if (unsigned) {
            uint a = left.AsUInt32();
            uint b = right.AsUInt32();
            if (a == b) {
               result = 4;
            } else if (a <= b) {
               result = 8;
            } else {
               result = 32;
            }
         } else {
            int a = left.AsInt32();
            int b = right.AsInt32();
            if (a == b) {
               result = 4;
            } else if (a <= b) {
               result = 8;
            } else {
               result = 32;
            }
         }
         return new Accessors.Int32Value(result);
      }
      /// <summary>
      /// Returns the bitwise complement, not the arithmetic negation: 5 becomes -6.
      /// </summary>
      public static Accessors.StackValue Negate2(Accessors.StackValue value) {
         int k = value.AsInt32();
         return new Accessors.Int32Value(~k);
      }
      public static Accessors.StackValue BitwiseOr(Accessors.StackValue left, Accessors.StackValue right) {
         int a = left.AsInt32();
         int b = right.AsInt32();
         return new Accessors.Int32Value(a | b);
      }
      /// <summary>
      /// Boxes the stored value as an int, so callers get a System.Int32 object.
      /// </summary>
      public override object GetObject() {
         return intValue;
      }
      /// <summary>
      /// The count is masked to its low five bits, so a count of 33 shifts by 1. The unsigned path
      /// is a logical shift whose bits are then reinterpreted as int: -8 shifted by 1 gives
      /// 0x7FFFFFFC, while the signed path gives -4.
      /// </summary>
      public static Accessors.StackValue ShiftRight(Accessors.StackValue value, Accessors.StackValue count, bool unsigned) {
         if (unsigned) {
            uint v = value.AsUInt32();
            int shift = count.AsInt32();
            return new Accessors.Int32Value((int)(v >> (shift & 31)));
         }
         int s = value.AsInt32();
         int n = count.AsInt32();
         return new Accessors.Int32Value(s >> (n & 31));
      }
      public override System.Type GetNativeType() {
         return typeof(int);
      }
      public override float AsSingle() {
         return intValue;
      }
      /// <summary>
      /// Without checkOverflow the subtraction wraps. With it, an overflow throws
      /// OverflowException. Unsigned example: 1 - 2 throws when checked, and yields 0xFFFFFFFF,
      /// stored as -1, when unchecked.
      /// </summary>
      public static Accessors.StackValue Subtract(Accessors.StackValue left, Accessors.StackValue right, bool checkOverflow, bool unsigned) {
         int result;
         if (unsigned) {
            uint a = left.AsUInt32();
            uint b = right.AsUInt32();
            uint difference;
            if (!checkOverflow) {
               difference = a - b;
            } else {
               difference = checked(a - b);
            }
            // In the default unchecked context this reinterprets the unsigned bits, so a large
            // difference lands in the result as a negative int.
            result = (int)difference;
         } else {
            int a = left.AsInt32();
            int b = right.AsInt32();
            if (!checkOverflow) {
               result = a - b;
            } else {
               result = checked(a - b);
            }
         }
         return new Accessors.Int32Value(result);
      }
      public override long AsInt64() {
         return intValue;
      }
      /// <summary>
      /// Zero-extends through uint, so -1 reads as 4294967295 here, while AsInt64 sign-extends it
      /// to -1.
      /// </summary>
      public override ulong AsUInt64() {
         return (uint)intValue;
      }
      public static Accessors.StackValue ExclusiveOr(Accessors.StackValue left, Accessors.StackValue right) {
         int a = left.AsInt32();
         int b = right.AsInt32();
         return new Accessors.Int32Value(a ^ b);
      }
      public override short AsInt16() {
         return (short)intValue;
      }
      public static Accessors.StackValue ShiftLeft(Accessors.StackValue value, Accessors.StackValue count) {
         int v = value.AsInt32();
         int shift = count.AsInt32();
         return new Accessors.Int32Value(v << (shift & 31));
      }
      public override IntPtr AsIntPtr() {
         return new IntPtr(intValue);
      }
      /// <summary>
      /// Returns the same 32 bits as an unsigned value, for callers that must treat the operand as
      /// unsigned.
      /// </summary>
      public override Accessors.StackValue Unwrap() {
         return new Accessors.UInt32Value((uint)intValue);
      }
      public override ushort AsUInt16() {
         return (ushort)intValue;
      }
      public override uint AsUInt32() {
         return (uint)intValue;
      }
      public override int AsInt32() {
         return intValue;
      }
      /// <summary>
      /// A zero divisor throws DivideByZeroException. The signed remainder takes the dividend's
      /// sign: -7 % 2 is -1. Unsigned, the same bits 0xFFFFFFF9 % 2 give 1.
      /// </summary>
      public static Accessors.StackValue Remainder(Accessors.StackValue left, Accessors.StackValue right, bool unsigned) {
         if (unsigned) {
            uint a = left.AsUInt32();
            uint b = right.AsUInt32();
            return new Accessors.Int32Value((int)(a % b));
         }
         int x = left.AsInt32();
         int y = right.AsInt32();
         return new Accessors.Int32Value(x % y);
      }
      /// <summary>
      /// Zero-extends through uint, so negative values become large unsigned addresses rather than
      /// sign-extended ones.
      /// </summary>
      public override UIntPtr AsUIntPtr() {
         return new UIntPtr((uint)intValue);
      }
      public static Accessors.StackValue BitwiseAnd(Accessors.StackValue left, Accessors.StackValue right) {
         int a = left.AsInt32();
         int b = right.AsInt32();
         return new Accessors.Int32Value(a & b);
      }
   }
   private sealed partial class Int64Value : Accessors.AccessorBase {
      /// <summary>
      /// The 64-bit payload that every accessor below narrows, widens or reinterprets. Assign
      /// overwrites it.
      /// </summary>
      private long longValue;
      public override uint AsUInt32() {
         return (uint)longValue;
      }
      public override sbyte AsSByte() {
         return (sbyte)longValue;
      }
      public override int AsInt32() {
         return (int)longValue;
      }
      /// <summary>
      /// Same scheme as the 32-bit shift, but the count is masked to six bits, so a count of 64
      /// shifts by 0.
      /// </summary>
      public static Accessors.StackValue ShiftRight(Accessors.StackValue value, Accessors.StackValue count, bool unsigned) {
         if (unsigned) {
            ulong v = value.AsUInt64();
            int shift = count.AsInt32();
            return new Accessors.Int64Value((long)(v >> (shift & 63)));
         }
         long s = value.AsInt64();
         int n = count.AsInt32();
         return new Accessors.Int64Value(s >> (n & 63));
      }
      public static Accessors.StackValue ExclusiveOr(Accessors.StackValue left, Accessors.StackValue right) {
         long a = left.AsInt64();
         long b = right.AsInt64();
         return new Accessors.Int64Value(a ^ b);
      }
      /// <summary>
      /// Any nonzero value, including one whose low 32 bits are zero, reads as true.
      /// </summary>
      public override bool AsBoolean() {
         return longValue != 0L;
      }
      public override Accessors.StackValue Clone() {
         return new Accessors.Int64Value(longValue);
      }
      /// <summary>
      /// Goes through AsIntPtr, so in a 32-bit process the pointer keeps only the low 32 bits.
      /// </summary>
      public override unsafe void* AsPointer() {
         IntPtr pointer = AsIntPtr();
         return pointer.ToPointer();
      }
      public override System.TypeCode GetTypeCode() {
         return System.TypeCode.Int64;
      }
      public override Accessors.StackValue Unwrap() {
         return new Accessors.UInt64Value((ulong)longValue);
      }
      public override char AsChar() {
         return (char)longValue;
      }
      public static Accessors.StackValue Complement(Accessors.StackValue value) {
         long m = ~value.AsInt64();
         return new Accessors.Int64Value(m);
      }
      /// <summary>
      /// Uses the same 4/8/32 codes as the 32-bit comparison, on operands widened to 64 bits, and
      /// still returns an Int32Value.
      /// </summary>
      public static Accessors.StackValue Compare(Accessors.StackValue left, Accessors.StackValue right, bool unsigned) {
         int result;
         if (unsigned) {
            ulong a = left.AsUInt64();
            ulong b = right.AsUInt64();
            if (a == b) {
               result = 4;
            } else if (a <= b) {
               result = 8;
            } else {
               result = 32;
            }
         } else {
            long a = left.AsInt64();
            long b = right.AsInt64();
            if (a == b) {
               result = 4;
            } else if (a <= b) {
               result = 8;
            } else {
               result = 32;
            }
         }
         return new Accessors.Int32Value(result);
      }
      /// <summary>
      /// With 4-byte pointers only the low 32 bits are kept, zero-extended: -1 becomes 0xFFFFFFFF.
      /// Otherwise all 64 bits pass through.
      /// </summary>
      public override UIntPtr AsUIntPtr() {
         long p;
         if (UIntPtr.Size != 4) {
            p = longValue;
         } else {
            p = (uint)longValue;
         }
         return new UIntPtr((ulong)p);
      }
      /// <summary>
      /// A zero divisor throws DivideByZeroException. Signed division truncates toward zero, so -7
      /// / 2 gives -3.
      /// </summary>
      public static Accessors.StackValue Divide(Accessors.StackValue left, Accessors.StackValue right, bool unsigned) {
         long result;
         if (unsigned) {
            ulong a = left.AsUInt64();
            ulong b = right.AsUInt64();
            result = (long)(a / b);
         } else {
            long a = left.AsInt64();
            long b = right.AsInt64();
            result = a / b;
         }
         return new Accessors.Int64Value(result);
      }
      public override short AsInt16() {
         return (short)longValue;
      }
      public static Accessors.StackValue ShiftLeft(Accessors.StackValue value, Accessors.StackValue count) {
         long v = value.AsInt64();
         int shift = count.AsInt32();
         return new Accessors.Int64Value(v << (shift & 63));
      }
      /// <summary>
      /// Unchecked addition wraps: long.MaxValue + 1 becomes long.MinValue. With checkOverflow it
      /// throws OverflowException instead.
      /// </summary>
      public static Accessors.StackValue Add(Accessors.StackValue left, Accessors.StackValue right, bool checkOverflow, bool unsigned) {
         long result;
         if (unsigned) {
            ulong a = left.AsUInt64();
            ulong b = right.AsUInt64();
            ulong sum;
            if (!checkOverflow) {
               sum = a + b;
            } else {
               sum = checked(a + b);
            }
            result = (long)sum;
         } else {
            long a = left.AsInt64();
            long b = right.AsInt64();
            if (!checkOverflow) {
               result = a + b;
            } else {
               result = checked(a + b);
            }
         }
         return new Accessors.Int64Value(result);
      }
      public override object GetObject() {
         return longValue;
      }
      public override ulong AsUInt64() {
         return (ulong)longValue;
      }
      public override ushort AsUInt16() {
         return (ushort)longValue;
      }
      public override double AsDouble() {
         return longValue;
      }
      public static Accessors.StackValue BitwiseAnd(Accessors.StackValue left, Accessors.StackValue right) {
         long a = left.AsInt64();
         long b = right.AsInt64();
         return new Accessors.Int64Value(a & b);
      }
      /// <summary>
      /// Convert.ToInt64 accepts any convertible value and maps null to 0. It rounds fractional
      /// numbers to the nearest even integer, so 2.5 gives 2. It throws OverflowException for
      /// values out of range.
      /// </summary>
      public override void Assign(object value) {
         longValue = System.Convert.ToInt64(value);
      }
      public override byte AsByte() {
         return (byte)longValue;
      }
      /// <summary>
      /// Follows the same flag scheme as Add. In the unsigned case the wrapped ulong product is
      /// reinterpreted as long.
      /// </summary>
      public static Accessors.StackValue Multiply(Accessors.StackValue left, Accessors.StackValue right, bool checkOverflow, bool unsigned) {
         long result;
         if (unsigned) {
            ulong a = left.AsUInt64();
            ulong b = right.AsUInt64();
            ulong product;
            if (!checkOverflow) {
               product = a * b;
            } else {
               product = checked(a * b);
            }
            result = (long)product;
         } else {
            long a = left.AsInt64();
            long b = right.AsInt64();
            if (!checkOverflow) {
               result = a * b;
            } else {
               result = checked(a * b);
            }
         }
         return new Accessors.Int64Value(result);
      }
      /// <summary>
      /// On 32-bit platforms the value is first truncated to its low 32 bits, since the
      /// IntPtr(long) constructor throws OverflowException there for values outside the int range.
      /// </summary>
      public override IntPtr AsIntPtr() {
         long m;
         if (IntPtr.Size == 4) {
            m = (int)longValue;
         } else {
            m = longValue;
         }
         return new IntPtr(m);
      }
      /// <summary>
      /// Two's-complement negation in the default unchecked context, so long.MinValue comes back
      /// unchanged.
      /// </summary>
      public static Accessors.StackValue Negate(Accessors.StackValue value) {
         long k = value.AsInt64();
         return new Accessors.Int64Value(-k);
      }
      /// <summary>
      /// Follows the same rules as the 32-bit Remainder, at 64-bit width: zero divisors throw and
      /// the signed result follows the dividend's sign.
      /// </summary>
      public static Accessors.StackValue Remainder(Accessors.StackValue left, Accessors.StackValue right, bool unsigned) {
         if (unsigned) {
            ulong a = left.AsUInt64();
            ulong b = right.AsUInt64();
            return new Accessors.Int64Value((long)(a % b));
         }
         long x = left.AsInt64();
         long y = right.AsInt64();
         return new Accessors.Int64Value(x % y);
      }
      public override long AsInt64() {
         return longValue;
      }
      public static Accessors.StackValue Subtract(Accessors.StackValue left, Accessors.StackValue right, bool checkOverflow, bool unsigned) {
         long result;
         if (unsigned) {
            ulong a = left.AsUInt64();
            ulong b = right.AsUInt64();
            ulong difference;
            if (!checkOverflow) {
               difference = a - b;
            } else {
               difference = checked(a - b);
            }
            result = (long)difference;
         } else {
            long a = left.AsInt64();
            long b = right.AsInt64();
            if (!checkOverflow) {
               result = a - b;
            } else {
               result = checked(a - b);
            }
         }
         return new Accessors.Int64Value(result);
      }
      /// <summary>
      /// The conversion to float can round: 16777217 (2^24 + 1) reads as 16777216.
      /// </summary>
      public override float AsSingle() {
         return longValue;
      }
      public static Accessors.StackValue BitwiseOr(Accessors.StackValue left, Accessors.StackValue right) {
         long a = left.AsInt64();
         long b = right.AsInt64();
         return new Accessors.Int64Value(a | b);
      }
      public override System.Type GetNativeType() {
         return typeof(long);
      }
   }
   private sealed partial class SingleValue : Accessors.AccessorBase {
      /// <summary>
      /// The stored single-precision payload returned by the accessors of this class.
      /// </summary>
      private float floatValue;
      public override ushort AsUInt16() {
         return (ushort)floatValue;
      }
      public override double AsDouble() {
         return floatValue;
      }
      /// <summary>
      /// When unordered is set, both operands pass through Unwrap before being read as float. The
      /// result uses the 4/8/32 codes.
      /// </summary>
      public static Accessors.StackValue Compare(Accessors.StackValue left, Accessors.StackValue right, bool unordered) {
         Accessors.StackValue first = unordered ? left.Unwrap() : left;
         float a = first.AsSingle();
         Accessors.StackValue second = unordered ? right.Unwrap() : right;
         float b = second.AsSingle();
         int result;
         if (a == b) {
            result = 4;
         } else if (!(a > b)) {
            result = 8;
         } else {
            result = 32;
         }
         return new Accessors.Int32Value(result);
      }
   }
}
