/*
 * Signs and verifies XML and PDF documents with X.509 certificates, and tells whether a
 * certificate is an e-CPF or an e-CNPJ. XML signing reads the text into an XmlDocument, builds an
 * enveloped signature in the shared private AssinarXml and appends it to the root. The A1
 * overloads take a certificate file and password, while the A3 ones ask the user to pick a
 * certificate from the current user's store through SelecionarCertificado. PDF signing can draw a
 * rotated text stamp on every page, then adds a detached CMS signature through iTextSharp. A
 * static table, filled once by the static constructor, maps address prefixes to location labels
 * for ObterLocal.
 */
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using SYMELIX.Util.CertificadoDigital;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;

namespace SYMELIX.Util.AssinaturaDigital
{
    public sealed class AssinaturaDigital
    {
        /// <summary>
        /// Filled only in the static constructor and read by ObterLocal. Each key is the first
        /// three dot-separated parts of an IPv4 address. Dictionary.Add throws on a duplicate key,
        /// so a repeated prefix below would make type initialization fail, and every later use of
        /// the class would then throw TypeInitializationException.
        /// </summary>
        private static IDictionary<string, string> hash;

        static AssinaturaDigital()
        {
            hash = new Dictionary<string, string>();
            hash.Add("10.160.10", "Sede Centro - Térreo e Sobre Loja");
            hash.Add("10.160.11", "Sede Centro - 1º andar");
            hash.Add("10.160.12", "Sede Centro - 2º andar");
            hash.Add("10.160.13", "Sede Centro - 3º andar");
            hash.Add("10.160.14", "Sede Centro - 4º andar");
            hash.Add("10.160.15", "Sede Centro - 5º andar");
            hash.Add("10.160.16", "Sede Centro - 6º andar");
            hash.Add("10.160.17", "Sede Centro - 7º andar");

            hash.Add("10.160.20", "SUFIS-M - Vila Velha");
            hash.Add("10.160.22", "SUFIS-NE - Linhares");
            hash.Add("10.160.24", "ARE - Colatina");
            hash.Add("10.160.26", "SUFIS-S - Cachoeiro");
            hash.Add("10.160.28", "SUFIS-NO - Colatina");
            hash.Add("10.160.32", "ARE - Alegre");
            hash.Add("10.160.33", "ARE - Aracruz");
            hash.Add("10.160.34", "ARE - Barra de São Francisco");
            hash.Add("10.160.35", "ARE - Cariacica");
            hash.Add("10.160.36", "ARE - Venda Nova do Imigrante");
            hash.Add("10.160.38", "ARE - Guarapari");
            hash.Add("10.160.39", "Central Fácil - Vitória");
            hash.Add("10.160.41", "ARE - Nova Venécia");
            hash.Add("10.160.42", "ARE - Santa Teresa");
            hash.Add("10.160.44", "ARE - São Mateus");
            hash.Add("10.160.45", "ARE - Serra");
            hash.Add("10.160.46", "ARE - Vila Velha");
            hash.Add("10.160.48", "ARE - Vitória");

            hash.Add("10.160.67", "Arquivo Geral / Almoxarifado");
            hash.Add("10.160.68", "GEDEF - Rural Bank");
            hash.Add("10.160.70", "SUFIS-M - Anexo");
            hash.Add("10.160.160", "Sede Centro - 6º andar - SUREP");

            hash.Add("10.160.200", "Sede Enseada - Térreo");
            hash.Add("10.160.201", "Sede Enseada - 1º andar");
            hash.Add("10.160.202", "Sede Enseada - 2º andar");
            hash.Add("10.160.203", "Sede Enseada - 3º andar");
            hash.Add("10.160.204", "Sede Enseada - 4º andar");
            hash.Add("10.160.205", "Sede Enseada - 5º andar");
            hash.Add("10.160.206", "Sede Enseada - 6º andar");
            hash.Add("10.160.207", "Sede Enseada - 7º andar");
            hash.Add("10.160.208", "Sede Enseada - 8º andar");
            hash.Add("10.160.209", "Sede Enseada - 9º andar");
            hash.Add("10.160.210", "Sede Enseada - 10º andar");
            hash.Add("10.160.211", "Sede Enseada - 11º andar");
            hash.Add("10.160.212", "Sede Enseada - 12º andar");
            hash.Add("10.160.213", "Sede Enseada - 13º andar");
            hash.Add("10.160.214", "Sede Enseada - 14º andar");
            hash.Add("10.160.215", "SUREP - GARTAVIK");
        }

