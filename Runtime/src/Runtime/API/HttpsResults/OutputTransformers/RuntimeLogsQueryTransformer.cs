/*
 * Turns a runtime-logs query result into an HTTP response that sends a zip download named
 * RuntimeLogs.zip, and the nested Metadata describes that response for the endpoint's Swagger
 * description.
 */
namespace Runtime.API.HttpsResults.OutputTransformers
{
	using Microsoft.AspNetCore.Builder;
	using Microsoft.AspNetCore.Http;
	using Runtime.API.Data;
	using Runtime.API.OutputTransformers;
	using Swashbuckle.AspNetCore.SwaggerGen;

	/// <summary>
	/// Only Succeeded is handled. Any other result subtype throws rather than producing an error
	/// response.
	/// </summary>
	public class RuntimeLogsQueryTransformer : IOutputTransformer<RuntimeLogsQueryResult>
	{
		/// <summary>
		/// The Succeeded case hands its StreamWriterCallback to Results.Stream, which writes the
		/// response body with the zip content type.
		/// </summary>
		public IResult Transform(RuntimeLogsQueryResult commandResponse, HttpRequest request) =>
			commandResponse switch
			{
				RuntimeLogsQueryResult.Succeeded succeeded =>
					Results.Stream(succeeded.StreamWriterCallback, "application/zip", fileDownloadName: "RuntimeLogs.zip"),

				_ =>
					throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
			};

		public class Metadata : IProducerMetadata
		{
			/// <summary>
			/// Only a success response is declared, since Transform builds no error results.
			/// </summary>
			public void Produces(RouteHandlerBuilder builder) =>
				builder.Produces<RuntimeLogsQueryResult.Succeeded>();
		}
	}
}
