/*
 * Guard methods that return nothing on success and throw ValidacaoException with the given message
 * and optional code when their condition fails. AssegurarCnpjValido builds on the regex and
 * true-check guards and recomputes both CNPJ check digits.
 */
using System.Text.RegularExpressions;

namespace SYMELIX.PetroleoGas.Infraestrutura.Comum
{
    public static class Validacoes
    {
        public static void AsseguraArgumentosIguais(object argumento1, object argumento2, string mensagem, string codigoErro = null)
        {
            // Uses argumento1.Equals, so a null first argument throws NullReferenceException, and
            // boxed values of different types differ: int 1 and long 1 are not equal.
            if (!argumento1.Equals(argumento2))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentosDiferentes(object argumento1, object argumento2, string mensagem, string codigoErro = null)
        {
            if (argumento1.Equals(argumento2))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoFalso(bool argumento, string mensagem, string codigoErro = null)
        {
            if (argumento)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoVerdadeiro(bool argumento, string mensagem, string codigoErro = null)
        {
            if (!argumento)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoTamanho(string argumento, int maximo, string mensagem, string codigoErro = null)
        {
            // Length is measured after Trim, and a null argument throws NullReferenceException
            // rather than ValidacaoException.
            var tamanho = argumento.Trim().Length;

            if (tamanho > maximo)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoTamanho(string argumento, int minimo, int maximo, string mensagem, string codigoErro = null)
        {
            // Null counts as empty here, so it passes only when minimo is 0 or less.
            if (string.IsNullOrEmpty(argumento))
                argumento = string.Empty;

            var tamanho = argumento.Trim().Length;

            // Both bounds are inclusive after trimming: with minimo 2 and maximo 5, "  ab  "
            // passes.
            if ((tamanho < minimo) || (tamanho > maximo))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoPorExpressaoRegular(string expressao, string argumento, string mensagem, string codigoErro = null)
        {
            // The pattern comes first, matching ignores case, and no anchors are added, so a
            // pattern must anchor itself to match the whole value.
            if (!Regex.IsMatch(argumento, expressao, RegexOptions.IgnoreCase))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoNaoVazio(object argumento, string mensagem, string codigoErro = null)
        {
            // A whitespace-only string, or any value whose ToString is blank, fails.
            if (argumento == null || argumento.ToString().Trim().Length == 0)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }
        
        public static void AsseguraArgumentoNaoNulo(object argumento, string mensagem, string codigoErro = null)
        {
            if (argumento == null)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoNulo(object argumento, string mensagem, string codigoErro = null)
        {
            if (argumento != null)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoIntervalo(double argumento, double minimo, double maximo, string mensagem, string codigoErro = null)
        {
            // Inclusive bounds: with 0 to 10, both 0 and 10 pass.
            if ((argumento < minimo) || (argumento > maximo))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraArgumentoIntervalo(int argumento, int minimo, int maximo, string mensagem, string codigoErro = null)
        {
            if ((argumento < minimo) || (argumento > maximo))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }
        }

        public static void AsseguraEmailValido(string email, string mensagem, string codigoErro = null)
        {
            // The character classes list only lowercase letters; uppercase addresses still match
            // because the regex helper passes IgnoreCase.
            AsseguraArgumentoPorExpressaoRegular(@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                email, mensagem, codigoErro);
        }

        public static void AssegurarCnpjValido(string cnpj, string mensagem, string codigoErro = null)
        {
            // Weights for the first and second check digits; the second set is one longer because
            // it also covers the first check digit.
            var pesosPrimeiroDigito = new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            var pesosSegundoDigito = new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };

            cnpj = cnpj.Trim();
            // Separators are removed after trimming, so masked and plain input are treated alike;
            // a null cnpj throws NullReferenceException.
            cnpj = cnpj.Replace(".", "").Replace("-", "").Replace("/", "");

            if (cnpj.Length != 14)
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }

            // After the length check this rejects any non-digit, which the int.Parse calls below
            // rely on.
            AsseguraArgumentoPorExpressaoRegular("^[0-9]{14}$", cnpj, mensagem, codigoErro);

            // Numbers made of one repeated digit are rejected outright, before any checksum.
            if (cnpj.Equals("00000000000000") || cnpj.Equals("11111111111111") || cnpj.Equals("22222222222222") ||
                cnpj.Equals("33333333333333") || cnpj.Equals("44444444444444") || cnpj.Equals("55555555555555") ||
                cnpj.Equals("66666666666666") || cnpj.Equals("77777777777777") || cnpj.Equals("88888888888888") ||
                cnpj.Equals("99999999999999"))
            {
                throw new ValidacaoException(mensagem, codigoErro);
            }

            var base12 = cnpj.Substring(0, 12);

            var soma = 0;
            for (var posicao = 0; posicao < 12; posicao++)
            {
                soma += int.Parse(base12[posicao].ToString()) * pesosPrimeiroDigito[posicao];
            }

            // A remainder below 2 gives digit 0, otherwise 11 minus it: a base of 112223330001
            // weighs to 102, 102 % 11 is 3, so the first digit is 8.
            var resto = soma % 11;
            resto = resto < 2 ? 0 : 11 - resto;

            var digitos = resto.ToString();
            // The first check digit is appended so the second pass weighs 13 digits.
            base12 += digitos;

            soma = 0;
            for (var posicao = 0; posicao < 13; posicao++)
            {
                soma += int.Parse(base12[posicao].ToString()) * pesosSegundoDigito[posicao];
            }

            resto = soma % 11;
            resto = resto < 2 ? 0 : 11 - resto;

            // Appending the int makes digitos the two expected check characters, which EndsWith
            // compares against the last two characters of cnpj.
            digitos += resto;

            AsseguraArgumentoVerdadeiro(cnpj.EndsWith(digitos), mensagem, codigoErro);
        }
    }
}
