/*
 * Plain holder of IdContaEmail, TextoRodape and AssuntoEmail, with no validation.
 */
namespace Domain.dto
{
    public class PreferenciasOrdensDeCompraDTO
    {
        public int IdContaEmail { get; set; }
        public string TextoRodape { get; set; }
        public string AssuntoEmail { get; set; }
    }
}
