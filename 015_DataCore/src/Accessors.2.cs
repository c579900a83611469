/*
 * Wraps one double and converts it to each primitive that AccessorBase asks for, mostly by plain
 * C# casts that drop the fraction toward zero. The static Add, Subtract, Multiply and Divide read
 * both operands through AsDouble, after Unwrap when asked, and return a new DoubleValue, so the
 * operands are left unchanged. Negate reads its operand through AsDouble without Unwrap. CompareTo
 * reads its operands the same way but returns an Int32Value code. Assign and the constructor are
 * the only code that writes the stored value.
 */
using System;

public partial class Accessors
{
  private sealed class DoubleValue : AccessorBase
  {
    private double doubleValue;
    public override byte AsByte()
    {
      byte resultant = 0;
      double currentValue = doubleValue;
      // Casting a double to an integer type drops the fraction toward zero, so 3.9 gives 3 and
      // -3.9 gives -3; each integer conversion below works the same way.
      resultant = (byte) currentValue;
      return resultant;
    }
    public override sbyte AsSByte()
    {
      sbyte resultant = 0;
      double currentValue = doubleValue;
      resultant = (sbyte) currentValue;
      return resultant;
    }
    public override short AsInt16()
    {
      short resultant = 0;
      double currentValue = doubleValue;
      resultant = (short) currentValue;
      return resultant;
    }
    public override ushort AsUInt16()
    {
      ushort resultant = 0;
      double currentValue = doubleValue;
      resultant = (ushort) currentValue;
      return resultant;
    }
    public override int AsInt32()
    {
      int resultant = 0;
      double currentValue = doubleValue;
      resultant = (int) currentValue;
      return resultant;
    }
    public override uint AsUInt32()
    {
      uint resultant = 0;
      double currentValue = doubleValue;
      resultant = (uint) currentValue;
      return resultant;
    }
    public override long AsInt64()
    {
      long resultant = 0;
      double currentValue = doubleValue;
      resultant = (long) currentValue;
      return resultant;
    }
    public override ulong AsUInt64()
    {
      ulong resultant = 0;
      double currentValue = doubleValue;
      resultant = (ulong) currentValue;
      return resultant;
    }
    public override char AsChar()
    {
      char resultant = '\0';
      double currentValue = doubleValue;
      // The char conversion truncates like the integer casts, so 65.7 gives the character with
      // code 65.
      resultant = (char) currentValue;
      return resultant;
    }
    public override double AsDouble()
    {
      double resultant = 0;
      double currentValue = doubleValue;
      resultant = currentValue;
      return resultant;
    }
    public override float AsSingle()
    {
      float resultant = 0;
      double currentValue = doubleValue;
      // Narrowing rounds to the nearest float, and magnitudes beyond float's range become
      // infinity.
      resultant = (float) currentValue;
      return resultant;
    }
    public override bool AsBoolean()
    {
      bool resultant = false;
      double currentValue = doubleValue;
      // Convert.ToBoolean gives false only for zero, positive or negative, and true for any other
      // value, NaN included.
      resultant = System.Convert.ToBoolean(currentValue);
      return resultant;
    }
    public override IntPtr AsIntPtr()
    {
      long resultant = 0;
      // On a 4-byte platform the value goes through int first, so it fits a 32-bit IntPtr before
      // it is widened back to long for the constructor.
      if (IntPtr.Size == 4) {
        resultant = (int) doubleValue;
      }
      else {
        resultant = (long) doubleValue;
      }
      return new IntPtr(resultant);
    }
    public override UIntPtr AsUIntPtr()
    {
      ulong resultant = 0;
      // Same split as AsIntPtr, using uint on a 4-byte platform.
      if (IntPtr.Size == 4) {
        resultant = (uint) doubleValue;
      }
      else {
        resultant = (ulong) doubleValue;
      }
      return new UIntPtr(resultant);
    }
    public override object GetObject()
    {
      object resultant = default(object);
      double currentValue = doubleValue;
      resultant = currentValue;
      return resultant;
    }
    public override TypeCode GetTypeCode()
    {
      TypeCode resultant = 0;
      resultant = TypeCode.Double;
      return resultant;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      double currentValue = doubleValue;
      // The copy is a separate instance, so a later Assign on either object leaves the other
      // unchanged.
      resultant = new DoubleValue(currentValue);
      return resultant;
    }
    public override void Assign(object UniqueObj)
    {
      // This is an unboxing cast, so the object must be a boxed double: a boxed int or float
      // throws InvalidCastException, and null throws NullReferenceException.
      doubleValue = (double) UniqueObj;
    }
    public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
    {
      // With unwrap set, each operand goes through Unwrap before AsDouble, and each operand's own
      // AsDouble decides how it becomes a double.
      double leftValue = (unwrap ? left.Unwrap() : left).AsDouble();
      double rightValue = (unwrap ? right.Unwrap() : right).AsDouble();
      return new DoubleValue(leftValue + rightValue);
    }
    public static StackValue Negate(StackValue operand)
    {
      // Unlike the binary operations, the operand is read directly, with no Unwrap step.
      double operandValue = operand.AsDouble();
      return new DoubleValue(-operandValue);
    }
    public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
    {
      double leftValue = (unwrap ? left.Unwrap() : left).AsDouble();
      double rightValue = (unwrap ? right.Unwrap() : right).AsDouble();
      return new DoubleValue(leftValue - rightValue);
    }
    public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool unwrap)
    {
      double leftValue = (unwrap ? left.Unwrap() : left).AsDouble();
      double rightValue = (unwrap ? right.Unwrap() : right).AsDouble();
      return new DoubleValue(leftValue * rightValue);
    }
    public static StackValue Divide(StackValue left, StackValue right, bool unwrap)
    {
      double leftValue = (unwrap ? left.Unwrap() : left).AsDouble();
      double rightValue = (unwrap ? right.Unwrap() : right).AsDouble();
      // Division follows IEEE rules, so 1.0 / 0.0 gives positive infinity and 0.0 / 0.0 gives NaN;
      // neither throws.
      return new DoubleValue(leftValue / rightValue);
    }
    public static StackValue CompareTo(StackValue left, StackValue right, bool unwrap)
    {
      double leftValue = (unwrap ? left.Unwrap() : left).AsDouble();
      double rightValue = (unwrap ? right.Unwrap() : right).AsDouble();
      int resultant = 0;
      // Example: 2.0 against 1.0 gives 32, equal values give 4, and 1.0 against 2.0 gives 8. Any
      // comparison with NaN is false, so a NaN on either side also gives 8.
      if (leftValue == rightValue) {
        resultant = 4;
      }
      else if (leftValue > rightValue) {
        resultant = 32;
      }
      else {
        resultant = 8;
      }
      return new Int32Value(resultant);
    }
    public DoubleValue(double val)
    {
      doubleValue = val;
    }
  }
}
