/*
 * Wraps single primitive values (float, double, string, short, ushort, bool, char) as nested stack
 * values that override StackValue or DynamicValue conversions, so a caller can read any wrapper as
 * another primitive without knowing its kind. The float and double wrappers also provide static
 * arithmetic and comparison helpers: each coerces both operands to its own width, first passing
 * them through ToUnsigned when the unsigned flag is set, and returns a fresh wrapper rather than
 * changing an operand. The short, ushort and bool wrappers widen to Int32Value. Comparisons return
 * an Int32Value code.
 */
using System;

public partial class CallDispatcher {
	private sealed partial class ArrayAccessFactory : DynamicValue {
		public override StackValue Copy() { return new ArrayAccessFactory(Value); }
		/// <summary>
		/// The cast truncates toward zero, so 2.9f gives 2 and -2.9f gives -2.
		/// </summary>
		public override int ToInt322() { return (int)Value; }
		/// <summary>
		/// Returns 16 when the values are equal, 64 when left is greater, and 8 otherwise. Because
		/// NaN fails both tests, any NaN operand yields 8. For example, 2.5f against 1.0f gives 64.
		/// </summary>
		public static StackValue CompareSingle(StackValue left, StackValue right, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; float leftValue = leftOperand.ToSingle(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; float rightValue = rightOperand.ToSingle(); int result; if (leftValue == rightValue) result = 16; else if (leftValue > rightValue) result = 64; else result = 8; return new Int32Value(result); }
		public override ushort ToUInt16() { return (ushort)Value; }
		/// <summary>
		/// Float division raises no exception on a zero divisor: 1f / 0f yields positive infinity
		/// and 0f / 0f yields NaN.
		/// </summary>
		public static StackValue Divide(StackValue left, StackValue right, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; float leftValue = leftOperand.ToSingle(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; float rightValue = rightOperand.ToSingle(); return new ArrayAccessFactory(leftValue / rightValue); }
		/// <summary>
		/// Convert.ToBoolean on a float is true for any nonzero value.
		/// </summary>
		public override bool ToBoolean() { return Convert.ToBoolean(Value); }
		public override sbyte ToSByte() { return (sbyte)Value; }
		/// <summary>
		/// On a 4-byte pointer size the value is truncated to int before widening to long, so the
		/// IntPtr gets a 32-bit value; 3.9f becomes 3 on either size.
		/// </summary>
		public override IntPtr ToIntPtr() { long result = IntPtr.Size == 4 ? (int)Value : (long)Value; return new IntPtr(result); }
		public override byte ToByte() { return (byte)Value; }
		/// <summary>
		/// Same split as ToIntPtr, truncating through uint when the pointer size is 4.
		/// </summary>
		public override UIntPtr ToNativeUInt() { ulong result = IntPtr.Size != 4 ? (ulong)Value : (uint)Value; return new UIntPtr(result); }
		public override double ToDouble() { return Value; }
		public override short ToInt16() { return (short)Value; }
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; float leftValue = leftOperand.ToSingle(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; float rightValue = rightOperand.ToSingle(); return new ArrayAccessFactory(leftValue * rightValue); }
		/// <summary>
		/// Goes through ushort so the result is a UTF-16 code unit; 65.7f truncates to 65, which is
		/// 'A'.
		/// </summary>
		public override char ToChar() { return (char)(ushort)Value; }
		public override uint ToUInt32() { return (uint)Value; }
		/// <summary>
		/// Reads the operand through ToSingle, so any StackValue can be negated; the result is
		/// always this float wrapper.
		/// </summary>
		public static StackValue Negate(StackValue operand) { return new ArrayAccessFactory(-operand.ToSingle()); }
		public override ulong ToUInt64() { return (ulong)Value; }
		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; float leftValue = leftOperand.ToSingle(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; float rightValue = rightOperand.ToSingle(); return new ArrayAccessFactory(leftValue - rightValue); }
		/// <summary>
		/// Every cast is checked, so an out-of-range value throws OverflowException; for example,
		/// 300f to Byte throws. With fromUnsigned, SByte and Int16 targets cast through uint first,
		/// so a negative value throws there too. Any type code not listed throws ArgumentException.
		/// </summary>
		public override object ConvertTo(Type targetType, bool fromUnsigned) { if (targetType == typeof(IntPtr)) return new IntPtr(checked((long)Value)); if (targetType == typeof(UIntPtr)) return new UIntPtr(checked((ulong)Value)); switch (Type.GetTypeCode(targetType)) { case TypeCode.SByte: return fromUnsigned ? checked((sbyte)(uint)Value) : checked((sbyte)Value); case TypeCode.Byte: return checked((byte)Value); case TypeCode.Int16: return fromUnsigned ? checked((short)(uint)Value) : checked((short)Value); case TypeCode.UInt16: return checked((ushort)Value); case TypeCode.Int32: return checked((int)Value); case TypeCode.UInt32: return checked((uint)Value); case TypeCode.UInt64: return checked((ulong)Value); default: throw new ArgumentException(); } }
		/// <summary>
		/// Convert.ToSingle accepts any convertible boxed value, such as an int or a string holding
		/// a number, not only a boxed float.
		/// </summary>
		public override void SetValue(object value) { Value = Convert.ToSingle(value); }
		public override float ToSingle() { return Value; }
		public override long ToInt642() { return (long)Value; }
		public override object GetValue() { return Value; }
	}
	/// <summary>
	/// Double-precision counterpart of the float wrapper, holding its value in doubleValue and
	/// returning DoubleOp from each arithmetic helper.
	/// </summary>
	private sealed class DoubleOp : DynamicValue {
		private double doubleValue;
		public override sbyte ToSByte() { return (sbyte)doubleValue; }
		public static StackValue Negate(StackValue operand) { return new DoubleOp(-operand.ToDouble()); }
		public static StackValue Divide(StackValue left, StackValue right, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; double leftValue = leftOperand.ToDouble(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; double rightValue = rightOperand.ToDouble(); return new DoubleOp(leftValue / rightValue); }
		public override TypeCode GetTypeCode() { return TypeCode.Double; }
		public override Type GetClrType() { return typeof(double); }
		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; double leftValue = leftOperand.ToDouble(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; double rightValue = rightOperand.ToDouble(); return new DoubleOp(leftValue + rightValue); }
		public override ushort ToUInt16() { return (ushort)doubleValue; }
		public override bool ToBoolean() { return Convert.ToBoolean(doubleValue); }
		public override ulong ToUInt64() { return (ulong)doubleValue; }
		public override uint ToUInt32() { return (uint)doubleValue; }
		public override long ToInt642() { return (long)doubleValue; }
		public override StackValue Copy() { return new DoubleOp(doubleValue); }
		public override float ToSingle() { return (float)doubleValue; }
		/// <summary>
		/// The direct unboxing cast throws InvalidCastException unless the object is a boxed
		/// double; a boxed int or float fails here.
		/// </summary>
		public override void SetValue(object value) { doubleValue = (double)value; }
		/// <summary>
		/// Uses the same result codes as the float comparison: 16 for equal, 64 for left greater,
		/// and 8 otherwise, including any NaN operand.
		/// </summary>
		public static StackValue CompareDouble(StackValue left, StackValue right, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; double leftValue = leftOperand.ToDouble(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; double rightValue = rightOperand.ToDouble(); int result; if (leftValue == rightValue) result = 16; else if (leftValue > rightValue) result = 64; else result = 8; return new Int32Value(result); }
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; double leftValue = leftOperand.ToDouble(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; double rightValue = rightOperand.ToDouble(); return new DoubleOp(leftValue * rightValue); }
		public override int ToInt322() { return (int)doubleValue; }
		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unsigned) { StackValue leftOperand = unsigned ? left.ToUnsigned() : left; double leftValue = leftOperand.ToDouble(); StackValue rightOperand = unsigned ? right.ToUnsigned() : right; double rightValue = rightOperand.ToDouble(); return new DoubleOp(leftValue - rightValue); }
		public override double ToDouble() { return doubleValue; }
		public override object GetValue() { return doubleValue; }
		/// <summary>
		/// The condition is written in reverse order from the float version, but the result is the
		/// same: truncate through int only when the pointer size is 4.
		/// </summary>
		public override IntPtr ToIntPtr() { long result = IntPtr.Size != 4 ? (long)doubleValue : (int)doubleValue; return new IntPtr(result); }
		public override short ToInt16() { return (short)doubleValue; }
		public override UIntPtr ToNativeUInt() { ulong result = IntPtr.Size != 4 ? (ulong)doubleValue : (uint)doubleValue; return new UIntPtr(result); }
		public override byte ToByte() { return (byte)doubleValue; }
		/// <summary>
		/// Truncates through ushort first, as the float wrapper does.
		/// </summary>
		public override char ToChar() { return (char)(ushort)doubleValue; }
		public DoubleOp(double value) { doubleValue = value; }
	}
	private sealed partial class StringOp : DynamicValue {
		private string stringValue;
		public override StackValue Copy() { return new StringOp(stringValue); }
		public override string ToString() { return stringValue; }
		/// <summary>
		/// Reports TypeCode.Object rather than TypeCode.String for the wrapped string.
		/// </summary>
		public override TypeCode GetTypeCode() { return TypeCode.Object; }
		/// <summary>
		/// A null input stays null; any other value is turned into a string by Convert.ToString.
		/// </summary>
		public override void SetValue(object value) { stringValue = value == null ? null : Convert.ToString(value); }
		public override object GetValue() { return stringValue; }
		/// <summary>
		/// True for any non-null string, whatever its content.
		/// </summary>
		public override bool ToBoolean() { return stringValue != null; }
	}
	/// <summary>
	/// Holds a 16-bit signed value; other primitive reads are plain unchecked casts from it.
	/// </summary>
	private sealed class Int16Op : StackValue {
		private short shortValue;
		public override int ToInt322() { return shortValue; }
		/// <summary>
		/// The unchecked cast sign-extends, so -1 becomes 4294967295.
		/// </summary>
		public override uint ToUInt32() { return (uint)shortValue; }
		public override StackValue Copy() { return new Int16Op(shortValue); }
		public override byte ToByte() { return (byte)shortValue; }
		public override Type GetClrType() { return typeof(short); }
		public override object GetValue() { return shortValue; }
		/// <summary>
		/// Widening goes through ToInt322, which sign-extends the short value into a 32-bit
		/// Int32Value.
		/// </summary>
		public override DynamicValue Widen() { return new Int32Value(ToInt322()); }
		public override sbyte ToSByte() { return (sbyte)shortValue; }
		public override short ToInt16() { return shortValue; }
		public override ushort ToUInt16() { return (ushort)shortValue; }
		public override void SetValue(object value) { shortValue = Convert.ToInt16(value); }
		public Int16Op(short value) { shortValue = value; }
	}
	/// <summary>
	/// Holds a 16-bit unsigned value; other primitive reads are plain casts from it.
	/// </summary>
	private sealed class UInt16Op : StackValue {
		private ushort ushortValue;
		public override byte ToByte() { return (byte)ushortValue; }
		public override uint ToUInt32() { return ushortValue; }
		public override ushort ToUInt16() { return ushortValue; }
		public override StackValue Copy() { return new UInt16Op(ushortValue); }
		public override void SetValue(object value) { ushortValue = Convert.ToUInt16(value); }
		/// <summary>
		/// The ushort value is zero-extended, so 65535 stays 65535 in the Int32Value.
		/// </summary>
		public override DynamicValue Widen() { return new Int32Value(ToInt322()); }
		/// <summary>
		/// Keeps only the low 8 bits, so 200 becomes -56.
		/// </summary>
		public override sbyte ToSByte() { return (sbyte)ushortValue; }
		public override object GetValue() { return ushortValue; }
		public override int ToInt322() { return ushortValue; }
		/// <summary>
		/// Values above 32767 wrap, so 40000 becomes -25536.
		/// </summary>
		public override short ToInt16() { return (short)ushortValue; }
		public UInt16Op(ushort value) { ushortValue = value; }
	}
	private sealed partial class BoolValue : StackValue {
		private bool boolValue;
		public override object GetValue() { return boolValue; }
		public override DynamicValue Widen() { return new Int32Value(ToInt322()); }
		public override StackValue Copy() { return new BoolValue(boolValue); }
		public override Type GetClrType() { return typeof(bool); }
		/// <summary>
		/// Maps true to 1 and false to 0, which Widen then places in an Int32Value.
		/// </summary>
		public override int ToInt322() { return boolValue ? 1 : 0; }
		/// <summary>
		/// Convert.ToBoolean also accepts numbers and treats any nonzero value as true.
		/// </summary>
		public override void SetValue(object value) { boolValue = Convert.ToBoolean(value); }
	}
	private sealed partial class CharValue : StackValue {
		/// <summary>
		/// Holds the wrapped character for this value.
		/// </summary>
		private char charValue;
	}
}
