/*
 * Holds a four-part version (major.minor.revision.build) that can be built from parts, a packed
 * number, a VersionNumber or a dotted string. ToNumber packs the parts into one long in base
 * 10000, and the == and ordering operators compare those numbers, while Equals and GetHashCode
 * compare the fields one by one. The parts have public setters, so a version used as a dictionary
 * key must not change afterwards.
 */
using System;

namespace ZENSATIA.Common
{
    class ZENSATIAVersion : IEquatable<ZENSATIAVersion>
    {
        private int major;
        private int minor;
        private int revision;
        private int build;

        /// <summary>
        /// Each part takes four decimal digits, so parts are expected within 0..9999; a larger part
        /// spills into the next part's digits, for example minor 10000 packs the same as major 1
        /// with minor 0.
        /// </summary>
        private const long MULTIPLIER = 10000;

        public ZENSATIAVersion(int major, int minor, int revision, int build)
        {
            this.Major = major;
            this.Minor = minor;
            this.Revision = revision;
            this.Build = build;
        }

        public ZENSATIAVersion(long version)
        {
            // Unpacks base-10000 digits from the right: 1000200030004 gives major 1, minor 2,
            // revision 3, build 4; the final modulo drops digits beyond four groups.
            this.Build = (int)(version % MULTIPLIER);
            this.Revision = (int)(version / MULTIPLIER % MULTIPLIER);
            this.Minor = (int)(version / MULTIPLIER / MULTIPLIER % MULTIPLIER);
            this.Major = (int)(version / MULTIPLIER / MULTIPLIER / MULTIPLIER % MULTIPLIER);
        }

        /// <summary>
        /// Revision is not set here and stays 0.
        /// </summary>
        public ZENSATIAVersion(VersionNumber clientVersion)
        {
            this.Major = clientVersion.GetMajor();
            this.Minor = clientVersion.GetMinor();
            this.Build = clientVersion.GetBuild();
        }

        public int Major { get => this.major; set => this.major = value; }

        public int Minor { get => this.minor; set => this.minor = value; }

        public int Revision { get => this.revision; set => this.revision = value; }

        public int Build { get => this.build; set => this.build = value; }

        public static ZENSATIAVersion Parse(string version)
        {
            string[] temp = version.Split('.');

            switch (temp.Length)
            {
                case 0:
                    return new ZENSATIAVersion(0, 0, 0, 0);
                case 1:
                    return new ZENSATIAVersion(int.Parse(temp[0]), 0, 0, 0);
                case 2:
                    return new ZENSATIAVersion(int.Parse(temp[0]), int.Parse(temp[1]), 0, 0);
                case 3:
                    return new ZENSATIAVersion(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]), 0);
                default:
                    return new ZENSATIAVersion(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]), int.Parse(temp[3]));
            }
        }

        public long ToNumber()
        {
            return this.Major * MULTIPLIER * MULTIPLIER * MULTIPLIER + this.Minor * MULTIPLIER * MULTIPLIER + this.Revision * MULTIPLIER + this.Build;
        }

        public override bool Equals(object? obj)
        {
            return obj != null &&
                   (GetType() == obj.GetType()) &&
                   Equals((ZENSATIAVersion)obj);
        }

        public override int GetHashCode()
        {
            // Combines the parts in the same order Equals compares them, so equal versions hash
            // equally; the multiplication wraps in the default unchecked context.
            int hashCode = 553019227;
            hashCode = hashCode * -1521134295 + this.Major;
            hashCode = hashCode * -1521134295 + this.Minor;
            hashCode = hashCode * -1521134295 + this.Revision;
            hashCode = hashCode * -1521134295 + this.Build;
            return hashCode;
        }

        public bool Equals(ZENSATIAVersion? other)
        {
            if (other is null)
                return false;

            if (other.Major != this.Major)
                return false;

            if (other.Minor != this.Minor)
                return false;

            if (other.Revision != this.Revision)
                return false;

            if (other.Build != this.Build)
                return false;

            return true;
        }

        public static bool operator ==(ZENSATIAVersion v1, ZENSATIAVersion v2)
        {
            if (v1 is null && v2 is null)
            {
                return true;
            }

            if (v1 is null || v2 is null)
            {
                return false;
            }

            // Compares packed numbers rather than fields, so it agrees with Equals only while
            // every part stays within 0..9999.
            return v1.ToNumber() == v2.ToNumber();
        }

        public static bool operator !=(ZENSATIAVersion v1, ZENSATIAVersion v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Both operands must be non-null, because ToNumber is called on each without a check.
        /// </summary>
        public static bool operator <(ZENSATIAVersion v1, ZENSATIAVersion v2)
        {
            return v1.ToNumber() < v2.ToNumber();
        }

        public static bool operator >(ZENSATIAVersion v1, ZENSATIAVersion v2)
        {
            return v1.ToNumber() > v2.ToNumber();
        }

        public static bool operator <=(ZENSATIAVersion v1, ZENSATIAVersion v2)
        {
            return v1.ToNumber() <= v2.ToNumber();
        }

        public static bool operator >=(ZENSATIAVersion v1, ZENSATIAVersion v2)
        {
            return v1.ToNumber() >= v2.ToNumber();
        }

        public override string ToString()
        {
            return Major.ToString() + "." + Minor.ToString() + "." + Revision.ToString() + "." + Build.ToString();
        }
    }
}
