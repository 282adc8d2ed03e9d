// Stand-in for the document-submission SOAP 1.1 web service (namespace http://www.symelix.es.gov.br/)
// that the 001 client calls: it answers the five synchronous operations of EnvioDocumentoSoap over
// HttpListener and keeps what it receives in memory. Run as: mono WsEnvio.exe [URL]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WsEnvio
{
    public class ServidorWsEnvio
    {
        private class Documento
        {
            public string Tipo;
            public DateTime DataEnvio;
            public string Xml;
        }

        public const string Sucesso = "0";
        public const string DocumentoInvalido = "1";
        public const string ProtocoloNaoEncontrado = "2";

        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://www.symelix.es.gov.br/";

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, Documento> documentos = new ConcurrentDictionary<string, Documento>();
        private int ultimo;

        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:8085/WsEnvio/";
            new ServidorWsEnvio().Iniciar(url);
            Console.WriteLine("WsEnvio em " + url);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Iniciar(string url)
        {
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        Atender(listener.GetContext());
                    }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Parar()
        {
            listener.Close();
        }

        private void Atender(HttpListenerContext contexto)
        {
            var operacao = (contexto.Request.Headers["SOAPAction"] ?? "").Trim('"').Replace(Ns.NamespaceName, "");
            XElement corpo;
            using (var leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                corpo = XDocument.Load(leitor).Root.Element(Soap + "Body").Element(Ns + operacao);

            XElement[] resultado;
            switch (operacao)
            {
                case "EnviarDape": resultado = Enviar("DAPE", corpo); break;
                case "EnviarBmp": resultado = Enviar("BMP", corpo); break;
                case "EnviarBmpCampoNovo": resultado = Enviar("BMPCampoNovo", corpo); break;
                case "EnviarBmpUEP": resultado = Enviar("BMPUEP", corpo); break;
                case "ConsultarProtocolo": resultado = Consultar((string)corpo.Element(Ns + "numero")); break;
                default:
                    Responder(contexto, 500, new XElement(Soap + "Fault",
                        new XElement("faultcode", "soap:Client"), new XElement("faultstring", "Operação desconhecida: " + operacao)));
                    return;
            }
            Responder(contexto, 200, new XElement(Ns + (operacao + "Response"), new XElement(Ns + (operacao + "Result"), resultado)));
        }

        private XElement[] Enviar(string tipo, XElement corpo)
        {
            var xml = (string)corpo.Element(Ns + "xml");
            try
            {
                XDocument.Parse(xml ?? "");
            }
            catch (System.Xml.XmlException ex)
            {
                return new[] { E("Codigo", DocumentoInvalido), E("Mensagem", "Documento vazio ou mal formado: " + ex.Message) };
            }

            var agora = DateTime.Now;
            var protocolo = agora.ToString("yyyyMMdd") + Interlocked.Increment(ref ultimo).ToString("D6");
            documentos[protocolo] = new Documento { Tipo = tipo, DataEnvio = agora, Xml = xml };
            return new[] { E("Codigo", Sucesso), E("Mensagem", "Documento recebido"), E("Protocolo", protocolo) };
        }

        private XElement[] Consultar(string numero)
        {
            Documento d;
            if (numero == null || !documentos.TryGetValue(numero, out d))
                return new[] { E("Codigo", ProtocoloNaoEncontrado), E("Mensagem", "Protocolo não encontrado: " + numero) };
            return new[] { E("Protocolo", numero), E("TipoDocumento", d.Tipo), E("DataEnvio", d.DataEnvio),
                E("Codigo", Sucesso), E("Mensagem", "Protocolo encontrado"), E("Xml", d.Xml) };
        }

        private static XElement E(string nome, object valor)
        {
            return new XElement(Ns + nome, valor);
        }

        private static void Responder(HttpListenerContext contexto, int status, XElement conteudo)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", conteudo));
            var bytes = new UTF8Encoding(false).GetBytes(new XDeclaration("1.0", "utf-8", null) + envelope.ToString(SaveOptions.DisableFormatting));
            contexto.Response.StatusCode = status;
            contexto.Response.ContentType = "text/xml; charset=utf-8";
            contexto.Response.ContentLength64 = bytes.Length;
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }
    }
}
