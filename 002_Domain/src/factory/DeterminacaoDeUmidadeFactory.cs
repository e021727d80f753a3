/*
 * Turns the lines of a text file into a list of moisture determination objects. AnalisadorMotomco
 * first splits the lines into pages. Its extraction methods then read each page, field by field,
 * into one DeterminacaoDeUmidadeBO. One object is added per page, in the order the pages come
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.service;

namespace Domain.factory
{
    public class DeterminacaoDeUmidadeFactory
    {
        public List<DeterminacaoDeUmidadeBO> CriaDeterminacoes(string[] arquivo)
        {
            var determinacoes = new List<DeterminacaoDeUmidadeBO>();
            // ToList copies the array into the List<string> that ExtraiPaginas takes; a null array
            // throws ArgumentNullException here.
            var paginas = new AnalisadorMotomco().ExtraiPaginas(arquivo.ToList());

            foreach (var pagina in paginas)
            {
                determinacoes.Add(this.criaDeterminacao(pagina));
            }

            return determinacoes;
        }
        private DeterminacaoDeUmidadeBO criaDeterminacao(List<string> pagina)
        {
            var determinacao = new DeterminacaoDeUmidadeBO();
            // A new analyser is built for every page, and each field is read from the same page
            // lines independently of the others.
            var analisador = new AnalisadorMotomco();

            determinacao.DataEHora = analisador.ExtraiDataEHora(pagina);
            determinacao.PlacaDoVeiculo = analisador.ExtraiPlacaDoVeiculo(pagina);
            determinacao.NumeroDoLote = analisador.ExtraiNumeroDoLote(pagina);
            determinacao.NumeroDaAmostra = analisador.ExtraiNumeroDaAmostra(pagina);
            determinacao.NomeDoProduto = analisador.ExtraiNomeDoProduto(pagina);
            determinacao.Umidade = analisador.ExtraiUmidade(pagina);
            determinacao.Temperatura = analisador.ExtraiTemperatura(pagina);
            determinacao.PesoHectolitrico = analisador.ExtraiPesoHectolitrico(pagina);
            determinacao.Impurezas = analisador.ExtraiImpurezas(pagina);
            determinacao.Avariados = analisador.ExtraiAvariados(pagina);

            return determinacao;
        }
    }
}
