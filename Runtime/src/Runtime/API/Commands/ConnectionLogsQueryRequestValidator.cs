/*
 * Rejects a log query with a default bound or a start after its end; equal bounds pass.
 */
using FluentValidation;

namespace Runtime.API.Commands;

public class ConnectionLogsQueryRequestValidator : AbstractValidator<ConnectionLogsQueryRequest>
{
    public ConnectionLogsQueryRequestValidator()
    {
        RuleFor(static x => x.From).NotEmpty();
        RuleFor(static x => x.To).NotEmpty();
        RuleFor(static x => x.From).LessThanOrEqualTo(static x => x.To);
    }
}
