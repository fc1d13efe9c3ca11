using System;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using Runtime.CoreOperations;
using Serilog;

/// <summary>
/// Keeps a device certificate and a re-imported copy of it, and renews the certificate one hour
/// before it expires. Subclasses supply the certificate and say whether the generator can produce
/// one.
/// </summary>
internal abstract class CertificateRenewalBase : ICertificateSource
{
    protected readonly ICoreCertificateGenerator CertificateGenerator;
    protected readonly ICertificateProvider Options;

    private X509Certificate2 nativeCertificate;
    private X509Certificate2 publicCertificate;

    private System.Timers.Timer renewTimer;
    private EventHandler certificateRenewedEvent;

    protected abstract X509Certificate2 CreateCertificate();
    protected abstract bool IsGeneratorReady();

    protected CertificateRenewalBase(ICoreCertificateGenerator certGen, ICertificateProvider options)
    {
        CertificateGenerator = certGen;
        Options = options;

        // CreateCertificate is virtual and runs here before any subclass constructor body, so
        // overrides must not rely on fields the subclass sets in its constructor.
        SetPublicCertificate(CreateCertificate());
        // With no certificate at startup, one renewal is tried at once; if that also yields null,
        // no timer is started and nothing retries.
        if (GetPrimaryCertificate() != null)
            InitializeRenewalTimer();
        else
            SetPublicCertificate(RenewedDeviceCertificate());
    }

    public X509Certificate2 GetPrimaryCertificate()
    {
        return publicCertificate;
    }

    private void SetPublicCertificate(X509Certificate2 value)
    {
        publicCertificate = value;
        // The secondary certificate is only replaced when the new value is not null, so after a
        // failed renewal it keeps the previous certificate while the primary becomes null.
        if (publicCertificate != null)
        {
            // Export and reimport to create a X509Certificate2 with a persisted private key,
            // that can for example be used with gRPC
            SetNativeCertificate(PreparePublicKeyForAspCore(value));
        }
    }

    public X509Certificate2 GetSecondaryCertificate()
    {
        return nativeCertificate;
    }

    private void SetNativeCertificate(X509Certificate2 value)
    {
        nativeCertificate = value;
    }

    private void InitializeRenewalTimer()
    {
        // Renewal is due one hour before NotAfter. For example, NotAfter 12:00 means a certificate
        // checked after 11:00 is renewed now instead of being scheduled.
        if (GetPrimaryCertificate().NotAfter.AddSeconds(-3600) < DateTime.Now)
        {
            Log.Logger.Information("Device certificate was already expired or close to expiration. Attempting to renew");
            SetPublicCertificate(RenewedDeviceCertificate());
        }
        else
        {
            ResetRenewalTimer(GetPrimaryCertificate().NotAfter);
        }
    }

    private void ResetRenewalTimer(DateTime newRenewalTime)
    {
        // Only the handler is detached. The old timer is not stopped, so it can still elapse once
        // without calling RenewTimerEvent.
        if (renewTimer != null)
        {
            renewTimer.Elapsed -= RenewTimerEvent;
        }

        // NotAfter is compared with local DateTime.Now, which matches the local time that NotAfter
        // returns.
        double millisecondsUntilRenew = newRenewalTime.AddSeconds(-3600).Subtract(DateTime.Now).TotalMilliseconds;

        // Timer intervals above int.MaxValue milliseconds (about 24.8 days) throw, so longer waits
        // are capped. When a capped timer fires, renewal happens early and then reschedules from
        // the new certificate.
        const double maximumMillisecondsOfTimerInterval = int.MaxValue;

        // A negative interval would make the Timer constructor throw; InitializeRenewalTimer
        // avoids this by renewing directly when less than one hour remains.
        renewTimer = new System.Timers.Timer(Math.Min(maximumMillisecondsOfTimerInterval, millisecondsUntilRenew));
        renewTimer.Elapsed += RenewTimerEvent;
        renewTimer.Start();
    }

    private void RenewTimerEvent(object source, System.Timers.ElapsedEventArgs e)
    {
        // The handler is detached before renewing because RenewedDeviceCertificate installs a new
        // timer. This stops the old AutoReset timer from renewing again.
        renewTimer.Elapsed -= RenewTimerEvent;
        SetPublicCertificate(RenewedDeviceCertificate());

        // Subscribers are notified even when renewal returned null, so they must handle a null
        // primary certificate.
        certificateRenewedEvent?.Invoke(this, null);
    }

    private X509Certificate2 RenewedDeviceCertificate()
    {
        // A null result leaves no timer running, so a failed renewal here is not retried
        // automatically.
        if (!IsGeneratorReady())
        {
            Log.Logger.Error("Device certificate renewal failed");
            return null;
        }

        X509Certificate2 retrievedCertificate = CreateCertificate();
        if (retrievedCertificate == null)
        {
            return null;
        }

        ResetRenewalTimer(retrievedCertificate.NotAfter);
        return retrievedCertificate;
    }

    /// <summary>
    /// The certificate goes through a PFX round trip twice. The first load uses an ephemeral,
    /// exportable key so the key can be exported again; the second load uses the default key set so
    /// the key is persisted. Any failure returns null.
    /// </summary>
    private static X509Certificate2 PreparePublicKeyForAspCore(X509Certificate2 publicCertificate)
    {
        try
        {
            byte[] binaryPublicCertificate = publicCertificate.Export(X509ContentType.Pfx);
            X509Certificate2 privateCertificate = X509CertificateLoader.LoadPkcs12(binaryPublicCertificate, null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.EphemeralKeySet);
            byte[] binaryPrivatePem = privateCertificate.Export(X509ContentType.Pfx);
            return X509CertificateLoader.LoadPkcs12(binaryPrivatePem, null, X509KeyStorageFlags.DefaultKeySet);
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "Error on loading public key binary to private key binary");
            return null;
        }
    }

    /// <summary>
    /// Lock-free add: the combined delegate is retried until no other thread has replaced the
    /// handler field in between.
    /// </summary>
    public void AddChanged(EventHandler value)
    {
        EventHandler original;
        EventHandler prior;
        do
        {
            original = certificateRenewedEvent;
            EventHandler altered = (EventHandler)Delegate.Combine(original, value);
            prior = Interlocked.CompareExchange(ref certificateRenewedEvent, altered, original);
        }
        while (prior != original);
    }

    /// <summary>
    /// Same compare-and-swap retry as AddChanged. Removing a handler that was never added leaves
    /// the list unchanged.
    /// </summary>
    public void RemoveChanged(EventHandler value)
    {
        EventHandler original;
        EventHandler prior;
        do
        {
            original = certificateRenewedEvent;
            EventHandler altered = (EventHandler)Delegate.Remove(original, value);
            prior = Interlocked.CompareExchange(ref certificateRenewedEvent, altered, original);
        }
        while (prior != original);
    }
}
