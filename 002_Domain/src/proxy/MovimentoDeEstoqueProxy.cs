/*
 * Carries a flat set of identifiers, texts, quantities and amounts as plain auto-properties. It
 * has no change notification and no checks. DataReferencia is the only property whose setter does
 * any work.
 */
namespace Domain.proxy
{

    public class MovimentoDeEstoqueProxy
    {
        #region Private fields

        /// <summary>
        /// A null here means no reference date; the setter keeps null as null.
        /// </summary>
        private System.Nullable<System.DateTime> dataReferencia;

        #endregion

        #region Public properties

        public System.Nullable<System.DateTime> DataReferencia
        {
            get 
            {
                return this.dataReferencia;
            }
            set
            {
                // SpecifyKind relabels the value as Utc without converting it, so 10:00 Local is
                // stored as 10:00 Utc. Reading it back never yields a Local or Unspecified Kind.
                this.dataReferencia = value.HasValue ? new System.Nullable<System.DateTime>(System.DateTime.SpecifyKind(value.Value, System.DateTimeKind.Utc)) : default(System.Nullable<System.DateTime>);
            }
        }

        public int Id { get; set; }

        public string Natureza { get; set; }

        public int IdItem { get; set; }

        public string NumeroDoLote { get; set; }

        public int IdLocal { get; set; }

        public string Origem { get; set; }

        public int IdOrigem { get; set; }

        public string NumeroDocumento { get; set; }

        public string NomeDoRequisitante { get; set; }

        public string Historico { get; set; }

        public string CodigoDeFrotaDoItemDeImobilizado { get; set; }

        public string DescricaoDoItemDeImobilizado { get; set; }

        public System.Nullable<decimal> LeituraHorimetro { get; set; }

        public decimal Quantidade { get; set; }

        public decimal CustoMedio { get; set; }

        public decimal Valor { get; set; }

        public string NomeDaCultura { get; set; }

        public string NomeDaFazenda { get; set; }

        public string CodigoDoTalhao { get; set; }

        public System.Nullable<decimal> AreaDeAplicacao { get; set; }

        public int IdUnidadeDeMedida { get; set; }

        #endregion
    }
}
