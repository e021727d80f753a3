/*
 * Plain data holder: an id, a Timestamp byte array, a Grau and optional Digitos.
 */
namespace Domain.dto
{
    public class GrauDeContaContabilDTO
    {
        public int Id { get; set; }
        public byte[] Timestamp { get; set; }
        public int Grau { get; set; }
        public int? Digitos { get; set; }
    }
}
