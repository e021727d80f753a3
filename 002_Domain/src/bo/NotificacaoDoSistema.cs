/*
 * Holds a system notification's source id, type and description; the one-argument constructor sets
 * only the type.
 */
using System;

namespace Domain.bo
{
    public class NotificacaoDoSistema
    {
        public int IdOrigem { get; set; }
        public String Tipo { get; set; }
        public String Descricao { get; set; }

        public NotificacaoDoSistema()
        {
        }

        public NotificacaoDoSistema(String tipo)
        {
            Tipo = tipo;
        }
    }
}
