/*
 * Listens to agent messages and turns open-assistance-request replies into result objects for
 * subscribers. The constructor attaches OnAgentMessageReceived to the agent client's
 * MessageReceived event. Each DeviceOpenRequestAssistanceReply message is unpacked into a reply
 * status, mapped to a result and raised through AssistanceRequestOpened.
 */
using System;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands
{
    internal class OpenAssistanceRequestReplyHandler
    {
        private readonly AgentController _agentClient;

        private readonly AgentMessageHandler _messageHandler;

        private readonly ILogger<OpenAssistanceRequestReplyHandler> _logger;

        public event OpenRequestAssistanceReplyReceivedEventHandler AssistanceRequestOpened;

        public OpenAssistanceRequestReplyHandler(RuntimeHostService ubiquityRuntimeService, ILogger<OpenAssistanceRequestReplyHandler> logger)
        {
            _agentClient = ubiquityRuntimeService.AgentClient;
            _messageHandler = OnAgentMessageReceived;
            _agentClient.MessageReceived += _messageHandler;
            _logger = logger;
        }

        private void OnAgentMessageReceived(AgentMessageCode code, object message)
        {
            try
            {
                // Messages with any other code are ignored.
                if (code == AgentMessageCode.DeviceOpenRequestAssistanceReply)
                {
                    OpenRequestAssistanceReplyStatus status = (OpenRequestAssistanceReplyStatus)((ValueHolder)message).Source;
                    // Copying the event into a local means a subscriber that detaches between the
                    // null check and the call cannot cause a null invocation.
                    OpenRequestAssistanceReplyReceivedEventHandler openRequestAssistanceReplyReceivedEventHandler = AssistanceRequestOpened;
                    if (openRequestAssistanceReplyReceivedEventHandler != null)
                    {
                        // Only the three known statuses are mapped. Any other value throws, is
                        // caught below and is only logged, so no subscriber hears of that reply.
                        OpenAssistanceRequestResult value = status switch
                        {
                            OpenRequestAssistanceReplyStatus.Succeeded => new OpenAssistanceRequestResult.Succeeded(),
                            OpenRequestAssistanceReplyStatus.GenericError => new OpenAssistanceRequestResult.GenericError(),
                            OpenRequestAssistanceReplyStatus.NotEnabled => new OpenAssistanceRequestResult.NotEnabled(),
                            _ => throw new ArgumentOutOfRangeException(nameof(message)),
                        };
                        openRequestAssistanceReplyReceivedEventHandler(this, new AssistanceRequestOpenedEventArgs(value));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failed casts of the message also land here and are logged, so they do not
                // propagate to whatever raised MessageReceived.
                ILogger<OpenAssistanceRequestReplyHandler> logger = _logger;
                logger.LogError(ex, ex.Message, Array.Empty<object>());
            }
        }
    }
}
