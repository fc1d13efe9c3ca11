/*
 * Maps the runtime-language query result to HTTP: success returns its RuntimeLanguage payload with
 * 200, and an unexpected error becomes the shared error response.
 */
namespace Runtime.API.HttpsResults.OutputTransformers
{
	using Microsoft.AspNetCore.Builder;
	using Microsoft.AspNetCore.Http;
	using Microsoft.AspNetCore.Mvc;
	using Runtime.API.Commands;
	using Runtime.API.Data;
	using Runtime.API.OutputTransformers;
	using Swashbuckle.AspNetCore.SwaggerGen;

	public class RuntimeLanguageTransformer : IOutputTransformer<RuntimeLanguageResult>
	{
		/// <summary>
		/// The Succeeded wrapper is unwrapped so clients receive RuntimeLanguage directly, matching
		/// the type Metadata registers. Unlisted subtypes throw.
		/// </summary>
		public IResult Transform(RuntimeLanguageResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				RuntimeLanguageResult.Succeeded succeeded =>
					TypedResults.Ok(succeeded.RuntimeLanguage),

				RuntimeLanguageResult.UnexpectedError unexpectedError =>
					Results.Extensions.UnexpectedError(request, unexpectedError.Message),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<RuntimeLanguage>()
					.Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
		}
	}
}
