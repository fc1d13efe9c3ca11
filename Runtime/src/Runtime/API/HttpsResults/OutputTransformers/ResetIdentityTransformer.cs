/*
 * Converts the identity-reset command result into an HTTP response. Success gives a 200 with no
 * body, and an unexpected error goes through the shared UnexpectedError helper with its message.
 * Any other subtype throws ArgumentOutOfRangeException. The nested Metadata registers the success
 * type and a 500 problem response for the API description.
 */
namespace Runtime.API.HttpsResults.OutputTransformers
{
	using Microsoft.AspNetCore.Builder;
	using Microsoft.AspNetCore.Http;
	using Microsoft.AspNetCore.Mvc;
	using Runtime.API.Commands;
	using Runtime.API.OutputTransformers;
	using Swashbuckle.AspNetCore.SwaggerGen;

	public class ResetIdentityTransformer : IOutputTransformer<ResetIdentityResult>
	{
		public IResult Transform(ResetIdentityResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				ResetIdentityResult.Succeeded =>
					TypedResults.Ok(),

				ResetIdentityResult.UnexpectedError unexpectedError =>
					Results.Extensions.UnexpectedError(request, unexpectedError.Message),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<ResetIdentityResult.Succeeded>()
					.Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
		}
	}
}
