/*
 * Describes which server a connection targets, serialized polymorphically with a "Public" or
 * "Private" discriminator. Patch merges an update: an update of a different variant replaces the
 * current value, while Private merges field by field. Validate only bounds string lengths, adding
 * failures to the ConnectionConfiguration validation context.
 */
using System.Text.Json.Serialization;
using FluentValidation;

namespace Runtime.API.Data;

[JsonDerivedType(typeof(Public), nameof(Public))]
[JsonDerivedType(typeof(Private), nameof(Private))]
public abstract record ServerConfiguration
{
    public abstract ServerConfiguration Patch(ServerConfiguration other);

    public abstract void Validate(ValidationContext<ConnectionConfiguration> context);

    public record Public : ServerConfiguration
    {
        public override ServerConfiguration Patch(ServerConfiguration other) => other switch
        {
            Public => this,
            _      => other
        };

        public override void Validate(ValidationContext<ConnectionConfiguration> context) { }
    }

    public record Private(string? ServerAddress, string? CertificateAuthority) : ServerConfiguration
    {
        public string? ServerAddress       { get; init; } = ServerAddress;
        public string? CertificateAuthority { get; init; } = CertificateAuthority;

        public override ServerConfiguration Patch(ServerConfiguration other)
        {
            if (other is not Private o)
                return other;

            // Each null field in the update keeps the current value, so (A, X) patched with (null,
            // Y) gives (A, Y), and Patch cannot reset a field to null.
            var serverAddress = o.ServerAddress ?? ServerAddress;
            var ca            = o.CertificateAuthority ?? CertificateAuthority;
            return new Private(serverAddress, ca);
        }

        public override void Validate(ValidationContext<ConnectionConfiguration> context)
        {
            // Null counts as length zero, so unset fields pass; the limits are 1000 and 1,000,000
            // characters.
            if ((ServerAddress?.Length ?? 0) > 1000)
                context.AddFailure("ServerAddress exceeds maximum length.");

            if ((CertificateAuthority?.Length ?? 0) > 1000 * 1000)
                context.AddFailure("CertificateAuthority exceeds maximum length.");
        }
    }
}
