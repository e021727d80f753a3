/*
 * Maps a material requisition to a list proxy and to persistence entities, with separate overloads
 * for its items and linked service orders. The child overloads take the requisition key as their
 * first argument rather than reading it from the child. Every entity overload ends with the
 * base-class Copia timestamp step.
 */
#region Usings

using System;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

#endregion

namespace Domain.adapter
{
    public class RequisicaoDeMaterialAdapter : AdapterBase
    {
        public void Adapta(RequisicaoDeMaterialBO bo, RequisicaoDeMaterialProxy proxy)
        {
            proxy.DataDeEmissao = bo.DataDeEmissao;
            proxy.Id = bo.Id;
            proxy.NomeDasCulturas = bo.NomeDasCulturas;
            proxy.NomeDoAprovador = bo.NomeDoAprovador;
            proxy.NomeDoLocalDeArmazenagem = bo.NomeDoLocalDeArmazenagem;
            proxy.NomeDosTalhoes = bo.NomeDosTalhoes;
            proxy.NomeRequisitante = bo.NomeRequisitante;
            proxy.NumerosDasOrdens = bo.NumerosDasOrdens;
            // The boolean balance flag becomes display text: true gives "Sim", false gives "Não".
            proxy.PossuiSaldoARetirar = bo.PossuiSaldoARetirar ? "Sim" : "Não";
            proxy.Situacao = bo.Situacao;
        }

        /// <summary>
        /// The requisition's own Id is not assigned in this entity overload. Only its dates, keys,
        /// requester name, note, origin and situation are copied.
        /// </summary>
        public void Adapta(RequisicaoDeMaterialBO bo, RequisicaoDeMaterial entity)
        {
            entity.DataDeEmissao = bo.DataDeEmissao;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdAprovador = bo.IdAprovador;
            entity.IdCentroDeCusto = bo.IdCentroDeCusto;
            entity.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagem;
            entity.NomeRequisitante = bo.NomeRequisitante;
            entity.Observacao = bo.Observacao;
            entity.Origem = bo.Origem;
            entity.Situacao = bo.Situacao;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The stock-item and fixed-asset keys, the debit account and the hour-meter reading are
        /// all copied as given. idRequisicao sets the parent link.
        /// </summary>
        public void Adapta(Int32 idRequisicao, RequisicaoDeMaterialBO.Item bo, ItemDeRequisicaoDeMaterial entity)
        {
            entity.Destino = bo.Destino;
            entity.Especialidade = bo.Especialidade;
            entity.IdContaDebito = bo.IdContaDebito;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdItemDeImobilizado = bo.IdItemDeImobilizado;
            entity.IdRequisicaoDeMaterial = idRequisicao;
            entity.IdUnidadeDeMedida = bo.IdUnidadeDeMedida;
            entity.LeituraHorimetro = bo.LeituraHorimetro;
            entity.Quantidade = bo.Quantidade;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Links one service order to the requisition given by idRequisicao.
        /// </summary>
        public void Adapta(Int32 idRequisicao, RequisicaoDeMaterialBO.Ordem bo, OrdemDeServicoDeRequisicaoDeMaterial entity)
        {
            entity.IdOrdemDeServico = bo.IdOrdemDeServico;
            entity.IdRequisicaoDeMaterial = idRequisicao;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
