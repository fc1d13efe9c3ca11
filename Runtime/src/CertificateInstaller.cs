using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using Runtime.Certificates;
using Serilog;

/// <summary>
/// Installs the local connection certificate and installs it again each time the source raises its
/// change event until disposed.
/// </summary>
internal sealed class CertificateInstaller : IKeyStore, IDisposable
{
   private readonly ICertificateSource source;
   private bool disposed;

   public CertificateInstaller(ICertificateSource certificateSource)
   {
      source = certificateSource;
      source.AddChanged(OnSourceChanged);
   }

   public bool HasCertificate()
   {
      X509Certificate2? certificate;

      try
      {
         X509Certificate2 primary = source.GetPrimaryCertificate();
         // A missing primary certificate is logged and reported as false; nothing is installed.
         if ((certificate = primary) == null)
         {
            Log.Logger.Error(ObfuscatedStrings.GetString(1865631716));
            return false;
         }

         // On Linux the files at the fixed persistence paths are exported, not the certificate
         // object just read; other platforms install nothing but still return true.
         if (OperatingSystem.IsLinux())
         {
            string certificatePath = LinuxLocalConnectionCertificatePersistencePaths.CertificatePath;
            string privateKeyPath = LinuxLocalConnectionCertificatePersistencePaths.PrivateKeyPath;
            InstallCertificate(certificatePath, privateKeyPath);
         }
         else if (OperatingSystem.IsWindows())
            InstallCertificate(certificate);
      }
      catch (Exception ex)
      {
         Log.Logger.Error(ex, ObfuscatedStrings.GetString(1865631663));
         return false;
      }

      return true;
   }

   [SupportedOSPlatform("linux")]
   private static void InstallCertificate(string certificatePath, string privateKeyPath)
   {
      // Both the certificate and private key files must exist; otherwise the export is not tried.
      if (!File.Exists(certificatePath) || !File.Exists(privateKeyPath))
         throw new InvalidOperationException(ObfuscatedStrings.GetString(1865629803));

      SslSocketConnection.ExportCertificate(certificatePath, privateKeyPath);
   }

   [SupportedOSPlatform("windows")]
   private static void InstallCertificate(X509Certificate2? certificate)
   {
      if (certificate == null)
         throw new InvalidOperationException(ObfuscatedStrings.GetString(1865629741));

      SslSocketConnection.InstallCertificate(certificate);
   }

   public X509Certificate2 GetCertificate()
   {
      return source.GetSecondaryCertificate();
   }

   public void Dispose()
   {
      Dispose3(true);
      GC.SuppressFinalize(this);
   }

   protected void Dispose3(bool disposing)
   {
      if (disposed)
         return;

      // The change handler is detached only on an explicit Dispose; disposed makes repeat calls
      // no-ops.
      if (disposing)
         source.RemoveChanged(OnSourceChanged);

      disposed = true;
   }

   private void OnSourceChanged(object? sender, EventArgs? args)
   {
      // The result is ignored here; failures show only in the log.
      HasCertificate();
   }
}
