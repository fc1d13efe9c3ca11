// Stand-in for the product's hidden-string table of these helpers. It decodes nothing: each id
// gives the same opaque token.
internal static class StringDecoder
{
    public static string GetString(int id)
    {
        return "s" + ((uint)id).ToString("x8");
    }
}
