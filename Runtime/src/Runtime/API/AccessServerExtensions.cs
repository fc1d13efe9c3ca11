
/*
 * Maps the access server's two assistance flags to the request mode reported to the runtime
 * connector.
 */
namespace Runtime.API;

public static class AccessServerExtensions
{
    public static RuntimeConnector.AssistanceRequestMode GetAssistanceMode(this IAccessServer accessServer)
    {
        // Both flags must be true for the contact-details mode. RequiresInfoAssistanceRequest
        // alone, without CanOpenAssistanceRequest, still falls through to Disabled.
        if (accessServer.CanOpenAssistanceRequest && accessServer.RequiresInfoAssistanceRequest)
        {
            return RuntimeConnector.AssistanceRequestMode.ContactDetailsRequired;
        }
        if (accessServer.CanOpenAssistanceRequest)
        {
            return RuntimeConnector.AssistanceRequestMode.Enabled;
        }

        return RuntimeConnector.AssistanceRequestMode.Disabled;
    }

}
