/*
 * Describes how a connection's port is chosen, as a polymorphic record serialized with an "Auto"
 * or "Forced" type discriminator. Patch merges an update into the current value: an update of a
 * different variant replaces it outright, while Forced keeps its own port wherever the update
 * leaves it null. Validate adds any problems to a FluentValidation context for a
 * ConnectionConfiguration.
 */
using System.Text.Json.Serialization;
using FluentValidation;

namespace Runtime.API.Data;

[JsonDerivedType(typeof(Auto), nameof(Auto))]
[JsonDerivedType(typeof(Forced), nameof(Forced))]
public abstract record PortConfiguration
{
    public abstract PortConfiguration Patch(PortConfiguration other);

    public abstract void Validate(ValidationContext<ConnectionConfiguration> context);

    public record Auto : PortConfiguration
    {
        public override PortConfiguration Patch(PortConfiguration other) => other switch
        {
            Auto => this,
            _    => other
        };

        public override void Validate(ValidationContext<ConnectionConfiguration> context) { }
    }

    public record Forced(int? Port) : PortConfiguration
    {
        public int? Port { get; init; } = Port;

        public override PortConfiguration Patch(PortConfiguration other)
        {
            if (other is not Forced o)
                return other;

            // Example: Forced(443) patched with Forced(null) gives Forced(443), and patched with
            // Forced(80) gives Forced(80).
            var port = o.Port ?? Port;
            return new Forced(port);
        }

        public override void Validate(ValidationContext<ConnectionConfiguration> context)
        {
            if (!Port.HasValue)
                context.AddFailure("Port must be specified.");

            // A null Port also falls to default, so it gets both failures; only 5935, 80 and 443
            // pass.
            switch (Port)
            {
                case 5935:
                case 80:
                case 443:
                    break;
                default:
                    context.AddFailure("Invalid port specified.");
                    break;
            }
        }
    }
}
