/*
 * Turns the agent's close-assistance reply into a close result and passes it to any subscribers.
 * The constructor hooks OnAgentMessageReceived to the event distributor's AgentMessageReceived.
 * Subscribers attach through a custom event whose delegate field is updated lock-free.
 */
using Runtime.API.Data;
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands
{
    internal class CloseAssistanceRequestReplyHandler 
    {
        private readonly AgentController _eventDistributor;
        private readonly AgentMessageHandler _onAgentMessageReceivedEventHandler;
        private readonly ILogger<CloseAssistanceRequestReplyHandler> _logger;
        private CloseRequestAssistanceReplyReceivedEventHandler? AssistanceRequestClosedInternal;
        
        public CloseAssistanceRequestReplyHandler(RuntimeHostService ubiquityRuntimeService, 
            ILogger<CloseAssistanceRequestReplyHandler> logger)
        {
            _eventDistributor = ubiquityRuntimeService.EventDistributor;
            _onAgentMessageReceivedEventHandler = new AgentMessageHandler(OnAgentMessageReceived);
            _eventDistributor.AgentMessageReceived += _onAgentMessageReceivedEventHandler;
            _logger = logger;
        }

        public event CloseRequestAssistanceReplyReceivedEventHandler? AssistanceRequestClosed
        {
            add
            {
                CloseRequestAssistanceReplyReceivedEventHandler? handler;
                CloseRequestAssistanceReplyReceivedEventHandler? newHandler;
                do
                {
                    handler = AssistanceRequestClosedInternal;
                    // Builds a new combined delegate from a snapshot. The loop retries if another
                    // thread replaced the field between the read and the compare-exchange.
                    newHandler = (CloseRequestAssistanceReplyReceivedEventHandler?)Delegate.Combine(handler, value);
                }
                while (Interlocked.CompareExchange(ref AssistanceRequestClosedInternal, newHandler, handler) != handler);
            }
            remove
            {
                CloseRequestAssistanceReplyReceivedEventHandler? handler;
                CloseRequestAssistanceReplyReceivedEventHandler? newHandler;
                do
                {
                    handler = AssistanceRequestClosedInternal;
                    newHandler = (CloseRequestAssistanceReplyReceivedEventHandler?)Delegate.Remove(handler, value);
                }
                while (Interlocked.CompareExchange(ref AssistanceRequestClosedInternal, newHandler, handler) != handler);
            }
        }
        
        private void OnAgentMessageReceived(AgentMessageCode agentMessageCode, object messageContent)
        {
            try
            {
                // Every other message code is ignored.
                if (agentMessageCode == AgentMessageCode.DeviceCloseRequestedAssistanceReply)
                {
                    // A payload that is not an ArtHolder throws here. The catch only logs it, so
                    // no subscriber is told.
                    var response = (ArtHolder)messageContent;

                    // Reads the field once into a local, so a concurrent remove between the null
                    // check and the call cannot leave a null delegate to invoke.
                    var invokationList = AssistanceRequestClosedInternal;
                    if (invokationList is not null)
                    {
                        // For example, Status equal to AssistanceDecision.Failed yields
                        // GenericError. A value that matches neither case throws, and the catch
                        // logs it, so subscribers get no result.
                        CloseAssistanceRequestResult result = (AssistanceDecision)response.Status switch
                        {
                            AssistanceDecision.Succeed => new CloseAssistanceRequestResult.Succeeded(),
                            AssistanceDecision.Failed => new CloseAssistanceRequestResult.GenericError(),
                            _ => throw new ArgumentOutOfRangeException(nameof(response.Status))
                        };
                        invokationList(this, new AssistanceRequestClosedEventArgs(result));
                    }
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }
        }
    }
}
