/*
 * Holds a single UTF-16 code unit, converts it to byte or sbyte by casts, clones it into a new
 * instance and reports char as its native type.
 */
using System;

public partial class Accessors
{
  private sealed partial class CharValue : StackValue
  {
    private char charValue;
    public override byte AsByte()
    {
      byte resultant = 0;
      char currentValue = charValue;
      // In an unchecked context only the low 8 bits of the code are kept, so code 321 gives 65.
      resultant = (byte) currentValue;
      return resultant;
    }
    public override sbyte AsSByte()
    {
      sbyte resultant = 0;
      char currentValue = charValue;
      resultant = (sbyte) currentValue;
      return resultant;
    }
    public override Type GetNativeType()
    {
      Type resultant = default(Type);
      resultant = typeof(char);
      return resultant;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      char currentValue = charValue;
      resultant = new CharValue(currentValue);
      return resultant;
    }
    public override void Assign(object UniqueObj)
    {
      // Convert.ToChar accepts a one-character string or an integer from 0 to 65535 and turns null
      // into '\0'. Longer strings throw FormatException.
      charValue = System.Convert.ToChar(UniqueObj);
    }
  }
}
