using System.Globalization;

/// <summary>
/// A desktop UI window that follows the language the service sets.
/// </summary>
internal interface IPopupHost
{
    void RefreshForCulture(CultureInfo culture);
}
