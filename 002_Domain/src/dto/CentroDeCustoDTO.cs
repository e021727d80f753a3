namespace Domain.dto
{
    /// <summary>
    /// Cost centre with the business unit it belongs to.
    /// </summary>
    public class CentroDeCustoDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int? IdUnidade { get; set; }
        public string NomeDaUnidade { get; set; }
        public string Origem { get; set; }
        public bool Ativo { get; set; }
    }
}
