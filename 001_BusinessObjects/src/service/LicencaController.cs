/*
 * Checks the number of active users against a licensed limit. The system parameter
 * NUMERO_DE_USUARIOS_LICENCIADOS holds a key string, which is looked up in a fixed table of 42
 * keys mapped to the counts 0 to 40 and 999. Valida throws when the active users exceed that
 * count. Criptografa does the reverse lookup, from a count to its key.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using BusinessObjects.dao;
using BusinessObjects.repository;
using System.Data;
using System.Data.SqlClient;

namespace BusinessObjects.service
{
    public class LicencaController
    {
        /// <summary>
        /// Filled lazily and shared by both methods; Criptografa rebuilds it on every call.
        /// </summary>
        private Dictionary<String, int> quantidades;

        public void Valida()
        {
            if (quantidades == null)
            {
                inicializaQuantidades();
            }

            var parametro = new ParametroDeSistemaRepository().ConsultaParametro("NUMERO_DE_USUARIOS_LICENCIADOS");
            // A missing parameter, a null value or an unknown key gives a limit of 0, so any
            // active user makes Valida throw.
            var quantidadeDeUsuariosMaximo = (parametro == null) || (parametro.Valor == null) || (!quantidades.ContainsKey(parametro.Valor)) ? 0 : quantidades[parametro.Valor];

            int quantiadeDeUsuariosAtivos = new UsuarioDAO().ContaUsuariosAtivos();

            // The check is strictly greater, so a limit of 5 allows exactly 5 active users and
            // rejects 6.
            if (quantiadeDeUsuariosAtivos > quantidadeDeUsuariosMaximo)
            {
                string msg = string.Format("Operação não permitida!\nO número máximo de usuários ativos da licença é {0}.", quantidadeDeUsuariosMaximo);
                throw new Exception(msg);
            }
        }

        public String Criptografa(int quantidade)
        {
            // Every count above 40 maps to the 999 entry. Counts below 0 have no key, so First
            // throws InvalidOperationException.
            if (quantidade > 40)
            {
                quantidade = 999;
            }

            inicializaQuantidades();

            return quantidades.Where(q => q.Value == quantidade).Select(q => q.Key).First();
        }

        /// <summary>
        /// Each key must be unique, because Dictionary.Add throws on a duplicate. Keys are matched
        /// as exact strings.
        /// </summary>
        private void inicializaQuantidades()
        {
            quantidades = new Dictionary<string, int>();

            quantidades.Add("cfcd208495d565ef66e7dff9f98764da", 0);
            quantidades.Add("c4ca4238a0b923820dcc509a6f75849b", 1);
            quantidades.Add("c81e728d9d4c2f636f067f89cc14862c", 2);
            quantidades.Add("eccbc87e4b5ce2fe28308fd9f2a7baf3", 3);
            quantidades.Add("a87ff679a2f3e71d9181a67b7542122c", 4);
            quantidades.Add("e4da3b7fbbce2345d7772b0674a318d5", 5);
            quantidades.Add("1679091c5a880faf6fb5e6087eb1b2dc", 6);
            quantidades.Add("8f14e45fceea167a5a36dedd4bea2543", 7);
            quantidades.Add("c9f0f895fb98ab9159f51fd0297e236d", 8);
            quantidades.Add("45c48cce2e2d7fbdea1afc51c7c6ad26", 9);
            quantidades.Add("d3d9446802a44259755d38e6d163e820", 10);
            quantidades.Add("6512bd43d9caa6e02c990b0a82652dca", 11);
            quantidades.Add("c20ad4d76fe97759aa27a0c99bff6710", 12);
            quantidades.Add("c51ce410c124a10e0db5e4b97fc2af39", 13);
            quantidades.Add("aab3238922bcc25a6f606eb525ffdc56", 14);
            quantidades.Add("9bf31c7ff062936a96d3c8bd1f8f2ff3", 15);
            quantidades.Add("c74d97b01eae257e44aa9d5bade97baf", 16);
            quantidades.Add("70efdf2ec9b086079795c442636b55fb", 17);
            quantidades.Add("6f4922f45568161a8cdf4ad2299f6d23", 18);
            quantidades.Add("1f0e3dad99908345f7439f8ffabdffc4", 19);
            quantidades.Add("98f13708210194c475687be6106a3b84", 20);
            quantidades.Add("3c59dc048e8850243be8079a5c74d079", 21);
            quantidades.Add("b6d767d2f8ed5d21a44b0e5886680cb9", 22);
            quantidades.Add("37693cfc748049e45d87b8c7d8b9aacd", 23);
            quantidades.Add("1ff1de774005f8da13f42943881c655f", 24);
            quantidades.Add("8e296a067a37563370ded05f5a3bf3ec", 25);
            quantidades.Add("4e732ced3463d06de0ca9a15b6153677", 26);
            quantidades.Add("02e74f10e0327ad868d138f2b4fdd6f0", 27);
            quantidades.Add("33e75ff09dd601bbe69f351039152189", 28);
            quantidades.Add("6ea9ab1baa0efb9e19094440c317e21b", 29);
            quantidades.Add("34173cb38f07f89ddbebc2ac9128303f", 30);
            quantidades.Add("c16a5320fa475530d9583c34fd356ef5", 31);
            quantidades.Add("6364d3f0f495b6ab9dcf8d3b5c6e0b01", 32);
            quantidades.Add("182be0c5cdcd5072bb1864cdee4d3d6e", 33);
            quantidades.Add("e369853df766fa44e1ed0ff613f563bd", 34);
            quantidades.Add("1c383cd30b7c298ab50293adfecb7b18", 35);
            quantidades.Add("19ca14e7ea6328a42e0eb13d585e4c22", 36);
            quantidades.Add("a5bfc9e07964f8dddeb95fc584cd965d", 37);
            quantidades.Add("a5771bce93e200c36f7cd9dfd0e5deaa", 38);
            quantidades.Add("d67d8ab4f4c10bf22aa353e27879133c", 39);
            quantidades.Add("d645920e395fedad7bbbed0eca3fe2e0", 40);
            quantidades.Add("b706835de79a2b4e80506f582af3676a", 999);
        }
    }
}
