// Stand-in for the product's hidden-string table. It decodes nothing: each id gives the same
// opaque token, which is also a valid XML element name (AppConfiguration writes keys as elements).
public static class ObfuscatedStrings
{
    public static string GetString(int id)
    {
        return "s" + ((uint)id).ToString("x8");
    }
}
