/*
 * Runs the in-process ServidorWsEnvio on a fixed local port and calls it through the generated
 * SOAP client. xUnit builds a new instance per test, so each test starts its own server and
 * client, and Dispose stops both before the next binds the port. One test submits through all four
 * send operations and reads each protocol back. The other checks the error codes for malformed XML
 * and an unknown protocol.
 */
using System;
using System.ServiceModel;
using SYMELIX.SIPETRO.Web.Proxy.WsEnvio;
using WsEnvio;
using Xunit;

namespace SYMELIX.Tests
{
    public class WsEnvioTests : IDisposable
    {
        private const string Url = "http://127.0.0.1:8086/WsEnvio/";
        private const string Xml = AssinaturaDigitalTests.Xml;

        private readonly ServidorWsEnvio servidor = new ServidorWsEnvio();
        private readonly EnvioDocumentoSoapClient cliente;

        public WsEnvioTests()
        {
            servidor.Iniciar(Url);
            cliente = new EnvioDocumentoSoapClient(new BasicHttpBinding(), new EndpointAddress(Url));
        }

        public void Dispose()
        {
            // Abort closes the client channel without a handshake; the server is stopped after it.
            cliente.Abort();
            servidor.Parar();
        }

        [Fact]
        public void Enviar_DaProtocoloEConsultaDevolveTipoEDocumento()
        {
            var envios = new Func<string, RetornoEnvio>[] { cliente.EnviarDape, cliente.EnviarBmp, cliente.EnviarBmpCampoNovo, cliente.EnviarBmpUEP };
            var tipos = new[] { "DAPE", "BMP", "BMPCampoNovo", "BMPUEP" };
            for (var i = 0; i < envios.Length; i++)
            {
                var envio = envios[i](Xml);
                Assert.Equal(ServidorWsEnvio.Sucesso, envio.Codigo);
                Assert.False(string.IsNullOrEmpty(envio.Protocolo));

                var consulta = cliente.ConsultarProtocolo(envio.Protocolo);
                Assert.Equal(ServidorWsEnvio.Sucesso, consulta.Codigo);
                Assert.Equal(envio.Protocolo, consulta.Protocolo);
                Assert.Equal(tipos[i], consulta.TipoDocumento);
                Assert.Equal(Xml, consulta.Xml);
                // Only the date is compared, since the server stamps its own local time.
                Assert.Equal(DateTime.Now.Date, consulta.DataEnvio.Date);
            }
        }

        [Fact]
        public void Erros_DocumentoMalFormadoEProtocoloDesconhecido()
        {
            var envio = cliente.EnviarBmp("<Bmp>");
            Assert.Equal(ServidorWsEnvio.DocumentoInvalido, envio.Codigo);
            // A rejected document carries no protocol.
            Assert.Null(envio.Protocolo);
            Assert.Equal(ServidorWsEnvio.DocumentoInvalido, cliente.EnviarDape("").Codigo);

            var consulta = cliente.ConsultarProtocolo("999");
            Assert.Equal(ServidorWsEnvio.ProtocoloNaoEncontrado, consulta.Codigo);
            Assert.Contains("999", consulta.Mensagem);
        }
    }
}
