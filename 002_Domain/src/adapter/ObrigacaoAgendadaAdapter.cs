/*
 * Copies a scheduled obligation entity onto its proxy, including the client's name and CNPJ/CPF
 * and the user name that the entity already holds. Situacao and TipoDeObrigacao pass through
 * without any translation.
 */
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class ObrigacaoAgendadaAdapter : AdapterBase
    {
        public void Adapta (ObrigacaoAgendada entity, ObrigacaoAgendadaProxy proxy)
        {
            proxy.CnpjCpfDoCliente = entity.CnpjCpfDoCliente;
            proxy.DataAgendada = entity.DataAgendada;
            proxy.DataDaUltimaAtualizacao = entity.DataDaUltimaAtualizacao;
            proxy.Id = entity.Id;
            proxy.Nome = entity.Nome;
            proxy.NomeDoCliente = entity.NomeDoCliente;
            proxy.NomeDoUsuario = entity.NomeDoUsuario;
            proxy.NumeroDocumento = entity.NumeroDocumento;
            proxy.Situacao = entity.Situacao;
            proxy.TipoDeObrigacao = entity.TipoDeObrigacao;
        }
    }
}
