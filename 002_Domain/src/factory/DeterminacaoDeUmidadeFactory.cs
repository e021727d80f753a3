using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.service;

namespace Domain.factory
{
    /// <summary>
    /// Turns a moisture analyzer printout, given as its lines, into one determination per page the
    /// analyzer splits out.
    /// </summary>
    public class DeterminacaoDeUmidadeFactory
    {
        /// <summary>
        /// The result keeps page order, one entry per page; an empty page list yields an empty
        /// list. A null array throws on ToList.
        /// </summary>
        public List<DeterminacaoDeUmidadeBO> CriaDeterminacoes(string[] arquivo)
        {
            var determinacoes = new List<DeterminacaoDeUmidadeBO>();
            var paginas = new AnalisadorMotomco().ExtraiPaginas(arquivo.ToList());

            foreach (var pagina in paginas)
            {
                determinacoes.Add(this.criaDeterminacao(pagina));
            }

            return determinacoes;
        }
        private DeterminacaoDeUmidadeBO criaDeterminacao(List<string> pagina)
        {
            var determinuacao = new DeterminacaoDeUmidadeBO();
            // Each page gets its own analyzer instance, so no parsing state carries over between
            // pages.
            var analisador = new AnalisadorMotomco();

            determinuacao.DataEHora = analisador.ExtraiDataEHora(pagina);
            determinuacao.PlacaDoVeiculo = analisador.ExtraiPlacaDoVeiculo(pagina);
            determinuacao.NumeroDoLote = analisador.ExtraiNumeroDoLote(pagina);
            determinuacao.NumeroDaAmostra = analisador.ExtraiNumeroDaAmostra(pagina);
            determinuacao.NomeDoProduto = analisador.ExtraiNomeDoProduto(pagina);
            determinuacao.Umidade = analisador.ExtraiUmidade(pagina);
            determinuacao.Temperatura = analisador.ExtraiTemperatura(pagina);
            determinuacao.PesoHectolitrico = analisador.ExtraiPesoHectolitrico(pagina);
            determinuacao.Impurezas = analisador.ExtraiImpurezas(pagina);
            determinuacao.Avariados = analisador.ExtraiAvariados(pagina);

            return determinuacao;
        }
    }
}
