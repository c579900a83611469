/*
 * Holds a ushort stack value. Widening views zero-extend it, narrowing or signed views reinterpret
 * its bits through unchecked casts, and PromoteToInt32 produces an Int32Value.
 */
using System;

public partial class ILInterpreter
{
	private sealed class UInt16Value : StackValue
	{
		private ushort ushortValue;

		public UInt16Value(ushort value)
		{
			ushortValue = value;
		}

		public override StackValue Copy()
		{
			ushort msg = ushortValue;
			return new UInt16Value(msg);
		}

		public override void SetRawValue(object a)
		{
			ushortValue = Convert.ToUInt16(a);
		}

		public override object GetRawValue()
		{
			return ushortValue;
		}

		public override byte ToByte()
		{
			ushort msg = ushortValue;
			return (byte)msg;
		}

		public override sbyte ToSByte()
		{
			// 200 becomes -56, since only the low byte is kept and read as signed.
			return (sbyte)ushortValue;
		}

		public override short ToInt16()
		{
			ushort msg = ushortValue;
			// 65535 becomes -1.
			return (short)msg;
		}

		public override ushort ToUInt16()
		{
			return ushortValue;
		}

		public override int ToInt322()
		{
			// Zero-extension keeps 65535 as 65535.
			return ushortValue;
		}

		public override uint ToUInt32()
		{
			return ushortValue;
		}

		public override ValueAccessorBase PromoteToInt32()
		{
			return new Int32Value(ToInt322());
		}
	}
}
