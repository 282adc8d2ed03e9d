/*
 * Checks X.509 certificates with the eCNPJ wrapper, reads the CNPJ and company name from them,
 * signs XML through AssinaturaDigital and verifies an XML signature. Every check goes through
 * Validacoes, so failures surface as ValidacaoException with codes 003 to 006. The extractors and
 * the signature check call ValidarCertificado first, which either returns true or throws.
 */
using System.Security.Cryptography.X509Certificates;
using SYMELIX.Util.AssinaturaDigital;
using SYMELIX.Util.CertificadoDigital;

namespace SYMELIX.PetroleoGas.Infraestrutura.Comum
{
    public static class CertificadoUtil
    {
        public static bool ValidarCertificado(X509Certificate2 certificado)
        {
            Validacoes.AsseguraArgumentoNaoNulo(certificado, "Certificado não informado.", "003");

            // Only the Valido and IcpBrasil flags are consulted; a false one throws with code 004
            // or 005.
            var cd = new eCNPJ(certificado);
            Validacoes.AsseguraArgumentoVerdadeiro(cd.Valido, "Certificado inválido.", "004");
            Validacoes.AsseguraArgumentoVerdadeiro(cd.IcpBrasil, "Certificado não é padrão ICP-Brasil.", "005");
            return true;
        }

        public static string ExtrairCnpj(X509Certificate2 certificado)
        {
            // Called for its exception: the true result is ignored, and an invalid certificate
            // never reaches the extraction.
            ValidarCertificado(certificado);

            var cd = new eCNPJ(certificado);
            return cd.CNPJ;
        }

        public static string ExtrairRazaoSocial(X509Certificate2 certificado)
        {
            ValidarCertificado(certificado);

            var cd = new eCNPJ(certificado);
            return cd.RazaoSocial;
        }

        public static string Assinar(string xml, string tag, X509Certificate2 certificado)
        {
            var assinatura = new AssinaturaDigital();
            return assinatura.AssinarXmlA1(xml, tag, certificado);
        }

        public static void ValidarAssinatura(string xml)
        {
            // Whitespace is kept because the signed bytes must match exactly for CheckSignature;
            // with no resolver, external references are not fetched while loading.
            var doc = new System.Xml.XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            doc.LoadXml(xml);

            var signedXml = new System.Security.Cryptography.Xml.SignedXml(doc);

            var nodeList = doc.GetElementsByTagName("Signature");
            // Exactly one Signature element is required; zero, or two or more, both throw code
            // 006.
            Validacoes.AsseguraArgumentoFalso(nodeList.Count <= 0, "Assinatura digital não encontrada no XML.", "006");
            Validacoes.AsseguraArgumentoFalso(nodeList.Count >= 2, "Mais de uma assinatura encontrada no XML.", "006");

            signedXml.LoadXml((System.Xml.XmlElement)nodeList[0]);

            // The signer's certificate is read from the XML itself: the first KeyInfo clause is
            // taken as X509Data, and its first certificate is used.
            var enumerator = signedXml.KeyInfo.GetEnumerator();
            enumerator.MoveNext();
            var keyInfoData = (System.Security.Cryptography.Xml.KeyInfoX509Data)enumerator.Current;
            var cert = (System.Security.Cryptography.X509Certificates.X509Certificate2)keyInfoData.Certificates[0];

            // The embedded certificate must pass the same ICP-Brasil checks before its key is
            // used.
            ValidarCertificado(cert);

            // With false, the framework checks the certificate as well as the signature value.
            var valid = signedXml.CheckSignature(cert, false);
            Validacoes.AsseguraArgumentoVerdadeiro(valid, "Assinatura digital inválida.", "006");
        }
    }
}
