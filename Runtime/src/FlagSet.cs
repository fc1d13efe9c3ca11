/// <summary>
/// Which web modules the service hosts: the gRPC connector, the web UI (SPA) and the COPC API.
/// </summary>
internal sealed class FlagSet
{
    public FlagSet(bool connector, bool spa, bool copcUa)
    {
        Connector = connector;
        SPA = spa;
        CopcUa = copcUa;
    }

    public bool Connector { get; }

    public bool SPA { get; }

    public bool CopcUa { get; }

    /// <summary>
    /// True when a gRPC module is on, so the host must add gRPC.
    /// </summary>
    public bool HasGrpcModule() => Connector || CopcUa;
}
