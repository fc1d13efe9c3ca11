/*
 * Wraps the security restrictions as the single setting of a security configuration.
 */
namespace Runtime.API.Data;

public class SecurityConfiguration
{
   private readonly SecurityRestrictions _securityRestrictions;

   public SecurityConfiguration(SecurityRestrictions securityRestrictions)
   {
      _securityRestrictions = securityRestrictions;
   }

   public SecurityRestrictions SecurityRestrictions => _securityRestrictions;
}
