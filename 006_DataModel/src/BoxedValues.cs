using System;
using System.Reflection;

/// <summary>
/// スタック上の値を型ごとにラップして演算を行います。
/// </summary>
public partial class BoxedValues
{
    /// <summary>
    /// 値を指定された型のスタック値にラップします。
    /// </summary>
    /// <param name="value">ラップする値。</param>
    /// <param name="type">変換先の型。</param>
    /// <returns>ラップされたスタック値。</returns>
    private unsafe StackValue WrapValue(object value, Type type)
    {
        // When the value is already a stack entry, its own conversion methods are used; otherwise
        // the System.Convert methods are used.
        StackValue stackValue = value as StackValue;

        // This check must stay ahead of the TypeCode switch, because an enum type reports its
        // underlying integral TypeCode and would otherwise be wrapped as a plain number.
        if (type.IsEnum)
        {
            if (stackValue != null)
            {
                value = stackValue.ToObject();
            }
            // A raw integral value, or one unwrapped from the stack, becomes a member of the enum
            // type here, so 3 turns into the enum value 3.
            if (value != null && !(value is Enum))
            {
                value = Enum.ToObject(type, value);
            }
            // A null value becomes the enum's default instance, whose numeric value is zero.
            Enum enumValue = value != null
                ? (Enum)value
                : (Enum)Activator.CreateInstance(type);
            return new EnumValue(enumValue);
        }

        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean:
                return new BoolValue(stackValue == null ? Convert.ToBoolean(value) : stackValue.ToBoolean());

            case TypeCode.Char:
                return new CharValue(stackValue == null ? Convert.ToChar(value) : stackValue.ToChar());

            case TypeCode.SByte:
                return new SByteValue(stackValue == null ? Convert.ToSByte(value) : stackValue.ToSByte());

            case TypeCode.Byte:
                return new ByteValue(stackValue == null ? Convert.ToByte(value) : stackValue.ToByte());

            case TypeCode.Int16:
                return new Int16Value(stackValue == null ? Convert.ToInt16(value) : stackValue.ToInt16());

            case TypeCode.UInt16:
                return new UInt16Value(stackValue == null ? Convert.ToUInt16(value) : stackValue.ToUInt16());

            case TypeCode.Int32:
                return new Int32Value(stackValue == null ? Convert.ToInt32(value) : stackValue.ToInt322());

            case TypeCode.UInt32:
                return new UInt32Value(stackValue == null ? Convert.ToUInt32(value) : stackValue.ToUInt32());

            case TypeCode.Int64:
                return new Int64Value(stackValue == null ? Convert.ToInt64(value) : stackValue.ToInt642());

            case TypeCode.UInt64:
                return new UInt64Value(stackValue == null ? Convert.ToUInt64(value) : stackValue.ToUInt64());

            case TypeCode.Single:
                return new FloatValue(stackValue == null ? Convert.ToSingle(value) : stackValue.ToSingle());

            case TypeCode.Double:
                return new DoubleValue(stackValue == null ? Convert.ToDouble(value) : stackValue.ToDouble());

            case TypeCode.String:
                // A raw null string stays null rather than being converted.
                return new StringValue(stackValue == null ? (string)value : stackValue.ToString());
        }

        // IntPtr and UIntPtr report TypeCode.Object, so they are handled after the switch. They
        // must also come before the IsValueType branch, which would otherwise catch them.
        if (type == typeof(IntPtr))
        {
            if (stackValue != null)
            {
                return new IntPtrValue(stackValue.ToIntPtr());
            }
            return new IntPtrValue(value == null ? IntPtr.Zero : (IntPtr)value);
        }

        if (type == typeof(UIntPtr))
        {
            if (stackValue != null)
            {
                return new PointerValue2(stackValue.ToUIntPtr());
            }
            return new PointerValue2(value == null ? UIntPtr.Zero : (UIntPtr)value);
        }

