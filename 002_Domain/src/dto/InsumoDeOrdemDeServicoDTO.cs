/*
 * Holds ids, a Selected flag, name, unit, Dose and QuantidadeTotal for one row; QuantidadeTotal is
 * stored, not computed from Dose.
 */
namespace Domain.dto
{
    public class InsumoDeOrdemDeServicoDTO
    {
        public int IdOrdemDeServico { get; set; }
        public int IdItemDeEstoque { get; set; }
        public int IdGrupoDeEstoque { get; set; }
        public bool Selected { get; set; }
        public string NomeDoInsumo { get; set; }
        public string Unidade { get; set; }
        public decimal Dose { get; set; }
        public decimal QuantidadeTotal { get; set; }
    }
}
