/*
 * On Windows, supplies a lower and upper bound by passing both out values straight from
 * SystemNativeMethods.GetRange.
 */
using System.Runtime.Versioning;

#pragma warning disable CA1416 // Validate platform compatibility
[SupportedOSPlatform("windows")]
internal sealed class WindowsClockAdapter : IRangeProvider
{
    public void GetRange(out ulong lowerBound, out ulong upperBound)
    {
        SystemNativeMethods.GetRange(out lowerBound, out upperBound);
    }
}
#pragma warning restore CA1416 // Validate platform compatibility
