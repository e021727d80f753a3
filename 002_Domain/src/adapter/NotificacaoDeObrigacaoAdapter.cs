/*
 * Copies a NotificacaoDeObrigacaoBO's dates, recipients, notice number and related ids onto its
 * entity.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class NotificacaoDeObrigacaoAdapter : AdapterBase
    {
        public void Adapta (NotificacaoDeObrigacaoBO bo, NotificacaoDeObrigacao entity)
        {
            // No Id or timestamp is assigned, so the entity keeps whatever values it already held
            // for them.
            entity.DataEnvio = bo.DataEnvio;
            entity.DataVencimento = bo.DataVencimento;
            entity.Destinatarios = bo.Destinatarios;
            entity.IdCliente = bo.IdCliente;
            entity.IdObrigacao = bo.IdObrigacao;
            entity.IdUsuario = bo.IdUsuario;
            entity.NumeroDoAviso = bo.NumeroDoAviso;
        }
    }
}
