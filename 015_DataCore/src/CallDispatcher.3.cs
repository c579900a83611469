using System;
using System.Collections.Generic;
using System.Reflection;

public partial class CallDispatcher
{
    private void ContinueAfterFinally()
    {
        // When adp is set, exception handling takes over instead of resuming at the saved offset.
        if (this.adp != null)
        {
            this.EmitExceptionHandling();
            return;
        }
        this.adq.PopOffset();
    }

    private void CreateObject()
    {
        MethodBase callOrConstructor = this.ResolveMethodCached(this.adq.ReadInt32());
        ParameterInfo[] parameters = callOrConstructor.GetParameters();
        Dictionary<int, StackValue> locals = new Dictionary<int, StackValue>();
        object[] values = new object[parameters.Length];
        PinnedHandles pinned = new PinnedHandles();
        try
        {
            // Arguments are popped last to first because the final argument sits on top of the
            // evaluation stack.
            for (int j = parameters.Length - 1; j >= 0; j--)
            {
                Type type = parameters[j].ParameterType;
                StackValue value = this.adv.Pop();
                if (value.IsNull())
                {
                    if (!type.IsByRef)
                    {
                        values[j] = pinned.PinObject(value.GetObject());
                        continue;
                    }
                    locals[j] = value;
                }
                values[j] = ady(value, type).GetObject();
            }
            object obj = ((ConstructorInfo)callOrConstructor).Invoke(values);
            // The constructor may have stored results in by-ref slots of the values array; copy
            // them back into the stack values recorded for those parameters.
            foreach (KeyValuePair<int, StackValue> keyValuePair in locals)
            {
                keyValuePair.Value.SetObject(values[keyValuePair.Key]);
            }
            this.adv.Add(ady(obj, callOrConstructor.DeclaringType));
        }
        finally
        {
            // Pinned handles are released even when the constructor throws.
            pinned.Dispose();
        }
    }

    private void PushSingle()
    {
        this.adv.Add(new BranchOperation(this.adq.ReadSingle()));
    }

    private void CreateArray()
    {
        Type elementType = this.ResolveTypeCached(this.adq.ReadInt32());
        // A negative length makes Array.CreateInstance throw ArgumentOutOfRangeException.
        int length = this.adv.Pop().ToInt322();
        Array array = Array.CreateInstance(elementType, length);
        this.adv.Add(new ArgumentPack(array));
    }

    private TypeCode GetBinaryResultType(StackValue left, StackValue right)
    {
        TypeCode leftCode = left.GetTypeCode();
        TypeCode rightCode = right.GetTypeCode();
        if (leftCode == TypeCode.Empty || rightCode == TypeCode.Empty)
        {
            return TypeCode.Empty;
        }
        if (leftCode == TypeCode.Object || rightCode == TypeCode.Object)
        {
            return TypeCode.Object;
        }
        // UInt32 pairs only with Int32 or UInt32. For example, UInt32 with Int32 gives UInt32, and
        // UInt32 with Int64 gives Empty.
        if (leftCode == TypeCode.UInt32)
        {
            if (rightCode != TypeCode.Int32 && rightCode != TypeCode.UInt32)
            {
                return TypeCode.Empty;
            }
            return leftCode;
        }
        if (rightCode == TypeCode.UInt32)
        {
            if (leftCode != TypeCode.Int32 && leftCode != TypeCode.UInt32)
            {
                return TypeCode.Empty;
            }
            return rightCode;
        }
        // Unsigned operands are checked before Double and Single, so UInt64 paired with Double
        // yields Empty, not Double.
        if (leftCode == TypeCode.UInt64)
        {
            if (rightCode != TypeCode.Int32 && rightCode != TypeCode.Int64 && rightCode != TypeCode.UInt64)
            {
                return TypeCode.Empty;
            }
            return leftCode;
        }
        if (rightCode == TypeCode.UInt64)
        {
            if (leftCode != TypeCode.Int32 && leftCode != TypeCode.Int64 && leftCode != TypeCode.UInt64)
            {
                return TypeCode.Empty;
            }
            return rightCode;
        }
        // Among the remaining signed and floating codes, the widest wins. Int32 with Single gives
        // Single, and Int64 with Int32 gives Int64.
        if (leftCode == TypeCode.Double || rightCode == TypeCode.Double)
        {
            return TypeCode.Double;
        }
        if (leftCode == TypeCode.Single || rightCode == TypeCode.Single)
        {
            return TypeCode.Single;
        }
        if (leftCode == TypeCode.Int64 || rightCode == TypeCode.Int64)
        {
            return TypeCode.Int64;
        }
        return TypeCode.Int32;
    }

