/*
 * Holds one variable-cost sheet: header values for a version, an accounting account and the area
 * and production units, a list of column descriptors and a list of rows. Each column carries
 * nullable IdItemDeEstoque and IdOperacao with a description, unit and price; each row describes a
 * lavoura with its area, costs and a list of nullable Coeficientes. All members are stored get/set
 * pairs with nothing computed, and Itens, Colunas and each row's Coeficientes start null.
 */
using System.Collections.Generic;

namespace Domain.dto
{
	public class PlanilhaDeCustosVariaveisDTO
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

        private string unidadeDeProducao;
        public string UnidadeDeProducao
        {
            get { return unidadeDeProducao; }
            set { unidadeDeProducao = value; }
        }

        private List<ItemDTO> itens;
        public List<ItemDTO> Itens
        {
            get { return itens; }
            set { itens = value; }
        }

        private List<ColunaDTO> colunas;
        public List<ColunaDTO> Colunas
        {
            get { return colunas; }
            set { colunas = value; }
        }

        public class ColunaDTO
        {
            /// <summary>
            /// Stored as given; neither this class nor ItemDTO ties it to a position in Colunas or
            /// in a row's Coeficientes, so the caller must keep them aligned.
            /// </summary>
            private int index;
            public int Index
            {
                get { return index; }
                set { index = value; }
            }

            /// <summary>
            /// The two ids are nullable and independent: a column can have either, both or neither,
            /// and nothing here requires exactly one.
            /// </summary>
            private int? idItemDeEstoque;
            public int? IdItemDeEstoque
            {
                get { return idItemDeEstoque; }
                set { idItemDeEstoque = value; }
            }

            private int? idOperacao;
            public int? IdOperacao
            {
                get { return idOperacao; }
                set { idOperacao = value; }
            }

            private string descricao;
            public string Descricao
            {
                get { return descricao; }
                set { descricao = value; }
            }

            private string unidade;
            public string Unidade
            {
                get { return unidade; }
                set { unidade = value; }
            }

            /// <summary>
            /// A plain decimal with no conversion; Unidade is only text stored beside it.
            /// </summary>
            private decimal preco;
            public decimal Preco
            {
                get { return preco; }
                set { preco = value; }
            }
        }

        public class ItemDTO
        {
            /// <summary>
            /// Flags a totals row kept in the same Itens list as the lavoura rows; its fields are
            /// filled like any other row's.
            /// </summary>
            private bool isTotal;
            public bool IsTotal
            {
                get { return isTotal; }
                set { isTotal = value; }
            }
            private int idLavoura;
            public int IdLavoura
            {
                get { return idLavoura; }
                set { idLavoura = value; }
            }

            private string nomeDoTalhao;
            public string NomeDoTalhao
            {
                get { return nomeDoTalhao; }
                set { nomeDoTalhao = value; }
            }

            private string nomeDaCultura;
            public string NomeDaCultura
            {
                get { return nomeDaCultura; }
                set { nomeDaCultura = value; }
            }

            private string nomeDaVariedade;
            public string NomeDaVariedade
            {
                get { return nomeDaVariedade; }
                set { nomeDaVariedade = value; }
            }

            private decimal areaDaLavoura;
            public decimal AreaDaLavoura
            {
                get { return areaDaLavoura; }
                set { areaDaLavoura = value; }
            }

            /// <summary>
            /// A null entry is allowed and stays distinct from 0, so an absent value can be told
            /// apart from a zero one.
            /// </summary>
            private List<decimal?> coeficientes;
            public List<decimal?> Coeficientes
            {
                get { return coeficientes; }
                set { coeficientes = value; }
            }

            /// <summary>
            /// Neither CustoDaLavoura nor CustoTotal is calculated here from Coeficientes, Preco or
            /// AreaDaLavoura; both hold whatever was last assigned.
            /// </summary>
            private decimal custoDaLavoura;
            public decimal CustoDaLavoura
            {
                get { return custoDaLavoura; }
                set { custoDaLavoura = value; }
            }

            private decimal custoTotal;
            public decimal CustoTotal
            {
                get { return custoTotal; }
                set { custoTotal = value; }
            }

        }
    }
}
