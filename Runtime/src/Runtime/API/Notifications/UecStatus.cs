/*
 * Models a status as four subclasses, serialized polymorphically by System.Text.Json with the
 * subclass name as the type discriminator. Equality is by value. The two version-carrying cases
 * compare Version, and the other two equal any instance of their own class. The == operator checks
 * reference and null first and then calls Equals, so two instances built separately with the same
 * version compare equal.
 */
using System.Text.Json.Serialization;

namespace Runtime.API.Notifications;

[JsonDerivedType(typeof(NotSupported), nameof(NotSupported))]
[JsonDerivedType(typeof(NotInstalled), nameof(NotInstalled))]
[JsonDerivedType(typeof(Upgradable), nameof(Upgradable))]
[JsonDerivedType(typeof(LatestVersion), nameof(LatestVersion))]
public abstract class UecStatus
{
    public class NotSupported : UecStatus
    {
        public override bool Equals(object obj) => obj is NotSupported;
        /// <summary>
        /// All instances of this class are equal, so they share one constant hash.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(0);
    }

    public class NotInstalled : UecStatus
    {
        public override bool Equals(object obj) => obj is NotInstalled;
        public override int GetHashCode() => HashCode.Combine(0);
    }

    public class Upgradable(int version) : UecStatus
    {
        public int Version { get; } = version;
        public override bool Equals(object obj) => obj is Upgradable other && Version == other.Version;
        public override int GetHashCode() => HashCode.Combine(Version);
    }

    public class LatestVersion(int version) : UecStatus
    {
        public int Version { get; } = version;
        public override bool Equals(object obj) => obj is LatestVersion other && Version == other.Version;
        public override int GetHashCode() => HashCode.Combine(Version);
    }

    public static bool operator ==(UecStatus obj1, UecStatus obj2)
    {
        if (ReferenceEquals(obj1, obj2))
            // Handles same-reference matches.
            return true;

        if (obj1 is null)
            // Handles obj2 being non-null.
            return false;

        // Reached only when obj1 is non-null, because the both-null case already returned true
        // above.
        if (obj2 is null)
            return false;

        // Uses the left operand's override, so Upgradable(3) == LatestVersion(3) is false: the
        // type test in Equals fails.
        return obj1.Equals(obj2);
    }

    public static bool operator !=(UecStatus obj1, UecStatus obj2) => !(obj1 == obj2);
}
