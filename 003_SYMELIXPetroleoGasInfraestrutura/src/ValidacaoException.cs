/*
 * Exception carrying a string Codigo next to the message, thrown by the validation helpers so
 * callers can tell failures apart by code.
 */
using System;
using System.Runtime.Serialization;

namespace SYMELIX.PetroleoGas.Infraestrutura.Comum
{
    [Serializable]
    public class ValidacaoException : Exception
    {
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        public string Codigo { get; set; }

        public ValidacaoException()
        {
        }

        public ValidacaoException(string message, string codigo)
            : base(message)
        {
            Codigo = codigo;
        }

        public ValidacaoException(string message, Exception inner, string codigo)
            : base(message, inner)
        {
            Codigo = codigo;
        }

        protected ValidacaoException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        { }
    }
}
