/*
 * Maps string keys to small integer codes through a static dictionary built once, when the type is
 * first used. Every key except the empty one is produced by StringDecoder.GetString at that point.
 * GetCode returns the mapped code, or 0 when the key is absent.
 */
using System.Collections.Generic;

[System.Runtime.Versioning.SupportedOSPlatform("linux")]
public sealed class CodeLookup : HostContext
{
    /// <summary>
    /// The collection initializer calls Add for each pair, so two equal keys would throw during
    /// type initialization and make the class unusable.
    /// </summary>
    private static Dictionary<string, int> codes = new Dictionary<string, int>
    {
        { string.Empty, 0 },
        { StringDecoder.GetString(-1424201798), 0 },
        { StringDecoder.GetString(-1424202165), 4 },
        { StringDecoder.GetString(-1424202153), 4 },
        { StringDecoder.GetString(-1424202141), 4 },
        { StringDecoder.GetString(-1424202121), 4 },
        { StringDecoder.GetString(-1424202234), 4 },
        { StringDecoder.GetString(-1424202214), 4 },
        { StringDecoder.GetString(-1424202199), 5 },
        { StringDecoder.GetString(-1424202187), 5 },
        { StringDecoder.GetString(-1424202047), 6 },
        { StringDecoder.GetString(-1424202036), 7 },
        { StringDecoder.GetString(-1424202017), 8 },
        { StringDecoder.GetString(-1424202008), 8 },
        { StringDecoder.GetString(-1424202112), 9 },
        { StringDecoder.GetString(-1424202095), 9 },
        { StringDecoder.GetString(-1424202071), 10 },
        { StringDecoder.GetString(-1424202056), 11 },
        { StringDecoder.GetString(-1424202417), 12 },
        { StringDecoder.GetString(-1424202405), 14 },
        { StringDecoder.GetString(-1424202393), 14 }
    };

    public int GetCode(string key)
    {
        // When the key is missing, TryGetValue leaves value at default 0, so an unknown key looks
        // the same as a key mapped to 0; a null key throws ArgumentNullException.
        codes.TryGetValue(key, out var value);
        return value;
    }
}
