/*
 * Maps each outcome of the anonymous-password renewal command to an HTTP result, and lists the
 * responses the endpoint can return for Swagger generation. Transform switches on the concrete
 * result subtype. The nested Metadata class registers the matching response types and status codes
 * on the route builder.
 */
namespace Runtime.API.HttpsResults.OutputTransformers
{
	using Microsoft.AspNetCore.Builder;
	using Microsoft.AspNetCore.Http;
	using Microsoft.AspNetCore.Mvc;
	using Runtime.API.Commands;
	using Runtime.API.OutputTransformers;
	using Swashbuckle.AspNetCore.SwaggerGen;

	public class RenewAnonymousPasswordTransformer : IOutputTransformer<RenewAnonymousPasswordResult>
	{
		/// <summary>
		/// Succeeded returns 200 with the whole result object as the body. Registered becomes a 417
		/// problem response carrying the AlreadyRegistered error code. Any subtype not listed
		/// throws, with its full type name as the parameter name, so each new result case needs its
		/// own arm here.
		/// </summary>
		public IResult Transform(RenewAnonymousPasswordResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				RenewAnonymousPasswordResult.Succeeded succeeded =>
					TypedResults.Ok(succeeded),

				RenewAnonymousPasswordResult.Timeout =>
					Results.Extensions.Timeout(request),

				RenewAnonymousPasswordResult.Registered =>
					Results.Extensions.Problem(
						detail: "AnonymousPasswordAlreadyRegistered",
						title: "AnonymousPasswordAlreadyRegistered",
						statusCode: StatusCodes.Status417ExpectationFailed,
						errorEnum: RenewAnonymousPasswordErrorCodes.AlreadyRegistered,
						request: request
					),

				RenewAnonymousPasswordResult.NotConnected =>
					Results.Extensions.NotConnected(request),

				RenewAnonymousPasswordResult.AlreadyExecuting =>
					Results.Extensions.AlreadyExecuting(request),

				RenewAnonymousPasswordResult.UnexpectedError unexpectedError =>
					Results.Extensions.UnexpectedError(request, unexpectedError.Message),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<RenewAnonymousPasswordResult.Succeeded>()
					.Produces<ProblemDetails>(StatusCodes.Status417ExpectationFailed)
					.Produces<ProblemDetails>(StatusCodes.Status429TooManyRequests)
					.Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
		}
	}
}
