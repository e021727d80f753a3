/*
 * Holds a confirmation prompt's message, its extra-option text and the user's answer and checkbox
 * state.
 */
namespace Domain.dto
{
    public class ConfirmacaoDTO
    {
        public string TextoMensagem { get; set; }

        public string TextoOpcaoAdicional { get; set; }

        public string OpcaoSelecionada { get; set; }
        public bool Confirmou
        {
            // Only an exact, case-sensitive "Sim" counts; null or "sim" gives false.
            get { return OpcaoSelecionada == "Sim"; }
        }
        public bool MarcouOpcaoAdicional { get; set; }

        public ConfirmacaoDTO( string textoMensagem, string textoOpcaoAdicional )
        {
            TextoMensagem = textoMensagem;
            TextoOpcaoAdicional = textoOpcaoAdicional;
        }
    }
}
