/*
 * Defines value holders and range bookkeeping for bj. da keeps an object and hands most numeric
 * reads on to a second holder, xi. It builds pointer-sized results from 32-bit or 64-bit reads,
 * depending on process bitness. db reads and writes unmanaged memory at one fixed address through
 * Marshal, and de reaches a df stored in a field of an object through reflection. dd ranges
 * collect dc entries, and dg keeps those ranges sorted and pushes the ones that begin at a given
 * position onto a stack. dh uses a list of bx values as a stack with a floor at yj.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class bj
{
    private sealed partial class da : bz
    {
        /// <summary>
        /// Picks the unsigned width from IntPtr.Size, so a 32-bit process reads only the uint form
        /// and zero-extends it into the UIntPtr.
        /// </summary>
        public override UIntPtr __nbd49bb2fbde1aa1aa2593c00()
        {
            ulong value;
            if (IntPtr.Size == 4)
            {
                value = __n4c34e5d419150b228bee2d19();
            }
            else
            {
                value = __n44f8281614f6e04092f9ae9e();
            }
            return new UIntPtr(value);
        }

        /// <summary>
        /// The copy is built from xj alone, so the new da shares the same wrapped object rather
        /// than cloning it.
        /// </summary>
        public override bx __n4aab99690459c948d25ad954()
        {
            return new da(xj);
        }

        public override bx __n4e47de96818f979f6b852ab1()
        {
            return xi.__n4e47de96818f979f6b852ab1();
        }

        public override byte __n12ea08d0451a5e4e92a2ec6f()
        {
            return xi.__n12ea08d0451a5e4e92a2ec6f();
        }

        public override object __n66798de8b393ba7d9c488634(Type type, bool flag)
        {
            return xi.__n66798de8b393ba7d9c488634(type, flag);
        }

        /// <summary>
        /// Maps an enum onto a ca or cb by its underlying type code, so enums of every integral
        /// width can be handled as numbers; non-integral codes throw.
        /// </summary>
        private static bx xk(Enum value)
        {
            switch (value.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new ca(Convert.ToInt32((object)value));
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    // Unsigned 32-bit values are reinterpreted, not range-checked: a UInt32 enum
                    // of 4294967295 becomes -1 here.
                    return new ca((int)Convert.ToUInt32((object)value));
                case TypeCode.Int64:
                    return new cb(Convert.ToInt64((object)value));
                case TypeCode.UInt64:
                    // Likewise a UInt64 above long.MaxValue wraps to a negative long, keeping the
                    // same bit pattern.
                    return new cb((long)Convert.ToUInt64((object)value));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns the wrapped object itself, not a converted number.
        /// </summary>
        public override object __n194d71a2a20aa6d4c6dfe6cf()
        {
            return xj;
        }

        public override sbyte __nc7e9e6a0726fe5a5682533c7()
        {
            return xi.__nc7e9e6a0726fe5a5682533c7();
        }

        public override double __ne0efad3960652f97d70660d1()
        {
            return xi.__ne0efad3960652f97d70660d1();
        }

        /// <summary>
        /// The signed counterpart of the UIntPtr read: on 32-bit it uses the int form, which
        /// sign-extends, so -1 stays -1.
        /// </summary>
        public override IntPtr __n81e22d366239cbf1c95caf7d()
        {
            long value;
            if (IntPtr.Size == 4)
            {
                value = __nd2e4f51c8f44e7bea6c60c4d();
            }
            else
            {
                value = __nb497c8fdf0f12c755af667fe();
            }
            return new IntPtr(value);
        }

        public override short __nd17b0e9a6edd85c37f80432a()
        {
            return xi.__nd17b0e9a6edd85c37f80432a();
        }

        public override ulong __n44f8281614f6e04092f9ae9e()
        {
            return xi.__n44f8281614f6e04092f9ae9e();
        }

        public override ushort __nceb008e389a2aaa272655b97()
        {
            return xi.__nceb008e389a2aaa272655b97();
        }

        public override int __nd2e4f51c8f44e7bea6c60c4d()
        {
            return xi.__nd2e4f51c8f44e7bea6c60c4d();
        }

        public override float __n582f9d5604268e805da650e9()
        {
            return xi.__n582f9d5604268e805da650e9();
        }

        public override uint __n4c34e5d419150b228bee2d19()
        {
            return xi.__n4c34e5d419150b228bee2d19();
        }

        public override Type __n958680d7875371baa4d90275()
        {
            return xj.GetType();
        }
    }

    /// <summary>
    /// Views the memory at address as a typed location; every read and write goes straight through
    /// Marshal, and copies alias the same memory.
    /// </summary>
    private sealed class db : cr
    {
        private Type valueType;
        private IntPtr address;

        public override char __n12a82d7caebca037a6987c81()
        {
            return (char)Marshal.ReadInt16(address);
        }

        /// <summary>
        /// On 32-bit the int read is cast to uint before widening, so a stored 0xFFFFFFFF gives
        /// 4294967295, not a sign-extended value.
        /// </summary>
        public override UIntPtr __nbd49bb2fbde1aa1aa2593c00()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = Marshal.ReadInt64(address);
            }
            else
            {
                value = (uint)Marshal.ReadInt32(address);
            }
            return new UIntPtr((ulong)value);
        }

        public override short __nd17b0e9a6edd85c37f80432a()
        {
            return Marshal.ReadInt16(address);
        }

        public override Type __n958680d7875371baa4d90275()
        {
            return typeof(Pointer);
        }

        /// <summary>
        /// Writes value into the memory at address; a null value is rejected before any write
        /// happens.
        /// </summary>
        public override void __ne5badf7ede03f0df0051296b(object value)
        {
            if (value == null)
            {
                throw new ArgumentException();
            }
            // When the declared type is a value type, the whole object is marshalled as a
            // structure; false means no earlier contents at address are released first.
            if (valueType.IsValueType)
            {
                Marshal.StructureToPtr(value, address, false);
                return;
            }
            // Otherwise the primitive's own runtime type picks the store width, from one byte up
            // to eight, with unsigned values written as the same bits in the signed form.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Char:
                    Marshal.WriteInt16(address, Convert.ToChar(value));
                    break;
                case TypeCode.SByte:
                    Marshal.WriteByte(address, (byte)Convert.ToSByte(value));
                    break;
                case TypeCode.Byte:
                    Marshal.WriteByte(address, Convert.ToByte(value));
                    break;
                case TypeCode.Int16:
                    Marshal.WriteInt16(address, Convert.ToInt16(value));
                    break;
                case TypeCode.UInt16:
                    Marshal.WriteInt16(address, (short)Convert.ToUInt16(value));
                    break;
                case TypeCode.Int32:
                    Marshal.WriteInt32(address, Convert.ToInt32(value));
                    break;
                case TypeCode.UInt32:
                    Marshal.WriteInt32(address, (int)Convert.ToUInt32(value));
                    break;
                case TypeCode.Int64:
                    Marshal.WriteInt64(address, Convert.ToInt64(value));
                    break;
                case TypeCode.UInt64:
                    Marshal.WriteInt64(address, (long)Convert.ToUInt64(value));
                    break;
                case TypeCode.Single:
                    // Floating-point values are stored by their raw bit pattern; the 4-byte or
                    // 8-byte integer carries exactly the IEEE bits of the float or double.
                    Marshal.WriteInt32(address, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
                    break;
                case TypeCode.Double:
                    Marshal.WriteInt64(address, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        public override double __ne0efad3960652f97d70660d1()
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(address)), 0);
        }

        /// <summary>
        /// Creates a second view of the same address and type; writes through either one are seen
        /// by both.
        /// </summary>
        public override bx __n4aab99690459c948d25ad954()
        {
            return new db(address, valueType);
        }

        /// <summary>
        /// Whole-object reads are only possible for value types, which are unmarshalled from
        /// address; any other declared type throws.
        /// </summary>
        public override object __n194d71a2a20aa6d4c6dfe6cf()
        {
            if (valueType.IsValueType)
            {
                return Marshal.PtrToStructure(address, valueType);
            }
            throw new InvalidOperationException();
        }

        public override ushort __nceb008e389a2aaa272655b97()
        {
            return (ushort)Marshal.ReadInt16(address);
        }

        public override sbyte __nc7e9e6a0726fe5a5682533c7()
        {
            return (sbyte)Marshal.ReadByte(address);
        }

        public override uint __n4c34e5d419150b228bee2d19()
        {
            return (uint)Marshal.ReadInt32(address);
        }

        public override byte __n12ea08d0451a5e4e92a2ec6f()
        {
            return Marshal.ReadByte(address);
        }

        public override int __nd2e4f51c8f44e7bea6c60c4d()
        {
            return Marshal.ReadInt32(address);
        }

        public override IntPtr __n81e22d366239cbf1c95caf7d()
        {
            long value;
            if (IntPtr.Size != 4)
            {
                value = Marshal.ReadInt64(address);
            }
            else
            {
                value = Marshal.ReadInt32(address);
            }
            return new IntPtr(value);
        }

        public override float __n582f9d5604268e805da650e9()
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(address)), 0);
        }

        public override ulong __n44f8281614f6e04092f9ae9e()
        {
            return (ulong)Marshal.ReadInt64(address);
        }

        /// <summary>
        /// Reports Empty because the location has no single primitive type code of its own.
        /// </summary>
        public override TypeCode __n17ba0c35776f8033fbdcb699()
        {
            return TypeCode.Empty;
        }

        public override long __nb497c8fdf0f12c755af667fe()
        {
            return Marshal.ReadInt64(address);
        }

        public db(IntPtr address, Type valueType)
        {
            this.address = address;
            this.valueType = valueType;
        }
    }

    /// <summary>
    /// One entry of a range: a kind byte and two integers, read back through xs, xq and xr.
    /// </summary>
    private sealed class dc
    {
        private int firstValue;
        private int secondValue;
        private byte kind;

        public int xq()
        {
            return firstValue;
        }

        public int xr()
        {
            return secondValue;
        }

        public byte xs()
        {
            return kind;
        }
    }

    /// <summary>
    /// A position range from start to end that collects dc entries in the order they are added.
    /// </summary>
    private sealed class dd
    {
        private List<dc> handlers;
        private int end;
        private int start;

        /// <summary>
        /// Orders ranges by start ascending, and equal starts by end descending, so an enclosing
        /// range sorts first. Example: (10,50) against (10,30) compares 30 with 50 and gives -1.
        /// Any range sorts after null.
        /// </summary>
        public int xw(dd other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = start.CompareTo(other.xz());
            if (result == 0)
            {
                result = other.xy().CompareTo(end);
            }
            return result;
        }

        public List<dc> xx()
        {
            return handlers;
        }

        public int xy()
        {
            return end;
        }

        public int xz()
        {
            return start;
        }

        public void ya(byte kind, int firstValue, int secondValue)
        {
            handlers.Add(new dc(kind, firstValue, secondValue));
        }

        public dd(int start, int end)
        {
            handlers = new List<dc>();
            this.start = start;
            this.end = end;
        }
    }

    private sealed partial class de : cr
    {
        private object yb;
        private FieldInfo yc;

        /// <summary>
        /// Reads the df stored in field yc of object yb, then returns that holder's int value.
        /// </summary>
        public override object __n194d71a2a20aa6d4c6dfe6cf()
        {
            df holder = (df)yc.GetValue(yb);
            return holder.__n91dfbc089785cb1f70b683ae();
        }

        public override void __ne5badf7ede03f0df0051296b(object value)
        {
            // The incoming value must be a boxed int, because the cast unboxes it before it is
            // passed to the holder's setter.
            object holder = yc.GetValue(yb);
            ((df)holder).__nb0469f48b0bae67695af733e((int)value);
        }

        /// <summary>
        /// The copy keeps the same field and target object, so it refers to the same stored holder.
        /// </summary>
        public override bx __n4aab99690459c948d25ad954()
        {
            return new de(yc, yb);
        }
    }

    /// <summary>
    /// A holder with an int that can be set and read; subclasses decide what setting it does.
    /// </summary>
    private abstract class df
    {
        public abstract void __nb0469f48b0bae67695af733e(int p0);

        public abstract int __n91dfbc089785cb1f70b683ae();

        protected df()
        {
        }
    }

    /// <summary>
    /// Keeps ranges in the order set by dd.xw and tracks entered ranges as a stack of indices into
    /// that list.
    /// </summary>
    private sealed class dg : df
    {
        private Stack<int> openBlockIndices;
        private List<dd> blocks;

        public override int __n91dfbc089785cb1f70b683ae()
        {
            return 0;
        }

        /// <summary>
        /// Peek and Pop throw InvalidOperationException when no range is open.
        /// </summary>
        public dd yf()
        {
            return blocks[openBlockIndices.Peek()];
        }

        /// <summary>
        /// Setting a position pushes every range that begins there. Because the list is sorted
        /// outer first, the innermost range ends up on top: for (10,50) and (10,30), index order
        /// pushes (10,50) then (10,30).
        /// </summary>
        public override void __nb0469f48b0bae67695af733e(int position)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].xz() == position)
                {
                    openBlockIndices.Push(i);
                }
            }
        }

        public dd yg()
        {
            return blocks[openBlockIndices.Pop()];
        }

        public int yh()
        {
            return openBlockIndices.Count;
        }

        /// <summary>
        /// Adds an entry to the range with exactly this start and end, creating the range if none
        /// matches, so duplicate ranges never appear in the list.
        /// </summary>
        public void yi(int start, int end, byte kind, int firstValue, int secondValue)
        {
            dd block = null;
            for (int i = 0; i < blocks.Count; i++)
            {
                dd candidate = blocks[i];
                if (candidate.xz() == start && candidate.xy() == end)
                {
                    block = candidate;
                    break;
                }
            }
            if (block == null)
            {
                block = new dd(start, end);
                bool inserted = false;
                // Inserts the new range before the first one it sorts ahead of, or appends it,
                // which keeps the list ordered for the pushes in the setter.
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (block.xw(blocks[i]) < 0)
                    {
                        blocks.Insert(i, block);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                {
                    blocks.Add(block);
                }
            }
            block.ya(kind, firstValue, secondValue);
        }
    }

    private sealed partial class dh : df
    {
        private int yj;
        private List<bx> yk;

        /// <summary>
        /// A negative index counts back from the last slot, one past it: with 5 items, -1 becomes 3
        /// and -2 becomes 2.
        /// </summary>
        public bx yl(int index, bx value)
        {
            if (index < 0)
            {
                index = index + (yk.Count - 1);
            }
            yk[index] = value;
            return value;
        }

        public void ym(bx value)
        {
            // Stores the result of calling __n76cd6fe02d865b95ae01f1b7 on the value, not the value
            // passed in.
            yk.Add((bx)value.__n76cd6fe02d865b95ae01f1b7());
        }

        /// <summary>
        /// Removes and returns the last item; an empty list makes the indexer throw.
        /// </summary>
        public bx yn()
        {
            int last = yk.Count - 1;
            bx value = yk[last];
            yk.RemoveAt(last);
            return value;
        }

        /// <summary>
        /// Cuts the list back to yj items by removing at index yj until nothing lies above it; with
        /// yj 2 and 5 items, three removals leave 2.
        /// </summary>
        public void yo()
        {
            while (yk.Count > yj)
            {
                yk.RemoveAt(yj);
            }
        }
    }
}
