/*
 * Implements instruction handlers for an interpreter that share an evaluation stack, an
 * instruction reader and a table of exception block groups. The arithmetic and bitwise handlers
 * pop one or two operands and pick a type: most use GetCommonTypeCode, but remainder uses only the
 * left operand's type. They then push the result. Exception handling centres on pendingException
 * and currentBlock: ResumeUnwinding scans the innermost group for a handler,
 * CheckPendingAndRethrow completes a filter, and HandlePendingException ends a cleanup block and
 * then either returns or resumes unwinding. TryGetNullableMember answers Nullable<T> member calls
 * directly from a boxed instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public partial class ILInterpreter
{
    /// <summary>
    /// 继续异常展开：查找匹配的处理块，否则执行 finally/fault 块，全部展开后重新抛出异常
    /// </summary>
    private void ResumeUnwinding()
    {
        stack.Trim();
        reader.Reset();
        // Each pass handles the innermost block group. The loop stops when a handler is entered or
        // code is scheduled, and the exception is rethrown only once the table is empty.
        while (blockTable.GetDepth() != 0)
        {
            List<BasicBlock> blocks = blockTable.Peek().GetItems();
            // When resuming after a rejected filter, scanning starts at the block after
            // currentBlock, so blocks already tried are skipped; otherwise it starts at 0.
            int index = currentBlock == null ? 0 : blocks.IndexOf(currentBlock) + 1;
            currentBlock = null;
            for (; index < blocks.Count; index++)
            {
                BasicBlock block = blocks[index];
                byte tag = block.GetTag();
                if (tag == 0)
                {
                    Type exceptionType = pendingException.GetType();
                    Type catchType = ResolveType(block.GetLength());
                    // A match needs the same type or a derived one, and the type is resolved from
                    // the block's length field. For example, ArgumentNullException matches a block
                    // that resolves to ArgumentException.
                    if (exceptionType == catchType || exceptionType.IsSubclassOf(catchType))
                    {
                        // The group is left before the handler is entered, and the exception is
                        // pushed as the handler's first stack value.
                        blockTable.Pop();
                        stack.AddClone(new BoxedValue(pendingException));
                        reader.SetIndex(block.GetStart());
                        return;
                    }
                }
                else if (tag == 1)
                {
                    // The block is remembered so that CheckPendingAndRethrow can either enter its
                    // start or resume unwinding after it. The code at GetLength runs first, with
                    // the exception on the stack.
                    currentBlock = block;
                    stack.AddClone(new BoxedValue(pendingException));
                    reader.SetIndex(block.GetLength());
                    return;
                }
            }

            // No block in the group took the exception, so the group is dropped and the starts of
            // its tag 2 and tag 4 blocks are pushed onto the reader.
            blockTable.Pop();
            // Walking backwards pushes the first such block last, which leaves it on top of the
            // reader's stack.
            for (int position = blocks.Count; position > 0; position--)
            {
                BasicBlock handler = blocks[position - 1];
                if (handler.GetTag() == 2 || handler.GetTag() == 4)
                {
                    reader.Push(handler.GetStart());
                }
            }

            // If anything is on the reader's stack, Pop is called and the method returns without
            // throwing. When that block ends, HandlePendingException finds the exception still
            // pending and calls back in here.
            if (reader.GetDepth() != 0)
            {
                reader.Pop();
                return;
            }
        }
        throw pendingException;
    }

    /// <summary>
    /// 按位与
    /// </summary>
    private void BuildBinaryOperation()
    {
        // Right is popped before left because it was pushed last. Only Int32 and Int64 common
        // types are accepted; anything else, including Empty, throws.
        StackValue right = stack.RemoveAtEnd();
        StackValue left = stack.RemoveAtEnd();
        switch (GetCommonTypeCode(left, right))
        {
            case TypeCode.Int32:
                stack.AddClone(Int32Value.BitwiseAnd(left, right));
                return;
            case TypeCode.Int64:
                stack.AddClone(Int64Value.BitwiseAnd(left, right));
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 按位取反
    /// </summary>
    private void PushUnaryResult()
    {
        StackValue value = stack.RemoveAtEnd();
        switch (value.GetTypeCode())
        {
            case TypeCode.Int32:
                stack.AddClone(Int32Value.BitwiseNot(value));
                return;
            case TypeCode.Int64:
                stack.AddClone(Int64Value.OnesComplement(value));
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 处理块结束：无挂起异常时返回，否则继续展开
    /// </summary>
    private void HandlePendingException()
    {
        // Without a pending exception the block was reached normally, so popping the reader
        // resumes at its saved position.
        if (pendingException == null)
        {
            reader.Pop();
            return;
        }
        ResumeUnwinding();
    }

    /// <summary>
    /// 比较两个操作数
    /// </summary>
    private void BuildMemberAccess()
    {
        StackValue right = stack.RemoveAtEnd();
        StackValue left = stack.RemoveAtEnd();
        // The bit with value 8 of the next byte is read as a flag and passed to the comparison,
        // and the byte is consumed in every case.
        bool flag = (reader.ReadByteAdvance() & 8) > 0;
        switch (GetCommonTypeCode(left, right))
        {
            // Object operands go to a comparison that takes no flag.
            case TypeCode.Object:
                stack.AddClone(BoxedValue.CompareObjects(left, right));
                return;
            case TypeCode.Int32:
                stack.AddClone(Int32Value.SelectOrdered(left, right, flag));
                return;
            // UInt32 and UInt64 share one comparison routine.
            case TypeCode.UInt32:
            case TypeCode.UInt64:
                stack.AddClone(ComparisonValue.Compare(left, right, flag));
                return;
            case TypeCode.Int64:
                stack.AddClone(Int64Value.Compare(left, right, flag));
                return;
            case TypeCode.Single:
                stack.AddClone(FloatValue.Compare(left, right, flag));
                return;
            case TypeCode.Double:
                stack.AddClone(DoubleValue.CompareDoubles(left, right, flag));
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 直接处理可空类型的 HasValue、Value 和 GetValueOrDefault
    /// </summary>
    private bool TryGetNullableMember(MethodBase method, object instance, ref object result, object[] arguments)
    {
        // A false result means the member was not handled here and must be invoked some other way.
        Type declaringType = method.DeclaringType;
        if (declaringType == null)
        {
            return false;
        }
        if (Nullable.GetUnderlyingType(declaringType) == null)
        {
            return false;
        }
        if (string.Equals(method.Name, "get_HasValue", StringComparison.Ordinal))
        {
            // An empty nullable arrives as a null instance, so HasValue reduces to a null check.
            result = instance != null;
            return true;
        }
        if (string.Equals(method.Name, "get_Value", StringComparison.Ordinal))
        {
            if (instance == null)
            {
                throw new InvalidOperationException();
            }
            result = instance;
            return true;
        }
        if (method.Name.Equals("GetValueOrDefault", StringComparison.Ordinal))
        {
            if (instance == null)
            {
                // With no value, the supplied default argument is returned, or else a new instance
                // of the underlying value type; for example Nullable<int> gives 0.
                instance = arguments != null && arguments.Length > 0
                    ? arguments[0]
                    : Activator.CreateInstance(Nullable.GetUnderlyingType(method.DeclaringType));
            }
            result = instance;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 求余
    /// </summary>
    private void BuildComparison()
    {
        StackValue right = stack.RemoveAtEnd();
        StackValue left = stack.RemoveAtEnd();
        // The type comes from the left operand alone, so an Int32 left operand with an Int64 right
        // operand goes to Int32Value.Remainder.
        bool flag = (reader.ReadByteAdvance() & 8) > 0;
        switch (left.GetTypeCode())
        {
            case TypeCode.Int32:
                stack.AddClone(Int32Value.Remainder(left, right, flag));
                return;
            case TypeCode.Int64:
                stack.AddClone(Int64Value.Remainder(left, right, flag));
                return;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// 丢弃栈顶值
    /// </summary>
    private void DiscardTemporary()
    {
        stack.RemoveAtEnd();
    }

    /// <summary>
    /// 求两个操作数的公共类型
    /// </summary>
    private TypeCode GetCommonTypeCode(StackValue left, StackValue right)
    {
        TypeCode leftCode = left.GetTypeCode();
        TypeCode rightCode = right.GetTypeCode();
        // Empty on either side makes the result Empty, which every caller in this class turns into
        // InvalidOperationException.
        if (leftCode == TypeCode.Empty || rightCode == TypeCode.Empty)
        {
            return TypeCode.Empty;
        }
        if (leftCode == TypeCode.Object || rightCode == TypeCode.Object)
        {
            return TypeCode.Object;
        }
        // Unsigned types combine only with Int32 or with their own kind, and UInt64 also combines
        // with Int64. For example, UInt32 with Int32 gives UInt32, UInt32 with Int64 gives Empty,
        // and Int64 with UInt64 gives UInt64.
        if (leftCode == TypeCode.UInt32)
        {
            return rightCode == TypeCode.Int32 || rightCode == TypeCode.UInt32 ? TypeCode.UInt32 : TypeCode.Empty;
        }
        if (rightCode == TypeCode.UInt32)
        {
            return leftCode == TypeCode.Int32 ? TypeCode.UInt32 : TypeCode.Empty;
        }
        if (leftCode == TypeCode.UInt64)
        {
            return rightCode == TypeCode.Int32 || rightCode == TypeCode.Int64 || rightCode == TypeCode.UInt64
                ? TypeCode.UInt64 : TypeCode.Empty;
        }
        if (rightCode == TypeCode.UInt64)
        {
            return leftCode == TypeCode.Int32 || leftCode == TypeCode.Int64 ? TypeCode.UInt64 : TypeCode.Empty;
        }
        // Otherwise the widest type wins: Int32 with Double gives Double, Single with Int64 gives
        // Single, Int32 with Int64 gives Int64, and two Int32 values stay Int32.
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

    /// <summary>
    /// 过滤块结束：结果非零时进入处理块，否则继续展开
    /// </summary>
    private void CheckPendingAndRethrow()
    {
        // The filter leaves its result on the stack. Zero rejects the exception, and unwinding
        // continues after currentBlock, which is still set.
        if (stack.RemoveAtEnd().ReadInt32() == 0)
        {
            ResumeUnwinding();
            return;
        }
        // A nonzero result accepts the exception: the group is left, the exception is pushed again
        // for the handler, and execution jumps to the block's start before currentBlock is
        // cleared.
        blockTable.Pop();
        stack.AddClone(new BoxedValue(pendingException));
        reader.SetIndex(currentBlock.GetStart());
        currentBlock = null;
    }

    /// <summary>
    /// 除法
    /// </summary>
    private void BuildAssignment()
    {
        StackValue right = stack.RemoveAtEnd();
        StackValue left = stack.RemoveAtEnd();
        // The same flag bit as in the comparison and remainder handlers is read here and passed to
        // each divide routine.
        bool flag = (reader.ReadByteAdvance() & 8) > 0;
        switch (GetCommonTypeCode(left, right))
        {
            case TypeCode.Int32:
                stack.AddClone(Int32Value.Divide(left, right, flag));
                return;
            case TypeCode.Int64:
                stack.AddClone(Int64Value.DivideLong(left, right, flag));
                return;
            case TypeCode.Single:
                stack.AddClone(FloatValue.Divide(left, right, flag));
                return;
            case TypeCode.Double:
                stack.AddClone(DoubleValue.Divide(left, right, flag));
                return;
            default:
                throw new InvalidOperationException();
        }
    }
}
