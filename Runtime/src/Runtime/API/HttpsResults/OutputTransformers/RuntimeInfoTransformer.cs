/*
 * Maps the runtime-info query result to HTTP: success returns 200, and an unexpected error becomes
 * the shared error response.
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

	public class RuntimeInfoTransformer : IOutputTransformer<RuntimeInfoResult>
	{
		/// <summary>
		/// Only the inner RuntimeInfo is serialized, not the Succeeded wrapper, which is why
		/// Metadata declares RuntimeInfo as the success body type. Unlisted subtypes throw.
		/// </summary>
		public IResult Transform(RuntimeInfoResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				RuntimeInfoResult.Succeeded succeeded =>
					TypedResults.Ok(succeeded.RuntimeInfo),

				RuntimeInfoResult.UnexpectedError unexpectedError =>
					Results.Extensions.UnexpectedError(request, unexpectedError.Message),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<RuntimeInfo>()
					.Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
		}
	}
}
