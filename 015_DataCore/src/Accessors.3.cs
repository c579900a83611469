/*
 * Holds a string that may be null and exposes it as an object, through ToString and as a truth
 * value, while reporting TypeCode.Object as its type code.
 */
using System;

public partial class Accessors
{
  private sealed class StringValue : AccessorBase
  {
    private string stringValue;
    public override TypeCode GetTypeCode()
    {
      TypeCode resultant = 0;
      resultant = TypeCode.Object;
      return resultant;
    }
    public override string ToString()
    {
      string resultant = default(string);
      string currentValue = stringValue;
      resultant = currentValue;
      return resultant;
    }
    public override void Assign(object UniqueObj)
    {
      string iteratorValue = stringValue;
      if (UniqueObj == null) {
        iteratorValue = null;
      } else {
        // Non-null input goes through Convert.ToString, so a boxed 42 is stored as "42". The
        // separate null branch keeps null as null, and AsBoolean relies on that.
        iteratorValue = System.Convert.ToString(UniqueObj);
      }
      stringValue = iteratorValue;
    }
    public override object GetObject()
    {
      object resultant = default(object);
      string currentValue = stringValue;
      resultant = currentValue;
      return resultant;
    }
    public override bool AsBoolean()
    {
      bool resultant = false;
      string currentValue = stringValue;
      // Any non-null string, whatever it contains, counts as true; only null gives false.
      resultant = currentValue != null;
      return resultant;
    }
    public override StackValue Clone()
    {
      StackValue resultant = default(StackValue);
      string currentValue = stringValue;
      resultant = new StringValue(currentValue);
      return resultant;
    }
    public StringValue(string val)
    {
      stringValue = val;
    }
  }
}
