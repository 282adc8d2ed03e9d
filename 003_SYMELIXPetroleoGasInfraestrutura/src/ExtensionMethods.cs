/*
 * String helpers for masking strings and stripping CNPJ-style separators.
 */
namespace SYMELIX.PetroleoGas.Infraestrutura.Comum
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Formata uma string
        /// </summary>
        /// <param name="mascara">Caractere de substituição: #</param>
        public static string Formatar(this string input, string mascara)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(input))
                return input;

            var saida = string.Empty;
            var inc = 0;

            // Each '#' takes the next input character and other mask characters are copied. Once
            // input runs out, '#' slots are dropped but literals stay, so "12345" with "##.###-##"
            // gives "12.345-". Input longer than the mask is cut.
            foreach (var c in mascara)
            {
                if (c == '#')
                {
                    if (inc < input.Length)
                    {
                        saida += input[inc];
                        inc++;
                    }
                }
                else
                {
                    saida += c;
                }
            }

            return saida;
        }

        public static string FormatarCnpj(this string input)
        {
            input = input.Replace("-", string.Empty).Replace(".", string.Empty).Replace("/", string.Empty);

            // Input with 14 or more characters is masked, so 12345678000199 becomes
            // 12.345.678/0001-99 and anything past 14 characters is dropped; shorter input is
            // returned without separators.
            if (input.Length >= 14)
            {
                return input.Formatar("##.###.###/####-##");
            }

            return input;
        }

        public static string RemoverFormatacao(this string input)
        {
            return input.Replace(".", string.Empty).Replace(",", string.Empty).Replace("-", string.Empty).Replace("/", string.Empty);
        }
    }
}
