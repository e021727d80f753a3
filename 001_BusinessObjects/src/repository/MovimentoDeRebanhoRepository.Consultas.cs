/*
 * Builds, without running it, a query that turns herd movements into DTOs carrying the display
 * names a listing needs; callers add filters and execute it. The location is an inner join, so a
 * movement whose location row is missing is left out. Company, supplier invoice and outgoing
 * invoice are left joins, and when one is absent its names come out null. Supplier and client
 * names are looked up by correlated subqueries through the invoice that was found.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class MovimentoDeRebanhoRepository
    {
        /// <summary>
        /// Herd movements with the names of their location, GTA company, supplier invoice (and its
        /// supplier) and outgoing invoice (and its client). Items are loaded apart.
        /// </summary>
        private IQueryable<MovimentoDeRebanhoDTO> QueryMovimentoDeRebanhoDTO
        {
            get
            {
                // The (int?) casts let the non-null Id columns be compared with the nullable
                // foreign keys, and each into/DefaultIfEmpty pair turns a join into a left join.
                // Example: a movement with IdNotaDeSaida null gets a null notaDeSaida, so
                // NumeroDaNotaDeSaida and NomeDoCliente both come out null.
                return from movimento in Db.GetTable<MovimentoDeRebanhoEntity>()
                       join local in Db.GetTable<LocalDePecuariaEntity>() on movimento.IdLocal equals local.Id
                       join empresaGTA in Db.Empresas on movimento.IdEmpresaGTA equals (int?)empresaGTA.Id into empresasGTA
                       from empresaGTA in empresasGTA.DefaultIfEmpty()
                       join notaDeFornecedor in Db.GetTable<NotaFiscalDeFornecedor>() on movimento.IdNotaDeFornecedor equals (int?)notaDeFornecedor.Id into notasDeFornecedor
                       from notaDeFornecedor in notasDeFornecedor.DefaultIfEmpty()
                       join notaDeSaida in Db.GetTable<NotaFiscalDeSaidaEntity>() on movimento.IdNotaDeSaida equals (int?)notaDeSaida.Id into notasDeSaida
                       from notaDeSaida in notasDeSaida.DefaultIfEmpty()
                       select new MovimentoDeRebanhoDTO
                       {
                           // Ids are copied from the movement itself, so IdNotaDeFornecedor stays
                           // set even when that invoice row is missing, while its number and
                           // supplier name are then null.
                           Id = movimento.Id,
                           TimeStamp = movimento.TimeStamp,
                           Data = movimento.Data,
                           IdLocal = movimento.IdLocal,
                           IdTipoDeMovimento = movimento.IdTipoDeMovimento,
                           NumeroDocumento = movimento.NumeroDocumento,
                           NomeDoLocal = local.Nome,
                           NumeroDaGTA = movimento.NumeroDaGTA,
                           IdEmpresaGTA = movimento.IdEmpresaGTA,
                           NomeDaEmpresaGTA = empresaGTA == null ? null : empresaGTA.Nome,
                           PrecoUnitario = movimento.PrecoUnitario,
                           UnidadeDoPreco = movimento.UnidadeDoPreco,
                           IdNotaDeFornecedor = movimento.IdNotaDeFornecedor,
                           IdNotaDeSaida = movimento.IdNotaDeSaida,
                           NumeroDaNotaDeFornecedor = notaDeFornecedor == null ? (int?)null : notaDeFornecedor.NumeroNotaFiscal,
                           NumeroDaNotaDeSaida = notaDeSaida == null ? null : notaDeSaida.NumeroNotaFiscal,
                           NomeDoFornecedor = notaDeFornecedor == null ? null : Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == notaDeFornecedor.IdFornecedor).Select(c => c.Nome).FirstOrDefault(),
                           NomeDoCliente = notaDeSaida == null ? null : Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == notaDeSaida.IdCliente).Select(c => c.Nome).FirstOrDefault()
                       };
            }
        }
    }
}
