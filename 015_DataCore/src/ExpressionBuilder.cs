using System;

public partial class ExpressionBuilder
{
	/// <summary>
	/// 有符号 64 位整数值（Int64）
	/// </summary>
	private sealed partial class Int64Value : ValueBase
	{
		/// <summary>
		/// 按位或
		/// </summary>
		/// <param name="left">操作数1</param>
		/// <param name="right">操作数2</param>
		/// <returns>按位或结果</returns>
		public static StackValue BitwiseOr(StackValue left, StackValue right)
		{
			unchecked
			{
				long leftValue = left.ToInt642();
				long rightValue = right.ToInt642();

				return new Int64Value(leftValue | rightValue);
			}
		}

		/// <summary>
		/// 商
		/// </summary>
		/// <param name="left">被除数</param>
		/// <param name="right">除数</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>商</returns>
		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			// Integer division by zero throws DivideByZeroException even in an unchecked block, so
			// both branches below throw on a zero divisor.
			unchecked
			{
				Int64 quotient;
				if (isUnsigned)
				{
					ulong leftValue = left.ToUInt64();
					ulong rightValue = right.ToUInt64();
					// The unsigned quotient is reinterpreted as signed without range checks. For
					// example, 18446744073709551615 / 1 is stored as -1, so callers must read it
					// back as unsigned to recover the value.
					quotient = (Int64)( leftValue / rightValue );
				}
				else
				{
					long leftValue = left.ToInt642();
					long rightValue = right.ToInt642();
					// long.MinValue / -1 raises OverflowException regardless of the unchecked
					// context, because the true quotient does not fit in a long.
					quotient = leftValue / rightValue;
				}

				return new Int64Value(quotient);
			}
		}

		/// <summary>
		/// 余数
		/// </summary>
		/// <param name="left">被除数</param>
		/// <param name="right">除数</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>余数</returns>
		public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
		{
			unchecked
			{
				Int64 remainder;
				if (isUnsigned)
				{
					ulong leftValue = left.ToUInt64();
					ulong rightValue = right.ToUInt64();
					// As with the quotient, the unsigned remainder is stored bit-for-bit in a
					// long. Any result of 2^63 or more reads back as negative when treated as
					// signed.
					remainder = (Int64)( leftValue % rightValue );
				}
				else
				{
					long leftValue = left.ToInt642();
					long rightValue = right.ToInt642();
					// The signed remainder takes the sign of the dividend, so -7 % 3 gives -1 and
					// 7 % -3 gives 1. long.MinValue % -1 can also throw OverflowException.
					remainder = leftValue % rightValue;
				}

				return new Int64Value(remainder);
			}
		}

		/// <summary>
		/// 取反
		/// </summary>
		/// <param name="operand">变量</param>
		/// <returns>取反数</returns>
		public static StackValue Negate(StackValue operand)
		{
			unchecked
			{
				long value = operand.ToInt642();
				// Under unchecked, negating long.MinValue wraps back to long.MinValue instead of
				// throwing.
				return new Int64Value(-value);
			}
		}

		/// <summary>
		/// 转换到非托管长整数
		/// </summary>
		/// <returns>非托管长整形整数</returns>
		public override nint ToNativeInt()
		{
			unchecked
			{
				long value;
				// On a 32-bit process the value is first cut to its low 32 bits and then
				// sign-extended, so IntPtr never receives a number it cannot hold. For example,
				// 0x1_0000_0005 becomes 5 and 0xFFFFFFFF becomes -1.
				if (System.IntPtr.Size != 4)
				{
					value = longValue;
				}
				else
				{
					value = (int)longValue;
				}

				return new System.IntPtr(value);
			}
		}

		/// <summary>
		/// 转换到字符
		/// </summary>
		/// <returns>字符</returns>
		public override char ToChar()
		{
			unchecked
			{
				// Only the low 16 bits are kept. For example, 65601 (0x10041) becomes 'A' (0x41).
				return (char)longValue;
			}
		}

		/// <summary>
		/// 转换到无符号整数
		/// </summary>
		/// <returns>无符号整数</returns>
		public override uint ToUInt32()
		{
			unchecked
			{
				// Only the low 32 bits are kept and reinterpreted. For example, -1 becomes
				// 4294967295.
				return (uint)longValue;
			}
		}

