/*
 * Carries a local connection configuration patch behind a read-only property for its handler.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditLocalConnectionConfigurationRequest(LocalConnectionConfigurationPatch localConnectionConfiguration)
{
    public LocalConnectionConfigurationPatch LocalConnectionConfigurationPatch => localConnectionConfiguration;
}
