/*
 * Groups small protocol helpers around two binary encodings. ProtectedBlob messages are written as
 * a fixed-size header area followed by the payload. Serialize and DeserializeObject form a pair:
 * each field, in the order FieldCache.GetFields reports, becomes a one-byte type tag followed by
 * its value. One ArrayList field carries a count, and its elements follow after the top-level
 * fields. The reader skips the tags and relies on field order alone, so the sending and receiving
 * types must match field for field.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using ZENSATIA.Common;

internal static class ProtocolUtils
{
    /// <summary>
    /// The product codes the product variants map to; not the subscription tiers of the global
    /// LicenseKind.
    /// </summary>
    public enum LicenseKind
    {
        Invalid,
        Basic,
        Pro,
        ProR
    }

    public static readonly byte[] keyOne;

    public static readonly byte[] keyTwo;

    public static readonly byte[] keyThree;

    public static readonly byte[] keyFour;

    public static readonly int minLength;

    public static readonly int maxLength;

    /// <summary>
    /// Size in bytes of the header area that SerializeHeader and SerializeWithPayload reserve in
    /// front of any payload.
    /// </summary>
    public static int prefixLength;

    public static int counter;

    public static readonly int defaultCapacity = 64 * 1024;

    public static readonly DateTime minDate;

    /// <summary>
    /// Value given to DateTime fields that lie past the end of the received buffer in
    /// DeserializeObject.
    /// </summary>
    public static readonly DateTime epochDate;

    public static string CombinePaths(string first, string second)
    {
        return Path.Combine(first, second);
    }

    /// <summary>
    /// Copies the descriptor's members into a Record one by one. Only Flags is transformed, through
    /// a ZENSATIAVersion built from its integer value; every other member is assigned unchanged.
    /// The pairing of members is fixed here and does not depend on matching names.
    /// </summary>
    internal static Record ToProductInfo(this DeviceDescriptor value)
    {
        return new Record
        {
            Size = new ZENSATIAVersion(new VersionNumber((int)value.Flags)).ToNumber(),
            IsLocked = value.IsSecure,
            Rank = value.Retries,
            Summary = value.Region,
            Title = value.Endpoint,
            Payload = value.Firmware,
            Name = value.SerialNumber,
            IsActive = value.IsEmulated,
            Flags = value.Mode,
            Reference = value.Settings,
            Group = value.Revision,
            Owner = value.ProductName,
            Mode = value.BuildTag,
            Modified = value.Size,
            Created = value.Crc,
            Path = value.Manufacturer,
            Kind = value.Device,
            Version = value.ChannelCount,
            IsHidden = value.IsReadOnly,
        };
    }

    public static string NormalizePath(string path)
    {
        // Only forward slashes are replaced, so the result uses backslashes on any host; a null
        // path throws.
        return path.Replace('/', '\\');
    }

    public static int ComputeTimeout(int value)
    {
        // Adds 0.5% plus 12, computed in 64 bits so that value * 1005 cannot overflow before the
        // division. For example, 1000 gives 1005 + 12 = 1017, and 1 gives 1 + 12 = 13 because the
        // division truncates.
        return (int)((long)value * 1005L / 1000 + 12);
    }

    /// <summary>
    /// The 32/64-bit and ARM variants of each tier map to the same code, and Invalid or any
    /// unlisted value gives LicenseKind.Invalid. For example, Pro_ARM falls through the first
    /// switch and is matched by the second, giving Pro.
    /// </summary>
    public static LicenseKind MapProductToCode(LicenseKind2 os)
    {
        switch (os)
        {
            case LicenseKind2.Basic_x32_64:
                return LicenseKind.Basic;
            case LicenseKind2.Pro_x32_64:
                return LicenseKind.Pro;
            case LicenseKind2.ProR_x32_64:
                return LicenseKind.ProR;
            default:
                break;
            case LicenseKind2.Invalid:
                return LicenseKind.Invalid;
        }

        return os switch
        {
            LicenseKind2.Pro_ARM => LicenseKind.Pro,
            LicenseKind2.Basic_ARM => LicenseKind.Basic,
            LicenseKind2.ProR_ARM => LicenseKind.ProR,
            _ => LicenseKind.Invalid,
        };
    }

    public static byte[] SerializeHeader(ProtectedBlob msg)
    {
        // The result is prefixLength bytes long. Header bytes shorter than that leave trailing
        // zeros, and longer ones make BlockCopy throw.
        byte[] array = new byte[prefixLength];
        byte[] array2 = SerializeStruct(msg.Header);
        Buffer.BlockCopy(array2, 0, array, 0, array2.Length);
        return array;
    }

    public static byte[] SerializeWithPayload(ProtectedBlob msg)
    {
        // Header.length counts payload bytes only, and the buffer adds prefixLength for the header
        // area. For example, a 10-byte payload with a prefixLength of 16 gives a 26-byte array.
        byte[] array = new byte[msg.Header.length + prefixLength];
        byte[] array2 = SerializeStruct(msg.Header);
        Buffer.BlockCopy(array2, 0, array, 0, array2.Length);
        if (msg.Header.length > 0)
        {
            // The payload is placed directly after the marshalled header bytes. The copy is
            // skipped when the length is zero, so a null Payload is allowed in that case.
            Buffer.BlockCopy(msg.Payload, 0, array, array2.Length, msg.Header.length);
        }

        return array;
    }

    /// <summary>
    /// 出参（结构体）序列化
    /// </summary>
    private static byte[] SerializeStruct(ProtectedBlob.ProtectedBlobHeader info)
    {
        return StructMarshaller.ToBytes(info);
    }

    /// <summary>
    /// 入参（结构体）反序列化
    /// </summary>
    public static T DeserializeObject<T, V>(byte[] receiveBytes, int move, int length)
    {
        // The result is filled through reflection on a fresh instance. Boxing it into obj lets
        // SetValue write the fields of a value type too; otherwise only a copy would change.
        T val = Activator.CreateInstance<T>();
        object obj = val;
        try
        {
            // num is the read offset and starts at move. num2 becomes the element count once a
            // list field is seen. num3 counts passes: pass 0 fills the top-level object, and
            // passes 1 to num2 each create and fill one V and append it to the list.
            int num = move;
            int num2 = 0;
            ArrayList arrayList = null;
            int num3 = 0;
            while (num3 <= num2)
            {
                object obj2;
                if (num2 == 0)
                {
                    obj2 = obj;
                }
                else
                {
                    obj2 = Activator.CreateInstance<V>();
                    arrayList.Add(obj2);
                }

                Type? type = obj2.GetType();
                FieldInfo[] fields = FieldCache.GetFields(type);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo fieldInfo = fields[i];
                    Type fieldType = fieldInfo.FieldType;
                    // Once the offset passes the end of the buffer, the remaining fields keep
                    // their defaults, except DateTime fields, which get epochDate.
                    if (num > receiveBytes.Length - 1)
                    {
                        if (fieldType == typeof(DateTime))
                        {
                            fieldInfo.SetValue(obj2, epochDate);
                        }

                        continue;
                    }

                    if (fieldType == typeof(ArrayList))
                    {
                        // Every value starts with a one-byte tag that the reader skips. That is
                        // why each read uses +1 and each advance adds 1: an int field takes 5
                        // bytes, a long 9 and a bool 2.
                        num2 = BitConverter.ToInt32(receiveBytes, num + 1);
                        // The count may not exceed the bytes left after its tag and 4-byte count.
                        // For example, with a 20-byte buffer and the tag at offset 10, at most 20
                        // - 10 - 5 = 5 elements are accepted.
                        if (num2 > receiveBytes.Length - num - 5)
                        {
                            throw new InvalidDataException();
                        }

                        arrayList = new ArrayList(num2);
                        fieldInfo.SetValue(obj2, arrayList);
                        num += 5;
                        continue;
                    }

                    if (fieldType == typeof(int))
                    {
                        int value = BitConverter.ToInt32(receiveBytes, num + 1);
                        fieldInfo.SetValue(obj2, value);
                        num += 5;
                        continue;
                    }

                    if (fieldType == typeof(uint))
                    {
                        uint value2 = BitConverter.ToUInt32(receiveBytes, num + 1);
                        fieldInfo.SetValue(obj2, value2);
                        num += 5;
                        continue;
                    }

                    if (fieldType == typeof(long))
                    {
                        long value3 = BitConverter.ToInt64(receiveBytes, num + 1);
                        fieldInfo.SetValue(obj2, value3);
                        num += 9;
                        continue;
                    }

                    if (fieldType == typeof(DateTime))
                    {
                        long value4 = BitConverter.ToInt64(receiveBytes, num + 1);
                        // The 8 bytes are DateTime ticks, the same form Serialize writes.
                        fieldInfo.SetValue(obj2, new DateTime(value4));
                        num += 9;
                        continue;
                    }

                    if (fieldType == typeof(bool))
                    {
                        // Only the byte value 1 reads as true; any other value, such as 2, reads
                        // as false.
                        if (receiveBytes[num + 1] == 1)
                        {
                            fieldInfo.SetValue(obj2, true);
                        }
                        else
                        {
                            fieldInfo.SetValue(obj2, false);
                        }

                        num += 2;
                        continue;
                    }

                    if (fieldType == typeof(string))
                    {
                        int num4 = BitConverter.ToInt32(receiveBytes, num + 1);
                        // The count is in UTF-16 characters, so the text takes twice that many
                        // bytes: a count of 3 reads 6 bytes and advances 5 + 6 = 11. A count of 0
                        // gives an empty string, so a null string written by Serialize arrives as
                        // empty.
                        string value5 = ((num4 == 0) ? string.Empty : Encoding.Unicode.GetString(receiveBytes, num + 5, num4 * 2));
                        fieldInfo.SetValue(obj2, value5);
                        num += 5 + num4 * 2;
                        continue;
                    }

                    if (fieldType == typeof(byte[]))
                    {
                        int num5 = BitConverter.ToInt32(receiveBytes, num + 1);
                        byte[] value6 = null;
                        // A length of 0 leaves the field null, so both null and empty arrays
                        // written by Serialize arrive as null.
                        if (num5 > 0)
                        {
                            if (num5 > receiveBytes.Length - num - 5)
                            {
                                throw new InvalidDataException();
                            }

                            value6 = new byte[num5];
                            Buffer.BlockCopy(receiveBytes, num + 5, value6, 0, num5);
                        }

                        fieldInfo.SetValue(obj2, value6);
                        num += 5 + num5;
                        continue;
                    }

                    // Any other field type is read as a 4-byte int and assigned as it is; this is
                    // the counterpart of the int and enum fields Serialize writes with tag 1.
                    object value7 = BitConverter.ToInt32(receiveBytes, num + 1);
                    fieldInfo.SetValue(obj2, value7);
                    num += 5;
                }

                num3++;
            }
        }
        catch
        {
        }

        // Any exception during reading, including the InvalidDataException checks, stops reading.
        // The object is returned with only the fields set before the failure, and the error does
        // not reach the caller.
        val = (T)obj;
        return val;
    }

    /// <summary>
    /// 反射实体序列化，支持一级List嵌套
    /// </summary>
    public static byte[] Serialize(object value)
    {
        // Null gives null, and a byte array is returned as it is instead of being encoded.
        if (value == null)
        {
            return null;
        }

        if (value.GetType() == typeof(byte[]))
        {
            return (byte[])value;
        }

        byte[] array = new byte[0];
        int num = 0;
        ArrayList list = null;
        byte[] array3;
        byte[] destinationArray2;
        byte[] destinationArray3;
        byte[] destinationArray4;
        byte[] destinationArray5;
        // Pass i = 0 encodes the top-level object. An ArrayList field sets num to its count, so
        // passes 1 to num then encode each list element in turn, after all the top-level fields.
        for (int i = 0; i <= num; i++)
        {
            object current = ((num == 0) ? value : list[i - 1])!;
            foreach (FieldInfo item in FieldCache.GetFields(current.GetType()))
            {
                Type type = item.FieldType;
                byte[] destinationArray6;
                if (type == typeof(ArrayList))
                {
                    list = (ArrayList)item.GetValue(current)!;
                    // A null list is written as count 0, the same as an empty one.
                    num = ((list == null) ? 0 : list.Count);
                    array3 = BitConverter.GetBytes(num);
                    destinationArray6 = new byte[array.Length + array3.Length + 1];
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    // Tags: 1 int or enum, 2 string, 3 byte array, 4 long, 5 bool, 6 list, 7 uint,
                    // 8 DateTime.
                    destinationArray6[array.Length] = 6;
                    Buffer.BlockCopy(array3, 0, destinationArray6, array.Length + 1, array3.Length);
                    array = destinationArray6;
                    continue;
                }

                if (type == typeof(string))
                {
                    string text = (string)item.GetValue(current)!;
                    destinationArray2 = ((text != null) ? Encoding.Unicode.GetBytes(text) : null);
                    destinationArray6 = new byte[array.Length + ((text != null) ? destinationArray2!.Length : 0) + 5];
                    // The length written is the character count, not the byte count. For "abc" it
                    // is 3, followed by 6 UTF-16 bytes, 11 bytes in all with the tag.
                    byte[] array4 = BitConverter.GetBytes((text != null) ? text.Length : 0);
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    destinationArray6[array.Length] = 2;
                    Buffer.BlockCopy(array4, 0, destinationArray6, array.Length + 1, array4.Length);
                    if (text != null)
                    {
                        Buffer.BlockCopy(destinationArray2!, 0, destinationArray6, array.Length + 5, destinationArray2!.Length);
                    }

                    array = destinationArray6;
                    continue;
                }

                if (type == typeof(byte[]))
                {
                    destinationArray3 = (byte[])item.GetValue(current)!;
                    destinationArray6 = new byte[array.Length + ((destinationArray3 == null) ? 0 : destinationArray3!.Length) + 5];
                    byte[] array5 = BitConverter.GetBytes((destinationArray3 == null) ? 0 : destinationArray3!.Length);
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    destinationArray6[array.Length] = 3;
                    Buffer.BlockCopy(array5, 0, destinationArray6, array.Length + 1, array5.Length);
                    if (destinationArray3 != null)
                    {
                        Buffer.BlockCopy(destinationArray3, 0, destinationArray6, array.Length + 5, destinationArray3!.Length);
                    }

                    array = destinationArray6;
                    continue;
                }

                if (type == typeof(long))
                {
                    destinationArray4 = BitConverter.GetBytes((long)item.GetValue(current)!);
                    destinationArray6 = new byte[array.Length + destinationArray4.Length + 1];
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    destinationArray6[array.Length] = 4;
                    Buffer.BlockCopy(destinationArray4, 0, destinationArray6, array.Length + 1, destinationArray4.Length);
                    array = destinationArray6;
                    continue;
                }

                if (type == typeof(bool))
                {
                    destinationArray6 = new byte[array.Length + 2];
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    destinationArray6[array.Length] = 5;
                    destinationArray6[array.Length + 1] = (byte)(((bool)item.GetValue(current)! != false) ? 1 : 0);
                    array = destinationArray6;
                    continue;
                }
                if (type == typeof(DateTime))
                {
                    destinationArray5 = BitConverter.GetBytes(((DateTime)item.GetValue(current)!).Ticks);
                    destinationArray6 = new byte[array.Length + destinationArray5.Length + 1];
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    destinationArray6[array.Length] = 8;
                    Buffer.BlockCopy(destinationArray5, 0, destinationArray6, array.Length + 1, destinationArray5.Length);
                    array = destinationArray6;
                    continue;
                }

                if (type == typeof(uint))
                {
                    byte[] array6 = BitConverter.GetBytes((uint)item.GetValue(current)!);
                    destinationArray6 = new byte[array.Length + array6.Length + 1];
                    Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                    destinationArray6[array.Length] = 7;
                    Buffer.BlockCopy(array6, 0, destinationArray6, array.Length + 1, array6.Length);
                    array = destinationArray6;
                    continue;
                }

                // Enum fields reach this point with a BaseType of System.Enum and are written as a
                // 4-byte int. Fields of any other unlisted type, such as short or double, are left
                // out entirely.
                if (type != typeof(int))
                {
                    type = item.FieldType.BaseType;
                }

                if (!(type == typeof(int)) && !(type == typeof(Enum)))
                {
                    continue;
                }

                // For example, an int field holding 7 on a little-endian host appends the bytes 01
                // 07 00 00 00.
                byte[] array7 = BitConverter.GetBytes((int)item.GetValue(current)!);
                destinationArray6 = new byte[array.Length + array7.Length + 1];
                Buffer.BlockCopy(array, 0, destinationArray6, 0, array.Length);
                destinationArray6[array.Length] = 1;
                Buffer.BlockCopy(array7, 0, destinationArray6, array.Length + 1, array7.Length);
                array = destinationArray6;
            }
        }

        return array;
    }
}
