/*
 * Holds a 16-bit signed value and converts it to smaller and wider integer types by plain casts.
 * AsPrimitive promotes it to a new Int32Value through AsInt32, which keeps the sign. Clone copies
 * the value into a new instance.
 */
using System;

public partial class Accessors
{
  private sealed partial class Int16Value : StackValue
  {
    private short shortValue;
    public override byte AsByte()
    {
      byte resultant = 0;
      short currentValue = shortValue;
      // In an unchecked context the cast keeps only the low 8 bits, so -1 gives 255 and 300 gives
      // 44.
      resultant = (byte) currentValue;
      return resultant;
    }
    public override sbyte AsSByte()
    {
      sbyte resultant = 0;
      short currentValue = shortValue;
      resultant = (sbyte) currentValue;
      return resultant;
    }
    public override short AsInt16()
    {
      short resultant = 0;
      short currentValue = shortValue;
      resultant = currentValue;
      return resultant;
    }
    public override ushort AsUInt16()
    {
      ushort resultant = 0;
      short currentValue = shortValue;
      // In an unchecked context negative values wrap around, so -1 gives 65535.
      resultant = (ushort) currentValue;
      return resultant;
    }
    public override int AsInt32()
    {
      int resultant = 0;
      short currentValue = shortValue;
      // Widening sign-extends, so -1 stays -1.
      resultant = (int) currentValue;
      return resultant;
    }
    public override uint AsUInt32()
    {
      uint resultant = 0;
      short currentValue = shortValue;
      // The cast sign-extends before it reinterprets the bits, so in an unchecked context -1 gives
      // 4294967295.
      resultant = (uint) currentValue;
      return resultant;
    }
    public override object GetObject()
    {
      object resultant = default(object);
      short currentValue = shortValue;
      resultant = currentValue;
      return resultant;
    }
    public override Type GetNativeType()
    {
      Type resultant = default(Type);
      resultant = typeof(short);
      return resultant;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      short currentValue = shortValue;
      resultant = new Int16Value(currentValue);
      return resultant;
    }
    public override AccessorBase AsPrimitive()
    {
      return new Int32Value(this.AsInt32());
    }
    public override void Assign(object UniqueObj)
    {
      // Convert.ToInt16 rounds fractions to the nearest even integer (2.5 gives 2), throws
      // OverflowException outside -32768 to 32767, and turns null into 0.
      shortValue = System.Convert.ToInt16(UniqueObj);
    }
  }
}
