using System;

internal interface ICryptoSession : IDisposable
{
    public byte[] DecryptData(byte[] buffer, int start, int length);
    public byte[] EncryptData(byte[] buffer, int start, int length);

    /// <summary>
    /// Encrypts one packet for sending; the sender adds the 2-byte length prefix.
    /// </summary>
    public byte[] PackageDataForDtlsSending(byte[] buffer, int start, int length) => EncryptData(buffer, start, length);

    /// <summary>
    /// This fills a 32-byte key and a 16-byte initialization vector from the cryptographic random
    /// number generator.
    /// </summary>
    public static void GenerateKey(out byte[] key, out byte[] initVector)
    {
        key = new byte[32];
        initVector = new byte[16];
        System.Security.Cryptography.RandomNumberGenerator.Fill(key);
        System.Security.Cryptography.RandomNumberGenerator.Fill(initVector);
    }
}
