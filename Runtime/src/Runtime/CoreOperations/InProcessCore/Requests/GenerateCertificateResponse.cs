/*
 * Carries, as a message response, whether a certificate was generated and stored.
 */
using Google.Protobuf;

namespace Runtime.CoreOperations.InProcessCore.Requests;

public class GenerateCertificateResponse : MessageResponse
{
    private readonly bool _certificateGeneratedAndStored;

    public GenerateCertificateResponse(bool certificateGeneratedAndStored)
    {
        _certificateGeneratedAndStored = certificateGeneratedAndStored;
    }

    public bool CertificateGeneratedAndStored
    {
        get => _certificateGeneratedAndStored;
        // The init accessor lets an object initializer replace the value given to the constructor.
        init => _certificateGeneratedAndStored = value;
    }
}
