/*
 * Wraps Windows DPAPI protection of byte arrays. Null or empty input is rejected with argument
 * exceptions before the call, and the scope and optional entropy are passed on in the order
 * ProtectedData expects.
 */
using System;
using System.Runtime.Versioning;
using System.Security.Cryptography;

[SupportedOSPlatform("windows")]
internal static class DpapiHelper
{
    public static byte[] Protect(byte[] data, DataProtectionScope scope, byte[] optionalEntropy)
    {
        if (data == null)
        {
            throw new ArgumentNullException(ObfuscatedStrings.GetString(1865640743));
        }

        if (data.Length == 0)
        {
            throw new ArgumentException(ObfuscatedStrings.GetString(1865640764), ObfuscatedStrings.GetString(1865640733));
        }

        return System.Security.Cryptography.ProtectedData.Protect(data, optionalEntropy, scope);
    }

    /// <summary>
    /// Data unprotects only with the same entropy it was protected with, and only under the user or
    /// machine its scope requires; a mismatch makes ProtectedData throw a CryptographicException.
    /// </summary>
    public static byte[] Unprotect(byte[] encryptedData, DataProtectionScope scope, byte[] optionalEntropy)
    {
        ArgumentNullException.ThrowIfNull(encryptedData, ObfuscatedStrings.GetString(1865640938));
        if (encryptedData.Length == 0)
        {
            throw new ArgumentException(ObfuscatedStrings.GetString(1865640764), ObfuscatedStrings.GetString(1865640933));
        }

        return System.Security.Cryptography.ProtectedData.Unprotect(encryptedData, optionalEntropy, scope);
    }
}
