/*
 * Holds a char stack value whose integer views reuse its UTF-16 code unit, so 'A' reads as 65
 * through ToInt322, ToUInt16 and PromoteToInt32.
 */
using System;

public partial class ILInterpreter
{
	private sealed partial class CharValue : StackValue
	{
		private char charValue;
		public override StackValue Copy()
		{
			return new CharValue(charValue);
		}

		public override void SetRawValue(object a)
		{
			charValue = Convert.ToChar(a);
		}

		public override int ToInt322()
		{
			return charValue;
		}

		public override ushort ToUInt16()
		{
			return charValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)charValue;
		}

		public override byte ToByte()
		{
			return (byte)charValue;
		}

		public override ValueAccessorBase PromoteToInt32()
		{
			return new Int32Value(ToInt322());
		}
	}
}
