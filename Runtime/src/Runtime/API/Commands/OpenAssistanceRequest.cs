/*
 * Carries the name, contact info and description for opening an assistance request. The validator
 * rejects the request when any of the three is null, empty or only whitespace.
 */
using FluentValidation;

namespace Runtime.API.Commands;

public class OpenAssistanceRequestRequest {
    /// <summary>
    /// Values are stored exactly as given; all checks are left to the validator.
    /// </summary>
    public OpenAssistanceRequestRequest(string requestName, string requestContactInfo, string requestDescription) {
        RequestName = requestName;
        RequestContactInfo = requestContactInfo;
        RequestDescription = requestDescription;
    }

    public string RequestName { get; }
    public string RequestContactInfo { get; }
    public string RequestDescription { get; }
}

public class OpenAssistanceRequestRequestWithInfoValidator : AbstractValidator<OpenAssistanceRequestRequest> {
    public OpenAssistanceRequestRequestWithInfoValidator() {
        RuleFor(x => x.RequestContactInfo).NotEmpty();
        RuleFor(x => x.RequestDescription).NotEmpty();
        RuleFor(x => x.RequestName).NotEmpty();
    }
}
