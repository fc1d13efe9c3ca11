using System;

internal sealed partial class LatencyProbe
{
    private void OnConnected(object? sender, EventArgs e)
    {
        MarkConnected();
    }
}
