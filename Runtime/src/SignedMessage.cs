/// <summary>
/// A supervisor's request to be let in (AgentMessageCode.RuntimeAccessAuthorizationRequest): the
/// connection id as a Guid string, the supervisor's name and the address it connects from.
/// </summary>
[MessageContract]
internal struct SignedMessage
{
    [Order(0)]
    public string Body;
    [Order(1)]
    public string Sender;
    [Order(2)]
    public string Recipient;
}