        /// <summary>
        /// Shows the certificate picker, then tries the e-CPF parser and then the e-CNPJ parser; a
        /// constructor that throws is taken to mean the certificate is not of that kind. The e-CNPJ
        /// attempt runs second and clears the flag, so if both parse, the e-CNPJ wins. If only
        /// e-CPF parses, that object is returned; if neither parses, the result is null.
        /// </summary>
        public CertificadoDigital.CertificadoDigital ObterCertificado()
        {
            var x509certificate2 = SelecionarCertificado(null);
            var eCpfValido = false;
            eCPF eCpf = null;
            try
            {
                eCpf = new eCPF(x509certificate2);
                eCpfValido = true;
            }
            catch (Exception) { }

            eCNPJ eCnpj = null;
            try
            {
                eCnpj = new eCNPJ(x509certificate2);
                eCpfValido = false;
            }
            catch (Exception) { }

            return eCpfValido ? (CertificadoDigital.CertificadoDigital)eCpf : eCnpj;
        }

        public string ObterLocal(string ip)
        {
            return !string.IsNullOrEmpty(ip) && ip.Contains(".") && hash.TryGetValue(ip.Substring(0, ip.LastIndexOf(".")), out var local) ? local : null;
        }

        #region XML

        /// <summary>
        /// A missing input file is ignored without an exception. The input is reparsed by XDocument
        /// and turned into unindented text before signing, so the signature covers this normalized
        /// text, not the original bytes. The signed string is then saved with formatting disabled,
        /// so no indentation is added inside the signed content. Any existing output file is
        /// deleted first.
        /// </summary>
        public void AssinarXmlA1(string nomeArquivoXml, string nomeArquivoXmlAssinado, string uri, string nomeArquivoCertificado, string senha)
        {
            if (File.Exists(nomeArquivoXml))
            {
                var conteudoArquivoXml = XDocument.Load(nomeArquivoXml).ToString(SaveOptions.DisableFormatting);
                var conteudoArquivoXmlAssinado = AssinarXmlA1(conteudoArquivoXml, uri, nomeArquivoCertificado, senha);
                if (File.Exists(nomeArquivoXmlAssinado))
                    File.Delete(nomeArquivoXmlAssinado);
                XDocument.Parse(conteudoArquivoXmlAssinado).Save(nomeArquivoXmlAssinado, SaveOptions.DisableFormatting);
            }
        }
        
        public string AssinarXmlA1(string xml, string uri, string nomeArquivoCertificado, string senha)
        {
            // Loads the certificate and its private key from a PKCS#12 file with the given
            // password; a wrong password or unreadable file throws here, before any XML is
            // touched.
            var x509certificate2 = new X509Certificate2(nomeArquivoCertificado, senha);
            return AssinarXml(xml, uri, x509certificate2);
        }
        
        public string AssinarXmlA1(string xml, string uri, X509Certificate2 certificado)
        {
            return AssinarXml(xml, uri, certificado);
        }

