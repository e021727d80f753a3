/*
 * Holds a gross-revenue sheet for one version and accounting account. It contains the area and
 * production unit names plus a list of rows, one per lavoura, each with area, productivity,
 * production, price and revenue. IsTotal marks summary rows that reuse the row shape. Every member
 * is a plain stored value, and nothing here derives ReceitaBruta or Producao from the other
 * fields, so whoever fills a row must keep them consistent.
 */
using System.Collections.Generic;
using Domain.type;

namespace Domain.dto
{
    public class PlanilhaDeReceitaBrutaDTO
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
        /// <summary>
        /// This field is null until a caller assigns it, so code iterating Itens needs it set
        /// first.
        /// </summary>
        private List<ItemDTO> itens;

        public List<ItemDTO> Itens
        {
            get { return itens; }
            set { itens = value; }
        }

        /// <summary>
        /// One sheet row. It pairs the receita, lavoura and cultura ids with the display names of
        /// talhao, cultura, unidade and variedade.
        /// </summary>
        public class ItemDTO
        {
            private bool isTotal;

            public bool IsTotal
            {
                get { return isTotal; }
                set { isTotal = value; }
            }
            int idReceita;

            public int IdReceita
            {
                get { return idReceita; }
                set { idReceita = value; }
            }
            int idLavoura;

            public int IdLavoura
            {
                get { return idLavoura; }
                set { idLavoura = value; }
            }
            string nomeDoTalhao;

            public string NomeDoTalhao
            {
                get { return nomeDoTalhao; }
                set { nomeDoTalhao = value; }
            }
            string nomeDaCultura;

            public string NomeDaCultura
            {
                get { return nomeDaCultura; }
                set { nomeDaCultura = value; }
            }
            int idCultura;

            public int IdCultura
            {
                get { return idCultura; }
                set { idCultura = value; }
            }
            string nomeDaUnidade;

            public string NomeDaUnidade
            {
                get { return nomeDaUnidade; }
                set { nomeDaUnidade = value; }
            }
            string nomeDaVariedade;

            public string NomeDaVariedade
            {
                get { return nomeDaVariedade; }
                set { nomeDaVariedade = value; }
            }
            decimal areaDaLavoura;

            public decimal AreaDaLavoura
            {
                get { return areaDaLavoura; }
                set { areaDaLavoura = value; }
            }
            /// <summary>
            /// Produtividade and Preco are nullable so an unfilled input stays distinct from zero.
            /// AreaDaLavoura, Producao and ReceitaBruta are plain decimals that default to 0.
            /// </summary>
            decimal? produtividade;

            public decimal? Produtividade
            {
                get { return produtividade; }
                set { produtividade = value; }
            }
            decimal producao;

            public decimal Producao
            {
                get { return producao; }
                set { producao = value; }
            }
            decimal? preco;

            public decimal? Preco
            {
                get { return preco; }
                set { preco = value; }
            }
            decimal receitaBruta;

            public decimal ReceitaBruta
            {
                get { return receitaBruta; }
                set { receitaBruta = value; }
            }

        }

    }
}
