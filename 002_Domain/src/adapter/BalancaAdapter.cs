/*
 * Copies a scale's business object either into its persistence entity or into a lighter list row.
 * The entity overload carries the communication settings (serial port parameters, computer name,
 * IP and port number), the reading pattern, the lock owner and the auxiliary scale link. The proxy
 * overload keeps only identifying and lock details and turns the active flag into a status text.
 * Both overloads write into the target they receive and create nothing.
 */
using System;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class BalancaAdapter : AdapterBase
    {
        public void Adapta(Balanca bo, BalancaEntity entity)
        {
            entity.Id = bo.Id;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.Nome = bo.Nome;
            entity.Prefixo = bo.Prefixo;
            entity.Ativa = bo.Ativa;
            entity.Comunicacao = bo.Comunicacao;
            entity.Porta = bo.Porta;
            entity.TaxaDeTransmissao = bo.TaxaDeTransmissao;
            entity.BitsDeDados = bo.BitsDeDados;
            entity.Paridade = bo.Paridade;
            entity.BitsDeParada = bo.BitsDeParada;
            entity.ControleDeFluxo = bo.ControleDeFluxo;
            // The name is trimmed and upper-cased so the stored computer name does not depend on
            // spacing or case, e.g. " pc-01 " becomes "PC-01"; a null name stays null rather than
            // becoming an empty string.
            entity.NomeDoComputador = bo.NomeDoComputador == null ? null : bo.NomeDoComputador.Trim().ToUpper();
            entity.EnderecoIP = bo.EnderecoIP;
            entity.NumeroDaPorta = bo.NumeroDaPorta;
            entity.PadraoDeLeitura = bo.PadraoDeLeitura;
            entity.IdUsuarioBloqueador = bo.IdUsuarioBloqueador;
            entity.DataEHoraDoBloqueio = bo.DataEHoraDoBloqueio;
            entity.IdBalancaAuxiliar = bo.IdBalancaAuxiliar;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta(Balanca bo, BalancaProxy proxy)
        {
            proxy.Id = bo.Id;
            proxy.Nome = bo.Nome;
            proxy.Prefixo = bo.Prefixo;
            proxy.Comunicacao = bo.Comunicacao;
            proxy.NomeDoUsuarioBloqueador = bo.NomeDoUsuarioBloqueador;
            proxy.DataEHoraDoBloqueio = bo.DataEHoraDoBloqueio;
            // The boolean becomes the fixed text "Ativa" when true and "Inativa" when false. The
            // proxy gets the blocking user's name, not the id that the entity overload stores.
            proxy.Situacao = bo.Ativa ? "Ativa" : "Inativa";
            proxy.IdBalancaAuxiliar = bo.IdBalancaAuxiliar;
        }
    }
}
