/// <summary>
/// Maps a key text to its numeric code (CodeLookup).
/// </summary>
public interface HostContext
{
    int GetCode(string key);
}
