/*
 * Turns the result of restarting the runtime service into an HTTP response, and declares the
 * endpoint's response shapes for the API description.
 */
namespace Runtime.API.HttpsResults.OutputTransformers
{
	using Microsoft.AspNetCore.Builder;
	using Microsoft.AspNetCore.Http;
	using Microsoft.AspNetCore.Mvc;
	using Runtime.API.Commands;
	using Runtime.API.OutputTransformers;
	using Swashbuckle.AspNetCore.SwaggerGen;

	public class RestartRuntimeServiceTransformer : IOutputTransformer<RestartRuntimeServiceResult>
	{
		/// <summary>
		/// Success carries no payload, so it maps to 204 No Content. The unexpected-error case
		/// passes its message to the shared helper. Unknown subtypes throw, with the type's full
		/// name as the parameter name.
		/// </summary>
		public IResult Transform(RestartRuntimeServiceResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				RestartRuntimeServiceResult.Succeeded =>
					TypedResults.NoContent(),

				RestartRuntimeServiceResult.UnexpectedError unexpectedError =>
					Results.Extensions.UnexpectedError(request, unexpectedError.Message),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<RestartRuntimeServiceResult>(StatusCodes.Status204NoContent)
					.Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
		}
	}
}
