/*
 * Wraps a bool as an interpreter stack value that reads as 1 or 0 through ToInt322 and
 * PromoteToInt32.
 */
using System;

public partial class ILInterpreter
{
	private sealed class BoolValue : StackValue
	{
		private bool flag;

		public BoolValue(bool value)
		{
			flag = value;
		}

		public override void SetRawValue(object a)
		{
			// Nonzero numbers become true, and strings must read True or False, ignoring case.
			flag = Convert.ToBoolean(a);
		}

		public override object GetRawValue()
		{
			return flag;
		}

		public override StackValue Copy()
		{
			bool msg = flag;
			return new BoolValue(msg);
		}

		public override int ToInt322()
		{
			return flag ? 1 : 0;
		}

		public override Type GetValueType()
		{
			return typeof(bool);
		}

		public override ValueAccessorBase PromoteToInt32()
		{
			return new Int32Value(ToInt322());
		}
	}
}
