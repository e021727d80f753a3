namespace Domain.dto
{
    /// <summary>
    /// One company and month for which service receipts were issued.
    /// </summary>
    public class ResumoDeRecibosDeServicosDTO
    {
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
    }
}
