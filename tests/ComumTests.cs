/*
 * Tests the shared helpers that report failure as ValidacaoException with a string code:
 * CertificadoUtil's certificate checks and signing, XmlUtil's XSD validation and deserialisation,
 * the Validacoes rules and formatting extensions. Codigo runs an action that must throw and
 * returns its code, so each case reads as an expected code. Codes seen here: 001 blank XML, 002
 * schema failure, 003 null certificate, 004 expired certificate, 005 non-ICP-Brasil certificate,
 * 006 bad or absent signature.
 */
using SYMELIX.PetroleoGas.Infraestrutura.Comum;
using Xunit;
using static SYMELIX.Tests.AssinaturaDigitalTests;

namespace SYMELIX.Tests
{
    public class ComumTests
    {
        /// <summary>
        /// Mirrors the sample XML's element names so Deserializar can fill Cnpj and Volume.
        /// </summary>
        public class Dape
        {
            public string Cnpj { get; set; }
            public decimal Volume { get; set; }
        }

        private static string Codigo(System.Action acao)
        {
            return Assert.Throws<ValidacaoException>(acao).Codigo;
        }

        [Fact]
        public void CertificadoUtil_ValidaELeCnpjERazaoSocial()
        {
            var certificado = Certificado("ecnpj");
            Assert.True(CertificadoUtil.ValidarCertificado(certificado));
            Assert.Equal("11222333000181", CertificadoUtil.ExtrairCnpj(certificado));
            Assert.Equal("EMPRESA TESTE LTDA", CertificadoUtil.ExtrairRazaoSocial(certificado));

            Assert.Equal("003", Codigo(() => CertificadoUtil.ValidarCertificado(null)));
            Assert.Equal("004", Codigo(() => CertificadoUtil.ExtrairCnpj(Certificado("expirado"))));
            Assert.Equal("005", Codigo(() => CertificadoUtil.ExtrairRazaoSocial(Certificado("outra"))));
        }

        [Fact]
        public void CertificadoUtil_AssinaEValidaAssinatura()
        {
            var assinado = CertificadoUtil.Assinar(Xml, "Dape", Certificado("ecnpj"));
            CertificadoUtil.ValidarAssinatura(assinado);

            // Altering the signed Volume and passing XML with no signature both give 006.
            Assert.Equal("006", Codigo(() => CertificadoUtil.ValidarAssinatura(assinado.Replace("12.5", "1.5"))));
            Assert.Equal("006", Codigo(() => CertificadoUtil.ValidarAssinatura(Xml)));
            // A signature by the expired certificate gives the certificate code 004 rather than
            // the signature code 006.
            Assert.Equal("004", Codigo(() => CertificadoUtil.ValidarAssinatura(CertificadoUtil.Assinar(Xml, "Dape", Certificado("expirado")))));
            Assert.Equal("006", Codigo(() => CertificadoUtil.ValidarAssinatura(CertificadoUtil.Assinar(Xml, "Dape", Certificado("falsa")))));
        }

        [Fact]
        public void XmlUtil_ValidaSobreXsdEDeserializa()
        {
            var xsd = Arquivo("dados", "dape.xsd");
            XmlUtil.ValidaXmlSobreXsd(Xml, xsd);
            // A non-numeric Volume and a truncated document both give 002; only blank input gives
            // 001.
            Assert.Equal("002", Codigo(() => XmlUtil.ValidaXmlSobreXsd(Xml.Replace("12.5", "muito"), xsd)));
            Assert.Equal("002", Codigo(() => XmlUtil.ValidaXmlSobreXsd("<Dape>", xsd)));
            Assert.Equal("001", Codigo(() => XmlUtil.ValidaXmlSobreXsd(" ", xsd)));

            var dape = XmlUtil.Deserializar<Dape>(Xml);
            Assert.Equal("11222333000181", dape.Cnpj);
            Assert.Equal(12.5m, dape.Volume);
        }

        [Fact]
        public void Validacoes_Regras()
        {
            // Punctuation is accepted. A wrong check digit, all-equal digits, 13 digits or a
            // letter each fail with the caller's code 10.
            Validacoes.AssegurarCnpjValido("11.222.333/0001-81", "cnpj", "10");
            Assert.Equal("10", Codigo(() => Validacoes.AssegurarCnpjValido("11.222.333/0001-82", "cnpj", "10")));
            Assert.Equal("10", Codigo(() => Validacoes.AssegurarCnpjValido("11111111111111", "cnpj", "10")));
            Assert.Equal("10", Codigo(() => Validacoes.AssegurarCnpjValido("1122233300018", "cnpj", "10")));
            Assert.Equal("10", Codigo(() => Validacoes.AssegurarCnpjValido("11.222.33A/0001-81", "cnpj", "10")));

            Validacoes.AsseguraEmailValido("fulano.tal@empresa.com.br", "email");
            Assert.Throws<ValidacaoException>(() => Validacoes.AsseguraEmailValido("fulano@", "email"));

            // Surrounding spaces are not counted: " abc " passes a maximum of 3 while "abcd"
            // fails, and null fails a 1 to 3 range.
            Validacoes.AsseguraArgumentoTamanho(" abc ", 3, "tamanho");
            Assert.Throws<ValidacaoException>(() => Validacoes.AsseguraArgumentoTamanho("abcd", 3, "tamanho"));
            Assert.Throws<ValidacaoException>(() => Validacoes.AsseguraArgumentoTamanho(null, 1, 3, "tamanho"));

            Validacoes.AsseguraArgumentoIntervalo(1.5, 1.0, 2.0, "intervalo");
            Assert.Throws<ValidacaoException>(() => Validacoes.AsseguraArgumentoIntervalo(3, 1, 2, "intervalo"));

            Validacoes.AsseguraArgumentoPorExpressaoRegular("^[a-z]+$", "ABC", "regex");
            Assert.Throws<ValidacaoException>(() => Validacoes.AsseguraArgumentosIguais(1, 2, "iguais"));
            // A whitespace-only string counts as empty.
            Assert.Throws<ValidacaoException>(() => Validacoes.AsseguraArgumentoNaoVazio(" ", "vazio"));
        }

        [Fact]
        public void ExtensionMethods_Formatacao()
        {
            Assert.Equal("11.222.333/0001-81", "11222333000181".FormatarCnpj());
            // Existing punctuation is stripped before formatting; a value that is not 14 digits,
            // like "1234", comes back unchanged.
            Assert.Equal("11.222.333/0001-81", "11.222333/000181".FormatarCnpj());
            Assert.Equal("1234", "1234".FormatarCnpj());
            Assert.Equal("(27) 3333-4444", "2733334444".Formatar("(##) ####-####"));
            // Punctuation is dropped with no length check, so a 13-digit result is returned as is.
            Assert.Equal("1122233300018", "11.222.333/0001-8".RemoverFormatacao());
        }
    }
}