        // Any other struct is carried as an object, and a null becomes a default instance of the
        // struct.
        if (type.IsValueType)
        {
            if (stackValue != null)
            {
                return new FieldCopyNode(stackValue.ToObject());
            }
            return new FieldCopyNode(value ?? Activator.CreateInstance(type));
        }

        if (type.IsArray)
        {
            Array array = stackValue == null
                ? (Array)value
                : (Array)stackValue.ToObject();
            return new ArgumentsHolder(array);
        }

        // Pointer types are not value types, so they reach this branch. Pointer.Box needs the
        // target pointer type to rebox the address, and null gives a null pointer.
        if (type.IsPointer)
        {
            if (stackValue != null)
            {
                return new PointerValue(Pointer.Box(stackValue.ToPointer2(), type), type);
            }
            void* pointer = value == null ? null : Pointer.Unbox(value);
            return new PointerValue(Pointer.Box(pointer, type), type);
        }

        // Any other reference type is kept as it is, including null.
        return new ErrorValue(stackValue != null ? stackValue.ToObject() : value);
    }

    /// <summary>
    /// 配列と添字を取り出し、配列要素をスタックに積みます。
    /// </summary>
    private void WriteArrayRecords()
    {
        // The index is on top of the stack and the array is beneath it, so the pop order must
        // match.
        StackValue index = this.evalStack.TakeItem();
        Array array = this.evalStack.TakeItem().ToObject() as Array;
        if (array == null)
        {
            throw new ArgumentException();
        }
        this.evalStack.Append(new ArrayElementNode(array, index.ToInt322()));
    }

    /// <summary>
    /// 2つの値の論理和をスタックに積みます。
    /// </summary>
    private void WritePrimitive()
    {
        // The right operand is on top, so it is popped before the left.
        StackValue right = this.evalStack.TakeItem();
        StackValue left = this.evalStack.TakeItem();
        TypeCode typeCode = CompareTypeCodes(left, right);
        if (typeCode == TypeCode.Int32)
        {
            this.evalStack.Append(Int32Value.BitwiseOr(left, right));
            return;
        }
        if (typeCode == TypeCode.Int64)
        {
            this.evalStack.Append(Int64Value.Or(left, right));
            return;
        }
        throw new InvalidOperationException();
    }

    /// <summary>
    /// 例外ハンドラの情報を読み込み、テーブルに追加します。
    /// </summary>
    private void ReadRecordHeader()
    {
        // The fields are read in stream order (kind, try start, try end, handler start, handler
        // end). AddEntry takes them in a different order, with kind third.
        byte kind = this.reader.ReadByte();
        int tryStart = this.reader.ReadInt32();
        int tryEnd = this.reader.ReadInt32();
        int handlerStart = this.reader.ReadInt32();
        int handlerEnd = this.reader.ReadInt32();
        this.handlerTable.AddEntry(tryStart, tryEnd, kind, handlerStart, handlerEnd);
    }

    /// <summary>
    /// 2つの値を比較し、結果をスタックに積みます。
    /// </summary>
    private void ReadPrimitive()
    {
        StackValue right = this.evalStack.TakeItem();
        StackValue left = this.evalStack.TakeItem();
        // Bit 32 of the following operand byte selects the unsigned or unordered form of the
        // comparison.
        bool unsigned = (this.reader.ReadByte() & 32) != 0;
        TypeCode typeCode = CompareTypeCodes(left, right);

        switch (typeCode)
        {
            // Object operands go to the object comparison instead of a numeric one.
            case TypeCode.Object:
                this.evalStack.Append(ErrorValue.CompareObjects(left, right));
                return;

            case TypeCode.Int32:
                this.evalStack.Append(Int32Value.CompareEqual(left, right, unsigned));
                return;

            case TypeCode.Int64:
                this.evalStack.Append(Int64Value.Compare(left, right, unsigned));
                return;

            case TypeCode.Single:
                this.evalStack.Append(FloatValue.CompareEqual(left, right, unsigned));
                return;

            case TypeCode.Double:
                this.evalStack.Append(DoubleValue.Compare(left, right, unsigned));
                return;

            case TypeCode.UInt32:
            case TypeCode.UInt64:
                this.evalStack.Append(PointerValue.CompareValues(left, right, unsigned));
                return;

            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 2つの値の積をスタックに積みます。
    /// </summary>
    private void WriteComparison()
    {
        StackValue right = this.evalStack.TakeItem();
        StackValue left = this.evalStack.TakeItem();
        // The same flag byte carries two bits: 32 for unsigned and 4 for overflow checking. For
        // example, 36 sets both.
        byte flags = this.reader.ReadByte();
        bool unsigned = (flags & 32) != 0;
        bool overflowCheck = (flags & 4) != 0;
        TypeCode typeCode = CompareTypeCodes(left, right);

        switch (typeCode)
        {
            case TypeCode.Int32:
                this.evalStack.Append(Int32Value.Multiply(left, right, overflowCheck, unsigned));
                return;

            case TypeCode.Int64:
                this.evalStack.Append(Int64Value.Multiply(left, right, overflowCheck, unsigned));
                return;

            case TypeCode.Single:
                this.evalStack.Append(FloatValue.MultiplySingle(left, right, overflowCheck, unsigned));
                return;

            case TypeCode.Double:
                this.evalStack.Append(DoubleValue.Multiply(left, right, overflowCheck, unsigned));
                return;

            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 値を格納先の型に変換して代入します。
    /// </summary>
    private void ConvertAndAssign()
    {
        // The destination is on top and the value to store is beneath it. The value is converted
        // to the destination's native type before it is assigned.
        StackValue target = this.evalStack.TakeItem();
        StackValue value = this.evalStack.TakeItem();
        object converted = WrapValue(value, target.GetNativeType()).ToObject();
        target.AssignObject(converted);
    }

    /// <summary>
    /// 値が有限の数値であることを確認します。
    /// </summary>
    private void ValidateDouble()
    {
        StackValue value = this.evalStack.TakeItem();
        // A value that is not IConvertible is replaced by NaN and pushed without error. A
        // convertible value that is NaN or infinite throws instead.
        if (value.ToObject() as IConvertible == null)
        {
            value = new DoubleValue(double.NaN);
        }
        else
        {
            double number = value.ToDouble();
            if (double.IsNaN(number) || double.IsInfinity(number))
            {
                throw new OverflowException();
            }
        }
        this.evalStack.Append(value);
    }

    /// <summary>
    /// 要素数を取り出し、新しい配列をスタックに積みます。
    /// </summary>
    private void ReadArray()
    {
        // The type token comes from the instruction stream before the element count is popped from
        // the stack.
        int token = this.reader.ReadInt32();
        Type elementType = ResolveType(token);
        ValueStack stack = this.evalStack;
        // A negative count makes Array.CreateInstance throw.
        Array array = Array.CreateInstance(elementType, this.evalStack.TakeItem().ToInt322());
        stack.Append(new ArgumentsHolder(array));
    }

    /// <summary>
    /// 先頭の値を同期ノードで包み直します。
    /// </summary>
    private void WrapSlots()
    {
        this.evalStack.Append(new SynchronizedNode(this.evalStack.TakeItem()));
    }

    /// <summary>
    /// 値が指定された型として扱えるかを判定します。
    /// </summary>
    /// <param name="value">判定する値。</param>
    /// <param name="type">型。</param>
    /// <returns>扱える場合は true。</returns>
    private bool IsOfType(object value, Type type)
    {
        // A null value is accepted for any type.
        if (value == null)
        {
            return true;
        }
        Type valueType = value.GetType();
        // An exact type match returns early. Otherwise the check falls back to assignability,
        // which covers base classes and interfaces.
        if (valueType == type)
        {
            return true;
        }
        return type.IsAssignableFrom(valueType);
    }
}
