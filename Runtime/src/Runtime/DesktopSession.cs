/*
 * Describes a desktop session whose equality and hash code rest on SessionID alone.
 */
namespace Runtime;

public struct DesktopSession
{
    public int SessionID;
    public string SessionName;
    public string Username;
    public bool IsConsole;

    public override bool Equals(object? obj)
    {
        // Two sessions with ID 3 but different usernames compare equal.
        if (obj is DesktopSession other) return SessionID == other.SessionID;

        return false;
    }

    public override int GetHashCode()
    {
        return SessionID.GetHashCode();
    }
}
