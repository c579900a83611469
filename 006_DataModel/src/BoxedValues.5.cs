/*
 * Wraps another stack value and puts a full memory fence, Thread.MemoryBarrier, around each data
 * access. Reads call the inner value first and fence afterwards, so later memory operations cannot
 * move ahead of the read. Writes fence first and then call the inner value, so earlier operations
 * finish before the store. Type and presence queries pass straight through with no fence.
 * ToNumeric returns the wrapper itself, so numeric use keeps going through the fenced methods.
 * Cloning is refused, so no unfenced copy can be made.
 */
using System;
using System.Reflection;
using System.Threading;

public partial class BoxedValues
{
    sealed class SynchronizedNode : NumericValue
    {
        StackValue inner;

        public override bool IsPresent() => inner.IsPresent();
        /// <summary>
        /// Always throws InvalidOperationException.
        /// </summary>
        public override StackValue CloneValue() => throw new InvalidOperationException();
        /// <summary>
        /// Returning the wrapper instead of the inner value keeps later conversions fenced.
        /// </summary>
        public override NumericValue ToNumeric() => this;

        public override short ToInt16()
        {
            // The value is read before the fence, the same order every fenced read uses.
            short result = inner.ToInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override byte ToByte()
        {
            byte result = inner.ToByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override Type GetNativeType() => inner.GetNativeType();

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // The fence comes before the write, the reverse of the reads.
            Thread.MemoryBarrier();
            inner.SetFieldValue(field, value);
        }

        public override ulong ToUInt64()
        {
            ulong result = inner.ToUInt64();
            Thread.MemoryBarrier();
            return result;
        }

        public override ushort ToUInt16()
        {
            ushort result = inner.ToUInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override void AssignObject(object value)
        {
            Thread.MemoryBarrier();
            // Assignment is fenced the same way as field writes.
            inner.AssignObject(value);
        }

        public override object ToObject()
        {
            object result = inner.ToObject();
            Thread.MemoryBarrier();
            return result;
        }

        public override float ToSingle()
        {
            float result = inner.ToSingle();
            Thread.MemoryBarrier();
            return result;
        }

        public override TypeCode GetTypeCode() => inner.GetTypeCode();

        public override sbyte ToSByte()
        {
            sbyte result = inner.ToSByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override double ToDouble()
        {
            double result = inner.ToDouble();
            Thread.MemoryBarrier();
            return result;
        }

        public override int ToInt322()
        {
            int result = inner.ToInt322();
            Thread.MemoryBarrier();
            return result;
        }

        public override long ToInt642()
        {
            long result = inner.ToInt642();
            Thread.MemoryBarrier();
            return result;
        }

        public override bool ToBoolean()
        {
            bool result = inner.ToBoolean();
            Thread.MemoryBarrier();
            return result;
        }

        public override uint ToUInt32()
        {
            uint result = inner.ToUInt32();
            Thread.MemoryBarrier();
            return result;
        }
    }
}
