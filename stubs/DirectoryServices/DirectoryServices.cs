// Stand-in for the members of System.DirectoryServices that Ad.cs calls, which Mono's own assembly cannot
// serve against an AD domain controller: a simple LDAP bind and a subtree search over Novell.Directory.Ldap.
using System.Collections.Generic;
using System.Collections.Specialized;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        private readonly string host;
        private readonly string dn;
        private readonly string username;
        private readonly string password;

        /// <summary>
        /// path: LDAP://HOST[/DN]. A bare username is qualified with the path's domain, as Windows does.
        /// </summary>
        public DirectoryEntry(string path, string username, string password)
        {
            var resto = path.Substring("LDAP://".Length);
            var barra = resto.IndexOf('/');
            host = barra < 0 ? resto : resto.Substring(0, barra);
            dn = barra < 0 ? null : resto.Substring(barra + 1);
            this.username = username.IndexOfAny(new[] { '\\', '@', '=' }) < 0 ? host + "\\" + username : username;
            this.password = password;
        }

        /// <summary>
        /// Binds with the entry's credentials, throwing when the server refuses them.
        /// </summary>
        public object NativeObject
        {
            get { return Conectar(); }
        }

        /// <summary>
        /// The connection is left to the server to close: Mono's LdapConnection.Disconnect closes the
        /// stream under its own reader thread, whose exception then ends the process (seen).
        /// </summary>
        internal LdapConnection Conectar()
        {
            var conexao = new LdapConnection();
            conexao.Connect(host, LdapConnection.DEFAULT_PORT);
            conexao.Bind(LdapConnection.Ldap_V3, username, password);
            return conexao;
        }

        /// <summary>
        /// The path's DN, or else the domain's own (RootDSE's defaultNamingContext).
        /// </summary>
        internal string Base(LdapConnection conexao)
        {
            return dn ?? conexao.Read("", new[] { "defaultNamingContext" }).getAttribute("defaultNamingContext").StringValue;
        }

        /// <summary>
        /// Nothing to release: each connection is left to the server to close (see Conectar).
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DirectorySearcher : IDisposable
    {
        private readonly DirectoryEntry raiz;

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            raiz = searchRoot;
            PropertiesToLoad = new StringCollection();
        }

        public StringCollection PropertiesToLoad { get; private set; }

        public string Filter { get; set; }

        /// <summary>
        /// The first entry of a subtree search, skipping search references, or null.
        /// </summary>
        public SearchResult FindOne()
        {
            var conexao = raiz.Conectar();
            var atributos = new string[PropertiesToLoad.Count];
            PropertiesToLoad.CopyTo(atributos, 0);
            var resultados = conexao.Search(raiz.Base(conexao), LdapConnection.SCOPE_SUB, Filter, atributos.Length > 0 ? atributos : null, false);
            while (resultados.hasMore())
            {
                try
                {
                    return new SearchResult(resultados.next());
                }
                catch (LdapReferralException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing to release: FindOne's connection is left to the server to close.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SearchResult
    {
        internal SearchResult(LdapEntry entrada)
        {
            Properties = new ResultPropertyCollection(entrada);
        }

        public ResultPropertyCollection Properties { get; private set; }
    }

    public class ResultPropertyCollection
    {
        private readonly LdapEntry entrada;

        internal ResultPropertyCollection(LdapEntry entrada)
        {
            this.entrada = entrada;
        }

        /// <summary>
        /// The attribute's values; none when the entry lacks it.
        /// </summary>
        public IList<object> this[string name]
        {
            get
            {
                var atributo = entrada.getAttribute(name);
                return atributo == null ? new object[0] : atributo.StringValueArray;
            }
        }
    }
}
