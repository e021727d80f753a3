/*
 * Groups the shapes used for a production-cost statement. It holds overall capacity and production
 * totals with their units, a Header of display strings plus a descriptions dictionary, a bindable
 * list of per-account Detail rows, and a nested Filtro with the selection criteria. The two
 * constants are label texts for ordering by account classification or by total value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Domain.bo;
using Domain.entity;

namespace Domain.dto
{
    public class DemonstrativoDeCustosDeProducao
    {
        public decimal Capacidade { get; set; }
        public const string OrdemDeClassificacao = "Classificação das contas no plano de contas";
        public const string OrdemDeValor = "Valor total";
        public decimal Producao { get; set; }
        public string UnidadeDeCapacidade { get; set; }
        public string UnidadeDeProducao { get; set; }
        public Header DocumentHeader { get; set; }
        /// <summary>
        /// BindingList raises list-change events, so bound views refresh when Detail rows are added
        /// or removed.
        /// </summary>
        public BindingList<Detail> Details { get; set; }
        public class Header
        {
            public string NomeDoProduto { get; set; }
            public string Capacidade { get; set; }
            public string Producao { get; set; }
            public string CentrosDeCustos { get; set; }
            /// <summary>
            /// Starts null. Something must assign a dictionary through Descriptions before entries
            /// can be read.
            /// </summary>
            Dictionary<string, string> mDescriptions;

            public Dictionary<string, string> Descriptions
            {
                get { return mDescriptions; }
                set { mDescriptions = value; }
            }


        }
        public class Detail
        {
            public int IdConta { get; set; }
            public int Grau { get; set; }
            public string Natureza { get; set; }
            public string GrupoDeOrcamentoAgricola { get; set; }
            public string NomeConta { get; set; }
            public decimal ValorTotal { get; set; }
            public decimal ValorPorUnidadeDeCapacidade { get; set; }
            public decimal ValorPorUnidadeProduzida { get; set; }
            /// <summary>
            /// Representa a percentagem de quanto esta conta representa do custo total.
            /// </summary>
            public decimal PercentagemDoCustoTotal { get; set; }
        }
        public class Filtro
        {
            public int IdItemDeEstoque { get; set; }
            public bool IncluirContasSemMovimentacao { get; set; }
            public List<int> IdsCentrosDeCustosSelecionados { get; set; }
            public string Ordem { get; set; }
            /// <summary>
            /// Builds a new IdsCentrosDeCustosSelecionados list, so changing the clone's selection
            /// leaves the source untouched. ItensDeEstoque, Ordens and CentrosDeCustos are shared
            /// by reference between the two filters. A null IdsCentrosDeCustosSelecionados makes
            /// the List constructor throw ArgumentNullException.
            /// </summary>
            public Filtro Clone()
            {
                return new Filtro
                {
                    IdItemDeEstoque = IdItemDeEstoque,
                    IncluirContasSemMovimentacao = IncluirContasSemMovimentacao,
                    IdsCentrosDeCustosSelecionados = new List<int>(IdsCentrosDeCustosSelecionados),
                    ItensDeEstoque = ItensDeEstoque,
                    Ordem = Ordem,
                    Ordens = Ordens,
                    CentrosDeCustos = CentrosDeCustos
                };
            }

            /// <summary>
            /// IgnoreDataMember keeps these lookup collections out of data-contract serialization,
            /// so a serialized filter carries only the selection fields.
            /// </summary>
            [System.Runtime.Serialization.IgnoreDataMember]
            public List<ItemDeEstoqueBO> ItensDeEstoque { get; set; }
            [System.Runtime.Serialization.IgnoreDataMember]
            public string[] Ordens { get; set; }
            [System.Runtime.Serialization.IgnoreDataMember]
            public List<CentroDeCusto> CentrosDeCustos { get; set; }
        }
    }
}
