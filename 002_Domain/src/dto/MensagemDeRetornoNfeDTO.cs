/*
 * Holds one NF-e return message: its code, text and suggested correction.
 */
namespace Domain.dto
{
    public class MensagemDeRetornoNfeDTO
    {
        public string Codigo { get; set; }
        public string Mensagem { get; set; }
        public string Correcao { get; set; }
    }
}
