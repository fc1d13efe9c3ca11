/*
 * Maps the security-configuration query result to HTTP responses, and describes those responses
 * for Swagger through the nested Metadata class.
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

	public class SecurityConfigurationTransformer : IOutputTransformer<SecurityConfigurationResult>
	{
		/// <summary>
		/// Success unwraps and returns only the SecurityConfiguration payload with 200, the type
		/// Metadata declares. An unexpected error carries its message into a 500 problem response.
		/// Unlisted subtypes throw.
		/// </summary>
		public IResult Transform(SecurityConfigurationResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				SecurityConfigurationResult.Succeeded succeeded =>
					TypedResults.Ok(succeeded.SecurityConfiguration),

				SecurityConfigurationResult.UnexpectedError unexpectedError =>
					Results.Extensions.UnexpectedError(request, unexpectedError.Message),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<SecurityConfiguration>()
					.Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
		}
	}
}
