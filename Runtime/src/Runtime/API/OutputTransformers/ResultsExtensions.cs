/*
 * Adds problem-details error responses to Results.Extensions so endpoints can return uniform
 * errors. Two core methods wrap Results.Problem and Results.ValidationProblem. They set the
 * instance to the request path, build a type string from the request URL and the error enum, and
 * add a "code" extension holding the enum. The other helpers fix the title, detail, status code
 * and error code, then call a core method. The receiver parameter is never read; it only attaches
 * the methods to Results.Extensions.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http.Extensions;

namespace Runtime.API.OutputTransformers;

[SuppressMessage("Style", "IDE0060:Remove unused parameter",
    Justification = "These methods are invoked via the `result` parameter")]
public static class ResultsExtensions
{
    public static IResult ValidationProblem(this IResultExtensions resultExtensions,
        IDictionary<string, string[]> validationErrors,
        string title, string detail, int? statusCode, Enum errorEnum,
        HttpRequest request)
    {
        // The type is the display URL, then the enum type name and member name, joined by dots;
        // for Timeout it ends in ".CommonErrorCode.Timeout".
        return Results.ValidationProblem(validationErrors,
            detail: detail, instance: request.Path,
            statusCode: statusCode, title: title,
            type: $"{request.GetDisplayUrl()}.{errorEnum.GetType().Name}.{errorEnum}",
            new Dictionary<string, object?> { { "code", errorEnum } });
    }

    public static IResult Problem(this IResultExtensions resultExtensions,
        string title, string detail, int? statusCode, Enum errorEnum, HttpRequest request)
    {
        return Results.Problem(detail: detail, instance: request.Path,
            statusCode: statusCode, title: title,
            type: $"{request.GetDisplayUrl()}.{errorEnum.GetType().Name}.{errorEnum}",
            new Dictionary<string, object?> { { "code", errorEnum } });
    }

    public static IResult Timeout(this IResultExtensions resultExtensions, HttpRequest request)
    {
        // A timeout is reported with status 500.
        return Results.Extensions.Problem("Timed out", "The operation did not complete in the configured timeframe.",
            500, CommonErrorCode.Timeout, request);
    }

    public static IResult AlreadyExecuting(this IResultExtensions resultExtensions, HttpRequest request)
    {
        // A concurrent request gets title Conflict but status 429.
        return Results.Extensions.Problem("Conflict",
            "There is another request executing. Please wait until the other request completed.",
            429, CommonErrorCode.AlreadyExecuting, request);
    }

    public static IResult GenericError(this IResultExtensions resultExtensions, HttpRequest request)
    {
        return Results.Extensions.Problem("Error", "An error occurred.", 500, CommonErrorCode.GenericError, request);
    }

    /// <summary>
    /// Like GenericError, but the caller supplies the detail text; the code is still GenericError.
    /// </summary>
    public static IResult UnexpectedError(this IResultExtensions resultExtensions, HttpRequest request, string Message)
    {
        return Results.Extensions.Problem("Error", Message, 500, CommonErrorCode.GenericError, request);
    }

    public static IResult NotConnected(this IResultExtensions resultExtensions, HttpRequest request)
    {
        // NotConnected and NotRegistered both use status 417, so clients must tell them apart by
        // the code extension.
        return Results.Extensions.Problem("Not Connected", "Please connect to the internet to enable this action.",
            417, CommonErrorCode.NotConnected, request);
    }

    public static IResult NotRegistered(this IResultExtensions resultExtensions, HttpRequest request)
    {
        return Results.Extensions.Problem("Not Registered", "An update to the registry entry is not possible.",
            417, CommonErrorCode.NotRegistered, request);
    }

    public static IResult InvalidParameters(this IResultExtensions resultExtensions, HttpRequest request,
        IDictionary<string, string[]> dictionary)
    {
        // Status 400; the dictionary maps each parameter name to its messages and becomes the
        // errors member unchanged.
        return Results.Extensions.ValidationProblem(dictionary,
            "Invalid Parameters",
            "The input parameters are not valid. Pass valid parameters and try again.",
            400, CommonErrorCode.InvalidArguments,
            request);
    }
}
