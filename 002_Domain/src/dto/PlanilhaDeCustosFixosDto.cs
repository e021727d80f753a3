/*
 * Holds one fixed-cost sheet: header values for a version, an accounting account, an area unit,
 * the corporate fixed cost and the chosen method, per-farm rows in Itens, and the list of methods
 * in MetodosDeRateio. Every member is a stored get/set pair, so no total or percentage is computed
 * here; whoever fills the rows must set Total, RateioCorporativo and PercRateioCorporativo
 * consistently. Both lists have no initializer and stay null until assigned.
 */
using System.Collections.Generic;

namespace Domain.dto
{
	public class PlanilhaDeCustosFixosDTO
    {
        private int idVersao;
        public int IdVersao
        {
            get { return idVersao; }
            set { idVersao = value; }
        }

        private int idContaContabil;
        public int IdContaContabil
        {
            get { return idContaContabil; }
            set { idContaContabil = value; }
        }

        private string nomeDaContaContabil;
        public string NomeDaContaContabil
        {
            get { return nomeDaContaContabil; }
            set { nomeDaContaContabil = value; }
        }

        private string unidadeDeArea;
        public string UnidadeDeArea
        {
            get { return unidadeDeArea; }
            set { unidadeDeArea = value; }
        }

        private decimal custoFixoCorporativo;
        public decimal CustoFixoCorporativo
        {
            get { return custoFixoCorporativo; }
            set { custoFixoCorporativo = value; }
        }

        /// <summary>
        /// A free string; nothing here checks that it equals the Metodo of any entry in
        /// MetodosDeRateio.
        /// </summary>
        private string metodoDeRateio;
        public string MetodoDeRateio
        {
            get { return metodoDeRateio; }
            set { metodoDeRateio = value; }
        }

        private List<ItemDTO> itens;
        public List<ItemDTO> Itens
        {
            get { return itens; }
            set { itens = value; }
        }

        private List<MetodoDeRateioDTO> metodosDeRateio;
        public List<MetodoDeRateioDTO> MetodosDeRateio
        {
            get { return metodosDeRateio; }
            set { metodosDeRateio = value; }
        }

        public class ItemDTO
        {
            /// <summary>
            /// Marks a totals row kept in the same list as the per-farm rows; its numbers are
            /// assigned like any other row's and are not summed here.
            /// </summary>
            private bool isTotal;
            public bool IsTotal
            {
                get { return isTotal; }
                set { isTotal = value; }
            }
            private int idFazenda;
            public int IdFazenda
            {
                get { return idFazenda; }
                set { idFazenda = value; }
            }

            private string nomeDaFazenda;
            public string NomeDaFazenda
            {
                get { return nomeDaFazenda; }
                set { nomeDaFazenda = value; }
            }

            private decimal areaPlantada;
            public decimal AreaPlantada
            {
                get { return areaPlantada; }
                set { areaPlantada = value; }
            }

            private decimal receitaBruta;
            public decimal ReceitaBruta
            {
                get { return receitaBruta; }
                set { receitaBruta = value; }
            }

            /// <summary>
            /// Stored exactly as given with no range check; the class fixes neither a 0 to 1
            /// fraction nor a 0 to 100 scale.
            /// </summary>
            private decimal percRateioCorporativo;
            public decimal PercRateioCorporativo
            {
                get { return percRateioCorporativo ; }
                set { percRateioCorporativo  = value; }
            }

            private decimal rateioCorporativo;
            public decimal RateioCorporativo
            {
                get { return rateioCorporativo; }
                set { rateioCorporativo = value; }
            }

            private decimal custoFixo;
            public decimal CustoFixo
            {
                get { return custoFixo; }
                set { custoFixo = value; }
            }

            /// <summary>
            /// Not derived: changing CustoFixo or RateioCorporativo leaves Total as it was until it
            /// is assigned again.
            /// </summary>
            private decimal total;
            public decimal Total
            {
                get { return total; }
                set { total = value; }
            }
        }

        public class MetodoDeRateioDTO
        {
            private string metodo;
            public string Metodo
            {
                get { return metodo; }
                set { metodo = value; }
            }

            private string descricao;
            public string Descricao
            {
                get { return descricao; }
                set { descricao = value; }
            }
        }
    }
}
