using Runtime.API.Data;

namespace Runtime.API;

/// <summary>Reads the security restrictions (file transfer, process memory).</summary>
public interface IReadOnlySecurityConfigurationRepository
{
    SecurityConfiguration SecurityConfiguration { get; }
}

/// <summary>Reads and writes the security restrictions.</summary>
public interface ISecurityConfigurationRepository : IReadOnlySecurityConfigurationRepository
{
    void Patch(SecurityConfiguration securityConfiguration);
}
