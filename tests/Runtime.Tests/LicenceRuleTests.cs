using Microsoft.Extensions.Logging.Abstractions;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Data;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The licence, trial and expiry rules of CodeRegistry and LicenseValidator, and the licence gate
/// of the security settings, as the code states them. Day offsets are relative to now.
/// </summary>
public class LicenceRuleTests
{
    private static DateTimeOffset? Days(double? offset) => offset.HasValue ? DateTimeOffset.Now.AddDays(offset.Value) : null;

    private const double Minute = 1.0 / 1440;

    [Theory]
    [InlineData(LicenseKind.Legacy4, null, -91.0, true)]              // demo: 90 days after subscription
    [InlineData(LicenseKind.Legacy5, null, -90.0 - Minute, true)]
    [InlineData(LicenseKind.Legacy5, null, -90.0 + Minute, false)]
    [InlineData(LicenseKind.Legacy4, 1.0, -200.0, false)]             // an explicit date wins
    [InlineData(LicenseKind.Legacy4, -1.0, null, true)]
    [InlineData(LicenseKind.Legacy4, null, null, false)]              // no date: never expires
    [InlineData(LicenseKind.Legacy1, -1.0, -200.0, false)]            // only Legacy4/5 expire
    public void Only_the_demo_licences_expire_90_days_after_subscription(LicenseKind kind, double? expiry, double? subscription, bool expired)
    {
        Assert.Equal(expired, CodeRegistry.IsExpired(kind, Days(expiry), Days(subscription)));
        Assert.Equal(!expired, CodeRegistry.ValidateRequest(1, 1, 1, 1, (int)kind, Days(expiry), Days(subscription)));
    }

    [Theory]
    [InlineData(7, 3, true)]
    [InlineData(7, null, true)]  // no slot: any slot
    [InlineData(7, 0, true)]     // slot 0: any slot
    [InlineData(7, 4, false)]
    [InlineData(8, 3, false)]
    [InlineData(null, 3, false)]
    public void A_request_needs_the_owner_and_the_slot(int? owner, int? slot, bool valid)
    {
        Assert.Equal(valid, CodeRegistry.ValidateRequest(7, 3, owner, slot, (int)LicenseKind.Legacy2, null, null));
    }

    [Theory]
    [InlineData(LicenseKind.Legacy1, true)]
    [InlineData(LicenseKind.Legacy7, true)]
    [InlineData(LicenseKind.None, false)]
    [InlineData(LicenseKind.Legacy100, false)]
    [InlineData(LicenseKind.Legacy101, false)]
    [InlineData(LicenseKind.Primary, false)]
    [InlineData(LicenseKind.ApiFull, false)]
    public void Only_Legacy1_to_Legacy7_pass_a_request(LicenseKind kind, bool valid)
    {
        Assert.Equal(valid, CodeRegistry.ValidateRequest(1, 1, 1, null, (int)kind, null, null));
        Assert.False(CodeRegistry.ValidateRequest(1, 1, 1, null, null, null, null));
    }

    [Theory]
    [InlineData(LicenseKind.ApiFull, -10.0, 30, true, true)]
    [InlineData(LicenseKind.ApiFull, -30.0 + Minute, 30, true, true)]
    [InlineData(LicenseKind.ApiFull, -30.0, 30, false, false)]          // day 30 is outside
    [InlineData(LicenseKind.ApiFull, -1.0, 0, false, false)]            // no days: closed
    [InlineData(LicenseKind.ApiFull, -1.0, null, false, false)]
    [InlineData(LicenseKind.ApiFull, null, 30, false, false)]           // a pending tier needs a start
    [InlineData(LicenseKind.ApiFull, 1.0, 30, false, true)]             // not started yet
    [InlineData(LicenseKind.ApiCustom, -10.0, 30, false, false)]        // pending but has no window
    [InlineData(LicenseKind.ApiBasic, -10.0, 30, false, true)]          // not pending: no date check
    [InlineData(LicenseKind.Primary, null, null, false, true)]
    [InlineData(LicenseKind.Legacy1, -10.0, 30, false, false)]          // not an Api or group A tier
    public void The_Api_trial_window_is_strict_and_its_end_exclusive(LicenseKind kind, double? start, int? days, bool inWindow, bool processed)
    {
        Assert.Equal(inWindow, CodeRegistry.IsWithinWindow((int)kind, Days(start), days));
        Assert.Equal(processed, CodeRegistry.CanProcess((int)kind, Days(start), days));
    }

    [Theory]
    [InlineData(LicenseKind.Litesuite200_Android, true)]
    [InlineData(LicenseKind.Litesuite200HD_Android, true)]
    [InlineData(LicenseKind.Litesuite400HD, true)]
    [InlineData(LicenseKind.Rdlog400Lite, true)]
    [InlineData(LicenseKind.None, false)]
    [InlineData(LicenseKind.Legacy4, false)]
    public void Inter_module_communication_needs_a_whitelisted_device_type(LicenseKind kind, bool allowed)
    {
        // An adapter that is up with an IPv4 address and no gateway; ids above 0.
        var adapter = new LicenseState
        {
            Info = new NetworkAdapterInfo { Status = "Up", UnicastAddresses = [new CompositeKey("10.1.2.3", "255.255.255.0")] },
        };
        Assert.Equal(allowed, LicenseValidator.ValidateLicense(kind, false, [], adapter, new HostEntry("", "", 0), 1, 1));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Security_settings_change_only_with_the_security_settings_feature(bool licensed)
    {
        var flags = new FeatureFlags2(true, true, true, true, true, true, licensed, true);
        var repository = new Repository();
        var handler = new EditSecurityConfigurationHandler(flags, repository, NullLogger<EditSecurityConfigurationHandler>.Instance);
        var configuration = new SecurityConfiguration(null);

        var result = await handler.HandleAsync(new EditSecurityConfigurationRequest(configuration));

        if (licensed)
        {
            Assert.IsType<EditSecurityConfigurationResult.Succeeded>(result);
            Assert.Same(configuration, repository.SecurityConfiguration);
        }
        else
        {
            Assert.Equal(LocalMesssages.LicenseNotValid, Assert.IsType<EditSecurityConfigurationResult.UnexpectedError>(result).Message);
            Assert.Null(repository.SecurityConfiguration);
        }
    }

    private sealed class Repository : ISecurityConfigurationRepository
    {
        public SecurityConfiguration SecurityConfiguration { get; private set; }

        public void Patch(SecurityConfiguration securityConfiguration) => SecurityConfiguration = securityConfiguration;
    }
}
