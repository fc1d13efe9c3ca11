using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Value-equality wrapper around a header and payload. Equality and hashing compare payload
/// contents byte by byte, so two separate instances with the same bytes compare equal.
/// </summary>
internal sealed class ProtectedBlob : IEquatable<ProtectedBlob>
{
    #region Data

    internal struct ProtectedBlobHeader
    {
        public byte[] x;
        public byte[] y;
        public int length;
        public RemoteControlMessageType messageType;
        public int version;
        public int format;
        public long timestamp;
    }
    public ProtectedBlobHeader Header;

    public byte[] Payload;
    #endregion

    #region Constructors and Destructor

    public ProtectedBlob()
    {
        Header = new ProtectedBlobHeader();

        // Every constructor sets this same fixed timestamp, so the timestamp never makes two blobs
        // differ when compared.
        Header.timestamp = 636490665;
    }

    /// <summary>
    /// Deep copy: both header arrays and the payload get fresh buffers, so changing the copy leaves
    /// the source untouched.
    /// </summary>
    public ProtectedBlob(ProtectedBlob src)
    {
        Header = new ProtectedBlobHeader();

        if (src.Header.x != null)
        {
            Header.x = new byte[src.Header.x.Length];
            Array.Copy(src.Header.x, Header.x, src.Header.x.Length);
        }

        if (src.Header.y != null)
        {
            Header.y = new byte[src.Header.y.Length];
            Array.Copy(src.Header.y, Header.y, src.Header.y.Length);
        }

        Header.length = src.Header.length;
        Header.messageType = src.Header.messageType;
        Header.version = src.Header.version;
        Header.format = src.Header.format;

        Header.timestamp = 636490665;

        // Only Header.length bytes are copied. The source Payload must be at least that long, or
        // Array.Copy throws.
        if (src.Header.length > 0)
        {
            Payload = new byte[src.Header.length];
            Array.Copy(src.Payload, Payload, src.Header.length);
        }
        else
        {
            Payload = null;
        }
    }

    /// <summary>
    /// Payload is stored by reference, not copied. Length is 0 for a null payload. Version and
    /// format stay 0 here.
    /// </summary>
    public ProtectedBlob(RemoteControlMessageType messageType, byte[] contents)
    {
        Payload = contents;

        Header = new ProtectedBlobHeader();

        Header.messageType = messageType;
        Header.timestamp = 636490665;

        Header.length = Payload != null ? Payload.Length : 0;
    }

    public ProtectedBlob(byte[] x, byte[] y, RemoteControlMessageType messageType, byte[] contents)
    {
        Payload = contents;

        Header = new ProtectedBlobHeader();
        Header.x = x;
        Header.y = y;
        Header.messageType = messageType;
        Header.timestamp = 636490665;
        Header.length = Payload != null ? Payload.Length : 0;
        // Only this constructor sets version and format to 1, so such a blob never equals one made
        // by the other constructors.
        Header.version = 1;
        Header.format = 1;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Returns true if current object is exactly the same as provided object
    /// </summary>
    public override bool Equals(Object obj)
    {
        Object other = obj;
        if (!(other != null) || !(GetType() == obj.GetType()))
        {
            return false;
        }
        return Equals((ProtectedBlob)obj);
    }

    /// <summary>
    /// Returns true if current object is exactly the same as provided object
    /// </summary>
    public bool Equals(ProtectedBlob other)
    {
        // The header struct compares x and y by reference, so headers built from separate but
        // identical arrays are not equal here.
        if (ReferenceEquals(this, other) ||
            (other != null && Header.Equals(other.Header) && Payload == other.Payload))
        {
            return true;
        }
        else if (other != null && Payload != null && other.Payload != null)
        {
            return Payload.SequenceEqual(other.Payload);
        }

        return false;
    }

    public override int GetHashCode()
    {
        HashCode hash = new HashCode();

        // Adds the header as a whole struct value, then each payload byte, so equal byte contents
        // give equal payload contributions.
        hash.Add(Header);
        if (Payload != null)
        {
            foreach (byte b in Payload)
            {
                hash.Add(b);
            }
        }

        return hash.ToHashCode();
    }
    /// <summary>
    /// Overloaded equality operator. Returns true if left object is exactly the same as right object.
    /// </summary>
    public static bool operator ==(ProtectedBlob left, ProtectedBlob right)
    {
        // The default comparer handles null on either side, then calls Equals(ProtectedBlob).
        return EqualityComparer<ProtectedBlob>.Default.Equals(left, right);
    }

    /// <summary>
    /// Overloaded inequality operator. Returns true if left object does not equal the right object. Uses overloaded
    /// == operator.
    /// </summary>
    public static bool operator !=(ProtectedBlob left, ProtectedBlob right)
    {
        return !(left == right);
    }

    #endregion

}
