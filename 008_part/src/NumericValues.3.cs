/*
 * Implements the floating-point and string entries of the value model. SingleValue and DoubleValue
 * each pair conversions of their stored number with static Add, Subtract, Multiply, Divide,
 * Compare and Negate helpers. Each helper takes StackValue operands and, for two-operand helpers
 * with byReference set, first resolves each operand through AsReference. It then reads the
 * operands as float or double. Arithmetic results come back as a new value of the same kind, and
 * Compare returns an Int32Value. The As... conversions use unchecked casts that drop the fraction,
 * whereas SingleValue.ConvertTo uses checked casts and throws when the result does not fit.
 * StringValue holds a string reference and exposes it through the object and string accessors.
 */
using System;


public partial class NumericValues
{
    private sealed partial class SingleValue : ConvertibleValue
    {
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        /// <summary>
        /// Drops the fraction toward zero, so 2.7f gives 2 and -2.7f gives -2.
        /// </summary>
        public override int AsInt32()
        {
            float value = singleValue;
            return (int)value;
        }

        public override short AsInt16()
        {
            float value = singleValue;
            return (short)value;
        }

        /// <summary>
        /// Reads the operand through AsSingle, so any StackValue with a float view can be negated.
        /// Negating 0f gives -0f.
        /// </summary>
        public static StackValue Negate(StackValue operand)
        {
            return new SingleValue(-operand.AsSingle());
        }

        public override ushort AsUInt16()
        {
            // Drops the fraction, so 65535.9f gives 65535.
            return (ushort)singleValue;
        }

        public override sbyte AsSByte()
        {
            float value = singleValue;
            return (sbyte)value;
        }

        public override Type ResolveType()
        {
            return typeof(float);
        }

        /// <summary>
        /// Chooses the width from the process pointer size. In a 32-bit process the float goes
        /// through int, otherwise through long, so 3.9f gives a pointer value of 3 either way.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            long value = (IntPtr.Size != 4) ? ((long)singleValue) : ((int)singleValue);
            return new IntPtr(value);
        }

        /// <summary>
        /// With byReference set, each operand is replaced by its AsReference result before it is
        /// read as a float; without it, the operands are read directly. Both isChecked branches do
        /// the same IEEE addition, so overflow gives infinity instead of an exception: 3.4e38f +
        /// 3.4e38f gives +infinity.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool isChecked, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            float leftValue = first.AsSingle();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            float rightValue = second.AsSingle();
            float result;
            if (!isChecked)
            {
                result = leftValue + rightValue;
            }
            else
            {
                result = leftValue + rightValue;
            }

