using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The tests and the feed stand-in (stubs/feed) build and read the message structs.
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("feed")]

namespace DataReceiver
{
    /// <summary>
    /// Decodes one datagram of the exchange's multicast broadcast. A datagram is a 2-byte net id,
    /// a 2-byte packet count, then per packet a 2-byte length and the message, LZO1Z-compressed;
    /// a length of 0 means the message follows plain, 8 bytes plus the MessageLength of its
    /// header (message offset 46) long. Integers arrive big-endian. Each message holds its
    /// transaction code at offset 18; the known codes of the segment come back as the message
    /// structs with their numeric fields in this machine's byte order, and other codes are skipped.
    /// </summary>
    public class NseParser
    {
        public enum Submarket { Nsecash, Nsefo, Nsecurrency }

        /// <summary>
        /// Room for one decompressed message; the longest known message (7130) has 512 bytes.
        /// Lzo.Decompress reads the room from a 4-byte trailer after the compressed bytes.
        /// </summary>
        private const int MaxMessageLength = 2048;
        private const int TransCodeOffset = 18;
        private const int MessageLengthOffset = 46;

        private static readonly Dictionary<Submarket, Dictionary<short, Type>> MessageTypes =
            new Dictionary<Submarket, Dictionary<short, Type>>
            {
                {Submarket.Nsecash, new Dictionary<short, Type> {{7208, typeof (NsecashmarketTc7208)}, {6501, typeof (NsecashmarketTc6501)}, {7207, typeof (NsecashmarketTc7207)}}},
                {Submarket.Nsefo, new Dictionary<short, Type> {{7208, typeof (NsefomarketTc7208)}, {7211, typeof (NsefomarketTc7211)}, {7130, typeof (NsefomarketTc7130)}, {7201, typeof (NsefomarketTc7201)}}},
                {Submarket.Nsecurrency, new Dictionary<short, Type> {{7208, typeof (NsecumarketTc7208)}, {7213, typeof (NsecumarketTc7213)}}}
            };

        /// <summary>
        /// Per message type, the offset and width of every numeric field, nested ones included;
        /// filled once here and only read afterwards, so the decoder threads can share it.
        /// </summary>
        private static readonly Dictionary<Type, List<KeyValuePair<int, int>>> NumericFields =
            new Dictionary<Type, List<KeyValuePair<int, int>>>();

        static NseParser()
        {
            foreach (var types in MessageTypes.Values)
                foreach (var type in types.Values)
                {
                    var fields = new List<KeyValuePair<int, int>>();
                    collect_numeric_fields(type, 0, fields);
                    NumericFields[type] = fields;
                }
        }

        private readonly Lzo _lzo = new Lzo();

        public object DecryptAndReturnPacketArray(byte[] cyfvDatagram, Submarket cyfvSubmarket)
        {
            var packets = new List<object>();
            if (cyfvDatagram == null || cyfvDatagram.Length < 4)
                return packets.ToArray();

            int count = read_big_endian_int16(cyfvDatagram, 2);
            int offset = 4;
            for (int i = 0; i < count && offset + 2 <= cyfvDatagram.Length; i++)
            {
                int length = (ushort) read_big_endian_int16(cyfvDatagram, offset);
                offset += 2;
                byte[] message;
                if (length == 0)
                {
                    if (offset + MessageLengthOffset + 2 > cyfvDatagram.Length)
                        break;
                    length = 8 + read_big_endian_int16(cyfvDatagram, offset + MessageLengthOffset);
                    if (length < MessageLengthOffset + 2 || offset + length > cyfvDatagram.Length)
                        break;
                    message = new byte[length];
                    Array.Copy(cyfvDatagram, offset, message, 0, length);
                }
                else
                {
                    if (offset + length > cyfvDatagram.Length)
                        break;
                    var compressed = new byte[length + 4];
                    Array.Copy(cyfvDatagram, offset, compressed, 0, length);
                    Array.Copy(BitConverter.GetBytes(MaxMessageLength), 0, compressed, length, 4);
                    message = _lzo.Decompress(compressed);
                }
                offset += length;

                if (message.Length < TransCodeOffset + 2)
                    continue;
                Type type;
                if (!MessageTypes[cyfvSubmarket].TryGetValue(read_big_endian_int16(message, TransCodeOffset), out type))
                    continue;
                packets.Add(to_host_struct(message, type));
            }
            return packets.ToArray();
        }

        private static short read_big_endian_int16(byte[] data, int offset)
        {
            return (short) ((data[offset] << 8) | data[offset + 1]);
        }

        /// <summary>
        /// Lays the message into a zeroed buffer of the struct's size (a short message leaves the
        /// rest zero), turns each numeric field to this machine's byte order and reads the struct.
        /// </summary>
        private static object to_host_struct(byte[] message, Type type)
        {
            int size = Marshal.SizeOf(type);
            var buffer = new byte[size];
            Array.Copy(message, buffer, Math.Min(size, message.Length));
            if (BitConverter.IsLittleEndian)
                foreach (var field in NumericFields[type])
                    Array.Reverse(buffer, field.Key, field.Value);

            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Walks the sequential layout: integers and doubles are numeric; bytes, one-byte chars
        /// and strings are not; structs and fixed arrays are walked element by element.
        /// </summary>
        private static void collect_numeric_fields(Type type, int baseOffset, List<KeyValuePair<int, int>> fields)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                int offset = baseOffset + (int) Marshal.OffsetOf(type, field.Name);
                Type fieldType = field.FieldType;
                if (fieldType.IsArray)
                {
                    var marshalAs = (MarshalAsAttribute) Attribute.GetCustomAttribute(field, typeof (MarshalAsAttribute));
                    Type element = fieldType.GetElementType();
                    int stride = element == typeof (char) ? 1 : Marshal.SizeOf(element);
                    for (int i = 0; i < marshalAs.SizeConst; i++)
                        collect_value(element, offset + i * stride, fields);
                }
                else
                    collect_value(fieldType, offset, fields);
            }
        }

        private static void collect_value(Type type, int offset, List<KeyValuePair<int, int>> fields)
        {
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            if (type == typeof (short) || type == typeof (ushort) || type == typeof (int) || type == typeof (uint) ||
                type == typeof (long) || type == typeof (ulong) || type == typeof (float) || type == typeof (double))
                fields.Add(new KeyValuePair<int, int>(offset, Marshal.SizeOf(type)));
            else if (!type.IsPrimitive && type != typeof (string) && type.IsValueType)
                collect_numeric_fields(type, offset, fields);
        }
    }
}
