/*
 * Stores a short stack value and reinterprets it for each narrower or unsigned view through
 * unchecked casts, while PromoteToInt32 widens it into an Int32Value.
 */
using System;

public partial class ILInterpreter
{
	private sealed partial class Int16Value : StackValue
	{
		private short shortValue;
		public override StackValue Copy()
		{
			short msg = shortValue;
			return new Int16Value(msg);
		}

		public override void SetRawValue(object a)
		{
			shortValue = Convert.ToInt16(a);
		}

		public override object GetRawValue()
		{
			return shortValue;
		}

		public override byte ToByte()
		{
			short msg = shortValue;
			// Only the low byte survives, so -1 becomes 255.
			return (byte)msg;
		}

		public override sbyte ToSByte()
		{
			short msg = shortValue;
			return (sbyte)msg;
		}

		public override short ToInt16()
		{
			return shortValue;
		}

		public override ushort ToUInt16()
		{
			short msg = shortValue;
			return (ushort)msg;
		}

		public override int ToInt322()
		{
			short msg = shortValue;
			// Widening keeps the sign, so -5 stays -5.
			return msg;
		}

		public override uint ToUInt32()
		{
			short msg = shortValue;
			// The short is sign-extended before it is reinterpreted, so -1 becomes 4294967295.
			return (uint)msg;
		}

		public override Type GetValueType()
		{
			return typeof(short);
		}

		public override ValueAccessorBase PromoteToInt32()
		{
			return new Int32Value(ToInt322());
		}
	}
}
