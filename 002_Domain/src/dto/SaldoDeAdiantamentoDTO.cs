/*
 * Holds one advance-account balance row for a company and a client or supplier. The setter of
 * DataDoUltimoAdiantamento marks the date as UTC. ChaveEmpresaClienteFornecedor joins the two ids
 * into one zero-padded string.
 */
using System;

namespace Domain.dto
{
    public class SaldoDeAdiantamentoDTO
    {
        public int IdContaAdiantamento { get; set; }
        public string NomeDaConta { get; set; }
        public string NomeDaEmpresa { get; set; }
        public decimal Saldo { get; set; }

        private DateTime? dataDoUltimoAdiantamento;
        public DateTime? DataDoUltimoAdiantamento 
        {
            get { return this.dataDoUltimoAdiantamento; }
            // SpecifyKind only relabels Kind as Utc and does not shift the clock time. For
            // example, a local 10:00 stays 10:00 but now reads as UTC. Null stays null.
            set { this.dataDoUltimoAdiantamento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }

        }
        public string Situacao { get; set; }
        public string CaptionDaContaContabil { get; set; }
        

        public int IdEmpresa { get; set; }
        public int IdClienteFornecedor { get; set; }
        public decimal SaldoFluxoDeCaixa { get; set; }

        public string ChaveEmpresaClienteFornecedor
        {
            get
            {
                // Example: IdEmpresa 12 and IdClienteFornecedor 345 give "0012" + "000345" =
                // "0012000345". The format only pads, so an id wider than its padding makes the
                // key longer.
                String prefix = this.IdEmpresa.ToString("0000");
                String sufix = this.IdClienteFornecedor.ToString("000000");

                return prefix + sufix;
            }
        }
    }
}
