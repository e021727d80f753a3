namespace Domain.dto
{
    /// <summary>
    /// Identifying data of one animal: code, category, breed and origin.
    /// </summary>
    public class AnimalDTO
    {
        public int Id { get; set; }
        public string Codigo { get; set; }
        public string Categoria { get; set; }
        public int IdRaca { get; set; }
        public string NomeDaRaca { get; set; }
        public string Procedencia { get; set; }
    }
}
