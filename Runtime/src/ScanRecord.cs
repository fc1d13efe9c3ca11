/// <summary>
/// The platform's three working folders for session handling.
/// </summary>
internal sealed class ScanRecord
{
    public string Name { get; private set; }

    public string Category { get; private set; }

    public string Value { get; private set; }

    public void SetName(string name) => Name = name;

    public void SetCategory(string category) => Category = category;

    public void SetValue(string value) => Value = value;
}
