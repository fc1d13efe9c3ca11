/// <summary>
/// Holds one connection's settings as public, unchecked fields: code, role, name, port mode,
/// timeout, retry count and token. ToString builds its text from a 15-slot array that alternates
/// fixed label strings with the seven field values. Because string.Concat treats a null element as
/// empty, a null Name or Token adds nothing to the text.
/// </summary>
sealed class ConnectionInfo3
{
    public int Code;


    public EndpointRole Address;


    public string Name;


    public DataPortMode Mode;


    public int Timeout;


    public int Retries;


    public string Token;


    public override string ToString()
    {
        string[] array = new string[15];
        array[0] = ObfuscatedStrings.GetString(1865662568);
        array[1] = this.Code.ToString();
        array[2] = ObfuscatedStrings.GetString(1865662536);
        array[3] = this.Address.ToString();
        array[4] = ObfuscatedStrings.GetString(1865662552);
        array[5] = this.Name;
        array[6] = ObfuscatedStrings.GetString(1865662509);
        array[7] = Mode.ToString();
        array[8] = ObfuscatedStrings.GetString(1865662517);
        array[9] = Timeout.ToString();
        array[10] = ObfuscatedStrings.GetString(1865662492);
        array[11] = Retries.ToString();
        array[12] = ObfuscatedStrings.GetString(1865662714);
        array[13] = Token;
        array[14] = ObfuscatedStrings.GetString(1865676296);
        return string.Concat(array);
    }
}
