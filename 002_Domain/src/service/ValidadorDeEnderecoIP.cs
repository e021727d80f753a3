/*
 * Checks that a string looks like a dotted IPv4 address. It must contain only digits and dots,
 * exactly three dots, no dot at either end, and four non-empty parts that parse as int. The checks
 * run in that order and the first failure returns false. Null, empty or whitespace-only input
 * returns false before any other check.
 */
using System;
using System.Linq;

namespace Domain.service
{
    public class ValidadorDeEnderecoIP
    {
        public bool Valida(string enderecoIP)
        {
            if (enderecoIP == null || enderecoIP.Trim().Length == 0)
            {
                return false;
            }
            
            char[] caracteresPermitidos = new[]
            {
                '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.'
            };
            
            // This also rejects signs and spaces, so the int.TryParse below only ever sees runs of
            // digits.
            foreach(char c in enderecoIP)
            {
                if (!caracteresPermitidos.Contains(c))
                {
                    return false;
                }
            }
            
            
            int quantidadeDePontos = enderecoIP.Where(c => c == '.').Count();
            if (quantidadeDePontos != 3)
            {
                return false;
            }
            
            // Leading and trailing dots are caught here. Adjacent dots, as in "1..2.3", pass the
            // dot count but produce an empty part that fails the check below.
            if (enderecoIP.First() == '.' ||
                enderecoIP.Last() == '.')
            {
                return false;
            }
            
            
            var numeros = enderecoIP.Split('.');
            if (numeros.Count() != 4)
            {
                return false;
            }
            
            
            foreach (var numeroAtual in numeros)
            {
                if (string.IsNullOrEmpty(numeroAtual))
                {
                    return false;
                }
                
                int given;
                if (!int.TryParse(numeroAtual, out given))
                {
                    return false;
                }
                
                if (given > 999)
                {
                    return false;
                }
            }
            
            return true;
        }
    }
}
