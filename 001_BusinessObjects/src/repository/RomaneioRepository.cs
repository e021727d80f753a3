/*
 * Reads and changes grain tickets through the Db context inherited from RepositoryBase, using LINQ
 * to SQL. Lista builds one flat row per ticket with names looked up from several tables.
 * ListaRomaneiosIdentificados reads tickets one id at a time through RomaneioDAO. The two
 * authorization methods set and then clear the same pair of freight fields, and each commits its
 * changes with a single SubmitChanges call. Exclui deletes a single ticket and fails when the id
 * does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Grain tickets (romaneios): harvest tickets come from a planting (origin "LAVOURA"), the
    /// others from a warehouse (origin "ARMAZÉM").
    /// </summary>
    public class RomaneioRepository : RepositoryBase
    {
        /// <summary>
        /// The tickets of the year and harvest whose item belongs to the crop, with the names of
        /// their places, partners and planting, by date. Returned denormalized.
        /// </summary>
        public RomaneiosDTO Lista(int idAnoAgricola, string safra, int idCultura)
        {
            // Only the item join is an inner join, so a ticket with no item row is dropped, while
            // every other join keeps the ticket. Plot and variety are reached through the
            // planting, so a ticket without a planting gets null for both. Sorting by exit date
            // and then by Id gives a fixed order to tickets that share the same date.
            var query = from romaneio in Db.GetTable<Romaneio>()
                        join item in Db.GetTable<ItemDeEstoque>() on romaneio.IdItemDeEstoque equals item.Id
                        join lavoura in Db.GetTable<Lavoura>() on romaneio.IdLavoura equals (int?)lavoura.Id into lavouras
                        from lavoura in lavouras.DefaultIfEmpty()
                        join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id into talhoes
                        from talhao in talhoes.DefaultIfEmpty()
                        join variedade in Db.GetTable<Variedade>() on lavoura.IdVariedade equals (int?)variedade.Id into variedades
                        from variedade in variedades.DefaultIfEmpty()
                        join localDeOrigem in Db.LocaisDeArmazenagem on romaneio.IdLocalOrigem equals (int?)localDeOrigem.Id into locaisDeOrigem
                        from localDeOrigem in locaisDeOrigem.DefaultIfEmpty()
                        join cliente in Db.GetTable<ClienteFornecedorEntity>() on romaneio.IdCliente equals (int?)cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join produtor in Db.GetTable<ClienteFornecedorEntity>() on romaneio.IdProdutor equals (int?)produtor.Id into produtores
                        from produtor in produtores.DefaultIfEmpty()
                        join contrato in Db.GetTable<ContratoDeVendaDeGraos>() on romaneio.IdContrato equals (int?)contrato.Id into contratos
                        from contrato in contratos.DefaultIfEmpty()
                        where romaneio.IdAnoAgricola == idAnoAgricola && romaneio.Safra == safra && item.IdCultura == idCultura
                        orderby romaneio.DataDaSaida, romaneio.Id
                        select new RomaneiosDTO.Item
                        {
                            // NomeDaCultura is a subquery that gives the same crop name on every
                            // row, or null when the crop id has no row. IdTalhao comes from the
                            // planting and is null when the ticket has none.
                            Id = romaneio.Id,
                            NumeroRomaneioOrigem = romaneio.NumeroRomaneioOrigem,
                            NumeroRomaneioDestino = romaneio.NumeroRomaneioDestino,
                            NumeroNotaFiscalOrigem = romaneio.NumeroNotaFiscalOrigem,
                            NumeroNotaFiscalDestino = romaneio.NumeroNotaFiscalDestino,
                            DataDaSaida = romaneio.DataDaSaida,
                            DataDaEntrada = romaneio.DataDaEntrada,
                            PlacaDoVeiculo1 = romaneio.PlacaDoVeiculo1,
                            PesoLiquidoOrigem = romaneio.PesoLiquidoOrigem,
                            PesoLiquidoDestino = romaneio.PesoLiquidoDestino,
                            PesoLiquidoFinalOrigem = romaneio.PesoLiquidoFinalOrigem,
                            PesoLiquidoFinalDestino = romaneio.PesoLiquidoFinalDestino,
                            IdTalhao = lavoura == null ? (int?)null : lavoura.IdTalhao,
                            IdDeterminacaoDeUmidade = romaneio.IdDeterminacaoDeUmidade,
                            DeclarouSojaIntacta = romaneio.DeclarouSojaIntacta,
                            NumeroTesteSojaIntacta = romaneio.NumeroTesteSojaIntacta,
                            TesteSojaIntactaPositivo = romaneio.TesteSojaIntactaPositivo,
                            Finalidade = romaneio.Finalidade,
                            NomeDoLocalDeDestino = romaneio.NomeDoLocalDeDestino,
                            NomeDoCliente = cliente == null ? null : cliente.Nome,
                            DescricaoDoContrato = contrato == null ? null : contrato.Numero,
                            NomeDoProdutor = produtor == null ? null : produtor.Nome,
                            TipoDeOrigem = romaneio.TipoDeOrigem,
                            NomeDoLocalDeOrigem = localDeOrigem == null ? null : localDeOrigem.Nome,
                            CodigoDoTalhao = talhao == null ? null : talhao.Codigo,
                            NomeDoTalhao = talhao == null ? null : talhao.Nome,
                            NomeDaCultura = Db.GetTable<Cultura>().Where(c => c.Id == idCultura).Select(c => c.Nome).FirstOrDefault(),
                            NomeDaVariedade = variedade == null ? null : variedade.Nome
                        };

            // The query runs once here, and when nothing matches, Itens is an empty list rather
            // than null.
            return new RomaneiosDTO { Itens = query.ToList() };
        }

        /// <summary>
        /// The tickets with their names filled (RomaneioDAO.Consulta); ids with no ticket are
        /// skipped.
        /// </summary>
        public List<Romaneio> ListaRomaneiosIdentificados(IEnumerable<int> idsRomaneios)
        {
            // A single DAO instance serves every id in the list.
            var dao = new RomaneioDAO();
            // Distinct makes each ticket load only once, so the ids {5, 5, 7} lead to two Consulta
            // calls. Each id still costs its own call to the database.
            return idsRomaneios.Distinct().Select(id => dao.Consulta(id)).Where(r => r != null).ToList();
        }

        /// <summary>
        /// The exit date of the last harvest ticket (origin "LAVOURA") of the year whose item
        /// belongs to the crop; null when there is none.
        /// </summary>
        public DateTime? ConsultaDataDaUltimaColheita(int idAnoAgricola, int idCultura)
        {
            // The cast to DateTime? makes Max return null when no ticket matches, where a
            // non-nullable Max would throw. Unlike Lista, there is no harvest filter here, so
            // every harvest of the year counts.
            return (from romaneio in Db.GetTable<Romaneio>()
                    join item in Db.GetTable<ItemDeEstoque>() on romaneio.IdItemDeEstoque equals item.Id
                    where romaneio.IdAnoAgricola == idAnoAgricola && romaneio.TipoDeOrigem == "LAVOURA" && item.IdCultura == idCultura
                    select (DateTime?)romaneio.DataDaSaida).Max();
        }

        /// <summary>
        /// The authorization's date becomes the freight closing date of each ticket listed in its
        /// origins, as for supplier invoices.
        /// </summary>
        public void VinculaAutorizacaoDePagamentoDeServicos(AutorizacaoDePagamentoDeServicosBO autorizacao)
        {
            // The ids are first turned into a list so that Contains becomes an SQL IN list. Ids
            // that match no ticket are simply ignored.
            var ids = autorizacao.IdsOrigens.ToList();
            var romaneios = Db.GetTable<Romaneio>().Where(r => ids.Contains(r.Id)).ToList();

            foreach (var romaneio in romaneios)
            {
                // Any earlier closing date and authorization are overwritten, so a ticket already
                // linked elsewhere moves to this authorization.
                romaneio.DataFechamentoFrete = autorizacao.Data;
                romaneio.IdAutorizacaoDePagamentoDoFrete = autorizacao.Id;
            }

            // One SubmitChanges writes all the updates together, and when no ticket matched,
            // nothing is written.
            Db.SubmitChanges();
        }

        /// <summary>
        /// Reverses VinculaAutorizacaoDePagamentoDeServicos by finding tickets through their stored
        /// authorization id, not through a list of origins. It clears both fields, which leaves the
        /// freight open again.
        /// </summary>
        public void DesvinculaAutorizacaoDePagamentoDeServicos(int idAutorizacao)
        {
            var romaneios = Db.GetTable<Romaneio>().Where(r => r.IdAutorizacaoDePagamentoDoFrete == idAutorizacao).ToList();

            foreach (var romaneio in romaneios)
            {
                romaneio.DataFechamentoFrete = null;
                romaneio.IdAutorizacaoDePagamentoDoFrete = null;
            }

            Db.SubmitChanges();
        }

        public void Exclui(int idRomaneio)
        {
            // An unknown id throws an exception here instead of being silently ignored.
            var romaneio = Db.GetTable<Romaneio>().Where(r => r.Id == idRomaneio).FirstOrDefault();

            if (romaneio == null)
                throw new Exception(String.Format("Romaneio {0} não encontrado!", idRomaneio));

            // DeleteOnSubmit only marks the row for deletion. The next line's SubmitChanges
            // carries it out, together with any other change still pending in the context.
            Db.GetTable<Romaneio>().DeleteOnSubmit(romaneio);
            Db.SubmitChanges();
        }
    }
}
