namespace Domain.dto
{
    /// <summary>
    /// A month of a year.
    /// </summary>
    public class MesEAno
    {
        public int Mes { get; set; }
        public int Ano { get; set; }
    }
}
