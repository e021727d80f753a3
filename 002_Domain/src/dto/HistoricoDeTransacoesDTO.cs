/*
 * Carries a BindingList of HistoricoDTO rows, each a DateTime stamp with user, entity,
 * transaction, computer and IP strings, an optional IdOrigem and a nullable Duracao typed as
 * DateTime; the list is null until assigned.
 */
using System;
using System.ComponentModel;

namespace Domain.dto
{
   public class HistoricoDeTransacoesDTO
    {
       public class HistoricoDTO 
       {
           public DateTime DataEHora { get; set; }
           public String NomeUsuario { get; set; }
           public String Entidade { get; set; }
           public int? IdOrigem { get; set; }
           public String Transacao { get; set; }
           public String NomeComputador { get; set; }
           public String Ip { get; set; }
           public DateTime? Duracao { get; set; }
       }

       public BindingList<HistoricoDTO> Historicos { get; set; }              
    }
}
