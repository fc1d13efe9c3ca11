using System.IO;

namespace BrandingResources
{
    /// <summary>
    /// The brand's names and art for the desktop UI program; the same names as the service's
    /// AppResources (Runtime/src/BrandingResources). The product's art is not in the tree: the
    /// icon is a blank placeholder.
    /// </summary>
    internal static class AppResources
    {
        public const string CompanyName = "ZENSATIA";
        public const string ProductName = "Alderel";
        public const string RuntimeAppName = "Runtime";
        public const string RelativeApplicationDataPath = "ZENSATIA/Alderel";
        public const string CompanyAndRuntimeDisplayName = CompanyName + " " + ProductName + " " + RuntimeAppName;

        /// <summary>The .ico file's bytes.</summary>
        public static byte[] UbiquityIcon
        {
            get
            {
                using var stream = typeof(AppResources).Assembly.GetManifestResourceStream("BrandingResources.UbiquityIcon.ico");
                using var copy = new MemoryStream();
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
