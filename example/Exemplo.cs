/*
 * Drives the library end to end from the command line. It loads an A1 certificate from a PFX,
 * builds a DAPE around the certificate's CNPJ, signs and verifies it, submits it to the WsEnvio
 * SOAP endpoint and queries the returned protocol. Every exception is caught and turned into exit
 * code 1; a ValidacaoException also prints its code ahead of its message.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using SYMELIX.PetroleoGas.Infraestrutura.Comum;
using SYMELIX.SIPETRO.Web.Proxy.WsEnvio;
using SYMELIX.Util.ActiveDirectory;

// Signs a DAPE with an A1 certificate, sends it to the WsEnvio service and consults its protocol;
// with a login, checks it against the domain and reads its name.
// Usage: mono Exemplo.exe URL PFX PASSWORD [LOGIN LOGIN_PASSWORD]
public static class Exemplo
{
    public static int Main(string[] args)
    {
        try
        {
            // With fewer than three arguments this throws IndexOutOfRangeException, which the
            // general handler reports.
            var certificado = new X509Certificate2(args[1], args[2]);
            var cnpj = CertificadoUtil.ExtrairCnpj(certificado);
            var dape = "<Dape Id=\"DAPE1\"><Cnpj>" + cnpj + "</Cnpj><Volume>1250.5</Volume></Dape>";
            var assinado = CertificadoUtil.Assinar(dape, "Dape", certificado);
            // Verification runs before sending, so a document that fails it stops the run before
            // any network call.
            CertificadoUtil.ValidarAssinatura(assinado);
            Console.WriteLine("Assinado por " + CertificadoUtil.ExtrairRazaoSocial(certificado) + ", CNPJ " + cnpj.FormatarCnpj());

            var cliente = new EnvioDocumentoSoapClient(new BasicHttpBinding(), new EndpointAddress(args[0]));
            var envio = cliente.EnviarDape(assinado);
            Console.WriteLine("Envio: " + envio.Codigo + " " + envio.Mensagem + ", protocolo " + envio.Protocolo);
            var consulta = cliente.ConsultarProtocolo(envio.Protocolo);
            Console.WriteLine("Consulta: " + consulta.TipoDocumento + " enviado em " + consulta.DataEnvio);
            Console.WriteLine(consulta.Xml);

            // Both LOGIN and LOGIN_PASSWORD are needed; a LOGIN given alone is ignored.
            if (args.Length > 4)
            {
                var ad = new Ad();
                Console.WriteLine("Login válido: " + ad.Validar(args[3], args[4]));
                Console.WriteLine("Nome: " + ad.ObterNome(args[3]));
            }
            return 0;
        }
        catch (ValidacaoException ex)
        {
            Console.Error.WriteLine(ex.Codigo + ": " + ex.Message);
            return 1;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }
}
