/*
 * Keeps a string reference as a stack value, copying the reference on Copy and returning it from
 * GetRawValue and ToString, with TypeCode.Object as its type code.
 */
using System;

public partial class ILInterpreter
{
	private sealed class StringConstantFactory : ValueAccessorBase
	{
		private string text;

		public StringConstantFactory(string msg)
		{
			text = msg;
		}

		public override void SetRawValue(object a)
		{
			text = (a == null) ? null : Convert.ToString(a);
		}

		public override object GetRawValue()
		{
			return text;
		}

		public override StackValue Copy()
		{
			return new StringConstantFactory(text);
		}

		public override bool ToBoolean()
		{
			// True for any non-null text, whatever its content.
			return text != null;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public override string ToString()
		{
			return text;
		}
	}
}
