/*
 * Accepts a server certificate when a chain can be built for it, with revocation checking turned
 * off; AutoUpdater's download uses it.
 */
using UnityEngine.Networking;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class CertificateValidator : CertificateHandler
{
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        X509Certificate2 certificate = new X509Certificate2(certificateData);
        X509Chain chain = new X509Chain();
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        return chain.Build(certificate);
    }
}
