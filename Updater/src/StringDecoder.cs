// Stand-in for the product's hidden-string decoder. It decodes nothing: each id gives the same
// opaque token as the service's ObfuscatedStrings stand-in.
internal static class StringDecoder {
    internal static string Decode(int id) {
        return "s" + ((uint)id).ToString("x8");
    }
}
