/*
 * Holds a float and works like the double accessor. Its integer, char and pointer conversions cast
 * with truncation toward zero. Add, Subtract, Multiply, Divide and Negate read operands through
 * AsSingle, compute in single precision and return a new SingleValue. ConvertTo is the strict
 * path: each cast there is checked, so NaN and out-of-range values throw OverflowException rather
 * than yield a wrapped result. It tests the pointer targets before its TypeCode switch.
 */
using System;

public partial class Accessors
{
  private sealed partial class SingleValue : AccessorBase
  {
    public override byte AsByte()
    {
      byte resultant = 0;
      float currentValue = floatValue;
      // Casting truncates toward zero, so 2.9f gives 2 and -2.9f gives -2; the other integer and
      // char conversions here work the same way.
      resultant = (byte) currentValue;
      return resultant;
    }
    public override sbyte AsSByte()
    {
      sbyte resultant = 0;
      float currentValue = floatValue;
      resultant = (sbyte) currentValue;
      return resultant;
    }
    public override short AsInt16()
    {
      short resultant = 0;
      float currentValue = floatValue;
      resultant = (short) currentValue;
      return resultant;
    }
    public override int AsInt32()
    {
      int resultant = 0;
      float currentValue = floatValue;
      resultant = (int) currentValue;
      return resultant;
    }
    public override uint AsUInt32()
    {
      uint resultant = 0;
      float currentValue = floatValue;
      resultant = (uint) currentValue;
      return resultant;
    }
    public override long AsInt64()
    {
      long resultant = 0;
      float currentValue = floatValue;
      resultant = (long) currentValue;
      return resultant;
    }
    public override ulong AsUInt64()
    {
      ulong resultant = 0;
      float currentValue = floatValue;
      resultant = (ulong) currentValue;
      return resultant;
    }
    public override char AsChar()
    {
      char resultant = '\0';
      float currentValue = floatValue;
      resultant = (char) currentValue;
      return resultant;
    }
    public override float AsSingle()
    {
      float resultant = 0;
      float currentValue = floatValue;
      resultant = currentValue;
      return resultant;
    }
    public override bool AsBoolean()
    {
      bool resultant = false;
      float currentValue = floatValue;
      // Only zero, positive or negative, gives false; any other value, NaN included, gives true.
      resultant = System.Convert.ToBoolean(currentValue);
      return resultant;
    }
    public override IntPtr AsIntPtr()
    {
      long resultant = 0;
      // On a 4-byte platform the value goes through int first, so the result fits a 32-bit IntPtr
      // before it is widened back to long.
      if (IntPtr.Size == 4) {
        resultant = (int) floatValue;
      }
      else {
        resultant = (long) floatValue;
      }
      return new IntPtr(resultant);
    }
    public override UIntPtr AsUIntPtr()
    {
      ulong resultant = 0;
      if (IntPtr.Size == 4) {
        // Same split as AsIntPtr, using uint on a 4-byte platform.
        resultant = (uint) floatValue;
      }
      else {
        resultant = (ulong) floatValue;
      }
      return new UIntPtr(resultant);
    }
    public override object GetObject()
    {
      object resultant = default(object);
      float currentValue = floatValue;
      resultant = currentValue;
      return resultant;
    }
    public override TypeCode GetTypeCode()
    {
      TypeCode resultant = 0;
      resultant = TypeCode.Single;
      return resultant;
    }
    public override Type GetNativeType()
    {
      Type resultant = default(Type);
      resultant = typeof(float);
      return resultant;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      float currentValue = floatValue;
      resultant = new SingleValue(currentValue);
      return resultant;
    }
    public override void Assign(object UniqueObj)
    {
      // Convert.ToSingle rounds a double to the nearest float, parses strings with the current
      // culture and turns null into 0.
      floatValue = System.Convert.ToSingle(UniqueObj);
    }
    public override object ConvertTo(Type targetType, bool treatAsUnsigned)
    {
      // IntPtr and UIntPtr are tested first because Type.GetTypeCode reports them as
      // TypeCode.Object, which the switch would send to its throwing default.
      if (targetType == typeof(IntPtr)) {
        // The checked cast throws OverflowException for NaN or for values beyond the range of
        // long.
        return new IntPtr(checked((long) floatValue));
      }
      if (targetType == typeof(UIntPtr)) {
        return new UIntPtr(checked((ulong) floatValue));
      }
      switch (Type.GetTypeCode(targetType)) {
        case TypeCode.SByte:
          if (treatAsUnsigned) {
            // With treatAsUnsigned, a checked cast to uint comes first, so negative values throw
            // there. A checked cast to sbyte follows, so only 0 through 127 succeed: 5.7f gives 5
            // and 200f throws.
            return checked((sbyte) checked((uint) floatValue));
          }
          return checked((sbyte) floatValue);
        case TypeCode.Byte:
          // Example: 3.9f gives 3, while 300f or -1f throws OverflowException.
          return checked((byte) floatValue);
        case TypeCode.Int16:
          if (treatAsUnsigned) {
            // The same two checked steps as for SByte, so only 0 through 32767 succeed.
            return checked((short) checked((uint) floatValue));
          }
          return checked((short) floatValue);
        case TypeCode.UInt16:
          return checked((ushort) floatValue);
        case TypeCode.Int32:
          return checked((int) floatValue);
        case TypeCode.UInt32:
          return checked((uint) floatValue);
        case TypeCode.Int64:
          return checked((long) floatValue);
        case TypeCode.UInt64:
          return checked((ulong) floatValue);
        // Any target not listed above throws.
        default:
          throw new ArgumentException();
      }
    }
    public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
    {
      // Operands are read as float, so a double operand is narrowed first; 1e40 would become
      // infinity before the subtraction.
      float leftValue = (unwrap ? left.Unwrap() : left).AsSingle();
      float rightValue = (unwrap ? right.Unwrap() : right).AsSingle();
      return new SingleValue(leftValue - rightValue);
    }
    public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
    {
      float leftValue = (unwrap ? left.Unwrap() : left).AsSingle();
      float rightValue = (unwrap ? right.Unwrap() : right).AsSingle();
      return new SingleValue(leftValue * rightValue);
    }
    public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
    {
      float leftValue = (unwrap ? left.Unwrap() : left).AsSingle();
      float rightValue = (unwrap ? right.Unwrap() : right).AsSingle();
      return new SingleValue(leftValue + rightValue);
    }
    public static StackValue Negate(StackValue operand)
    {
      // Unlike the binary operations, the operand is read with no Unwrap step.
      float operandValue = operand.AsSingle();
      return new SingleValue(-operandValue);
    }
    public static StackValue Divide(StackValue left, StackValue right, bool unwrap)
    {
      float leftValue = (unwrap ? left.Unwrap() : left).AsSingle();
      float rightValue = (unwrap ? right.Unwrap() : right).AsSingle();
      // Division follows IEEE rules, so dividing by zero gives infinity or NaN and does not throw.
      return new SingleValue(leftValue / rightValue);
    }
  }
}
