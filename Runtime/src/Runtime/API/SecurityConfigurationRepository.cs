/*
 * Keeps the process-wide security configuration. A lazily created singleton reads the
 * file-transfer and process-memory restriction flags from the registry once and caches them, and
 * Patch writes new restriction values back before replacing the cache. Readers get the cached
 * object, so registry changes made outside Patch are not seen.
 */
using Runtime.API.Data;

namespace Runtime.API;

public class SecurityConfigurationRepository : ISecurityConfigurationRepository
{
    private SecurityConfiguration? _securityConfiguration;
    private SecurityConfigurationRepository()
    {
        LoadFromRegistry();
    }
    /// <summary>
    /// ExecutionAndPublication runs the constructor, and so the registry read, at most once even
    /// under concurrent first access; if it throws, Lazy caches that exception and rethrows it on
    /// every later Instance access.
    /// </summary>
    private static readonly Lazy<SecurityConfigurationRepository> SecurityConfigurationRepositoryInstance = new Lazy<SecurityConfigurationRepository>(() =>
    {
        return new SecurityConfigurationRepository();
    }, LazyThreadSafetyMode.ExecutionAndPublication);

    public static SecurityConfigurationRepository Instance
    {
        get
        {
            return SecurityConfigurationRepositoryInstance.Value;
        }
    }

    public SecurityConfiguration SecurityConfiguration => _securityConfiguration!;

    public void Patch(SecurityConfiguration securityConfiguration)
    {
        // Only restrictions can be patched, and a null value leaves both registry and cache
        // unchanged.
        if (securityConfiguration.SecurityRestrictions != null)
            UpdateSecurityRestrictions(securityConfiguration.SecurityRestrictions);
    }

    private void LoadFromRegistry()
    {
        //only load the security info if the process is running as Admin, else some keys need admin privileges
        SecurityRestrictions securityRestrictions = WindowsProcess.IsAdmin() ? LoadSecurityRestrictions() : new SecurityRestrictions(false, false);

        _securityConfiguration = new SecurityConfiguration(securityRestrictions);
    }

    private static SecurityRestrictions LoadSecurityRestrictions()
    {
        var key = RegistryEx.CurrentUser.GetOrCreateSubKey(RuntimeConstants.REGISTRY_LM_PATH);

        // Both flags must read successfully; if either fails, the exception escapes the
        // constructor.
        if(!RegistryValueReadHandler.TryReadBool(key, RuntimeConstants.FILE_TRANSFER_REGISTRY_KEY, out var ftValue) 
            || !RegistryValueReadHandler.TryReadBool(key, RuntimeConstants.PROCESS_MEMORY_REGISTRY_KEY, out var pmValue))
        {
            throw new Exception("Failed to load security restrictions");
        }
        return new SecurityRestrictions(ftValue, pmValue);
    }

    private void UpdateSecurityRestrictions(SecurityRestrictions securityRestrictions)
    {
        var key = RegistryEx.CurrentUser.GetOrCreateSubKey(RuntimeConstants.REGISTRY_LM_PATH);

        key.SetValue(RuntimeConstants.FILE_TRANSFER_REGISTRY_KEY, securityRestrictions.FileTransfer ? RuntimeConstants.VALUE_ON : RuntimeConstants.VALUE_OFF);
        key.SetValue(RuntimeConstants.PROCESS_MEMORY_REGISTRY_KEY, securityRestrictions.Processes ? RuntimeConstants.VALUE_ON : RuntimeConstants.VALUE_OFF);
        key.Flush();
        // The cache is replaced only after both writes and the flush, so a failing write keeps the
        // old configuration in memory.
        _securityConfiguration = new SecurityConfiguration(securityRestrictions);
    }
}
