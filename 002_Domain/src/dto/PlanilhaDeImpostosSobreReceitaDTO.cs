/*
 * Shapes a tax-on-revenue sheet for one version and one accounting account as header fields plus a
 * BindingList of rows. Each row links an IdImposto to lavoura, farm and crop ids and names, and
 * holds the revenue, rate, percentages and tax value. BindingList raises ListChanged events, so a
 * bound grid sees rows being added or removed. Each row also carries a State, which the
 * constructor sets to UNCHANGED, and an IsTotal flag that marks summary rows sharing the same
 * shape.
 */
using Domain.type;
using System.ComponentModel;


namespace Domain.dto
{
    public class PlanilhaDeImpostosSobreReceitaDTO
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
        /// <summary>
        /// This field is not initialized, so Itens is null until a caller assigns a list.
        /// </summary>
        private BindingList<ItemDTO> itens;

        public BindingList<ItemDTO> Itens
        {
            get { return itens; }
            set { itens = value; }
        }


        /// <summary>
        /// One row of the sheet. Total rows and ordinary rows use this same class and are told
        /// apart only by IsTotal.
        /// </summary>
        public class ItemDTO
        {
            private bool isTotal;
            public State State { get; set; }

            public bool IsTotal
            {
                get { return isTotal; }
                set { isTotal = value; }
            }
            /// <summary>
            /// State is set to UNCHANGED explicitly instead of being left at the enum's default. A
            /// freshly built row therefore reports as unchanged until a caller sets another State.
            /// </summary>
            public ItemDTO() {
                State = State.UNCHANGED;
            }

            int idImposto;

            public int IdImposto
            {
                get { return idImposto; }
                set { idImposto = value; }
            }
            int idLavoura;

            public int IdLavoura
            {
                get { return idLavoura; }
                set { idLavoura = value; }
            }
            int idFazenda;

            public int IdFazenda
            {
                get { return idFazenda; }
                set { idFazenda = value; }
            }
            string nomeDaFazenda;

            public string NomeDaFazenda
            {
                get { return nomeDaFazenda; }
                set { nomeDaFazenda = value; }
            }
            int idCultura;

            public int IdCultura
            {
                get { return idCultura; }
                set { idCultura = value; }
            }
            string nomeDaCultura;

            public string NomeDaCultura
            {
                get { return nomeDaCultura; }
                set { nomeDaCultura = value; }
            }
            /// <summary>
            /// ValorDaReceita, Aliquota and the two percentages are nullable, so a blank input
            /// stays distinct from zero. ValorDoImposto is a plain decimal that defaults to 0.
            /// </summary>
            decimal? valorDaReceita;

            public decimal? ValorDaReceita
            {
                get { return valorDaReceita; }
                set { valorDaReceita = value; }
            }
            decimal? aliquota;

            public decimal? Aliquota
            {
                get { return aliquota; }
                set { aliquota = value; }
            }
            decimal? percBaseDeCalculo;
            public decimal? PercBaseDeCalculo
            {
                get { return percBaseDeCalculo; }
                set { percBaseDeCalculo = value; }
            }
            decimal? percDasDvendas;
            public decimal? PercDasDvendas
            {
                get { return percDasDvendas; }
                set { percDasDvendas = value; }
            }
            private decimal valorDoImposto;

            public decimal ValorDoImposto
            {
                get { return valorDoImposto; }
                set { valorDoImposto = value; }
            }

        }

    }
}
