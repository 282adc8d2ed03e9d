/*
 * Checks Active Directory credentials and looks up an account's name over LDAP. Validar binds with
 * the caller's own login and password, while ObterNome binds with the fixed search account and
 * runs a sAMAccountName query whose value first passes through EscaparFiltro.
 */
using System;
using System.DirectoryServices;
using System.Text;

namespace SYMELIX.Util.ActiveDirectory
{
    public sealed class Ad
    {
        private const string DOMINIO = "SYMELIX";

        private const string AD_PESQUISA_USUARIO = "ldap.reader@directory.example";
        private const string AD_PESQUISA_SENHA = "<service-account-password>";

        /// <summary>
        /// An empty login or password returns false without contacting the server, and any
        /// exception during the bind is caught and also yields false.
        /// </summary>
        public bool Validar(string login, string senha, string dominio = DOMINIO)
        {
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(senha))
            {
                return false;
            }

            bool retorno = false;

            try
            {
                using (DirectoryEntry de = new DirectoryEntry("LDAP://" + dominio, login, senha))
                {
                    // Creating the DirectoryEntry does not contact the server; reading
                    // NativeObject forces the bind, so reaching the next line means the
                    // credentials were accepted.
                    Object nativeObject = de.NativeObject;
                    retorno = true;
                }
            }
            catch (Exception)
            {
            }

            return retorno;
        }

        public string ObterNome(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                throw new ActiveDirectoryException("Login inválido");
            }

            try
            {
                using (DirectoryEntry de = new DirectoryEntry
                    ("LDAP://" + DOMINIO, AD_PESQUISA_USUARIO, AD_PESQUISA_SENHA))
                using (DirectorySearcher ds = new DirectorySearcher(de))
                {
                    // Only the name attribute is requested, and a missing account or an account
                    // without a name returns an empty string rather than throwing.
                    ds.PropertiesToLoad.Add("name");
                    ds.Filter = "(samaccountname=" + EscaparFiltro(login) + ")";
                    SearchResult r = ds.FindOne();

                    if (r != null)
                    {
                        if (r.Properties["name"].Count > 0)
                        {
                            return r.Properties["name"][0].ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including the empty-name result's absence of errors aside,
                // connection and bind errors, is rethrown wrapped with the domain in the message
                // and the original kept as the inner exception.
                throw new ActiveDirectoryException("Erro na integração com o domínio \"" + DOMINIO + "\": " + e.Message, e);
            }
        }

        /// <summary>
        /// Replaces each character with meaning in an LDAP filter by a backslash and its two-digit
        /// hex code, so a login cannot widen the query; for example "a*(b" becomes "a\2a\28b", and
        /// other characters are copied unchanged.
        /// </summary>
        private static string EscaparFiltro(string valor)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in valor)
            {
                switch (c)
                {
                    case '\\':
                        sb.Append("\\5c");
                        break;
                    case '*':
                        sb.Append("\\2a");
                        break;
                    case '(':
                        sb.Append("\\28");
                        break;
                    case ')':
                        sb.Append("\\29");
                        break;
                    case '\0':
                        sb.Append("\\00");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }

            return sb.ToString();
        }
    }
}
