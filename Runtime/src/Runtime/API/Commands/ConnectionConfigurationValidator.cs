using FluentValidation;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class ConnectionConfigurationValidator : AbstractValidator<ConnectionConfiguration>
{
    public ConnectionConfigurationValidator()
    {
        // Each section validates itself and adds its failures to the shared context, so all
        // sections report together; a section left out (null) is not patched, so not checked.
        RuleFor(static x => x.ProxyConfiguration).Custom((x, context) => x?.Validate(context));
        RuleFor(static x => x.PortConfiguration).Custom((x, context) => x?.Validate(context));
        RuleFor(static x => x.ServerConfiguration).Custom((x, context) => x?.Validate(context));
    }
}
