/*
 * Creates inter-account transfer business objects. One overload copies a DTO as is. The other
 * builds a loan-type transfer that funds a batch of payments through a loan contract, after
 * validating that contract.
 */
namespace Domain.factory
{
    using System;
    using Domain.bo;
    using Domain.dto;
    using Domain.interfaces;
    using System.Linq;
    using Domain.vo;

    public class TransferenciaEntreContasFactory
    {
        /// <summary>
        /// Straight copy, including Id and TimeStamp, so the result represents an existing or
        /// edited transfer.
        /// </summary>
        public TransferenciaEntreContasBO CriaTransferencia(TransferenciaEntreContasDTO transferenciaDTO, IRepositorio repositorio)
        {
            return new TransferenciaEntreContasBO(repositorio)
                       {
                           Data = transferenciaDTO.Data,
                           Descricao = transferenciaDTO.Descricao,
                           Id = transferenciaDTO.Id,
                           IdContaDeDestino = transferenciaDTO.IdContaDeDestino,
                           IdContaDeOrigem = transferenciaDTO.IdContaDeOrigem,
                           IdTipoDeTransferencia = transferenciaDTO.IdTipoDeTransferencia,
                           TimeStamp = transferenciaDTO.TimeStamp,
                           Valor = transferenciaDTO.Valor
                       };
        }

        /// <summary>
        /// Builds a new transfer (Id and TimeStamp left at defaults) from the paying account to the
        /// contract's payment account. The checks run in order: a missing contract, then an
        /// inactive one, then one not allowing payments. Each throws a plain Exception with a
        /// user-facing message before anything is built.
        /// </summary>
        public TransferenciaEntreContasBO CriaTransferencia(PagamentoDeTitulosBO lote, ContratoDeMutuoBO contratoDeMutuo, IRepositorio repositorio)
        {
            if(contratoDeMutuo==null)
                throw new Exception("Para esta operação é necessário um contrato de mútuo entre o pagador e o sacado!"); 

            if (!contratoDeMutuo.Ativo)
                throw new Exception("O contrato de mútuo entre o pagador e o sacado está inativo!");

            if (!contratoDeMutuo.PermitePagamentos)
                throw new Exception("O contrato de mútuo entre o pagador e o sacado não permite pagamentos!");

            return new TransferenciaEntreContasBO(repositorio)
            {
                Data = lote.DataDePagamento,
                Descricao = "REPASSE PARA PAGAMENTO DE FORNECEDORES",
                IdContaDeDestino = contratoDeMutuo.IdContaCorrentePagamentos.Value,
                IdContaDeOrigem = lote.IdContaSacada,
                IdTipoDeTransferencia = TipoDeTransferenciaEntreContasVO.Emprestimo.Id,
                Valor = lote.Pagamentos.Sum(p=>p.ValorParaPagamento)
            };
        }
    }
}
