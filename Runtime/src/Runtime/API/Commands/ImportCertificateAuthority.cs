/*
 * Validates a certificate authority import request and defines the failure results an import can
 * return. The validator requires CertificateAuthority to be non-null, non-empty and at most
 * 1,000,000 characters long.
 */
using FluentValidation;

namespace Runtime.API.Commands;

public class ImportCertificateAuthorityRequestValidator : AbstractValidator<ImportCertificateAuthorityRequest> {
    public ImportCertificateAuthorityRequestValidator() {
        RuleFor(x => x.CertificateAuthority).NotNull();
        RuleFor(x => x.CertificateAuthority).NotEmpty();
        RuleFor(x => x.CertificateAuthority).MaximumLength(1000000);
    }
}

public abstract partial class ImportCertificateAuthorityResult {
    /// <summary>
    /// Holds validation messages grouped under string keys, with several messages allowed per key.
    /// </summary>
    public class InvalidArguments(IDictionary<string, string[]> dictionary)
        : ImportCertificateAuthorityResult {
        public IDictionary<string, string[]> Dictionary { get; } = dictionary;
    }

    public class UnexpectedError(string message) : ImportCertificateAuthorityResult {
        public string Message { get; } = message;
    }
}
