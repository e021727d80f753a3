/*
 * Plain data carrier with only auto-properties: five integer ids, a name string, a percentage and
 * four decimal amounts, and nothing here computes or checks one value against another.
 */
namespace Domain.dto
{
    public class RetencaoEmRecebimentoDeTituloDTO
    {
        public int Id { get; set; }
        public int IdFatura { get; set; }
        public int IdContaAReceber { get; set; }
        public int IdContaContabil { get; set; }
        public int IdMovimentacaoFinanceira { get; set; }
        public string NomeDoDesconto { get; set; }
        public decimal Percentagem { get; set; }
        public decimal ValorDaRetencao { get; set; }
        public decimal ValorDoRecebimento { get; set; }
        public decimal ValorDoTitulo { get; set; }
        public decimal ValorDaFatura { get; set; }
    }
}
