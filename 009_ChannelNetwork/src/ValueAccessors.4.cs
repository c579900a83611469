/*
 * Gives one accessor interface over several kinds of held value: a native unsigned handle, a boxed
 * enum, a field that holds an item store, and a raw memory address read and written through
 * Marshal. The handle and enum accessors build an inner numeric accessor once in SetValue and
 * forward most typed reads to it, so SetValue must run before those reads. BlockEmitter keeps
 * BlockHandle nodes sorted and groups FrameState entries under each one. It also pushes the
 * indexes of nodes whose order matches a number, and callers then peek or pop those indexes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ValueAccessors
{
	private sealed partial class HandleReader : AccessorBase
	{
		public override void SetValue(object value)
		{
			// Unboxes to nuint, so a value of any other boxed type throws InvalidCastException
			// before inner is replaced.
			this.handle = (nuint)value;
			this.inner = WrapUIntPtr(this.handle);
		}

		public override float AsSingle()
		{
			return this.inner.AsSingle();
		}

		public override ushort AsUInt16()
		{
			return this.inner.AsUInt16();
		}

		public override long AsInt64()
		{
			return this.inner.AsInt64();
		}

		public override uint AsUInt32()
		{
			return this.inner.AsUInt32();
		}

		public override object ToObject()
		{
			// Returns the stored handle itself, not anything from inner.
			return this.handle;
		}

		public override TypeCode GetTypeCode()
		{
			return this.inner.GetTypeCode();
		}

		public override nint AsNativeInt()
		{
			return this.inner.AsNativeInt();
		}

		public override sbyte AsSByte()
		{
			return this.inner.AsSByte();
		}

		public override ulong AsUInt64()
		{
			return this.inner.AsUInt64();
		}

		public override byte AsByte()
		{
			return this.inner.AsByte();
		}
	}

	private sealed partial class EnumAccessor : AccessorBase
	{
		private StackValue accessor;

		private Enum enumValue;

		public override object ToObject()
		{
			return this.enumValue;
		}

		public override Type GetValueType()
		{
			return this.enumValue.GetType();
		}

		public override StackValue ToUnsignedValue()
		{
			return this.accessor.ToUnsignedValue();
		}

		public override StackValue Dereference()
		{
			return new ValueAccessors.EnumAccessor(this.enumValue);
		}

		private static StackValue CreateAccessor(Enum A_0)
		{
			// Convert.GetTypeCode reports the enum's underlying integral type, which selects how
			// wide the stored accessor is.
			switch (Convert.GetTypeCode(A_0))
			{
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.Int32:
				return new ValueAccessors.Int32Value((int)Convert.ToInt32(A_0));
			case TypeCode.Byte:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
				// The unsigned value is cast to int without a range check, so in an unchecked
				// context a UInt32 enum value of 0xFFFFFFFF is stored as -1.
				return new ValueAccessors.Int32Value((int)Convert.ToUInt32(A_0));
			case TypeCode.Int64:
				return new ValueAccessors.Int64Value((long)Convert.ToInt64(A_0));
			case TypeCode.UInt64:
				// As with UInt32, a UInt64 value above long.MaxValue wraps to a negative long
				// here.
				return new ValueAccessors.Int64Value((long)Convert.ToUInt64(A_0));
			default:
				// Any underlying type not listed above, such as Char or Boolean, is rejected.
				throw new InvalidOperationException();
			}
		}

		public override void SetValue(object value)
		{
			bool flag = value == null;
			if (flag)
			{
				throw new ArgumentException();
			}
			// A non-null value that is not an Enum throws InvalidCastException here, and accessor
			// keeps its old value.
			this.enumValue = (Enum)value;
			this.accessor = ValueAccessors.EnumAccessor.CreateAccessor(this.enumValue);
		}

		public override TypeCode GetTypeCode()
		{
			return this.accessor.GetTypeCode();
		}

		public override short AsInt16()
		{
			return this.accessor.AsInt16();
		}

		public override ushort AsUInt16()
		{
			return this.accessor.AsUInt16();
		}

		public override int AsInt32()
		{
			return this.accessor.AsInt32();
		}

		public override uint AsUInt32()
		{
			return this.accessor.AsUInt32();
		}

		public override long AsInt64()
		{
			return this.accessor.AsInt64();
		}

		public override nuint ReadUIntPtr()
		{
			// Picks a 32-bit read on 32-bit processes so the value fits the pointer width. Other
			// processes read all 64 bits.
			bool flag = IntPtr.Size == 4;
			ulong num;
			if (flag)
			{
				num = (ulong)this.AsUInt32();
			}
			else
			{
				num = (ulong)this.AsUInt64();
			}
			return new UIntPtr(num);
		}

		public override nint AsNativeInt()
		{
			bool flag = IntPtr.Size == 4;
			long num;
			if (flag)
			{
				num = (long)this.AsInt32();
			}
			else
			{
				num = (long)this.AsInt64();
			}
			return new IntPtr(num);
		}

		public override sbyte AsSByte()
		{
			return this.accessor.AsSByte();
		}

		public override byte AsByte()
		{
			return this.accessor.AsByte();
		}

		public override ulong AsUInt64()
		{
			return this.accessor.AsUInt64();
		}

		public override float AsSingle()
		{
			return this.accessor.AsSingle();
		}

		public override double AsDouble()
		{
			return this.accessor.AsDouble();
		}

		public override object ConvertTo(Type type, bool flag)
		{
			// Conversion goes to the numeric accessor, so it works on the underlying integer and
			// not on the Enum object.
			return this.accessor.ConvertTo(type, flag);
		}
	}

	private sealed class FieldAccessor2 : MemoryReaderBase
	{
		private object owner;
		private FieldInfo field;

		public override object ToObject()
		{
			// Reads the field from owner on every call, so it sees any store that was put into the
			// field later. A non-ItemStoreBase field value throws InvalidCastException.
			return ((ItemStoreBase)this.field.GetValue(this.owner)).GetOffset();
		}

		public override StackValue Dereference()
		{
			// Builds a new accessor on the same field and owner, so both see the same store.
			return new ValueAccessors.FieldAccessor2(this.field, this.owner);
		}

		/// <summary>
		/// The value must be a boxed int. The number is handed to the store's PushMatches, which
		/// for a BlockEmitter pushes the indexes of every node with that order.
		/// </summary>
		public override void SetValue(object value)
		{
			((ItemStoreBase)this.field.GetValue(this.owner)).PushMatches((int)value);
		}

		public FieldAccessor2(FieldInfo A_0, object A_1)
		{
			this.owner = A_1;
			this.field = A_0;
		}
	}

	private sealed partial class MemoryAccessor : MemoryReaderBase
	{
		private Type targetType;
		private IntPtr address;

		public override object ToObject()
		{
			// Only value types can be built from raw memory by PtrToStructure. Reference target
			// types throw.
			bool flag = this.targetType.IsValueType;
			if (flag)
			{
				return Marshal.PtrToStructure(this.address, this.targetType);
			}
			throw new InvalidOperationException();
		}

		public override StackValue Dereference()
		{
			return new ValueAccessors.MemoryAccessor(this.address, this.targetType);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Empty;
		}

		public override void SetValue(object value)
		{
			bool flag = value == null;
			if (flag)
			{
				throw new ArgumentException();
			}
			bool isValueType = this.targetType.IsValueType;
			if (isValueType)
			{
				// Passing false means any old contents at the address are not freed before they
				// are overwritten.
				Marshal.StructureToPtr(value, this.address, false);
			}
			else
			{
				// For a reference target type, the runtime type of value, not targetType, decides
				// how many bytes are written. A boxed long writes 8 bytes and a boxed byte writes
				// 1.
				TypeCode typeCode = Type.GetTypeCode(value.GetType());
				TypeCode typeCode2 = typeCode;
				switch (typeCode2)
				{
				case TypeCode.Char:
					Marshal.WriteInt16(this.address, Convert.ToChar(value));
					break;
				case TypeCode.SByte:
					Marshal.WriteByte(this.address, (byte)Convert.ToSByte(value));
					break;
				case TypeCode.Byte:
					Marshal.WriteByte(this.address, Convert.ToByte(value));
					break;
				case TypeCode.Int16:
					Marshal.WriteInt16(this.address, Convert.ToInt16(value));
					break;
				case TypeCode.UInt16:
					Marshal.WriteInt16(this.address, (short)Convert.ToUInt16(value));
					break;
				case TypeCode.Int32:
					Marshal.WriteInt32(this.address, Convert.ToInt32(value));
					break;
				case TypeCode.UInt32:
					Marshal.WriteInt32(this.address, (int)Convert.ToUInt32(value));
					break;
				case TypeCode.Int64:
					Marshal.WriteInt64(this.address, Convert.ToInt64(value));
					break;
				case TypeCode.UInt64:
					Marshal.WriteInt64(this.address, (long)Convert.ToUInt64(value));
					break;
				case TypeCode.Single:
					// Stores the float's IEEE bit pattern as a 4-byte integer. 1.0f is written as
					// 0x3F800000.
					Marshal.WriteInt32(this.address, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
					break;
				case TypeCode.Double:
					Marshal.WriteInt64(this.address, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
					break;
				default:
					// Decimal, string, DateTime and any other types not listed cannot be written
					// and throw.
					throw new ArgumentException();
				}
			}
		}

		public override int AsInt32()
		{
			return Marshal.ReadInt32(this.address);
		}

		public override short AsInt16()
		{
			return Marshal.ReadInt16(this.address);
		}

		public override ushort AsUInt16()
		{
			// Reinterprets the signed read. The bytes 0xFFFF come back as 65535, not -1.
			return (ushort)Marshal.ReadInt16(this.address);
		}

		public override uint AsUInt32()
		{
			return (uint)Marshal.ReadInt32(this.address);
		}

		public override long AsInt64()
		{
			return Marshal.ReadInt64(this.address);
		}

		public override char AsChar()
		{
			return (char)Marshal.ReadInt16(this.address);
		}

		public override nuint ReadUIntPtr()
		{
			bool flag = IntPtr.Size == 4;
			ulong num;
			if (flag)
			{
				// Casting through uint stops sign extension, so a stored -1 becomes 0xFFFFFFFF and
				// not a 64-bit all-ones value.
				num = (ulong)((long)((uint)Marshal.ReadInt32(this.address)));
			}
			else
			{
				num = (ulong)Marshal.ReadInt64(this.address);
			}
			return new UIntPtr(num);
		}

		public override nint AsNativeInt()
		{
			bool flag = IntPtr.Size == 4;
			long num;
			if (flag)
			{
				// The signed native read sign-extends, which matches IntPtr's signed meaning.
				num = (long)Marshal.ReadInt32(this.address);
			}
			else
			{
				num = Marshal.ReadInt64(this.address);
			}
			return new IntPtr(num);
		}

		public override sbyte AsSByte()
		{
			return (sbyte)Marshal.ReadByte(this.address);
		}

		public override byte AsByte()
		{
			return Marshal.ReadByte(this.address);
		}

		public override ulong AsUInt64()
		{
			return (ulong)Marshal.ReadInt64(this.address);
		}

		public override float AsSingle()
		{
			// Reinterprets the 4 bytes as a float, the reverse of the Single case in SetValue.
			return BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(this.address)), 0);
		}

		public override double AsDouble()
		{
			return BitConverter.ToDouble(BitConverter.GetBytes(Marshal.ReadInt64(this.address)), 0);
		}
	}

	private sealed class BlockHandle
	{
		private int key;
		private List<FrameState> entries;
		private int order;

		public void AddEntry(byte A_0, int A_1, int A_2)
		{
			this.entries.Add(new FrameState(A_0, A_1, A_2));
		}

		public int GetKey()
		{
			return this.key;
		}

		public List<FrameState> GetEntries()
		{
			return this.entries;
		}

		/// <summary>
		/// Orders by order ascending, then by key descending. A null other counts as smaller, so
		/// this handle sorts after it.
		/// </summary>
		public int CompareWith(BlockHandle other)
		{
			if (other == null)
			{
				return 1;
			}
			int result = this.order.CompareTo(other.GetOrder());
			if (result != 0)
			{
				return result;
			}
			// The operands are swapped, so a larger key sorts first. For equal orders, key 5 comes
			// before key 3.
			return other.GetKey().CompareTo(this.key);
		}

		public int GetOrder()
		{
			return this.order;
		}
	}

	private sealed class FrameState
	{
		private int firstIndex;
		private int secondIndex;
		private byte tag;

		public int GetFirstIndex()
		{
			return this.firstIndex;
		}

		public byte GetTag()
		{
			return this.tag;
		}

		public int GetSecondIndex()
		{
			return this.secondIndex;
		}
	}

	private sealed class BlockEmitter : ItemStoreBase
	{
		private Stack<int> positionStack;
		private List<BlockHandle> nodes;

		public int GetDepth()
		{
			// The number of matched node indexes still waiting on the stack.
			return this.positionStack.Count;
		}

		public BlockHandle PeekNode()
		{
			// Stack.Peek throws InvalidOperationException when no indexes have been pushed.
			return this.nodes[this.positionStack.Peek()];
		}

		public BlockEmitter()
		{
			this.nodes = new List<BlockHandle>();
			this.positionStack = new Stack<int>();
		}

		public BlockHandle PopNode()
		{
			// Removes the top index but leaves the node itself in the list, so later PushMatches
			// calls can find it again.
			return this.nodes[this.positionStack.Pop()];
		}

		/// <summary>
		/// Always 0 for this store, whatever nodes it holds.
		/// </summary>
		public override int GetOffset()
		{
			return 0;
		}

		public override void PushMatches(int item)
		{
			// Scans in ascending index order, so the last matching node ends up on top of the
			// stack and is popped first. Indexes stay on the stack after earlier calls, so calling
			// this twice with the same order pushes duplicates.
			for (int i = 0; i < this.nodes.Count; i++)
			{
				if (this.nodes[i].GetOrder() == item)
				{
					this.positionStack.Push(i);
				}
			}
		}

		public void InsertEntry(int order, int key, byte tag, int firstIndex, int secondIndex)
		{
			// An (order, key) pair already in the list gets the new entry added to its existing
			// handle, so pairs are never duplicated.
			BlockHandle found = null;
			for (int i = 0; i < this.nodes.Count; i++)
			{
				BlockHandle node = this.nodes[i];
				if (node.GetOrder() == order && node.GetKey() == key)
				{
					found = node;
					break;
				}
			}

			if (found == null)
			{
				bool inserted = false;
				found = new BlockHandle(order, key);
				for (int i = 0; i < this.nodes.Count; i++)
				{
					// Inserts before the first node that sorts after the new one, which keeps the
					// list sorted. Adding (1,3) to [(1,5),(1,2)] gives [(1,5),(1,3),(1,2)].
					if (found.CompareWith(this.nodes[i]) < 0)
					{
						this.nodes.Insert(i, found);
						inserted = true;
						break;
					}
				}
				if (!inserted)
				{
					// Reached when no node sorts after the new one, including when the list is
					// empty.
					this.nodes.Add(found);
				}
			}

			found.AddEntry(tag, firstIndex, secondIndex);
		}
	}

	private sealed partial class ValueStack : ItemStoreBase
	{
		private int capacity;
		private List<StackValue> items;

		public void AddItem(StackValue item)
		{
			StackValue value = item;
			// Items are stored in the numeric form that ToNumeric returns, not as the accessor
			// that was passed in.
			this.items.Add((StackValue)value.ToNumeric());
		}
	}
}
