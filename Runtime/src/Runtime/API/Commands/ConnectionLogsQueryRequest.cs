/*
 * Immutable time window for querying connection logs; both bounds are stored as given, and their
 * order is checked separately.
 */
using System;
using FluentValidation;

namespace Runtime.API.Commands;

public class ConnectionLogsQueryRequest
{
    readonly DateTimeOffset m_From;
    readonly DateTimeOffset m_To;

    public ConnectionLogsQueryRequest(DateTimeOffset from, DateTimeOffset to)
    {
        m_From = from;
        m_To = to;
    }

    public DateTimeOffset From => m_From;

    public DateTimeOffset To => m_To;
}
