/*
 * Treats a connection with no local IP address as arriving over a Unix socket.
 */
using Microsoft.AspNetCore.Http;

namespace Runtime
{
    public static class HttpContextExtensions
    {
        public static bool IsUnixSocket(this HttpContext context)
        {
            return context.Connection.LocalIpAddress == null;
        }
    }
}
