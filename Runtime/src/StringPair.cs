/// <summary>
/// The primary and secondary default server addresses, and the anonymous id and password that
/// the device's state file keeps.
/// </summary>
internal sealed class StringPair
{
    private readonly string _primary;
    private readonly string _secondary;

    public StringPair(string primary, string secondary)
    {
        _primary = primary;
        _secondary = secondary;
    }

    public string GetPrimaryAddress() => _primary;

    public string GetSecondaryAddress() => _secondary;

    public string GetAnonymousId() => StateFileStore.GetInstance().Load()?.AnonymousId;

    public string GetAnonymousPassword() => StateFileStore.GetInstance().Load()?.AnonymousPassword;
}