        /// <summary>
        /// Follows the same file flow as the A1 file overload, but the certificate comes from the
        /// interactive picker.
        /// </summary>
        public void AssinarXmlA3(string nomeArquivoXml, string nomeArquivoXmlAssinado, string uri)
        {
            if (File.Exists(nomeArquivoXml))
            {
                var conteudoArquivoXml = XDocument.Load(nomeArquivoXml).ToString(SaveOptions.DisableFormatting);
                var conteudoArquivoXmlAssinado = AssinarXmlA3(conteudoArquivoXml, uri);
                if (File.Exists(nomeArquivoXmlAssinado))
                    File.Delete(nomeArquivoXmlAssinado);
                XDocument.Parse(conteudoArquivoXmlAssinado).Save(nomeArquivoXmlAssinado, SaveOptions.DisableFormatting);
            }
        }

        public string AssinarXmlA3(string xml, string uri)
        {
            // A cancelled picker yields null, which is passed on unchanged to AssinarXml.
            var x509certificate2 = SelecionarCertificado(null);
            return AssinarXml(xml, uri, x509certificate2);
        }

        #endregion

        #region Validar XML

        /// <summary>
        /// Accepts either XML text or the path of an existing file. The document must contain
        /// exactly one element whose qualified name is Signature, so a prefixed ds:Signature is not
        /// counted. Any exception, including the two thrown for a wrong Signature count, reaches
        /// the caller instead of becoming false.
        /// </summary>
        public bool ValidarAssinaturaXml(string xml)
        {
            try
            {
                var cspParams = new CspParameters();
                cspParams.KeyContainerName = "XML_DSIG_RSA_KEY";
                new RSACryptoServiceProvider(cspParams);
                var xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = true;
                // With no resolver, external DTDs and entities are not fetched while the document
                // loads.
                xmlDoc.XmlResolver = null;

                // A string that names an existing file is read as a path and reserialized
                // unformatted, the same form the signing methods produce; any other string is
                // parsed as XML text.
                if (File.Exists(xml))
                    xml = XDocument.Load(xml).ToString(SaveOptions.DisableFormatting);

                xmlDoc.LoadXml(xml);

                // Carrega em um SignedXml os respectivos elementos (tag) de assinatura do XML
                var signedXml = new SignedXml(xmlDoc);
                var nodeList = xmlDoc.GetElementsByTagName("Signature");

                if (nodeList.Count <= 0)
                {
                    throw new CryptographicException("Verification failed: No Signature was found in the document.");
                }

                if (nodeList.Count >= 2)
                {
                    throw new CryptographicException("Verification failed: More that one signature was found for the document.");
                }

                signedXml.LoadXml((XmlElement)nodeList[0]);

                // Seleciona o certificado do assinante do documento, verifica sua cadeia, validade e uso, e o utiliza para a validação da assinatura digital.
                var e = signedXml.KeyInfo.GetEnumerator();
                // Only the first KeyInfo clause is read; if it is not X509 data, the cast throws
                // InvalidCastException. The first certificate in it is taken as the signer's.
                e.MoveNext();
                var keyInfoData = (KeyInfoX509Data)e.Current;
                var x509certificate2 = (X509Certificate2)keyInfoData.Certificates[0];
                return signedXml.CheckSignature(x509certificate2, false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region PDF

        /// <summary>
        /// The PKCS#12 file is read with BouncyCastle, since PrivateKeySignature takes a
        /// BouncyCastle key. The order is: load the store, take the first alias holding a private
        /// key, classify the certificate, remove old output, stamp pages if visivel, set the
        /// signature metadata, then sign. The chain embedded in the signature holds only the
        /// signer's certificate.
        /// </summary>
        public void AssinarPdfA1(string nomeArquivoPdf, string nomeArquivoPdfAssinado, string nomeArquivoCertificado, string senhaCertificado, 
            string nome = null, string motivo = null, string local = null, string contato = null, bool visivel = true)
        {
            if (!File.Exists(nomeArquivoPdf))
                throw new AssinaturaDigitalException(string.Format("Arquivo '{0}' não encontrado", nomeArquivoPdf));

            using(var arquivoCertificado = new FileStream(nomeArquivoCertificado, FileMode.Open))
            {
                Pkcs12Store pkcs12store = new Pkcs12StoreBuilder().Build();
                pkcs12store.Load(arquivoCertificado, senhaCertificado.ToCharArray());
                string alias = null;
                foreach (string name in pkcs12store.Aliases)
                    if (pkcs12store.IsKeyEntry(name))
                    {
                        alias = name;
                        break;
                    }

                var chain = new Org.BouncyCastle.X509.X509Certificate[] { pkcs12store.GetCertificate(alias).Certificate };
                var pk = pkcs12store.GetKey(alias).Key;

                // This .NET copy exists only so the eCPF and eCNPJ constructors, which take an
                // X509Certificate2, can inspect it.
                var x509certificate2 = new X509Certificate2(pkcs12store.GetCertificate(alias).Certificate.GetEncoded());

                // Verifica o tipo do certificado
                var eCpfValido = false;

                eCPF eCpf = null;
                try
                {
                    eCpf = new eCPF(x509certificate2);
                    eCpfValido = true;
                }
                catch (Exception) { }

                eCNPJ eCnpj = null;
                try
                {
                    eCnpj = new eCNPJ(x509certificate2);
                    // Because this attempt runs last, a certificate both parsers accept ends with
                    // the flag false, and the stamp and signer name then use the company data.
                    eCpfValido = false;
                }
                catch (Exception) { }

                // If neither parser accepts the certificate, there is no holder name or number for
                // the stamp or the signer name, so signing stops here.
                if(eCpf == null && eCnpj == null)
                    throw new AssinaturaDigitalException("Certificado inválido");

                try
                {
                    // Deleting first turns a locked output file (IOException) into an
                    // AssinaturaDigitalException before any PDF work starts.
                    if (File.Exists(nomeArquivoPdfAssinado))
                        File.Delete(nomeArquivoPdfAssinado);
                }
                catch (IOException ex)
                { 
                    throw new AssinaturaDigitalException(string.Format("Não foi possível excluir o arquivo '{0}'", nomeArquivoPdfAssinado), ex);
                }

                var reader = new PdfReader(nomeArquivoPdf);

                using(var arquivoPdfAssinado = new FileStream(nomeArquivoPdfAssinado, FileMode.Create, FileAccess.ReadWrite))
                {
                    // The null character as version keeps the input file's PDF version.
                    using(var pdfStamper = PdfStamper.CreateSignature(reader, arquivoPdfAssinado, '\0'))
                    {
                        // Insere uma marca d'água na página para identificação da assinatura digital
                        if (visivel)
                        {
                            // Standard Helvetica is not embedded, and the Cp1252 encoding covers
                            // the accented letters in the stamp text.
                            var bf = BaseFont.CreateFont("Helvetica", "Cp1252", false);
                            for (int i = 1; i <= reader.NumberOfPages; i++)
                            {
                                // Under-content is drawn beneath the existing page content, so
                                // opaque page elements can cover the stamp.
                                var cb = pdfStamper.GetUnderContent(i);
                                cb.SetColorFill(iTextSharp.text.BaseColor.DarkGray);
                                cb.SetFontAndSize(bf, 8);
                                cb.BeginText();
                                string s;
                                // Punctuation is inserted left to right, and each index counts the
                                // characters already added. The CPF 12345678901 becomes
                                // 123.45678901, then 123.456.78901, then 123.456.789-01. The
                                // 14-digit CNPJ 12345678000199 becomes 12.345.678/0001-99 the same
                                // way.
                                if (eCpfValido)
                                    s = string.Format("Este documento foi assinado digitalmente por: {0} - CPF: {1}", eCpf.Titular.Nome, eCpf.Titular.CPF.Insert(3, ".").Insert(7, ".").Insert(11, "-"));
                                else
                                    s = string.Format("Este documento foi assinado digitalmente por: {0} - CNPJ: {1}", eCnpj.RazaoSocial, eCnpj.CNPJ.Insert(2, ".").Insert(6, ".").Insert(10, "/").Insert(15, "-"));
                                var y = reader.GetPageSize(i).Height / 2;
                                // The text is centred at x=10 and half the page height, then
                                // rotated 90 degrees so that it runs up the left margin.
                                cb.ShowTextAligned(iTextSharp.text.Element.ALIGN_CENTER, s, 10, y, 90);
                                cb.EndText();
                            }
                        }

                        // The /Name entry comes from nome when one is given, otherwise from the
                        // holder's name or the company name, following the same e-CPF or e-CNPJ
                        // choice as the stamp.
                        var sap = pdfStamper.SignatureAppearance;
                        if (!string.IsNullOrEmpty(nome))
                            sap.SignatureEvent = new SymelixSignatureEvent { Nome = nome };
                        else if (eCpfValido)
                            sap.SignatureEvent = new SymelixSignatureEvent { Nome = eCpf.Titular.Nome };
                        else
                            sap.SignatureEvent = new SymelixSignatureEvent { Nome = eCnpj.RazaoSocial };
                        sap.Reason = motivo;
                        sap.Location = local;
                        sap.Contact = contato;

                        IExternalSignature es = new PrivateKeySignature(pk, "SHA-256");
                        // Produces a detached CMS signature with SHA-256 and no CRLs, OCSP
                        // response or timestamp; an estimated size of 0 lets iTextSharp pick the
                        // space to reserve.
                        MakeSignature.SignDetached(sap, es, chain, null, null, null, 0, iTextSharp.text.pdf.security.CryptoStandard.Cms);
                    }
                }
            }
        }
        
        /// <summary>
        /// Follows the same flow as AssinarPdfA1, except that the certificate comes from the
        /// picker. The chain holds only that certificate, converted to BouncyCastle form from its
        /// raw DER bytes.
        /// </summary>
        public void AssinarPdfA3(string nomeArquivoPdf, string nomeArquivoPdfAssinado, string nome = null, string motivo = null, string local = null, string contato = null, bool visivel = true)
        {
            if (!File.Exists(nomeArquivoPdf))
                throw new AssinaturaDigitalException(string.Format("Arquivo '{0}' não encontrado", nomeArquivoPdf));

            var x509certificate2 = SelecionarCertificado(null);
            var cp = new X509CertificateParser();
            var chain = new Org.BouncyCastle.X509.X509Certificate[] { cp.ReadCertificate(x509certificate2.RawData) };
            // Signs with the chosen certificate's .NET private key instead of a BouncyCastle key.
            IExternalSignature externalSignature = new X509Certificate2Signature(x509certificate2, "SHA-256");

            // Verifica o tipo do certificado
            var eCpfValido = false;
            eCPF eCpf = null;

            try
            {
                eCpf = new eCPF(x509certificate2);
                eCpfValido = true;
            }
            catch (Exception) { }

            eCNPJ eCnpj = null;
            try
            {
                eCnpj = new eCNPJ(x509certificate2);
                // As in AssinarPdfA1, the e-CNPJ wins when both parsers accept the certificate.
                eCpfValido = false;
            }
            catch (Exception) { }

            if (eCpf == null && eCnpj == null)
                throw new AssinaturaDigitalException("Certificado inválido");

            try
            {
                if (File.Exists(nomeArquivoPdfAssinado))
                    File.Delete(nomeArquivoPdfAssinado);
            }
            catch (IOException ex)
            {
                throw new AssinaturaDigitalException(string.Format("Não foi possível excluir o arquivo '{0}'", nomeArquivoPdfAssinado), ex);
            }

            var reader = new PdfReader(nomeArquivoPdf);
            using(var arquivoPdfAssinado = new FileStream(nomeArquivoPdfAssinado, FileMode.Create))
            {
                using (var pdfStamper = PdfStamper.CreateSignature(reader, arquivoPdfAssinado, '\0'))
                {
                    // Insere uma marca d'água na página para identificação da assinatura digital
                    if (visivel)
                    {
                        var bf = BaseFont.CreateFont("Helvetica", "Cp1252", false);
                        for (int i = 1; i <= reader.NumberOfPages; i++)
                        {
                            var cb = pdfStamper.GetUnderContent(i);
                            cb.SetColorFill(iTextSharp.text.BaseColor.DarkGray);
                            cb.SetFontAndSize(bf, 8);
                            cb.BeginText();
                            string s;
                            if (eCpfValido)
                                s = string.Format("Este documento foi assinado digitalmente por: {0} - CPF: {1}", eCpf.Titular.Nome, eCpf.Titular.CPF.Insert(3, ".").Insert(7, ".").Insert(11, "-"));
                            else
                                s = string.Format("Este documento foi assinado digitalmente por: {0} - CNPJ: {1}", eCnpj.RazaoSocial, eCnpj.CNPJ.Insert(2, ".").Insert(6, ".").Insert(10, "/").Insert(15, "-"));
                            var y = reader.GetPageSize(i).Height / 2;
                            cb.ShowTextAligned(iTextSharp.text.Element.ALIGN_CENTER, s, 10, y, 90);
                            cb.EndText();
                        }
                    }

                    var sap = pdfStamper.SignatureAppearance;
                    if (!string.IsNullOrEmpty(nome))
                        sap.SignatureEvent = new SymelixSignatureEvent { Nome = nome };
                    else if (eCpfValido)
                        sap.SignatureEvent = new SymelixSignatureEvent { Nome = eCpf.Titular.Nome };
                    else
                        sap.SignatureEvent = new SymelixSignatureEvent { Nome = eCnpj.RazaoSocial };
                    sap.Reason = motivo;
                    sap.Location = local;
                    sap.Contact = contato;
                    MakeSignature.SignDetached(sap, externalSignature, chain, null, null, null, 0, iTextSharp.text.pdf.security.CryptoStandard.Cms);
                }
            }
        }
        
        /// <summary>
        /// Returns true only when the file has at least one signature and every signature verifies,
        /// so an unsigned PDF gives false. Verify checks each signature's digest and value against
        /// the signed bytes; certificate trust and revocation are not checked here.
        /// </summary>
        public bool ValidarAssinaturaPdf(String nomeArquivoPdf)
        {
            using (var pdfReader = new PdfReader(nomeArquivoPdf))
            {
                var fields = pdfReader.AcroFields;
                var names = fields.GetSignatureNames();

                foreach (var name in names)
                {
                    var pkcs7 = fields.VerifySignature(name);
                    var verifica = pkcs7.Verify();

                    // Stops at the first signature that fails.
                    if (!verifica)
                        return false;
                }
                return names.Count > 0;
            }
        }

        /// <summary>
        /// CustomSignatureEvent
        /// </summary>
        class SymelixSignatureEvent : PdfSignatureAppearance.ISignatureEvent
        {
            public string Nome { get; set; }

            /// <summary>
            /// iTextSharp calls this while it builds the signature dictionary; it writes Nome as
            /// the /Name entry.
            /// </summary>
            public void GetSignatureDictionary(PdfDictionary sig)
            {
                sig.Put(PdfName.Name, new PdfString(this.Nome));
            }
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Builds an enveloped RSA signature. The tag named by uri must occur exactly once. Its Id
        /// attribute, if present, becomes the reference, so &lt;dados Id="A1"&gt; gives "#A1";
        /// otherwise the empty reference covers the whole document. The Signature element is
        /// appended as the last child of the root, not inside the referenced element, and the
        /// document's OuterXml is returned.
        /// </summary>
        private String AssinarXml(String xml, String uri, X509Certificate2 certificado)
        {
            try
            {
                // Carrega o Xml na tela para ser assinado
                var doc = new XmlDocument();
                doc.PreserveWhitespace = true;
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                // GetElementsByTagName matches the qualified name, so uri must include any prefix
                // the document uses.
                var ocorrencia = doc.GetElementsByTagName(uri).Count;
                if (ocorrencia <= 0)
                    throw new Exception(string.Format("A tag '{0}' não foi encontrada", uri));
                else if (ocorrencia > 1)
                    throw new Exception(string.Format("Há mais de uma tag '{0}'", uri));

                try
                {
                    // Cria objeto de assinatura Digital XML
                    var SignedXml = new SignedXml(doc);

                    // Copia a chave do objeto para o objeto XML
                    SignedXml.SigningKey = certificado.PrivateKey;

                    // Identifica URI para assinatura
                    var reference = new Reference();

                    // Assume a assinatura de 1 uri para o objeto, em XML sao tipica envoltrias
                    reference.Uri = string.Empty;

                    // Referência URI para assinatura
                    var atributos = doc.GetElementsByTagName(uri).Item(0).Attributes;
                    foreach (XmlAttribute atributo in atributos)
                    {
                        // The comparison is case-sensitive, so an attribute spelled "ID" or "id"
                        // leaves the whole-document reference in place.
                        if (atributo.Name.Equals("Id"))
                            reference.Uri = "#" + atributo.InnerText;
                    }

                    // Adiciona no objeto de assinatura a transformada envelopada + canonica (para assinatura)
                    reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                    // The enveloped transform drops the Signature element from the digest, which
                    // lets it be appended afterwards without changing the hash; C14N fixes the
                    // byte form that gets hashed.
                    reference.AddTransform(new XmlDsigC14NTransform());

                    // Adiciona resultado ao objeto de assinatura
                    SignedXml.AddReference(reference);

                    // Adiciona a chave publica do objeto certififcado ao objeto XML
                    var keyInfo = new KeyInfo();
                    // Embeds the signer's full certificate. ValidarAssinaturaXml reads it back
                    // from the first KeyInfo clause.
                    keyInfo.AddClause(new KeyInfoX509Data(certificado));

                    // Adiciona estas informacoes a assinatura
                    SignedXml.KeyInfo = keyInfo;

                    // Computa assinatura 
                    SignedXml.ComputeSignature();

                    // Obtem representacao em XML da assinatura armazenada no SignedXml
                    var node = SignedXml.GetXml();

                    // Appenda resultado ao XML
                    doc.DocumentElement.AppendChild(doc.ImportNode(node, true));
                    // Because PreserveWhitespace is on, the output keeps whitespace exactly as it
                    // was loaded, which the signature depends on.
                    return doc.OuterXml;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Searches the current user's personal store, filtered by the digital-signature key usage;
        /// validOnly false keeps expired or untrusted certificates. With no name, a modal selection
        /// dialog opens and cancelling gives null. With a name, the first match on the full subject
        /// distinguished name is returned, or null. Every call in this class passes null.
        /// </summary>
        private X509Certificate2 SelecionarCertificado(string nome)
        {
            var store = new X509Store("MY", StoreLocation.CurrentUser);
            try
            {
                // With OpenExistingOnly, Open throws if the store does not exist instead of
                // creating it.
                store.Open(OpenFlags.OpenExistingOnly);
                var scollection = store.Certificates.Find(X509FindType.FindByKeyUsage, X509KeyUsageFlags.DigitalSignature, false);

                if (string.IsNullOrEmpty(nome))
                {
                    var collection = X509Certificate2UI.SelectFromCollection(scollection, "Certificados Digitais disponíveis", "Selecione o certificado digital a ser utilizado", X509SelectionFlag.SingleSelection);
                    return collection.Count == 0 ? null : collection[0];
                }

                var collection2 = scollection.Find(X509FindType.FindBySubjectDistinguishedName, nome, false);
                return collection2.Count == 0 ? null : collection2[0];
            }
            finally
            {
                // Runs even when the dialog or the search throws.
                store.Close();
            }
        }
        #endregion
    }
}
