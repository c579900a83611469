/*
 * Holds a boolean and exposes it as the integer 1 or 0. AsPrimitive wraps that integer in a new
 * Int32Value.
 */
using System;

public partial class Accessors
{
  private sealed class BoolValue : StackValue
  {
    private bool boolValue;
    public override void Assign(object State)
    {
      // Convert.ToBoolean maps any nonzero number to true, parses "True" or "False" in any letter
      // case, and turns null into false. Other strings throw FormatException.
      boolValue = System.Convert.ToBoolean(State);
    }
    public override AccessorBase AsPrimitive()
    {
      return new Int32Value(this.AsInt32());
    }
    public override object GetObject()
    {
      object resultant = default(object);
      bool currentValue = boolValue;
      resultant = currentValue;
      return resultant;
    }
    public override int AsInt32()
    {
      if (boolValue) {
        return 1;
      }
      return 0;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      bool currentValue = boolValue;
      resultant = new BoolValue(currentValue);
      return resultant;
    }
    public BoolValue(bool val)
    {
      boolValue = val;
    }
  }
}
