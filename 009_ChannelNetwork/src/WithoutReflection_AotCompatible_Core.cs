/*
 * Nested stack-value wrappers for a dynamic call builder. Some forward every conversion to an
 * inner value. Others read and write through a storage location: another value, a field of an
 * owner, an array element, or native memory. The pointer and enum wrappers rebuild a numeric inner
 * value from their stored value each time it is set, so numeric conversions always match the raw
 * value. Field writes go back through the owner's SetFieldValue, so a struct held in an array
 * element is written back after the field changes.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class DynamicCallBuilder
  {
private sealed partial class AddressValue : AccessorBase
  {
  /// <summary>
  /// Conversions and writes pass straight to innerAccessor, so this wrapper shows the same value
  /// and type code as the wrapped accessor.
  /// </summary>
  public override short ToInt16()
  {
  return innerAccessor.ToInt16();
  }
  public override TypeCode GetTypeCode()
  {
  return innerAccessor.GetTypeCode();
  }
  public override double ToDouble()
  {
  return innerAccessor.ToDouble();
  }
  public override bool ToBoolean()
  {
  return innerAccessor.ToBoolean();
  }
  public override float ToSingle()
  {
  return innerAccessor.ToSingle();
  }
  public override ushort ToUInt16()
  {
  return innerAccessor.ToUInt16();
  }
  public override void SetRawValue(object value)
  {
  innerAccessor.SetRawValue(value);
  }
  public override void SetFieldValue(FieldInfo field, object value)
  {
  innerAccessor.SetFieldValue(field, value);
  }
  /// <summary>
  /// Copying is refused with InvalidOperationException rather than yielding a second wrapper over
  /// the same inner accessor.
  /// </summary>
  public override StackValue Copy()
  {
  throw new InvalidOperationException();
  }
  public override sbyte ToSByte()
  {
  return innerAccessor.ToSByte();
  }
  }

private sealed class BinaryValue : ReferenceAccessorBase
  {
  private StackValue setter;
  private StackValue getter;

  /// <summary>
  /// Reads always come from getter; setter is only ever written to.
  /// </summary>
  public override object GetRawValue()
  {
  return getter.GetRawValue();
  }
  public override void SetRawValue(object value)
  {
  // The value goes into getter first and is then read back, so setter receives what getter
  // actually stored (after any conversion getter applies), not the caller's original object.
  getter.SetRawValue(value);
  StackValue target = setter;
  object current = getter.GetRawValue();
  target.SetRawValue(current);
  }
  public override Type GetValueType()
  {
  return getter.GetValueType();
  }
  public override StackValue Copy()
  {
  return new BinaryValue(getter, setter);
  }
  /// <summary>
  /// This is true whenever a getter is present, whatever value it holds.
  /// </summary>
  public override bool ToBoolean()
  {
  return getter != null;
  }
  public BinaryValue(StackValue getter, StackValue setter)
    {
    this.getter = getter;
    this.setter = setter;
    }
  }

private sealed class FieldAccessor : ReferenceAccessorBase
  {
  private StackValue owner;
  private FieldInfo fieldInfo;

  /// <summary>
  /// The field's value is read from whatever the owner currently holds, so each call sees the
  /// owner's latest state.
  /// </summary>
  public override object GetRawValue()
  {
  var ownerType =  owner.GetValueType();
  object target;
  // When the owner holds a native pointer to a struct, that struct is marshalled out of unmanaged
  // memory at the owner's address and the field is read from that managed copy.
  if(ownerType.IsPointer && fieldInfo.DeclaringType.IsValueType)
    {
    var address =  owner.AsIntPtr();
    target =  Marshal.PtrToStructure(address, fieldInfo.DeclaringType);
    }
  else
  target = owner.GetRawValue();
  return fieldInfo.GetValue(target);
  }
  /// <summary>
  /// The owner performs the write, so an owner that holds a boxed struct (such as an array element)
  /// can store the changed struct back.
  /// </summary>
  public override void SetRawValue(object value)
  {
  owner.SetFieldValue(fieldInfo, value);
  }
  public override Type GetValueType()
  {
  return fieldInfo.FieldType;
  }
  /// <summary>
  /// The copy shares the same owner instance, so writes through either accessor reach the same
  /// storage.
  /// </summary>
  public override StackValue Copy()
  {
  return new FieldAccessor(fieldInfo, owner);
  }
  public FieldAccessor(FieldInfo field, StackValue owner)
    {
    this.fieldInfo = field;
    this.owner = owner;
    }
  }

private sealed partial class ArrayElementAccessor : ReferenceAccessorBase
  {
  private int index;
  private Array array;

  public override void SetRawValue(object value)
  {
  // The switch uses the array's element type, not the incoming value's type. Integral values are
  // converted first because Array.SetValue rejects narrowing between primitive types. For example,
  // a boxed int 200 stored into a byte[] becomes byte 200, while 300 makes Convert.ToByte throw
  // OverflowException. Other element types such as Double, Boolean and reference types pass
  // through unchanged.
  Type arrayType = array.GetType();
  TypeCode code = Type.GetTypeCode(arrayType.GetElementType());

  switch (code)
    {
    case TypeCode.SByte:
      value = Convert.ToSByte(value);
      break;
    case TypeCode.Byte:
      value = Convert.ToByte(value);
      break;
    case TypeCode.Char:
      value = Convert.ToChar(value);
      break;
    case TypeCode.Int16:
      value = Convert.ToInt16(value);
      break;
    case TypeCode.UInt16:
      value = Convert.ToUInt16(value);
      break;
    case TypeCode.Int32:
      value = Convert.ToInt32(value);
      break;
    case TypeCode.UInt32:
      value = Convert.ToUInt32(value);
      break;
    case TypeCode.Int64:
      var val = Convert.ToInt64(value);
      value = val;
      break;
    case TypeCode.UInt64:
      ulong unsignedValue = Convert.ToUInt64(value);
      value = unsignedValue;
      break;
    }
  array.SetValue(value, index);
  }

  public override Type GetValueType()
  {
  return array.GetType().GetElementType();
  }
  public override StackValue Copy()
  {
  return new ArrayElementAccessor(array, index);
  }
  /// <summary>
  /// GetValue returns a boxed copy when the element is a struct, so the field is set on that copy.
  /// The copy is then stored back into the array; a reference-type element is changed in place and
  /// needs no write-back.
  /// </summary>
  public override void SetFieldValue(FieldInfo field, object value)
  {
  object target = GetRawValue();
  field.SetValue(target, value);
  if(target as ValueType != null)
  SetRawValue(target);
  }
  public override object GetRawValue()
  {
  return array.GetValue(index);
  }
  }

private sealed class MethodAccessor : AccessorBase
  {
  private MethodBase method;

  public override bool ToBoolean()
  {
  return method != null;
  }
  /// <summary>
  /// Gives the native entry point from the method handle, for use where a function pointer is
  /// expected.
  /// </summary>
  public override IntPtr AsIntPtr()
  {
  return method.MethodHandle.GetFunctionPointer();
  }
  public override object GetRawValue()
  {
  return method;
  }
  public override StackValue Copy()
  {
  return new MethodAccessor(method);
  }
  /// <summary>
  /// Reports MethodBase for every method, whatever its concrete runtime type.
  /// </summary>
  public override Type GetValueType()
  {
  return typeof(MethodBase);
  }
  public override void SetRawValue(object value)
  {
  method = (MethodBase)value;
  }
  public MethodAccessor(MethodBase value)
    {
    method = value;
    }
  }

private sealed partial class IntPtrAccessor : AccessorBase
  {
  /// <summary>
  /// inner is derived from pointer and rebuilt on every SetRawValue; numeric conversions read
  /// inner, while AsIntPtr, ToPointer and ToBoolean read pointer directly.
  /// </summary>
  private StackValue inner;
  private IntPtr pointer;

  public override object GetRawValue()
  {
  return pointer;
  }
  public override long ToInt642()
  {
  return inner.ToInt642();
  }
  public override StackValue Copy()
  {
  return new IntPtrAccessor(pointer);
  }
  public override ulong ToUInt64()
  {
  return inner.ToUInt64();
  }
  public override short ToInt16()
  {
  return inner.ToInt16();
  }
  public override object ConvertTo(Type targetType, bool flag)
  {
  return inner.ConvertTo(targetType, flag);
  }
  public override UIntPtr ToNativeUInt()
  {
  return inner.ToNativeUInt();
  }
  public override sbyte ToSByte()
  {
  return inner.ToSByte();
  }
  public override int ToInt322()
  {
  return inner.ToInt322();
  }
  public override float ToSingle()
  {
  return inner.ToSingle();
  }
  public override byte ToByte()
  {
  return inner.ToByte();
  }

  /// <summary>
  /// Picks the integer width that matches the process pointer size: 4 bytes gives Int32Value, 8
  /// bytes gives Int64Value.
  /// </summary>
  private static StackValue FromIntPtr(IntPtr value)
  {
  if (IntPtr.Size == 4)
  return new Int32Value(value.ToInt32());

  return new Int64Value(value.ToInt64());
  }
  public override double ToDouble()
  {
  return inner.ToDouble();
  }
  public override IntPtr AsIntPtr()
  {
  return pointer;
  }
  public override void SetRawValue(object value)
  {
  pointer = (IntPtr) value;
  inner = FromIntPtr(pointer);
  }
  public override bool ToBoolean()
  {
  return pointer != IntPtr.Zero;
  }
  public override TypeCode GetTypeCode()
  {
  return inner.GetTypeCode();
  }
  public override uint ToUInt32()
  {
  return inner.ToUInt32();
  }
  public override unsafe void* ToPointer()
  {
  return pointer.ToPointer();
  }
  public override ushort ToUInt16()
  {
  return inner.ToUInt16();
  }
  }

private sealed partial class UIntPtrAccessor : AccessorBase
  {
  /// <summary>
  /// Like the IntPtr wrapper, inner mirrors pointer as a signed integer value and is rebuilt
  /// whenever pointer is set.
  /// </summary>
  private StackValue inner;
  private UIntPtr pointer;

  public override double ToDouble()
  {
  return inner.ToDouble();
  }
  public override unsafe void* ToPointer()
  {
  return pointer.ToPointer();
  }
  public override UIntPtr ToNativeUInt()
  {
  return pointer;
  }
  public override ulong ToUInt64()
  {
  return inner.ToUInt64();
  }
  /// <summary>
  /// Keeps the same bits in a signed slot. In an unchecked context a 32-bit 4294967295 becomes int
  /// -1, and a 64-bit value above long.MaxValue becomes negative.
  /// </summary>
  private static StackValue FromUIntPtr(UIntPtr value)
  {
  if(IntPtr.Size == 4)
    {
    uint val1 = value.ToUInt32();
    return new Int32Value((int)val1);
    }
  return new Int64Value((long)value.ToUInt64());
  }

  public override TypeCode GetTypeCode()
  {
  return inner.GetTypeCode();
  }
  public override byte ToByte()
  {
  return inner.ToByte();
  }
  public override ushort ToUInt16()
  {
  return inner.ToUInt16();
  }
  public override float ToSingle()
  {
  return inner.ToSingle();
  }
  public override sbyte ToSByte()
  {
  return inner.ToSByte();
  }
  public override bool ToBoolean()
  {
  return pointer != UIntPtr.Zero;
  }
  public override object GetRawValue()
  {
  return pointer;
  }
  public override int ToInt322()
  {
  return inner.ToInt322();
  }
  public override Type GetValueType()
  {
  return typeof(UIntPtr);
  }
  public override short ToInt16()
  {
  return inner.ToInt16();
  }
  public override uint ToUInt32()
  {
  return inner.ToUInt32();
  }
  /// <summary>
  /// Unlike ToNativeUInt, this goes through the signed inner value, not the stored UIntPtr.
  /// </summary>
  public override IntPtr AsIntPtr()
  {
  return inner.AsIntPtr();
  }
  public override object ConvertTo(Type targetType, bool flag)
  {
  return inner.ConvertTo(targetType, flag);
  }
  public override StackValue Copy()
  {
  return new UIntPtrAccessor(pointer);
  }
  public override void SetRawValue(object value)
  {
  pointer = (UIntPtr) value;
  inner = FromUIntPtr(pointer);
  }
  public override long ToInt642()
  {
  return inner.ToInt642();
  }
  }

private sealed class EnumAccessor : AccessorBase
  {
  private StackValue inner;
  private Enum enumValue;

  public override StackValue Copy()
  {
  return new EnumAccessor(enumValue);
  }
  public override short ToInt16()
  {
  return inner.ToInt16();
  }
  public override sbyte ToSByte()
  {
  return inner.ToSByte();
  }
  /// <summary>
  /// Builds the pointer from the 32-bit value in a 32-bit process and from the 64-bit value
  /// otherwise, matching IntPtr's width.
  /// </summary>
  public override IntPtr AsIntPtr()
  {
  if(IntPtr.Size == 4)
    {
    long var = ToInt322();
    return new IntPtr(var);
    }
  long var1 = ToInt642();
  return new IntPtr(var1);
  }
  public override ulong ToUInt64()
  {
  return inner.ToUInt64();
  }

  /// <summary>
  /// Enum.GetTypeCode reports the underlying integral type. Types up to 32 bits map to Int32Value
  /// and 64-bit types map to Int64Value. Unsigned values keep their bit pattern, so a uint-based
  /// enum with value 4294967295 gives Int32Value(-1). Any other underlying code throws
  /// InvalidOperationException.
  /// </summary>
  private static StackValue FromEnum(Enum value)
  {
  TypeCode code = value.GetTypeCode();
  switch (code)
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Int32Value(Convert.ToInt32(value));
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    return new Int32Value((int) Convert.ToUInt32(value));
                case TypeCode.Int64:
                    return new Int64Value(Convert.ToInt64(value));
                case TypeCode.UInt64:
                    return new Int64Value((long) Convert.ToUInt64(value));
            }
  throw new InvalidOperationException();
  }

  public override long ToInt642()
  {
  return inner.ToInt642();
  }
  public override UIntPtr ToNativeUInt()
  {
  if(IntPtr.Size == 4)
    {
    uint var = ToUInt32();
    return new UIntPtr(var);
    }
  var x1 = ToUInt64();
  return new UIntPtr(x1);
  }
  /// <summary>
  /// Returns the concrete enum type, while GetTypeCode reports the integer code of inner.
  /// </summary>
  public override Type GetValueType()
  {
  return enumValue.GetType();
  }
  public override TypeCode GetTypeCode()
  {
  return inner.GetTypeCode();
  }
  public override uint ToUInt32()
  {
  return inner.ToUInt32();
  }
  public override float ToSingle()
  {
  return inner.ToSingle();
  }
  public override byte ToByte()
  {
  return inner.ToByte();
  }
  /// <summary>
  /// Null is rejected before the cast; a non-enum object fails at the cast with
  /// InvalidCastException. inner is recomputed so conversions follow the new value.
  /// </summary>
  public override void SetRawValue(object value)
  {
  if(value == null)
  throw new ArgumentException();
  enumValue = (Enum) value;
  inner = FromEnum(enumValue);
  }
  public override ushort ToUInt16()
  {
  return inner.ToUInt16();
  }
  public override StackValue Resolve()
  {
  return inner.Resolve();
  }
  public override int ToInt322()
  {
  return inner.ToInt322();
  }
  public override object ConvertTo(Type targetType, bool flag)
  {
  return inner.ConvertTo(targetType, flag);
  }
  public override object GetRawValue()
  {
  return enumValue;
  }
  public override double ToDouble()
  {
  return inner.ToDouble();
  }
  /// <summary>
  /// Applies the same null check and inner derivation as SetRawValue, so inner is set from the
  /// moment the object is built.
  /// </summary>
  public EnumAccessor(Enum value)
    {
    if (value == null)
    throw new ArgumentException();
    enumValue = value;
    inner = FromEnum(enumValue);
    }
  }

private sealed partial class PointerValue : ReferenceAccessorBase
  {
  private Type elementType;
  private IntPtr address;

  /// <summary>
  /// Reads 8 bytes at the address and reinterprets their bits as a double rather than converting
  /// the number. For example, bits 0x3FF0000000000000 give 1.0.
  /// </summary>
  public override double ToDouble()
  {
  var current =  address;
  var bits = Marshal.ReadInt64(current);
  var bytes =  BitConverter.GetBytes(bits);
  return BitConverter.ToDouble(bytes, 0);
  }
  /// <summary>
  /// Reads a single byte at the address, without regard to the element type.
  /// </summary>
  public override byte ToByte()
  {
  var current =  address;
  return Marshal.ReadByte(current);
  }
  }
  }
