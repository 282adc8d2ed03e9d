/*
 * Reads ICP-Brasil identity data from a certificate by reparsing its DER bytes with BouncyCastle.
 * The base class checks validity dates and the issuer, and looks up subjectAltName otherName
 * values by OID. eCPF and eCNPJ each call that lookup once in their constructor and throw
 * AssinaturaDigitalException (code 1 or 2) when their OID is absent. An object of either type
 * therefore always carries its identifier. All data is read from the parsed copy.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using SYMELIX.Util.AssinaturaDigital;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SYMELIX.Util.CertificadoDigital
{
    /// <summary>
    /// Certificado ICP-Brasil: base do e-CPF e do e-CNPJ.
    /// </summary>
    public class CertificadoDigital
    {
        private readonly Org.BouncyCastle.X509.X509Certificate certificado;

        protected CertificadoDigital(X509Certificate2 certificado)
        {
            // RawData is the DER encoding, so the parser rebuilds the same certificate; a null
            // argument fails here with NullReferenceException.
            this.certificado = new X509CertificateParser().ReadCertificate(certificado.RawData);
        }

        public bool Valido
        {
            // Compares only NotBefore and NotAfter with the current UTC time; revocation and the
            // chain are not examined.
            get { return certificado.IsValid(DateTime.UtcNow); }
        }

        public bool IcpBrasil
        {
            // True only when some O attribute of the issuer DN equals "ICP-Brasil" exactly; any
            // other text or casing gives false.
            get { return certificado.IssuerDN.GetValueList(X509Name.O).Contains("ICP-Brasil"); }
        }

        /// <summary>
        /// O CN do titular sem o número (os CNs ICP-Brasil são "NOME:NUMERO").
        /// </summary>
        protected string NomeTitular
        {
            // Takes the first CN and cuts at the first colon: "EMPRESA TESTE LTDA:11222333000181"
            // gives "EMPRESA TESTE LTDA". A CN without a colon comes back whole, and a subject
            // with no CN throws.
            get { return certificado.SubjectDN.GetValueList(X509Name.CN)[0].Split(':')[0]; }
        }

        /// <summary>
        /// O valor do otherName do subjectAltName com o OID informado, ou null.
        /// </summary>
        protected string OutroNome(string oid)
        {
            // The extension comes back wrapped in an OCTET STRING, which FromExtensionValue
            // removes before GeneralNames parses it.
            var san = certificado.GetExtensionValue(X509Extensions.SubjectAlternativeName);
            if (san == null)
                return null;

            // Names are scanned in order and the first otherName with the requested OID wins;
            // later duplicates are ignored.
            foreach (var nome in GeneralNames.GetInstance(X509ExtensionUtilities.FromExtensionValue(san)).GetNames())
            {
                if (nome.TagNo != GeneralName.OtherName)
                    continue;
                var outro = OtherName.GetInstance(nome.Name);
                if (outro.TypeID.Id != oid)
                    continue;
                var valor = outro.Value;
                // An OCTET STRING value is decoded as ASCII. Any other value is cast to an ASN.1
                // string type, so a value of another type throws InvalidCastException.
                return valor is Asn1OctetString ? Encoding.ASCII.GetString(((Asn1OctetString)valor).GetOctets()) : ((IAsn1String)valor).GetString();
            }
            return null;
        }
    }

    public class Titular
    {
        public string Nome { get; set; }
        public string CPF { get; set; }
    }

    public class eCPF : CertificadoDigital
    {
        public Titular Titular { get; private set; }

        /// <summary>
        /// O otherName 2.16.76.1.3.1 traz a data de nascimento (DDMMAAAA) seguida do CPF (11 dígitos).
        /// </summary>
        public eCPF(X509Certificate2 certificado) : base(certificado)
        {
            var dados = OutroNome("2.16.76.1.3.1");
            if (dados == null)
                throw new AssinaturaDigitalException(1);
            // The first 8 characters are the birth date, so the CPF is characters 8 to 18:
            // "0101198012345678909" gives "12345678909". A value shorter than 19 characters throws
            // ArgumentOutOfRangeException.
            Titular = new Titular { Nome = NomeTitular, CPF = dados.Substring(8, 11) };
        }
    }

    public class eCNPJ : CertificadoDigital
    {
        public string CNPJ { get; private set; }
        public string RazaoSocial { get; private set; }

        /// <summary>
        /// O otherName 2.16.76.1.3.3 traz o CNPJ (14 dígitos).
        /// </summary>
        public eCNPJ(X509Certificate2 certificado) : base(certificado)
        {
            var cnpj = OutroNome("2.16.76.1.3.3");
            if (cnpj == null)
                throw new AssinaturaDigitalException(2);
            // The whole otherName value becomes the CNPJ, with no trimming or length check, and
            // the company name is the CN without its number.
            CNPJ = cnpj;
            RazaoSocial = NomeTitular;
        }
    }
}
