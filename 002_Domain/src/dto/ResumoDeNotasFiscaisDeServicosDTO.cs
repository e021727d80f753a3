namespace Domain.dto
{   
    public class ResumoDeNotasFiscaisDeServicosDTO
    {
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        /// <summary>
        /// Ano and Mes are separate ints with no range check here.
        /// </summary>
        public int Ano { get; set; }
        public int Mes { get; set; }
    }
}
