/*
 * Builds the base query of TransferenciaDeAnimaisRepository: each transfer row with its origin and
 * destination herd movements, the locations of both and, when there is one, the company of the
 * GTA. The query is deferred, so filters and ordering added by callers run in the database.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class TransferenciaDeAnimaisRepository
    {
        /// <summary>
        /// Transfers with the data of their origin movement (date, document, price, GTA) and the
        /// locations of both movements. Items are loaded apart.
        /// </summary>
        private IQueryable<TransferenciaDeAnimaisDTO> QueryTransferenciaDTO
        {
            get
            {
                // All joins except the GTA company are inner, so a transfer whose movement or
                // location row is missing does not appear.
                return from transferencia in Db.GetTable<TransferenciaDeAnimaisEntity>()
                       join origem in Db.GetTable<MovimentoDeRebanhoEntity>() on transferencia.IdMovimentoDeOrigem equals origem.Id
                       join destino in Db.GetTable<MovimentoDeRebanhoEntity>() on transferencia.IdMovimentoDeDestino equals destino.Id
                       join localDeOrigem in Db.GetTable<LocalDePecuariaEntity>() on origem.IdLocal equals localDeOrigem.Id
                       join localDeDestino in Db.GetTable<LocalDePecuariaEntity>() on destino.IdLocal equals localDeDestino.Id
                       join empresaGTA in Db.Empresas on origem.IdEmpresaGTA equals (int?)empresaGTA.Id into empresasGTA
                       from empresaGTA in empresasGTA.DefaultIfEmpty()
                       select new TransferenciaDeAnimaisDTO
                       {
                           Id = transferencia.Id,
                           TimeStamp = transferencia.TimeStamp,
                           Data = origem.Data,
                           IdMovimentoDeOrigem = transferencia.IdMovimentoDeOrigem,
                           IdMovimentoDeDestino = transferencia.IdMovimentoDeDestino,
                           IdLocalDeOrigem = origem.IdLocal,
                           NomeDoLocalDeOrigem = localDeOrigem.Nome,
                           IdLocalDeDestino = destino.IdLocal,
                           NomeDoLocaDeDestino = localDeDestino.Nome,
                           NumeroDocumento = origem.NumeroDocumento,
                           PrecoUnitario = origem.PrecoUnitario,
                           UnidadeDoPreco = origem.UnidadeDoPreco,
                           NumeroDaGTA = origem.NumeroDaGTA,
                           IdEmpresaGTA = origem.IdEmpresaGTA,
                           NomeDaEmpresaGTA = empresaGTA == null ? null : empresaGTA.Nome
                       };
            }
        }
    }
}
