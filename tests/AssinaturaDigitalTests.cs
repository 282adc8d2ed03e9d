/*
 * Holds shared fixtures that other test classes import: the sample DAPE, PFX paths beside the test
 * assembly, a fresh one-paragraph PDF and page 1's decoded text. Also tests A1 signing of XML and
 * PDF, PDF validation, location lookup by IP and the eCPF/eCNPJ classes. Every PFX is opened with
 * the password 1234.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text;
using iTextSharp.text.pdf;
using SYMELIX.Util.AssinaturaDigital;
using SYMELIX.Util.CertificadoDigital;
using Xunit;

namespace SYMELIX.Tests
{
    public class AssinaturaDigitalTests
    {
        public const string Xml = "<Dape Id=\"D1\"><Cnpj>11222333000181</Cnpj><Volume>12.5</Volume></Dape>";

        public static string Arquivo(string pasta, string nome)
        {
            // Resolves beside the test assembly, not the working directory: Arquivo("certs",
            // "ecnpj.pfx") gives that folder's certs/ecnpj.pfx.
            return Path.Combine(Path.GetDirectoryName(typeof(AssinaturaDigitalTests).Assembly.Location), pasta, nome);
        }

        public static string Pfx(string nome)
        {
            return Arquivo("certs", nome + ".pfx");
        }

        public static X509Certificate2 Certificado(string nome)
        {
            return new X509Certificate2(Pfx(nome), "1234");
        }

        public static string Pdf()
        {
            // GetTempFileName creates an empty file, which FileMode.Create then overwrites.
            var arquivo = Path.GetTempFileName();
            var documento = new Document();
            using (var saida = new FileStream(arquivo, FileMode.Create))
            {
                PdfWriter.GetInstance(documento, saida);
                documento.Open();
                documento.Add(new Paragraph("Documento de teste"));
                // Document.Close must run before the stream is disposed, or the PDF is left
                // incomplete.
                documento.Close();
            }
            return arquivo;
        }

        public static string MarcaDagua(string pdf)
        {
            // Decodes page 1's content with code page 1252 so watermark text drawn there can be
            // searched as a string.
            return System.Text.Encoding.GetEncoding(1252).GetString(new PdfReader(pdf).GetPageContent(1));
        }

        private readonly AssinaturaDigital assinatura = new AssinaturaDigital();

        [Fact]
        public void AssinarXmlA1_AssinaturaValidaEAlteracaoDetectada()
        {
            var assinado = assinatura.AssinarXmlA1(Xml, "Dape", Pfx("ecnpj"), "1234");
            // The Reference URI points at the root's Id, so the signature covers the whole Dape
            // element.
            Assert.Contains("<Reference URI=\"#D1\">", assinado);
            Assert.True(assinatura.ValidarAssinaturaXml(assinado));
            // Changing the signed Volume from 12.5 to 99.5 must make validation fail.
            Assert.False(assinatura.ValidarAssinaturaXml(assinado.Replace("12.5", "99.5")));

            Assert.True(assinatura.ValidarAssinaturaXml(assinatura.AssinarXmlA1(Xml, "Dape", Certificado("ecpf"))));
            // The certificate named falsa signs the same XML, yet its result must fail validation.
            Assert.False(assinatura.ValidarAssinaturaXml(assinatura.AssinarXmlA1(Xml, "Dape", Certificado("falsa"))));

            var entrada = Path.GetTempFileName();
            var saida = Path.GetTempFileName();
            File.WriteAllText(entrada, Xml);
            assinatura.AssinarXmlA1(entrada, saida, "Dape", Pfx("ecnpj"), "1234");
            Assert.True(assinatura.ValidarAssinaturaXml(saida));
        }

        [Theory]
        [InlineData("ecnpj", "EMPRESA TESTE LTDA - CNPJ: 11.222.333/0001-81")]
        [InlineData("ecpf", "FULANO DE TAL - CPF: 123.456.789-09")]
        public void AssinarPdfA1_AssinaturaValidaComMarcaDagua(string certificado, string marca)
        {
            var assinado = Path.GetTempFileName();
            // Each certificate type is checked against its expected watermark: holder name plus
            // formatted CNPJ or CPF.
            assinatura.AssinarPdfA1(Pdf(), assinado, Pfx(certificado), "1234", motivo: "Teste");
            Assert.True(assinatura.ValidarAssinaturaPdf(assinado));
            Assert.Contains(marca, MarcaDagua(assinado));
        }

        [Fact]
        public void ValidarAssinaturaPdf_DocumentoSemAssinatura()
        {
            // An unsigned PDF gives false rather than an exception.
            Assert.False(assinatura.ValidarAssinaturaPdf(Pdf()));
        }

        [Fact]
        public void AssinarPdfA1_ArquivoInexistente()
        {
            var ex = Assert.Throws<AssinaturaDigitalException>(() =>
                assinatura.AssinarPdfA1("nao-existe.pdf", Path.GetTempFileName(), Pfx("ecnpj"), "1234"));
            // The exception message must name the missing file.
            Assert.Contains("nao-existe.pdf", ex.Message);
        }

        [Fact]
        public void ObterLocal_PelaRedeDoIp()
        {
            // Two 10.160 addresses map to different sites. An empty string, an address outside
            // those networks and a host name all give null.
            Assert.Equal("Central Fácil - Vitória", assinatura.ObterLocal("10.160.39.25"));
            Assert.Equal("Sede Enseada - 10º andar", assinatura.ObterLocal("10.160.210.7"));
            Assert.Null(assinatura.ObterLocal(""));
            Assert.Null(assinatura.ObterLocal("10.161.1.1"));
            Assert.Null(assinatura.ObterLocal("localhost"));
        }

        [Fact]
        public void Certificados_TipoValidadeEIcpBrasil()
        {
            // CodigoErro tells the cases apart: 1 when the eCPF OID is missing, 2 when the eCNPJ
            // OID is missing.
            Assert.Equal(1, Assert.Throws<AssinaturaDigitalException>(() => new eCPF(Certificado("ecnpj"))).CodigoErro);
            Assert.Equal(2, Assert.Throws<AssinaturaDigitalException>(() => new eCNPJ(Certificado("ecpf"))).CodigoErro);

            var ecpf = new eCPF(Certificado("ecpf"));
            Assert.Equal("FULANO DE TAL", ecpf.Titular.Nome);
            Assert.Equal("12345678909", ecpf.Titular.CPF);
            Assert.True(ecpf.Valido);
            Assert.True(ecpf.IcpBrasil);

            // expirado must fail the date check and outra the ICP-Brasil issuer check, though both
            // still parse as eCNPJ.
            Assert.False(new eCNPJ(Certificado("expirado")).Valido);
            Assert.False(new eCNPJ(Certificado("outra")).IcpBrasil);
        }
    }
}
