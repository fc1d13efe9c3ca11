using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

internal sealed class ServiceIdentity : ProcessServiceBase
{
    private readonly string inputStringPipeNameForHash;
    public ServiceIdentity(IHostApplicationLifetime lifetime,
                           IServiceHost configuration, ILogger<ServiceIdentity> logger)
        : base(lifetime, logger)
    {
        // Picks the process argument by vendor. A null branding, or an unrecognised vendor, falls
        // back to "SHELL_DEV".
        VendorInfo conf = configuration.Branding();
        if (conf != null)
        {
            if (conf.IsObretix())
            {
                inputStringPipeNameForHash = ObfuscatedStrings.GetString(1865620677);
            }
            else if (conf.IsFenlevio())
            {
                inputStringPipeNameForHash = ObfuscatedStrings.GetString(1865620653);
            }
            else
            {
                inputStringPipeNameForHash = "SHELL_DEV";
            }
        }
        else
        {
            inputStringPipeNameForHash = "SHELL_DEV";
        }
    }

    protected override string GetAppFolder() => ObfuscatedStrings.GetString(1865620631);

    protected override string GetStartPageFile() => ObfuscatedStrings.GetString(1865620802);

    /// <summary>
    /// The chosen vendor string is passed as the whole argument line of the started process.
    /// </summary>
    protected override string GetProcessArguments() => inputStringPipeNameForHash;
}
