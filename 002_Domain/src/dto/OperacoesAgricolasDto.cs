/*
 * Wraps a BindingList of OperacaoDTO rows, each with an id, a name, a situation text and an Ativa
 * flag; Operacoes stays null until assigned.
 */
using System.ComponentModel;

namespace Domain.dto
{
    public class OperacoesAgricolasDTO
    {
        public BindingList<OperacaoDTO> Operacoes { get; set; }

        public class OperacaoDTO
        {
            public int IdOperacao { get; set; }
            
            public string NomeDaOperacao {get; set;}

            public string DescricaoDaSituacao { get; set; }

            public bool Ativa {get; set;}
        }
    }
}
