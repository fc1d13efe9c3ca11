/*
 * Wraps a security configuration behind a read-only property for an edit request.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditSecurityConfigurationRequest(SecurityConfiguration securityConfiguration)
{
    public SecurityConfiguration SecurityConfiguration => securityConfiguration;
}
