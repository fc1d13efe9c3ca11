/// <summary>
/// Converts a value to a tagged byte layout and back. On the write side, ByteWriter gives each
/// supported value a one-byte tag followed by BitConverter bytes, with lists carrying an element
/// count and nested structs a byte length, while a root struct is the bare concatenation of its
/// fields. Pack then adds a flag byte and, when compressing, the original length ahead of the zlib
/// body. Deserialize reverses the steps: Unpack strips that header, then ByteReader walks the bytes
/// guided by the target type, advancing a shared offset within an end bound. Both sides must visit
/// struct fields in FieldReflector.GetOrderedFields order.
/// </summary>
internal sealed class ObjectSerializer {
    /// <summary>
    /// Matches non-primitive, non-enum, non-generic value types, so Nullable&lt;T&gt; is excluded.
    /// DateTime and DateTimeOffset also match, but their own branches are checked first in both
    /// EncodeValue and ReadValue.
    /// </summary>
    private static bool IsStruct(System.Type type) {
        return !type.IsPrimitive && type.IsValueType && !type.IsGenericType && !type.IsEnum;
    }
    /// <summary>
    /// Only List&lt;T&gt; itself qualifies. Other generic collections fail this test and encode to
    /// zero bytes.
    /// </summary>
    private static bool IsList(System.Type type) {
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>);
    }
    /// <summary>
    /// Compressed form is a 1-byte true flag, a 4-byte uncompressed length, then the zlib body, so
    /// 100 bytes compressing to 40 give 45. Uncompressed form is a 1-byte false flag followed by
    /// the data unchanged, so 100 bytes become 101.
    /// </summary>
    private static void Pack(ref byte[] data, bool compress) {
        if (compress) {
            try {
                byte[] compressed = ZLibCompression.Compress(data, System.IO.Compression.CompressionLevel.Optimal);
                byte[] flag = System.BitConverter.GetBytes(true);
                byte[] length = System.BitConverter.GetBytes(data.Length);
                byte[] result = new byte[flag.Length + length.Length + compressed.Length];
                System.Buffer.BlockCopy(flag, 0, result, 0, flag.Length);
                System.Buffer.BlockCopy(length, 0, result, flag.Length, length.Length);
                System.Buffer.BlockCopy(compressed, 0, result, flag.Length + length.Length, compressed.Length);
                data = result;
            } catch {
                // ignored
            }
        } else {
            byte[] flag = System.BitConverter.GetBytes(false);
            byte[] result = new byte[flag.Length + data.Length];
            System.Buffer.BlockCopy(flag, 0, result, 0, flag.Length);
            System.Buffer.BlockCopy(data, 0, result, flag.Length, data.Length);
            data = result;
        }
    }
    /// <summary>
    /// For compressed data, the length in bytes 1 to 4 is read before the 5-byte header is cut off,
    /// then passed to Decompress as the expected size.
    /// </summary>
    private static void Unpack(ref byte[] data) {
        if (System.BitConverter.ToBoolean(data, 0)) {
            int originalLength = System.BitConverter.ToInt32(data, 1);
            byte[] body = new byte[data.Length - 5];
            System.Buffer.BlockCopy(data, 5, body, 0, body.Length);
            data = body;
            try {
                byte[] decompressed = ZLibCompression.Decompress(data, originalLength);
                data = decompressed;
            } catch {
                // ignored
            }
        } else {
            // Uncompressed form: only the flag byte is dropped.
            byte[] body = new byte[data.Length - 1];
            System.Buffer.BlockCopy(data, 1, body, 0, body.Length);
            data = body;
        }
    }
    /// <summary>
    /// A null value gives null rather than an empty buffer.
    /// </summary>
    public static byte[] Serialize(object value, bool compress) {
        return ByteWriter.EncodeRoot(value, compress);
    }
    /// <summary>
    /// T must match the type that was serialized, because the reader follows T's shape and skips
    /// tags without checking them.
    /// </summary>
    public static T Deserialize<T>(byte[] data) {
        return ByteReader.Deserialize<T>(data);
    }
    /// <summary>
    /// Every encoder writes a tag byte first. The tags are 1 int, 2 string, 3 byte array, 4 long, 5
    /// bool, 7 uint, 8 DateTime, 9 ulong, 10 short, 11 ushort, 12 DateTimeOffset, 13 list and 14
    /// nested struct. Fixed-size values are simply the tag plus BitConverter bytes: a short takes 3
    /// bytes and a long takes 9.
    /// </summary>
    private static class ByteWriter {
        /// <summary>
        /// Written as tag 2, a 4-byte byte count, then UTF-16 little-endian text, so "ab" takes 1 +
        /// 4 + 4 = 9 bytes. Null is written like the empty string, so it reads back as
        /// string.Empty.
        /// </summary>
        private static byte[] Encode(string value) {
            if (value != null) {
                byte[] text = System.Text.Encoding.Unicode.GetBytes(value);
                byte[] length = System.BitConverter.GetBytes(text.Length);
                byte[] result = new byte[text.Length + length.Length + 1];
                result[0] = 2;
                System.Buffer.BlockCopy(length, 0, result, 1, length.Length);
                System.Buffer.BlockCopy(text, 0, result, 1 + length.Length, text.Length);
                return result;
            }
            byte[] emptyLength = System.BitConverter.GetBytes(0);
            byte[] empty = new byte[emptyLength.Length + 1];
            empty[0] = 2;
            System.Buffer.BlockCopy(emptyLength, 0, empty, 1, emptyLength.Length);
            return empty;
        }
        private static byte[] Encode(short value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 10;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        private static byte[] Encode(ushort value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 11;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        private static byte[] Encode(int value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 1;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        /// <summary>
        /// Written as tag 3, a 4-byte count, then the raw bytes. Null and empty arrays both get
        /// count 0 and both read back as null.
        /// </summary>
        private static byte[] Encode(byte[] value) {
            int count = value != null ? value.Length : 0;
            byte[] length = System.BitConverter.GetBytes(count);
            byte[] result = new byte[1 + length.Length + count];
            result[0] = 3;
            System.Buffer.BlockCopy(length, 0, result, 1, length.Length);
            if (value != null) {
                System.Buffer.BlockCopy(value, 0, result, 1 + length.Length, value.Length);
            }
            return result;
        }
        private static byte[] Encode(long value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 4;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        private static byte[] Encode(ulong value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 9;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        private static byte[] Encode(bool value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 5;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        /// <summary>
        /// Only Ticks is kept, so DateTimeKind is lost and reads back as Unspecified.
        /// </summary>
        private static byte[] Encode(System.DateTime value) {
            byte[] bytes = System.BitConverter.GetBytes((ulong)value.Ticks);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 8;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        /// <summary>
        /// Stores the clock ticks and the offset ticks, 17 bytes in all. A negative offset is
        /// stored as its two's-complement ulong and recovered by ToInt64 on reading.
        /// </summary>
        private static byte[] Encode(System.DateTimeOffset value) {
            byte[] ticks = System.BitConverter.GetBytes((ulong)value.DateTime.Ticks);
            byte[] offset = System.BitConverter.GetBytes((ulong)value.Offset.Ticks);
            byte[] result = new byte[1 + ticks.Length + offset.Length];
            result[0] = 12;
            System.Buffer.BlockCopy(ticks, 0, result, 1, ticks.Length);
            System.Buffer.BlockCopy(offset, 0, result, 1 + ticks.Length, offset.Length);
            return result;
        }
        private static byte[] Encode(uint value) {
            byte[] bytes = System.BitConverter.GetBytes(value);
            byte[] result = new byte[1 + bytes.Length];
            result[0] = 7;
            System.Buffer.BlockCopy(bytes, 0, result, 1, bytes.Length);
            return result;
        }
        private static byte[] EncodeValue(object value, System.Type type) {
            return EncodeValue(value, type, false);
        }
        /// <summary>
        /// Dispatches on the declared type, except that struct fields are listed from the value's
        /// runtime type. The check order is mirrored in ReadValue and must stay in step with it.
        /// Enums go through Convert.ToInt32, so an enum value outside int range throws
        /// OverflowException.
        /// </summary>
        private static byte[] EncodeValue(object value, System.Type type, bool root) {
            byte[] countBytes, result, lengthBytes, framed;
            // Null yields an empty list for list types and zero bytes otherwise, except for
            // strings and byte arrays, which have an encoding for null.
            if (value == null && type != typeof(string) && type != typeof(byte[])) {
                // A null List<T> is encoded as a fresh empty list, which is tag 13 plus count 0, 5
                // bytes. Any other null gives zero bytes.
                return ObjectSerializer.IsList(type) ? EncodeValue(System.Activator.CreateInstance(type), type) : new byte[0];
            }

            if (type == typeof(short)) {
                return Encode((short)value);
            }

            if (type == typeof(ushort)) {
                return Encode((ushort)value);
            }

            if (type == typeof(int) || type.IsEnum) {
                return Encode(System.Convert.ToInt32(value));
            }

            if (type == typeof(uint)) {
                return Encode((uint)value);
            }

            if (type == typeof(string)) {
                return Encode((string)value);
            }

            if (type == typeof(bool)) {
                return Encode((bool)value);
            }

            if (type == typeof(System.DateTime)) {
                return Encode((System.DateTime)value);
            }

            if (type == typeof(System.DateTimeOffset)) {
                return Encode((System.DateTimeOffset)value);
            }

            if (type == typeof(long)) {
                return Encode((long)value);
            }

            if (type == typeof(ulong)) {
                return Encode((ulong)value);
            }

            if (type == typeof(byte[])) {
                return Encode((byte[])value);
            }

            if (ObjectSerializer.IsList(type)) {
                System.Collections.IList items = (System.Collections.IList)value;
                System.Collections.Generic.List<byte[]> list = new System.Collections.Generic.List<byte[]>();
                foreach (object item in items) {
                    // Elements are encoded by the list's runtime element type. For a List<object>,
                    // each element matches no branch and yields zero bytes.
                    list.Add(EncodeValue(item, items.GetType().GetGenericArguments()[0]));
                }
                // Layout is tag 13, a 4-byte count, then the elements back to back. For example, a
                // List<int> holding 1 and 2 gives 1 + 4 + 5 + 5 = 15 bytes.
                countBytes = System.BitConverter.GetBytes(items.Count);
                int total = 1 + countBytes.Length;
                foreach (byte[] part in list) {
                    total += part.Length;
                }
                result = new byte[total];
                result[0] = 13;
                System.Buffer.BlockCopy(countBytes, 0, result, 1, countBytes.Length);
                int position = 1 + countBytes.Length;
                foreach (byte[] part in list) {
                    System.Buffer.BlockCopy(part, 0, result, position, part.Length);
                    position += part.Length;
                }
                return result;
            } else {
                if (ObjectSerializer.IsStruct(type)) {
                    // At the root, a struct has no tag or length, because the reader bounds the
                    // root by the end of the buffer instead.
                    if (root) {
                        System.Collections.Generic.List<byte[]> rootParts = new System.Collections.Generic.List<byte[]>();
                        // Field order comes from FieldReflector.GetOrderedFields. The reader uses the same
                        // call, and both sides must list fields identically.
                        foreach (System.Reflection.FieldInfo field in FieldReflector.GetOrderedFields(value.GetType())) {
                            rootParts.Add(EncodeValue(field.GetValue(value), field.FieldType));
                        }
                        int rootLength = 0;
                        foreach (byte[] part in rootParts) {
                            rootLength += part.Length;
                        }
                        byte[] body = new byte[rootLength];
                        int bodyPosition = 0;
                        foreach (byte[] part in rootParts) {
                            System.Buffer.BlockCopy(part, 0, body, bodyPosition, part.Length);
                            bodyPosition += part.Length;
                        }
                        return body;
                    }
                    // A nested struct is written as tag 14, the 4-byte byte length of its fields,
                    // then the fields, so the reader knows where the struct ends. A struct holding
                    // one int and one bool gives 1 + 4 + 5 + 2 = 12 bytes.
                    System.Collections.Generic.List<byte[]> parts = new System.Collections.Generic.List<byte[]>();
                    foreach (System.Reflection.FieldInfo field in FieldReflector.GetOrderedFields(value.GetType())) {
                        parts.Add(EncodeValue(field.GetValue(value), field.FieldType));
                    }
                    int length = 0;
                    foreach (byte[] part in parts) {
                        length += part.Length;
                    }
                    lengthBytes = System.BitConverter.GetBytes(length);
                    framed = new byte[1 + lengthBytes.Length + length];
                    framed[0] = 14;
                    System.Buffer.BlockCopy(lengthBytes, 0, framed, 1, lengthBytes.Length);
                    int position = 1 + lengthBytes.Length;
                    foreach (byte[] part in parts) {
                        System.Buffer.BlockCopy(part, 0, framed, position, part.Length);
                        position += part.Length;
                    }
                    return framed;
                }
            }
            // Classes, arrays other than byte[], and any other unmatched type contribute no bytes.
            return new byte[0];
        }
        public static byte[] EncodeRoot(object value, bool compress) {
            if (value == null) {
                return null;
            }
            // The root is encoded by its runtime type with the root flag set, then wrapped by
            // Pack.
            byte[] data = EncodeValue(value, value.GetType(), true);
            ObjectSerializer.Pack(ref data, compress);
            return data;
        }
    }
    private static class ByteReader {
        /// <summary>
        /// Throws InvalidDataException when a declared length is negative or longer than the bytes
        /// left between offset and end, before anything is allocated or copied with it. For
        /// example, with offset 10 and end 20, a length of 11 throws.
        /// </summary>
        private static void CheckLength(int length, int offset, int end) {
            if (length < 0 || length > end - offset) {
                throw new System.IO.InvalidDataException();
            }
        }
        /// <summary>
        /// Every reader starts from a default value and reads only while offset is below end. At
        /// end it leaves both the value and offset untouched, so fields missing from a short body
        /// come back as defaults. The tag byte is skipped unchecked.
        /// </summary>
        private static void Read(byte[] data, ref int offset, int end, out string value) {
            value = string.Empty;
            if (offset < end) {
                offset++;
                int length = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                CheckLength(length, offset, end);
                if (length > 0) {
                    value = System.Text.Encoding.Unicode.GetString(data, offset, length);
                    offset += length;
                }
            }
        }
        /// <summary>
        /// Reads the tag byte plus 2 value bytes, 3 bytes in all.
        /// </summary>
        private static void Read(byte[] data, ref int offset, int end, out short value) {
            value = 0;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToInt16(data, offset);
                offset += 2;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out ushort value) {
            value = 0;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToUInt16(data, offset);
                offset += 2;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out int value) {
            value = 0;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToInt32(data, offset);
                offset += 4;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out byte[] value) {
            value = null;
            if (offset < end) {
                offset++;
                int length = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                CheckLength(length, offset, end);
                if (length > 0) {
                    value = new byte[length];
                    System.Buffer.BlockCopy(data, offset, value, 0, length);
                }
                // Offset advances by length even when that length is 0, which keeps it in step
                // with the writer's layout.
                offset += length;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out long value) {
            value = 0L;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToInt64(data, offset);
                offset += 8;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out ulong value) {
            value = 0UL;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out bool value) {
            value = false;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToBoolean(data, offset);
                offset++;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out System.DateTime value) {
            value = default(System.DateTime);
            if (offset < end) {
                offset++;
                // Ticks outside DateTime's range make the constructor throw
                // ArgumentOutOfRangeException.
                long ticks = System.BitConverter.ToInt64(data, offset);
                value = new System.DateTime(ticks);
                offset += 8;
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out System.DateTimeOffset value) {
            value = default(System.DateTimeOffset);
            if (offset < end) {
                offset++;
                long ticks = System.BitConverter.ToInt64(data, offset);
                offset += 8;
                long offsetTicks = System.BitConverter.ToInt64(data, offset);
                offset += 8;
                // The DateTimeOffset constructor throws when the offset is not in whole minutes or
                // is beyond 14 hours.
                value = new System.DateTimeOffset(new System.DateTime(ticks), new System.TimeSpan(offsetTicks));
            }
        }
        private static void Read(byte[] data, ref int offset, int end, out uint value) {
            value = 0U;
            if (offset < end) {
                offset++;
                value = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
            }
        }
        private static object ReadValue(byte[] data, ref int offset, int end, System.Type type) {
            return ReadValue(data, ref offset, end, type, false);
        }
        /// <summary>
        /// Checks types in the same order as EncodeValue, so the bytes are interpreted by type
        /// alone. Each branch consumes exactly what the matching encoder wrote.
        /// </summary>
        private static object ReadValue(byte[] data, ref int offset, int end, System.Type type, bool root) {
            int length, start;
            if (type == typeof(short)) {
                Read(data, ref offset, end, out short value);
                return value;
            }

            if (type == typeof(ushort)) {
                Read(data, ref offset, end, out ushort value);
                return value;
            }

            // Enums are read as a boxed int.
            if (type == typeof(int) || type.IsEnum) {
                Read(data, ref offset, end, out int value);
                return value;
            }

            if (type == typeof(uint)) {
                Read(data, ref offset, end, out uint value);
                return value;
            }

            if (type == typeof(string)) {
                Read(data, ref offset, end, out string value);
                return value;
            }

            if (type == typeof(bool)) {
                Read(data, ref offset, end, out bool value);
                return value;
            }

            if (type == typeof(System.DateTime)) {
                Read(data, ref offset, end, out System.DateTime value);
                return value;
            }

            if (type == typeof(System.DateTimeOffset)) {
                Read(data, ref offset, end, out System.DateTimeOffset value);
                return value;
            }

            if (type == typeof(long)) {
                Read(data, ref offset, end, out long value);
                return value;
            }

            if (type == typeof(ulong)) {
                Read(data, ref offset, end, out ulong value);
                return value;
            }

            if (type == typeof(byte[])) {
                Read(data, ref offset, end, out byte[] value);
                return value;
            }

            if (ObjectSerializer.IsList(type)) {
                // A list is always returned, and it stays empty when offset has already reached
                // end.
                System.Collections.IList list = (System.Collections.IList)System.Activator.CreateInstance(type);
                if (offset < end) {
                    offset++;
                    int count = System.BitConverter.ToInt32(data, offset);
                    offset += 4;
                    // A count larger than the remaining bytes throws. For example, with 50 bytes
                    // left, a count of 51 fails.
                    CheckLength(count, offset, end);
                    for (length = 0; length < count; length++) {
                        list.Add(ReadValue(data, ref offset, end, type.GetGenericArguments()[0]));
                    }
                }
                return list;
            } else {
                if (ObjectSerializer.IsStruct(type)) {
                    // CreateInstance returns a boxed struct, and SetValue writes into that box, so
                    // the field values persist in the returned object.
                    object instance = System.Activator.CreateInstance(type);
                    length = 0;
                    if (root) {
                        // The root struct spans the whole buffer. Deserialize always starts at
                        // offset 0, so start + length equals end.
                        length = end;
                    } else if (offset < end) {
                        // Nested struct: skip tag 14 and read the body length.
                        offset++;
                        length = System.BitConverter.ToInt32(data, offset);
                        offset += 4;
                        CheckLength(length, offset, end);
                    }
                    start = offset;
                    // Fields are read with start + length as their end, so a nested struct cannot
                    // read into the bytes that follow it.
                    foreach (System.Reflection.FieldInfo field in FieldReflector.GetOrderedFields(type)) {
                        field.SetValue(instance,
                            ReadValue(data, ref offset, start + length, field.FieldType));
                    }
                    // Skips any body bytes the fields did not consume, such as trailing fields
                    // this type does not declare, so the next sibling starts in the right place.
                    if (offset < start + length) {
                        offset = start + length;
                    }
                    return instance;
                }
            }
            // Types with no branch read nothing and return null, matching the writer's zero bytes.
            return null;
        }
        /// <summary>
        /// Null data skips Unpack and reads with end 0, so every reader returns its default. A
        /// struct T yields a default instance and a List&lt;T&gt; yields an empty list.
        /// </summary>
        public static T Deserialize<T>(byte[] data) {
            if (data != null) {
                ObjectSerializer.Unpack(ref data);
            }
            int offset = 0;
            return (T)ReadValue(data, ref offset, data?.Length ?? 0, typeof(T), true);
        }
    }
}