    private string ResolveStringCached(int token)
    {
        // ado is one dictionary keyed by token for strings, types and fields alike. The cast on a
        // hit assumes each token is only ever resolved as one kind.
        lock (ado)
        {
            object cached;
            if (ado.TryGetValue(token, out cached))
            {
                return (string)cached;
            }
            string value = adw.ResolveString(token);
            ado.Add(token, value);
            return value;
        }
    }

    private Type ResolveTypeCached(int token)
    {
        lock (ado)
        {
            object cached;
            if (ado.TryGetValue(token, out cached))
            {
                return (Type)cached;
            }
            Type value = adw.ResolveType(token);
            ado.Add(token, value);
            return value;
        }
    }

    private void ExecuteRemainder()
    {
        // The right operand was pushed last, so it is popped first.
        StackValue right = this.adv.Pop();
        StackValue left = this.adv.Pop();
        // Bit 2 of the operand byte selects the unsigned form.
        bool isUnsigned = (this.adq.ReadByte() & 2) != 0;
        // Only the left operand's type code picks the accessor. Any type other than Int32 or Int64
        // throws.
        switch (left.GetTypeCode())
        {
            case TypeCode.Int32:
                this.adv.Add(Int32Accessor.Remainder(left, right, isUnsigned));
                return;
            case TypeCode.Int64:
                this.adv.Add(Int64Accessor.Remainder(left, right, isUnsigned));
                return;
        }
        throw new InvalidOperationException();
    }

    private void ExecuteNegate()
    {
        StackValue value = this.adv.Pop();
        switch (value.GetTypeCode())
        {
            case TypeCode.Int32:
                this.adv.Add(Int32Accessor.Negate(value));
                return;
            case TypeCode.Int64:
                this.adv.Add(Int64Accessor.Negate(value));
                return;
            case TypeCode.Single:
                this.adv.Add(BranchOperation.Negate(value));
                return;
            case TypeCode.Double:
                this.adv.Add(ArrayValue.Negate(value));
                return;
        }
        throw new InvalidOperationException();
    }

    private void ExecuteThrow()
    {
        // A null or non-Exception value throws ArgumentException in place of the popped value.
        Exception exception = this.adv.Pop().GetObject() as Exception;
        if (exception == null)
        {
            throw new ArgumentException();
        }
        throw exception;
    }

    private void ConvertToType()
    {
        Type type = this.ResolveTypeCached(this.adq.ReadInt32());
        object value = this.adv.Pop().ConvertTo(type, false);
        this.adv.Add(ady(value, type));
    }

    private void Duplicate()
    {
        // The original top value stays on the stack, and its unwrapped form is pushed above it.
        this.adv.Add(this.adv.Last().Unwrap());
    }

    private void UnboxAny()
    {
        Type type = this.ResolveTypeCached(this.adq.ReadInt32());
        object obj = this.adv.Pop().GetObject();
        if (obj == null)
        {
            throw new NullReferenceException();
        }
        // Value types require an exact runtime type match, so a boxed int unboxed as long throws
        // InvalidCastException with no widening.
        if (type.IsValueType)
        {
            if (type != obj.GetType())
            {
                throw new InvalidCastException();
            }
            this.adv.Add(ady(obj, type));
            return;
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean:
                this.adv.Add(new BoolValue((bool)obj));
                return;
            case TypeCode.Char:
                this.adv.Add(new CharItem((char)obj));
                return;
            case TypeCode.SByte:
                this.adv.Add(new SByteItem((sbyte)obj));
                return;
            case TypeCode.Byte:
                this.adv.Add(new ByteItem((byte)obj));
                return;
            case TypeCode.Int16:
                this.adv.Add(new Int16Item((short)obj));
                return;
            case TypeCode.UInt16:
                this.adv.Add(new UInt16Item((ushort)obj));
                return;
            case TypeCode.Int32:
                this.adv.Add(new Int32Accessor((int)obj));
                return;
            case TypeCode.UInt32:
                this.adv.Add(new UInt32Item((uint)obj));
                return;
            case TypeCode.Int64:
                this.adv.Add(new Int64Accessor((long)obj));
                return;
            case TypeCode.UInt64:
                this.adv.Add(new UInt64Item((ulong)obj));
                return;
            case TypeCode.Single:
                this.adv.Add(new BranchOperation((float)obj));
                return;
            case TypeCode.Double:
                this.adv.Add(new ArrayValue((double)obj));
                return;
            default:
                throw new InvalidCastException();
        }
    }

    private FieldInfo ResolveFieldCached(int token)
    {
        lock (ado)
        {
            object cached;
            if (ado.TryGetValue(token, out cached))
            {
                return (FieldInfo)cached;
            }
            FieldInfo value = adw.ResolveField(token);
            ado.Add(token, value);
            return value;
        }
    }
}
