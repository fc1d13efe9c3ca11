using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Stores a license kind in one file, encrypted with a key and IV taken from a challenge response.
/// The layout is a 4-byte version followed by AES output of 256 masked bytes.
/// </summary>
internal sealed class EncryptedCertificateStore
{
    private static object Lock = new object();
    private static EncryptedCertificateStore Instance = null;
    private static int Version = 1;
    private static int DataLength = 256;

    static EncryptedCertificateStore()
    {
        Instance = null;
    }

    /// <summary>
    /// Double-checked lazy creation. The outer check skips the lock once the instance exists.
    /// </summary>
    public static EncryptedCertificateStore GetInstance()
    {
        if (Instance == null)
        {
            lock (Lock)
            {
                if (Instance == null)
                {
                    Instance = new EncryptedCertificateStore();
                }
            }
        }

        return Instance;
    }

    public void Save(LicenseKind licenseKind, byte[] challengeResponse)
    {
        // The storage directory is created on demand. FileMode.Create overwrites any earlier
        // record.
        if (!Directory.Exists(GetStorageDirectory()))
        {
            Directory.CreateDirectory(GetStorageDirectory());
        }
        byte[] encryptedData = EncryptData(licenseKind, challengeResponse);
        using (FileStream fs = new FileStream(Path.Combine(GetStorageDirectory(), ObfuscatedStrings.GetString(1865631303)),
                                               FileMode.Create))
        {
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                writer.Write(encryptedData);
                writer.Flush();
                // Flush(true) forces the bytes to disk, so the record survives a power loss right
                // after Save.
                fs.Flush(true);
            }
        }
    }

    public bool Exists()
    {
        string authFilePath = Path.Combine(GetStorageDirectory(), ObfuscatedStrings.GetString(1865631303));
        return System.IO.File.Exists(authFilePath);
    }

    public LicenseKind Load(byte[] challengeResponse)
    {
        string authFilePath = Path.Combine(GetStorageDirectory(), ObfuscatedStrings.GetString(1865631303));
        if (!System.IO.File.Exists(authFilePath))
        {
            // Every failure, including a missing file, a wrong version, the wrong length, a bad
            // marker or any exception, yields LicenseKind 0.
            return 0;
        }

        int licenseValue = 0;

        try
        {
            byte[] encryptedData;

            using (FileStream fs = new FileStream(authFilePath, FileMode.Open))
            {
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    encryptedData = reader.ReadBytes((int)fs.Length);
                }
            }

            byte[] authKey = new byte[16];
            // The challenge response must be at least 16 bytes. The IV is those same 16 bytes
            // written twice, so it must match EncryptData exactly.
            Buffer.BlockCopy(challengeResponse, 0, authKey, 0, 16);
            byte[] authIv = new byte[32];
            Buffer.BlockCopy(challengeResponse, 0, authIv, 0, 16);
            Buffer.BlockCopy(challengeResponse, 0, authIv, 16, 16);
            byte[] versionData = new byte[4];
            Buffer.BlockCopy(encryptedData, 0, versionData, 0, 4);

            if (BitConverter.ToInt32(versionData, 0) != Version)
            {
                return 0;
            }

            byte[] decryptedData;

            ICryptoSession engine = new AesEncryptor(authIv, authKey);
            try
            {
                decryptedData = engine.DecryptData(encryptedData, 4, encryptedData.Length - 4);
            }
            finally
            {
                engine.Dispose();
            }

            // The decrypted record must be exactly 256 bytes. A wrong key usually fails here or at
            // the marker check.
            if (decryptedData.Length != DataLength)
            {
                return 0;
            }

            byte[] status = new byte[4];
            byte[] dataInt = new byte[4];

            // Undoes the masking from EncryptData: byte i is XORed with byte 248 + i.
            for (int i = 0; i < 4; i++)
            {
                status[i] = (byte)(decryptedData[i] ^ decryptedData[(DataLength - 8) + i]);
            }

            if (status[0] != 0x5B || status[1] != 0xF3 || status[2] != 0x90 || status[3] != 0x3A)
            {
                return 0;
            }

            // Bytes 4–7 are unmasked with bytes 252–255. This index is byte-typed, which is fine
            // because it never exceeds 7.
            for (byte i = 4; i < 8; i++)
            {
                dataInt[i - 4] = (byte)(decryptedData[i] ^ decryptedData[(DataLength - 8) + i]);
            }

            licenseValue = BitConverter.ToInt32(dataInt, 0);
        }
        catch (Exception) { }
        return (LicenseKind)licenseValue;
    }

    public void Delete()
    {
        string authFilePath = Path.Combine(GetStorageDirectory(), ObfuscatedStrings.GetString(1865631303));
        if (System.IO.File.Exists(authFilePath))
        {
            System.IO.File.Delete(authFilePath);
        }
    }

    public string GetFilePath()
    {
        string authFilePath = Path.Combine(GetStorageDirectory(), ObfuscatedStrings.GetString(1865631303));
        return authFilePath;
    }

    /// <summary>
    /// Builds 256 random bytes. Bytes 0–3 hold a fixed marker and bytes 4–7 the license kind, each
    /// XORed with the random bytes at 248–255. Load relies on these exact offsets.
    /// </summary>
    private byte[] EncryptData(LicenseKind licenseKind, byte[] challengeResponse)
    {
        byte[] data = new byte[DataLength];
        RandomNumberGenerator.Fill(data);

        data[0] = 0x5B;
        data[0] ^= data[DataLength - 8];
        data[1] = 0xF3;
        data[1] ^= data[DataLength - 7];
        data[2] = 0x90;
        data[2] ^= data[DataLength - 6];
        data[3] = 0x3A;
        data[3] ^= data[DataLength - 5];
        byte[] versionInt = BitConverter.GetBytes((int)licenseKind);
        Buffer.BlockCopy(versionInt, 0, data, 4, 4);
        data[4] ^= data[DataLength - 4];
        data[5] ^= data[DataLength - 3];
        data[6] ^= data[DataLength - 2];
        data[7] ^= data[DataLength - 1];

        byte[] authKey = new byte[16];
        Buffer.BlockCopy(challengeResponse, 0, authKey, 0, 16);

        byte[] authIv = new byte[32];
        Buffer.BlockCopy(challengeResponse, 0, authIv, 0, 16);
        Buffer.BlockCopy(challengeResponse, 0, authIv, 16, 16);

        byte[] encryptedData;

        ICryptoSession engine = new AesEncryptor(authIv, authKey);
        try
        {
            encryptedData = engine.EncryptData(data, 0, DataLength);
        }
        finally
        {
            engine.Dispose();
        }

        // The version prefix is written in plain text before the ciphertext, so Load can reject a
        // version mismatch before decrypting.
        byte[] dataToWrite = new byte[encryptedData.Length + 4];
        byte[] dataVersion = BitConverter.GetBytes(Version);
        Buffer.BlockCopy(dataVersion, 0, dataToWrite, 0, 4);
        Buffer.BlockCopy(encryptedData, 0, dataToWrite, 4, encryptedData.Length);
        return dataToWrite;
    }

    public string GetStorageDirectory()
    {
        if (OperatingSystem.IsLinux())
        {
            return Path.Combine(AppDataPaths.ProductDataPath, ObfuscatedStrings.GetString(1865678769));
        }
        else if (OperatingSystem.IsWindows())
        {
            return AppPaths.CompanyCachePath;
        }
        else
        {
            // On any other platform the directory is an empty string, so the file path resolves
            // relative to the working directory.
            return string.Empty;
        }
    }
}
