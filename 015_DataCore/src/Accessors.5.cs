/*
 * Holds a 16-bit unsigned value and converts it to the other small integer types by casts.
 * AsPrimitive promotes it to a new Int32Value through AsInt32, which zero-extends, so the value
 * never turns negative on the way.
 */
using System;

public partial class Accessors
{
  private sealed class UInt16Value : StackValue
  {
    private ushort ushortValue;
    public override byte AsByte()
    {
      byte resultant = 0;
      ushort currentValue = ushortValue;
      resultant = (byte) currentValue;
      return resultant;
    }
    public override sbyte AsSByte()
    {
      sbyte resultant = 0;
      ushort currentValue = ushortValue;
      // In an unchecked context only the low 8 bits are kept and read as signed, so 300 gives 44
      // and 200 gives -56.
      resultant = (sbyte) currentValue;
      return resultant;
    }
    public override short AsInt16()
    {
      short resultant = 0;
      ushort currentValue = ushortValue;
      // In an unchecked context values above 32767 wrap negative, so 65535 gives -1.
      resultant = (short) currentValue;
      return resultant;
    }
    public override ushort AsUInt16()
    {
      ushort resultant = 0;
      ushort currentValue = ushortValue;
      resultant = currentValue;
      return resultant;
    }
    public override int AsInt32()
    {
      int resultant = 0;
      ushort currentValue = ushortValue;
      // Widening keeps the value, so 65535 stays 65535 and does not become -1.
      resultant = (int) currentValue;
      return resultant;
    }
    public override uint AsUInt32()
    {
      uint resultant = 0;
      ushort currentValue = ushortValue;
      resultant = (uint) currentValue;
      return resultant;
    }
    public override object GetObject()
    {
      object resultant = default(object);
      ushort currentValue = ushortValue;
      resultant = currentValue;
      return resultant;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      ushort currentValue = ushortValue;
      resultant = new UInt16Value(currentValue);
      return resultant;
    }
    public override AccessorBase AsPrimitive()
    {
      return new Int32Value(this.AsInt32());
    }
    public override void Assign(object UniqueObj)
    {
      // Convert.ToUInt16 throws OverflowException for negative input or input above 65535, rounds
      // fractions to the nearest even integer, and turns null into 0.
      ushortValue = System.Convert.ToUInt16(UniqueObj);
    }
    public UInt16Value(ushort val)
    {
      ushortValue = val;
    }
  }
}
