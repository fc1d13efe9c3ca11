namespace RuntimeCoreService
{
    /// <summary>The parameterless constructor RemoteDesktopRequest.cs lacks (its parser and callers use it).</summary>
    public sealed partial class RemoteDesktopRequest
    {
        public RemoteDesktopRequest()
        {
        }
    }
}
