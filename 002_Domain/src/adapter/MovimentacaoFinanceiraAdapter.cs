/*
 * Copies a financial movement BO onto its entity: dates, description, counterparty, bank account,
 * nature, document numbers, origin, status and value. It also copies the links to a balance
 * reconciliation, a transfer and an agricultural year. Each field is assigned one to one with no
 * conversion, and the timestamp goes through the base class's Copia.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class MovimentacaoFinanceiraAdapter : AdapterBase
    {
        public void Adapta (MovimentacaoFinanceiraBO bo, MovimentacaoFinanceira entity)
        {
            entity.Data = bo.Data;
            entity.DataVencimento = bo.DataVencimento;
            entity.Descricao = bo.Descricao;
            entity.Id = bo.Id;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdClienteFornecedor = bo.IdClienteFornecedor;
            entity.IdConciliacaoDeSaldo = bo.IdConciliacaoDeSaldo;
            entity.IdContaCorrente = bo.IdContaCorrente;
            entity.IdTransferencia = bo.IdTransferencia;
            entity.Natureza = bo.Natureza;
            entity.NomeFavorecido = bo.NomeFavorecido;
            entity.NumeroDoDocumento = bo.NumeroDoDocumento;
            entity.NumeroDoDocumentoBancario = bo.NumeroDoDocumentoBancario;
            entity.Origem = bo.Origem;
            entity.Situacao = bo.Situacao;
            entity.Valor = bo.Valor;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
