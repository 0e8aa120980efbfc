// Stands in for the DTM toolkit's common library (Ixmetia.Common): structs from device replies.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Ixmetia.Common.Helper
{
    /// <summary>A struct's fields are read in declaration order, packed without gaps, little-endian.</summary>
    public static class StructHelper
    {
        public static int GetNumberOfBytesOfFields(Type structType) => Fields(structType).Sum(f => Marshal.SizeOf(f.FieldType));

        public static T CreateStructObject<T>(byte[] data, int offset)
        {
            object result = Activator.CreateInstance(typeof(T));
            foreach (var field in Fields(typeof(T)))
            {
                var type = field.FieldType.IsEnum ? Enum.GetUnderlyingType(field.FieldType) : field.FieldType;
                object value;
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Byte: value = data[offset]; break;
                    case TypeCode.SByte: value = (sbyte)data[offset]; break;
                    case TypeCode.Boolean: value = data[offset] != 0; break;
                    case TypeCode.Int16: value = BitConverter.ToInt16(data, offset); break;
                    case TypeCode.UInt16: value = BitConverter.ToUInt16(data, offset); break;
                    case TypeCode.Int32: value = BitConverter.ToInt32(data, offset); break;
                    case TypeCode.UInt32: value = BitConverter.ToUInt32(data, offset); break;
                    case TypeCode.Int64: value = BitConverter.ToInt64(data, offset); break;
                    case TypeCode.UInt64: value = BitConverter.ToUInt64(data, offset); break;
                    case TypeCode.Single: value = BitConverter.ToSingle(data, offset); break;
                    case TypeCode.Double: value = BitConverter.ToDouble(data, offset); break;
                    default: throw new NotSupportedException(field.Name + ": " + field.FieldType);
                }
                field.SetValue(result, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
                offset += Marshal.SizeOf(type);
            }
            return (T)result;
        }

        private static FieldInfo[] Fields(Type structType)
        {
            return structType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(f => f.MetadataToken).ToArray();
        }
    }
}
