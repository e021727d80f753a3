using Domain.vo;

namespace Domain.dto
{
    /// <summary>
    /// A search request: the field to look in and the text typed for it.
    /// </summary>
    public class ArgumentosParaBuscaDTO
    {
        public CampoDeBuscaVO Campo { get; set; }
        public string Conteudo { get; set; }

        /// <summary>
        /// Conteudo as a whole number, or null when it is not one.
        /// </summary>
        public int? ConteudoAsNullableInt
        {
            get
            {
                int valor;
                if (Conteudo != null && int.TryParse(Conteudo.Trim(), out valor))
                    return valor;
                return null;
            }
        }

        public string ConteudoEmMaiusculas
        {
            get { return Conteudo == null ? null : Conteudo.ToUpper(); }
        }
    }
}
