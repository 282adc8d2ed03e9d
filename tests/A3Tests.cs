/*
 * Exercises A3, store-based signing and certificate lookup by loading one test PFX into the
 * current user's MY store. Token empties the store first, so whatever the library picks from it
 * can only be the certificate just named. Each test calls Token before anything that reads the
 * store.
 */
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text.pdf;
using SYMELIX.Util.AssinaturaDigital;
using SYMELIX.Util.CertificadoDigital;
using Xunit;
using static SYMELIX.Tests.AssinaturaDigitalTests;

namespace SYMELIX.Tests
{
    /// <summary>
    /// The A3 token is Mono's user store "MY": each test leaves in it only the certificate it names.
    /// </summary>
    public class A3Tests
    {
        private readonly AssinaturaDigital assinatura = new AssinaturaDigital();

        private static void Token(string nome)
        {
            // certmgr knows the store only as "My", which Mono keeps apart from "MY": the certificate
            // goes in through X509Store, its private key through certmgr (X509Store.Add drops it).
            using (var store = new X509Store("MY", StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                // Every certificate present is removed, so one left by an earlier test cannot be
                // picked.
                store.RemoveRange(new X509Certificate2Collection(store.Certificates));
                store.Add(Certificado(nome));
            }
            using (var certmgr = Process.Start(new ProcessStartInfo("certmgr", "-importKey -c -p 1234 My " + Pfx(nome)) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read to the end before WaitForExit, so a full redirected pipe cannot
                // block certmgr. The test fails unless exactly one key was reported imported.
                Assert.Contains("1 keys(s) imported", certmgr.StandardOutput.ReadToEnd());
                certmgr.WaitForExit();
            }
        }

        [Fact]
        public void AssinarXmlA3_AssinaturaValida()
        {
            Token("ecnpj");
            // Signs both in memory and through file paths, so both AssinarXmlA3 overloads are
            // checked with the eCNPJ token.
            Assert.True(assinatura.ValidarAssinaturaXml(assinatura.AssinarXmlA3(Xml, "Dape")));

            var entrada = Path.GetTempFileName();
            var saida = Path.GetTempFileName();
            File.WriteAllText(entrada, Xml);
            assinatura.AssinarXmlA3(entrada, saida, "Dape");
            Assert.True(assinatura.ValidarAssinaturaXml(saida));
        }

        [Fact]
        public void AssinarPdfA3_AssinaturaValida()
        {
            Token("ecpf");
            var assinado = Path.GetTempFileName();
            assinatura.AssinarPdfA3(Pdf(), assinado, visivel: true);
            Assert.True(assinatura.ValidarAssinaturaPdf(assinado));
            // The visible watermark must name the eCPF holder with the CPF formatted.
            Assert.Contains("FULANO DE TAL - CPF: 123.456.789-09", MarcaDagua(assinado));
            var campos = new PdfReader(assinado).AcroFields;
            // VerifySignature on the first signature field reports the digest used, which must be
            // SHA256.
            Assert.Equal("SHA256", campos.VerifySignature(campos.GetSignatureNames()[0]).GetHashAlgorithm());
            // Assert.Throws wants that exact type, so a missing input must not surface as a file
            // I/O exception.
            Assert.Throws<AssinaturaDigitalException>(() => assinatura.AssinarPdfA3("nao-existe.pdf", assinado));
        }

        [Fact]
        public void ObterCertificado_ECnpjOuECpf()
        {
            Token("ecnpj");
            // IsType needs the exact type: ObterCertificado must build eCNPJ or eCPF to match the
            // certificate the store holds.
            var ecnpj = Assert.IsType<eCNPJ>(assinatura.ObterCertificado());
            Assert.Equal("EMPRESA TESTE LTDA", ecnpj.RazaoSocial);
            Assert.Equal("11222333000181", ecnpj.CNPJ);

            Token("ecpf");
            var ecpf = Assert.IsType<eCPF>(assinatura.ObterCertificado());
            Assert.Equal("FULANO DE TAL", ecpf.Titular.Nome);
            Assert.Equal("12345678909", ecpf.Titular.CPF);
        }
    }
}