		/// <summary>
		/// 以指定数值创建
		/// </summary>
		/// <param name="value">数值</param>
		public Int64Value(Int64 value)
		{
			longValue = value;
		}
	}

	/// <summary>
	/// 单精度浮点数值（Single）
	/// </summary>
	private sealed partial class CallExpression : ValueBase
	{
		private float singleValue;

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns>克隆数值</returns>
		public override StackValue GetElementAccessor()
		{
			unchecked
			{
				return new CallExpression(singleValue);
			}
		}

		/// <summary>
		/// 转换到对象
		/// </summary>
		/// <returns>对象</returns>
		public override object GetValue()
		{
			unchecked
			{
				return singleValue;
			}
		}

		/// <summary>
		/// 转换到无符号字节整数
		/// </summary>
		/// <returns>无符号字节整数</returns>
		public override byte ToByte()
		{
			unchecked
			{
				return (byte)singleValue;
			}
		}

		/// <summary>
		/// 和
		/// </summary>
		/// <param name="left">加数1</param>
		/// <param name="right">加数2</param>
		/// <param name="checkOverflow">是否检查溢出</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>和</returns>
		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			unchecked
			{
				// When isUnsigned is set, each operand is first passed through AsAccessor and only
				// then converted to float. The same pattern recurs in every binary float and
				// double operation below.
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				float leftValue = leftOperand.ToSingle();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				float rightValue = rightOperand.ToSingle();

				// Float addition never throws. Overflow gives ±Infinity and NaN propagates, so
				// checkOverflow has no effect on the result here.
				return new CallExpression(leftValue + rightValue);
			}
		}

		/// <summary>
		/// 转换到无符号不定长整数
		/// </summary>
		/// <returns>无符号不定长整数</returns>
		public override nuint ToNativeUnsigned()
		{
			unchecked
			{
				ulong value;
				if (System.IntPtr.Size != 4)
				{
					// Casting a float that is out of range, or is NaN, to an integer type gives an
					// unspecified value in an unchecked context. Only in-range values convert
					// predictably, truncating toward zero.
					value = (ulong)singleValue;
				}
				else
				{
					// On a 32-bit process the value goes through uint, so UIntPtr never receives
					// more than 32 bits.
					value = (uint)singleValue;
				}

				return new System.UIntPtr(value);
			}
		}

		/// <summary>
		/// 转换到整数
		/// </summary>
		/// <returns>整数</returns>
		public override int ToInt322()
		{
			unchecked
			{
				// Truncates toward zero. For example, 3.9f becomes 3 and -3.9f becomes -3.
				return (int)singleValue;
			}
		}

		/// <summary>
		/// 转换到无符号整数
		/// </summary>
		/// <returns>无符号整数</returns>
		public override uint ToUInt32()
		{
			unchecked
			{
				return (uint)singleValue;
			}
		}

		/// <summary>
		/// 取反
		/// </summary>
		/// <param name="operand">变量</param>
		/// <returns>取反后的数</returns>
		public static StackValue Negate(StackValue operand)
		{
			unchecked
			{
				return new CallExpression(-operand.ToSingle());
			}
		}

		/// <summary>
		/// 转换到布尔值
		/// </summary>
		/// <returns>布尔值</returns>
		public override bool ToBoolean()
		{
			unchecked
			{
				// Convert.ToBoolean returns false only for zero, and -0.0 also counts as zero. NaN
				// and every other value give true.
				return Convert.ToBoolean(singleValue);
			}
		}

		/// <summary>
		/// 转换到短整数
		/// </summary>
		/// <returns>短整数</returns>
		public override short ToInt16()
		{
			unchecked
			{
				return (short)singleValue;
			}
		}

		/// <summary>
		/// 积
		/// </summary>
		/// <param name="left">乘数1</param>
		/// <param name="right">乘数2</param>
		/// <param name="checkOverflow">是否检查溢出</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>积</returns>
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				float leftValue = leftOperand.ToSingle();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				float rightValue = rightOperand.ToSingle();

				return new CallExpression(leftValue * rightValue);
			}
		}

		/// <summary>
		/// 转换到无符号短整数
		/// </summary>
		/// <returns>无符号短整数</returns>
		public override ushort ToUInt16()
		{
			unchecked
			{
				return (ushort)singleValue;
			}
		}

		/// <summary>
		/// 差
		/// </summary>
		/// <param name="left">被减数</param>
		/// <param name="right">减数</param>
		/// <param name="checkOverflow">是否检查溢出</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>差</returns>
		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				float leftValue = leftOperand.ToSingle();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				float rightValue = rightOperand.ToSingle();

				return new CallExpression(leftValue - rightValue);
			}
		}

		/// <summary>
		/// 转换到长整数
		/// </summary>
		/// <returns>长整数</returns>
		public override long ToInt642()
		{
			unchecked
			{
				return (long)singleValue;
			}
		}

		/// <summary>
		/// 编码类型
		/// </summary>
		/// <returns>编码类型</returns>
		public override TypeCode GetTypeCode()
		{
			unchecked
			{
				return TypeCode.Single;
			}
		}

		/// <summary>
		/// 获取单精度浮点数值
		/// </summary>
		/// <returns>单精度浮点数值</returns>
		public override float ToSingle()
		{
			unchecked
			{
				return singleValue;
			}
		}

		/// <summary>
		/// 商
		/// </summary>
		/// <param name="left">被除数</param>
		/// <param name="right">除数</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>商</returns>
		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				float leftValue = leftOperand.ToSingle();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				float rightValue = rightOperand.ToSingle();

				// Float division by zero does not throw. 1/0 gives +Infinity and 0/0 gives NaN.
				return new CallExpression(leftValue / rightValue);
			}
		}

		/// <summary>
		/// 转换到字符
		/// </summary>
		/// <returns>字符</returns>
		public override char ToChar()
		{
			unchecked
			{
				// The conversion goes through ushort so the char takes the truncated integer part.
				// For example, 65.7f becomes 65, which is 'A'.
				return (char)(ushort)singleValue;
			}
		}

		/// <summary>
		/// 转换到无符号长整数
		/// </summary>
		/// <returns>无符号长整数</returns>
		public override ulong ToUInt64()
		{
			unchecked
			{
				return (ulong)singleValue;
			}
		}

		/// <summary>
		/// 比较
		/// </summary>
		/// <param name="left">被比较数</param>
		/// <param name="right">比较数</param>
		/// <param name="isUnsigned">是否无符号比较</param>
		/// <returns>比较结果（相等为 4，大于为 64，否则为 32）</returns>
		public static StackValue CompareTo(StackValue left, StackValue right, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				float leftValue = leftOperand.ToSingle();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				float rightValue = rightOperand.ToSingle();

				int result;
				// Any comparison involving NaN is false, so a NaN on either side falls through to
				// 32, the same code as "less than".
				if (leftValue == rightValue)
				{
					// The result codes are 4 for equal, 64 for greater and 32 otherwise. For
					// example, 2.5 vs 1.0 yields 64, and 1.0 vs 2.5 yields 32.
					result = 4;
				}
				else if (leftValue > rightValue)
				{
					result = 64;
				}
				else
				{
					result = 32;
				}

				return new Int32Value(result);
			}
		}

		/// <summary>
		/// 设置数值
		/// </summary>
		/// <param name="value">设置数值</param>
		public override void SetValue(object value)
		{
			unchecked
			{
				// Convert.ToSingle accepts any IConvertible, such as a boxed int or a numeric
				// string. A null yields 0, and an unconvertible value throws.
				singleValue = Convert.ToSingle(value);
			}
		}

		/// <summary>
		/// 转换到不定长整数
		/// </summary>
		/// <returns>不定长整数</returns>
		public override nint ToNativeInt()
		{
			unchecked
			{
				long value;
				if (System.IntPtr.Size != 4)
				{
					value = (long)singleValue;
				}
				else
				{
					value = (int)singleValue;
				}

				return new System.IntPtr(value);
			}
		}

		/// <summary>
		/// 转换到双精度浮点数值
		/// </summary>
		/// <returns>双精度浮点数值</returns>
		public override double ToDouble()
		{
			unchecked
			{
				// Widening float to double is exact. For example, 0.1f becomes
				// 0.100000001490116..., not 0.1.
				return singleValue;
			}
		}

		/// <summary>
		/// 转换到有符号字节整数
		/// </summary>
		/// <returns>有符号字节整数</returns>
		public override sbyte ToSByte()
		{
			unchecked
			{
				return (sbyte)singleValue;
			}
		}
	}

	/// <summary>
	/// 双精度浮点数值（Double）
	/// </summary>
	private sealed class DoubleValue : ValueBase
	{
		private double doubleValue;

		/// <summary>
		/// 单精度浮点值
		/// </summary>
		/// <returns>单精度浮点值</returns>
		public override float ToSingle()
		{
			unchecked
			{
				// Narrowing may round. Values beyond float range become ±Infinity.
				return (float)doubleValue;
			}
		}

		/// <summary>
		/// 无符号长整数
		/// </summary>
		/// <returns>无符号长整数</returns>
		public override ulong ToUInt64()
		{
			unchecked
			{
				return (ulong)doubleValue;
			}
		}

		/// <summary>
		/// 转换到无符号不定长整数
		/// </summary>
		/// <returns>无符号不定长整数</returns>
		public override nuint ToNativeUnsigned()
		{
			unchecked
			{
				ulong value;
				if (System.IntPtr.Size != 4)
				{
					value = (ulong)doubleValue;
				}
				else
				{
					value = (uint)doubleValue;
				}

				return new System.UIntPtr(value);
			}
		}

		/// <summary>
		/// 商
		/// </summary>
		/// <param name="left">被除数</param>
		/// <param name="right">除数</param>
		/// <param name="isUnsigned">是否无符号运算</param>
		/// <returns>商</returns>
		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				double leftValue = leftOperand.ToDouble();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				double rightValue = rightOperand.ToDouble();

				return new DoubleValue(leftValue / rightValue);
			}
		}

		/// <summary>
		/// 比较
		/// </summary>
		/// <param name="left">被比较数</param>
		/// <param name="right">比较数</param>
		/// <param name="isUnsigned">是否无符号比较</param>
		/// <returns>比较结果（相等为 4，大于为 64，否则为 32）</returns>
		public static StackValue CompareTo(StackValue left, StackValue right, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				double leftValue = leftOperand.ToDouble();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				double rightValue = rightOperand.ToDouble();

				int result;
				// NaN compares unequal to everything, itself included, so it always produces 32
				// here.
				if (leftValue == rightValue)
				{
					result = 4;
				}
				else if (leftValue > rightValue)
				{
					result = 64;
				}
				else
				{
					result = 32;
				}

				return new Int32Value(result);
			}
		}

		/// <summary>
		/// 差
		/// </summary>
		/// <param name="left">被减数</param>
		/// <param name="right">减数</param>
		/// <param name="checkOverflow">是否检查溢出</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>差</returns>
		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				double leftValue = leftOperand.ToDouble();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				double rightValue = rightOperand.ToDouble();

				return new DoubleValue(leftValue - rightValue);
			}
		}

		/// <summary>
		/// 和
		/// </summary>
		/// <param name="left">加数1</param>
		/// <param name="right">加数2</param>
		/// <param name="checkOverflow">是否检查溢出</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>和</returns>
		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				double leftValue = leftOperand.ToDouble();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				double rightValue = rightOperand.ToDouble();

				return new DoubleValue(leftValue + rightValue);
			}
		}

		/// <summary>
		/// 转换到对象
		/// </summary>
		/// <returns>对象</returns>
		public override object GetValue()
		{
			unchecked
			{
				return doubleValue;
			}
		}

		/// <summary>
		/// 转换到无符号字节整数
		/// </summary>
		/// <returns>无符号字节整数</returns>
		public override byte ToByte()
		{
			unchecked
			{
				return (byte)doubleValue;
			}
		}

		/// <summary>
		/// 积
		/// </summary>
		/// <param name="left">乘数1</param>
		/// <param name="right">乘数2</param>
		/// <param name="checkOverflow">是否检查溢出</param>
		/// <param name="isUnsigned">是否无符号计算</param>
		/// <returns>积</returns>
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			unchecked
			{
				StackValue leftOperand = isUnsigned ? left.AsAccessor() : left;
				double leftValue = leftOperand.ToDouble();

				StackValue rightOperand = isUnsigned ? right.AsAccessor() : right;
				double rightValue = rightOperand.ToDouble();

				return new DoubleValue(leftValue * rightValue);
			}
		}

		/// <summary>
		/// 转换到整数
		/// </summary>
		/// <returns>整数</returns>
		public override int ToInt322()
		{
			unchecked
			{
				return (int)doubleValue;
			}
		}

		/// <summary>
		/// 转换到布尔值
		/// </summary>
		/// <returns>布尔值</returns>
		public override bool ToBoolean()
		{
			unchecked
			{
				// Zero gives false, and any other value, NaN included, gives true.
				return Convert.ToBoolean(doubleValue);
			}
		}

		/// <summary>
		/// 转化为不定长整数
		/// </summary>
		/// <returns>不定长整数</returns>
		public override nint ToNativeInt()
		{
			unchecked
			{
				long value;
				if (System.IntPtr.Size != 4)
				{
					value = (long)doubleValue;
				}
				else
				{
					value = (int)doubleValue;
				}

				return new System.IntPtr(value);
			}
		}

		/// <summary>
		/// 转换到有符号字节整数
		/// </summary>
		/// <returns>有符号字节整数</returns>
		public override sbyte ToSByte()
		{
			unchecked
			{
				return (sbyte)doubleValue;
			}
		}

		/// <summary>
		/// 设置数值
		/// </summary>
		/// <param name="value">设置数值</param>
		public override void SetValue(object value)
		{
			unchecked
			{
				// This is an unboxing cast and succeeds only for a boxed double. A boxed float or
				// int throws InvalidCastException, and a null throws NullReferenceException.
				doubleValue = (double)value;
			}
		}

		/// <summary>
		/// 转换到无符号整数
		/// </summary>
		/// <returns>无符号整数</returns>
		public override uint ToUInt32()
		{
			unchecked
			{
				return (uint)doubleValue;
			}
		}

		/// <summary>
		/// 取反
		/// </summary>
		/// <param name="operand">取反变量</param>
		/// <returns>取反变量</returns>
		public static StackValue Negate(StackValue operand)
		{
			unchecked
			{
				double value = operand.ToDouble();
				return new DoubleValue(-value);
			}
		}

		/// <summary>
		/// 编码类型
		/// </summary>
		/// <returns>编码类型</returns>
		public override TypeCode GetTypeCode()
		{
			unchecked
			{
				return TypeCode.Double;
			}
		}

		/// <summary>
		/// 转换到双精度浮点值
		/// </summary>
		/// <returns>双精度浮点值</returns>
		public override double ToDouble()
		{
			unchecked
			{
				return doubleValue;
			}
		}

		/// <summary>
		/// 转换到无符号短整形
		/// </summary>
		/// <returns>无符号短整形</returns>
		public override ushort ToUInt16()
		{
			unchecked
			{
				return (ushort)doubleValue;
			}
		}

		/// <summary>
		/// 获取长整数
		/// </summary>
		/// <returns>长整数</returns>
		public override long ToInt642()
		{
			unchecked
			{
				return (long)doubleValue;
			}
		}

		/// <summary>
		/// 转换到字符
		/// </summary>
		/// <returns>字符</returns>
		public override char ToChar()
		{
			unchecked
			{
				// The conversion goes through ushort so the char takes the truncated integer part,
				// as in the single-precision version.
				return (char)(ushort)doubleValue;
			}
		}

		/// <summary>
		/// 短整数
		/// </summary>
		/// <returns>短整数</returns>
		public override short ToInt16()
		{
			unchecked
			{
				return (short)doubleValue;
			}
		}

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns>克隆数</returns>
		public override StackValue GetElementAccessor()
		{
			unchecked
			{
				return new DoubleValue(doubleValue);
			}
		}

		/// <summary>
		/// 以指定数值创建
		/// </summary>
		/// <param name="value">数值</param>
		public DoubleValue(double value)
		{
			doubleValue = value;
		}
	}

	/// <summary>
	/// 文本值（String）
	/// 
	/// 用于处理文本类数值
	/// </summary>
	private sealed partial class StringConstant : ValueBase
	{
		private string stringValue;

		/// <summary>
		/// 转换到字符文本
		/// </summary>
		/// <returns>字符文本</returns>
		public override string ToString()
		{
			// Returns the stored text itself, so this can be null when the value was set to null.
			return stringValue;
		}

		/// <summary>
		/// 转换到对象
		/// </summary>
		/// <returns>对象</returns>
		public override object GetValue()
		{
			unchecked
			{
				return stringValue;
			}
		}

		/// <summary>
		/// 编码类型
		/// </summary>
		/// <returns>编码类型</returns>
		public override TypeCode GetTypeCode()
		{
			unchecked
			{
				// The type code is Object, not String, so code that dispatches on GetTypeCode
				// treats strings as references rather than as text.
				return TypeCode.Object;
			}
		}

		/// <summary>
		/// 转换到逻辑值
		/// </summary>
		/// <returns>逻辑值</returns>
		public override bool ToBoolean()
		{
			unchecked
			{
				// Only a null string is false. Any non-null instance is true regardless of its
				// contents.
				return stringValue != null;
			}
		}

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns>克隆变量</returns>
		public override StackValue GetElementAccessor()
		{
			unchecked
			{
				return new StringConstant(stringValue);
			}
		}

		/// <summary>
		/// 设置数值
		/// </summary>
		/// <param name="value">参数</param>
		public override void SetValue(object value)
		{
			unchecked
			{
				// A null stays null instead of being converted. Any other value is stored as its
				// Convert.ToString text.
				stringValue = value == null ? null : Convert.ToString(value);
			}
		}
	}

	/// <summary>
	/// 短整形数值（Int16）
	/// 
	/// 用于处理短整形数据
	/// </summary>
	private sealed class Int16Value : StackValue
	{
		private short int16Value;

		/// <summary>
		/// 转换到无符号字节整数
		/// </summary>
		/// <returns>无符号字节整数</returns>
		public override byte ToByte()
		{
			unchecked
			{
				// Only the low 8 bits are kept. For example, 300 becomes 44 and -1 becomes 255.
				return (byte)int16Value;
			}
		}

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns>克隆数值</returns>
		public override StackValue GetElementAccessor()
		{
			unchecked
			{
				return new Int16Value(int16Value);
			}
		}

		/// <summary>
		/// 转换到整数
		/// </summary>
		/// <returns>整数</returns>
		public override int ToInt322()
		{
			unchecked
			{
				// Implicit widening keeps the sign. For example, -1 stays -1.
				return int16Value;
			}
		}

		/// <summary>
		/// 转换到无符号整数
		/// </summary>
		/// <returns>无符号整数</returns>
		public override uint ToUInt32()
		{
			unchecked
			{
				// The short is sign-extended before reinterpretation, so -1 becomes 4294967295,
				// not 65535.
				return (uint)int16Value;
			}
		}

		/// <summary>
		/// 转换到无符号短整数
		/// </summary>
		/// <returns>无符号短整数</returns>
		public override ushort ToUInt16()
		{
			unchecked
			{
				// The same bits are reinterpreted, so -1 becomes 65535.
				return (ushort)int16Value;
			}
		}

		/// <summary>
		/// 转换到对象
		/// </summary>
		/// <returns>对象</returns>
		public override object GetValue()
		{
			unchecked
			{
				short value = int16Value;
				return value;
			}
		}

		/// <summary>
		/// 转换到短整数
		/// </summary>
		/// <returns>短整数</returns>
		public override short ToInt16()
		{
			unchecked
			{
				return int16Value;
			}
		}

		/// <summary>
		/// 设置数值
		/// </summary>
		/// <param name="value">设置数值</param>
		public override void SetValue(object value)
		{
			unchecked
			{
				// Convert.ToInt16 throws OverflowException for values outside -32768 to 32767,
				// even inside an unchecked block, because the check happens inside the library.
				int16Value = Convert.ToInt16(value);
			}
		}

		/// <summary>
		/// 转换到整数值
		/// </summary>
		/// <returns>整数值</returns>
		public override ValueBase AsFixedAccessor()
		{
			unchecked
			{
				// The short is promoted to a 32-bit integer with sign extension, so arithmetic on
				// it runs at 32-bit width. For example, -2 stays -2.
				return new Int32Value(ToInt322());
			}
		}

		/// <summary>
		/// 转换到有符号字节整数
		/// </summary>
		/// <returns>有符号字节整数</returns>
		public override sbyte ToSByte()
		{
			unchecked
			{
				// Only the low 8 bits are kept. For example, 200 becomes -56.
				return (sbyte)int16Value;
			}
		}

		/// <summary>
		/// 以指定数值创建
		/// </summary>
		/// <param name="value">数值</param>
		public Int16Value(short value)
		{
			int16Value = value;
		}
	}

	/// <summary>
	/// 无符号短整形数值（UInt16）
	/// 
	/// 用于处理无符号短整形数据
	/// </summary>
	private sealed partial class UInt16Value : StackValue
	{
		private ushort uint16Value;

		/// <summary>
		/// 转换到短整数
		/// </summary>
		/// <returns>短整数</returns>
		public override short ToInt16()
		{
			unchecked
			{
				// The same 16 bits are reinterpreted as signed, so 65535 becomes -1 and 32768
				// becomes -32768.
				return (short)uint16Value;
			}
		}
	}
}
