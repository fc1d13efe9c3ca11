using System;
using System.Security.Cryptography;

/// <summary>
/// AES-CBC with PKCS7 padding under a fixed key and initialization vector.
/// </summary>
internal sealed class AesEncryptor : ICryptoSession
{
    private readonly Aes _aes = Aes.Create();
    private readonly byte[] _iv;

    public AesEncryptor(byte[] key, byte[] iv)
    {
        _aes.Key = key;
        _iv = iv;
    }

    public byte[] EncryptData(byte[] buffer, int start, int length)
    {
        return _aes.EncryptCbc(buffer.AsSpan(start, length), _iv);
    }

    public byte[] DecryptData(byte[] buffer, int start, int length)
    {
        return _aes.DecryptCbc(buffer.AsSpan(start, length), _iv);
    }

    public void Dispose()
    {
        _aes.Dispose();
    }
}

/// <summary>
/// AES-GCM: each packet is a fresh 12-byte nonce, the ciphertext and the 16-byte tag.
/// </summary>
internal sealed class AesGcmCipher : ICryptoSession
{
    private const int NonceSize = 12;
    private const int TagSize = 16;
    private readonly AesGcm _aes;

    public AesGcmCipher(byte[] key)
    {
        _aes = new AesGcm(key, TagSize);
    }

    public byte[] EncryptData(byte[] buffer, int start, int length)
    {
        byte[] result = new byte[NonceSize + length + TagSize];
        Span<byte> nonce = result.AsSpan(0, NonceSize);
        RandomNumberGenerator.Fill(nonce);
        _aes.Encrypt(nonce, buffer.AsSpan(start, length), result.AsSpan(NonceSize, length), result.AsSpan(NonceSize + length, TagSize));
        return result;
    }

    public byte[] DecryptData(byte[] buffer, int start, int length)
    {
        int size = length - NonceSize - TagSize;
        if (size < 0)
        {
            throw new CryptographicException();
        }
        byte[] result = new byte[size];
        _aes.Decrypt(buffer.AsSpan(start, NonceSize), buffer.AsSpan(start + NonceSize, size), buffer.AsSpan(start + NonceSize + size, TagSize), result);
        return result;
    }

    public void Dispose()
    {
        _aes.Dispose();
    }
}