            return new SingleValue(result);
        }

        public override long AsInt64()
        {
            float value = singleValue;
            return (long)value;
        }

        /// <summary>
        /// Resolves and reads operands the same way as Add, with the right operand subtracted from
        /// the left, so 1f - 0.25f gives 0.75f.
        /// </summary>
        public static StackValue Subtract(StackValue left, StackValue right, bool isChecked, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            float leftValue = first.AsSingle();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            float rightValue = second.AsSingle();
            float result;
            if (!isChecked)
            {
                result = leftValue - rightValue;
            }
            else
            {
                result = leftValue - rightValue;
            }

            return new SingleValue(result);
        }

        /// <summary>
        /// Convert.ToBoolean maps 0 and -0 to false and every other value to true, so 0.5f gives
        /// true.
        /// </summary>
        public override bool AsBoolean()
        {
            float value = singleValue;
            return Convert.ToBoolean(value);
        }

        public override void SetObject(object value)
        {
            float converted = Convert.ToSingle(value);
            singleValue = converted;
        }

        public override char AsChar()
        {
            // Goes through ushort before char, so 65.9f becomes 65, which is 'A'.
            return (char)(ushort)singleValue;
        }

        /// <summary>
        /// Resolves operands as Add does and multiplies in float precision. An overflowing product
        /// such as 1e20f * 1e20f gives infinity rather than throwing.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool isChecked, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            float leftValue = first.AsSingle();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            float rightValue = second.AsSingle();
            float result;
            if (!isChecked)
            {
                result = leftValue * rightValue;
            }
            else
            {
                result = leftValue * rightValue;
            }

            return new SingleValue(result);
        }

        public override uint AsUInt32()
        {
            float value = singleValue;
            return (uint)value;
        }

        public override ulong AsUInt64()
        {
            float value = singleValue;
            return (ulong)value;
        }

        /// <summary>
        /// Returns 1, 0 or -1 as an Int32Value. Every comparison with NaN is false, so a NaN on
        /// either side falls through to -1. Also, -0f and 0f compare equal and give 0.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            float leftValue = first.AsSingle();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            float rightValue = second.AsSingle();
            if (leftValue > rightValue)
            {
                return new Int32Value(1);
            }

            if (leftValue == rightValue)
            {
                return new Int32Value(0);
            }

            return new Int32Value(-1);
        }

        public override StackValue Duplicate()
        {
            return new SingleValue(singleValue);
        }

        /// <summary>
        /// Takes no isChecked flag. Float division by zero does not throw, so 1f / 0f gives
        /// +infinity and 0f / 0f gives NaN.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            float leftValue = first.AsSingle();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            float rightValue = second.AsSingle();
            return new SingleValue(leftValue / rightValue);
        }

        public override float AsSingle()
        {
            return singleValue;
        }

        public override byte AsByte()
        {
            float value = singleValue;
            return (byte)value;
        }

        /// <summary>
        /// Unlike the As... methods, every cast here is checked. It throws OverflowException when
        /// the value, with its fraction dropped, does not fit the target, and also for NaN. For
        /// example, 255.9f converts to a Byte as 255, while 300f throws.
        /// </summary>
        public override object ConvertTo(Type type, bool isUnsigned)
        {
            // IntPtr and UIntPtr are tested before the switch because Type.GetTypeCode reports
            // Object for them, which would otherwise reach the default case.
            if (type == typeof(IntPtr))
            {
                return new IntPtr(checked((long)singleValue));
            }

            if (type == typeof(UIntPtr))
            {
                return new UIntPtr(checked((ulong)singleValue));
            }

            switch (Type.GetTypeCode(type))
            {
            case TypeCode.SByte:
                // With isUnsigned set, the value first goes through a checked uint cast, so
                // negative inputs throw. The result must then also fit the signed target: 100f
                // gives 100, but 200f throws.
                if (!isUnsigned)
                {
                    return checked((sbyte)singleValue);
                }
                return checked((sbyte)(uint)singleValue);
            case TypeCode.Byte:
                return checked((byte)singleValue);
            case TypeCode.Int16:
                if (!isUnsigned)
                {
                    return checked((short)singleValue);
                }
                return checked((short)(uint)singleValue);
            case TypeCode.UInt16:
                return checked((ushort)singleValue);
            case TypeCode.Int32:
                return checked((int)singleValue);
            case TypeCode.UInt32:
                return checked((uint)singleValue);
            case TypeCode.UInt64:
                return checked((ulong)singleValue);
            // Any type code not listed above throws ArgumentException.
            default:
                throw new ArgumentException();
            }
        }

        public override object GetObject()
        {
            float value = singleValue;
            return value;
        }

        public override double AsDouble()
        {
            // Widening float to double is exact, so 0.1f becomes 0.100000001490116..., not 0.1.
            return singleValue;
        }

        public override UIntPtr AsNativeUInt()
        {
            // In a 32-bit process the value has its fraction dropped through uint, otherwise
            // through ulong. Either result is widened to ulong before the pointer is built.
            ulong value = (IntPtr.Size != 4) ? ((ulong)singleValue) : ((uint)singleValue);
            return new UIntPtr(value);
        }

        public SingleValue(float value)
        {
            singleValue = value;
        }
    }

    private sealed partial class DoubleValue : ConvertibleValue
    {
        /// <summary>
        /// The stored number. SetObject replaces it only from a boxed double.
        /// </summary>
        private double doubleValue;

        public override object GetObject()
        {
            return doubleValue;
        }

        /// <summary>
        /// Same operand resolution as SingleValue.Multiply, in double precision. Both isChecked
        /// paths compute the same product, and overflow gives infinity.
        /// </summary>
        public static StackValue Multiply(StackValue left, StackValue right, bool isChecked, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            double leftValue = first.AsDouble();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            double rightValue = second.AsDouble();
            if (!isChecked)
            {
                return new DoubleValue(leftValue * rightValue);
            }

            double result = leftValue * rightValue;
            return new DoubleValue(result);
        }

        public override IntPtr ToIntPtr()
        {
            // Same pointer-size choice as SingleValue.ToIntPtr, so -7.9 gives -7.
            long value = (IntPtr.Size != 4) ? ((long)doubleValue) : ((int)doubleValue);
            return new IntPtr(value);
        }

        public override long AsInt64()
        {
            double value = doubleValue;
            return (long)value;
        }

        public override bool AsBoolean()
        {
            double value = doubleValue;
            return Convert.ToBoolean(value);
        }

        public override StackValue Duplicate()
        {
            return new DoubleValue(doubleValue);
        }

        public override char AsChar()
        {
            // Goes through ushort before char, so 66.5 becomes 'B'.
            return (char)(ushort)doubleValue;
        }

        public override short AsInt16()
        {
            return (short)doubleValue;
        }

        public override ulong AsUInt64()
        {
            double value = doubleValue;
            return (ulong)value;
        }

        /// <summary>
        /// Takes no isChecked flag. Dividing by 0.0 gives infinity or NaN instead of throwing.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            double leftValue = first.AsDouble();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            double rightValue = second.AsDouble();
            double result = leftValue / rightValue;
            return new DoubleValue(result);
        }

        public override byte AsByte()
        {
            return (byte)doubleValue;
        }

        /// <summary>
        /// Same operand resolution as the other helpers. Either isChecked value gives the plain
        /// IEEE sum, so 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        public static StackValue Add(StackValue left, StackValue right, bool isChecked, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            double leftValue = first.AsDouble();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            double rightValue = second.AsDouble();
            double result;
            if (!isChecked)
            {
                result = leftValue + rightValue;
            }
            else
            {
                result = leftValue + rightValue;
            }

            return new DoubleValue(result);
        }

        public override double AsDouble()
        {
            return doubleValue;
        }

        public override sbyte AsSByte()
        {
            double value = doubleValue;
            return (sbyte)value;
        }

        public override ushort AsUInt16()
        {
            double value = doubleValue;
            return (ushort)value;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }

        public override int AsInt32()
        {
            double value = doubleValue;
            return (int)value;
        }

        /// <summary>
        /// Same three-way result as SingleValue.Compare: NaN on either side gives -1, and 0.0
        /// against -0.0 gives 0.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            double leftValue = first.AsDouble();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            double rightValue = second.AsDouble();
            if (leftValue > rightValue)
            {
                return new Int32Value(1);
            }

            if (leftValue == rightValue)
            {
                return new Int32Value(0);
            }

            return new Int32Value(-1);
        }

        public override void SetObject(object value)
        {
            // Unlike the other SetObject methods, this unboxes directly. Only a boxed double
            // works: a boxed int or float throws InvalidCastException, and null throws
            // NullReferenceException.
            double converted = (double)value;
            doubleValue = converted;
        }

        public static StackValue Negate(StackValue operand)
        {
            // Reads the operand through AsDouble, so a float or integer entry is widened before
            // being negated.
            return new DoubleValue(-operand.AsDouble());
        }

        public override uint AsUInt32()
        {
            double value = doubleValue;
            return (uint)value;
        }

        public override float AsSingle()
        {
            // Narrowing rounds to the nearest float, and values beyond float range, such as 1e300,
            // become infinity.
            return (float)doubleValue;
        }

        public static StackValue Subtract(StackValue left, StackValue right, bool isChecked, bool byReference)
        {
            StackValue first;
            if (!byReference)
            {
                first = left;
            }
            else
            {
                first = left.AsReference();
            }

            double leftValue = first.AsDouble();
            StackValue second;
            if (!byReference)
            {
                second = right;
            }
            else
            {
                second = right.AsReference();
            }

            double rightValue = second.AsDouble();
            if (!isChecked)
            {
                return new DoubleValue(leftValue - rightValue);
            }

            return new DoubleValue(leftValue - rightValue);
        }

        public override UIntPtr AsNativeUInt()
        {
            // Same pointer-size choice as SingleValue.AsNativeUInt, with the fraction dropped
            // through uint or ulong.
            ulong value = (IntPtr.Size != 4) ? ((ulong)doubleValue) : ((uint)doubleValue);
            return new UIntPtr(value);
        }
    }

    /// <summary>
    /// Holds one string reference, which may be null.
    /// </summary>
    private sealed class StringValue : ConvertibleValue
    {
        private string text;

        public override bool AsBoolean()
        {
            // Any non-null string, even an empty one, gives true. Only null gives false.
            return text != null;
        }

        public override string ToString()
        {
            // Returns the stored reference, so the result is null when no text is held.
            return text;
        }

        public override void SetObject(object value)
        {
            string converted;
            // Null is kept as null rather than passed to Convert.ToString. Other values become
            // their string form, so 42 becomes "42".
            if (value == null)
            {
                converted = null;
            }
            else
            {
                converted = Convert.ToString(value);
            }

            text = converted;
        }

        public override TypeCode GetTypeCode()
        {
            // Reports TypeCode.Object, not TypeCode.String.
            return TypeCode.Object;
        }

        public override object GetObject()
        {
            return text;
        }

        public override StackValue Duplicate()
        {
            // Shares the reference. Strings cannot change in place, and SetObject replaces only
            // its own instance's reference, so the copies stay independent.
            return new StringValue(text);
        }

        public StringValue(string value)
        {
            text = value;
        }
    }
}
