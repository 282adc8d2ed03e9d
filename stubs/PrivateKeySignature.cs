// Stand-in for iTextSharp 5's PrivateKeySignature, which iTextSharp.LGPLv2.Core lacks:
// signs the PDF's signed attributes with a BouncyCastle private key.
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace iTextSharp.text.pdf.security
{
    public class PrivateKeySignature : IExternalSignature
    {
        private readonly ICipherParameters pk;
        private readonly string hashAlgorithm;
        private readonly string encryptionAlgorithm;

        public PrivateKeySignature(ICipherParameters pk, string hashAlgorithm)
        {
            this.pk = pk;
            this.hashAlgorithm = DigestAlgorithms.GetDigest(DigestAlgorithms.GetAllowedDigests(hashAlgorithm));
            // Any other key type leaves encryptionAlgorithm null in this stub, whereas iTextSharp
            // 5 throws an ArgumentException.
            if (pk is RsaKeyParameters)
                encryptionAlgorithm = "RSA";
            else if (pk is DsaKeyParameters)
                encryptionAlgorithm = "DSA";
            else if (pk is ECKeyParameters)
                encryptionAlgorithm = "ECDSA";
        }

        public string GetHashAlgorithm()
        {
            return hashAlgorithm;
        }

        public string GetEncryptionAlgorithm()
        {
            return encryptionAlgorithm;
        }

        public byte[] Sign(byte[] message)
        {
            var signer = SignerUtilities.GetSigner(hashAlgorithm + "with" + encryptionAlgorithm);
            signer.Init(true, pk);
            signer.BlockUpdate(message, 0, message.Length);
            return signer.GenerateSignature();
        }
    }
}
