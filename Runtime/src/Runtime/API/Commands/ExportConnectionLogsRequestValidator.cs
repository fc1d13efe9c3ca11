/*
 * Rejects requests where either bound is the default DateTimeOffset or From falls after To.
 */
using FluentValidation;

namespace Runtime.API.Commands
{
    public class ExportConnectionLogsRequestValidator :
        AbstractValidator<ExportConnectionLogsRequest>
    {
        public ExportConnectionLogsRequestValidator()
        {
            RuleFor(request => request.From).NotEmpty();
            RuleFor(request => request.To).NotEmpty();
            // Compared as instants, so equal bounds pass, even with different offsets.
            RuleFor(request => request.From).LessThanOrEqualTo(request => request.To);
        }
    }
}
