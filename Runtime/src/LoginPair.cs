/// <summary>
/// Chat message from a supervisor, as the agent hands it on (AgentMessageCode.Chat): the
/// supervisor's login and the message text.
/// </summary>
[MessageContract]
internal struct LoginPair
{
    [Order(0)]
    public string Login;
    [Order(1)]
    public string Secret;
}
