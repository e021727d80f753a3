/*
 * Builds the base query of TransferenciaEntreContasRepository: each transfer with the accounts and
 * companies of the two financial movements linked to it. The query is deferred, so filters added
 * by callers run in the database.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class TransferenciaEntreContasRepository
    {
        /// <summary>
        /// Transfers with their accounts and companies: the origin is the account of the transfer's
        /// SAIDA movement, the destination that of its ENTRADA movement.
        /// </summary>
        private IQueryable<TransferenciaEntreContasDTO> QueryTransferenciaDTO
        {
            get
            {
                return from transferencia in Db.GetTable<TransferenciaEntreContasEntity>()
                       join saida in Db.GetTable<MovimentacaoFinanceira>() on new { IdTransferencia = (int?)transferencia.Id, Natureza = "SAIDA" } equals new { saida.IdTransferencia, saida.Natureza }
                       join contaDeOrigem in Db.GetTable<ContaCorrente>() on saida.IdContaCorrente equals contaDeOrigem.Id
                       join entrada in Db.GetTable<MovimentacaoFinanceira>() on new { IdTransferencia = (int?)transferencia.Id, Natureza = "ENTRADA" } equals new { entrada.IdTransferencia, entrada.Natureza }
                       join contaDeDestino in Db.GetTable<ContaCorrente>() on entrada.IdContaCorrente equals contaDeDestino.Id
                       select new TransferenciaEntreContasDTO
                       {
                           Id = transferencia.Id,
                           TimeStamp = transferencia.TimeStamp,
                           Data = transferencia.Data,
                           IdTipoDeTransferencia = transferencia.IdTipoDeTransferencia,
                           IdContaDeOrigem = saida.IdContaCorrente,
                           IdContaDeDestino = entrada.IdContaCorrente,
                           Descricao = transferencia.Descricao,
                           Valor = transferencia.Valor,
                           IdEmpresaDeOrigem = contaDeOrigem.IdEmpresa,
                           IdEmpresaDeDestino = contaDeDestino.IdEmpresa
                       };
            }
        }
    }
}
