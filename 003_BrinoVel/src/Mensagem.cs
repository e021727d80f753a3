/*
 * Carries one request: an operation name, a license string, and optionally a payload, a file name
 * and a layout. Any constructor that omits later arguments leaves those properties null.
 */
using System;

namespace BrinoVel
{
    /// <summary>
    /// Runtime serialization of this class also requires any object placed in Conteudo to be
    /// serializable.
    /// </summary>
    [Serializable]
    public class Mensagem
    {
        public string Operacao { get; set; }
        public string Licenca { get; set; }
        public object Conteudo { get; set; }

        public string NomeDoArquivo { get; set; }

        public string Layout { get; set; }

        public Mensagem(string operacao, string licenca)
        {
            Operacao = operacao;
            Licenca = licenca;
        }
        public Mensagem(string operacao, string licenca, object conteudo)
        {
            Operacao = operacao;
            Licenca = licenca;
            Conteudo = conteudo;
        }

        public Mensagem(string operacao, string licenca, object conteudo, string nomeDoArquivo, string layout)
        {
            Operacao = operacao;
            Licenca = licenca;
            Conteudo = conteudo;
            NomeDoArquivo = nomeDoArquivo;
            Layout = layout;
        }
    }
}
