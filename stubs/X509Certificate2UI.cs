// Stand-in for Windows' certificate selection dialog (X509Certificate2UI.SelectFromCollection), which
// Mono does not implement: it answers as a user who confirms the first certificate offered.
namespace System.Security.Cryptography.X509Certificates
{
    internal static class X509Certificate2UI
    {
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            var selecionados = new X509Certificate2Collection();
            if (certificates.Count > 0)
                selecionados.Add(certificates[0]);
            return selecionados;
        }
    }
}
