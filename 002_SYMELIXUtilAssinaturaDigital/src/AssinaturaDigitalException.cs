/*
 * An exception for signature errors that can carry a numeric code, with that code's message taken
 * from a fixed static table. Only the integer constructor sets CodigoErro; after the other
 * constructors it stays 0.
 */
using System;
using System.Collections.Generic;

namespace SYMELIX.Util.AssinaturaDigital
{
    public class AssinaturaDigitalException : Exception
    {
        private readonly static IDictionary<int, string> hash;

        public int CodigoErro { get; private set; }

        static AssinaturaDigitalException()
        {
            hash = new Dictionary<int, string>();
            hash.Add(new KeyValuePair<int, string>(1, "O certificado informado não é um e-CPF"));
            hash.Add(new KeyValuePair<int, string>(2, "O certificado informado não é um e-CNPJ"));
        }

        public AssinaturaDigitalException() : base() { }

        public AssinaturaDigitalException(string message) : base(message) { }

        public AssinaturaDigitalException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Only codes 1 and 2 exist; any other code makes the dictionary indexer throw
        /// KeyNotFoundException before this exception is built.
        /// </summary>
        public AssinaturaDigitalException(int codigoErro) : base(hash[codigoErro])
        {
            this.CodigoErro = codigoErro;
        }
    }
}
