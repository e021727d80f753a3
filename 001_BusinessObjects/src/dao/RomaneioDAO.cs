/*
 * Loads tickets with their related names, lists destination names already in use, and finds other
 * tickets that repeat an origin document number. Consulta reads the ticket first, then runs one
 * separate query per related table, each only when the ticket carries that id. These queries fill
 * display fields and copy the company and crop from the farm, field or item.
 * nomeDoClienteFornecedor serves the three client-type lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class RomaneioDAO : DAO<Romaneio>
    {
        /// <summary>
        /// One ticket with the names of its crop year, farm, field, crop, variety, item, origin,
        /// client, carrier, producer and contract; null when no ticket has this id.
        /// </summary>
        public Romaneio Consulta(int id)
        {
            // Everything below depends on this row, so a missing ticket returns null before any
            // other query runs.
            var romaneio = db.GetTable<Romaneio>().FirstOrDefault(r => r.Id == id);
            if (romaneio == null)
            {
                return null;
            }

            var anoAgricola = db.GetTable<AnoAgricola>().FirstOrDefault(a => a.Id == romaneio.IdAnoAgricola);
            // The crop year and stock item are looked up without a check on the id; when no row is
            // found, the name stays null.
            romaneio.NomeDoAnoAgricola = anoAgricola == null ? null : anoAgricola.AnoFormatado;

            var item = db.GetTable<ItemDeEstoque>().FirstOrDefault(i => i.Id == romaneio.IdItemDeEstoque);
            romaneio.NomeDoItemDeEstoque = item == null ? null : item.Nome;

            if (romaneio.IdFazenda.HasValue)
            {
                var fazenda = db.GetTable<Fazenda>().FirstOrDefault(f => f.Id == romaneio.IdFazenda.Value);
                if (fazenda != null)
                {
                    romaneio.NomeDaFazenda = fazenda.Nome;
                    // The ticket's company comes from its farm; with no farm id, or no such farm,
                    // IdEmpresa is left unchanged.
                    romaneio.IdEmpresa = fazenda.IdEmpresa;
                }
            }

            if (romaneio.IdLavoura.HasValue)
            {
                // Left joins keep the field even when its plot, crop or variety row is missing,
                // leaving those names null.
                var lavoura = (from l in db.GetTable<Lavoura>()
                               join talhao in db.GetTable<Talhao>() on l.IdTalhao equals talhao.Id into talhoes
                               from talhao in talhoes.DefaultIfEmpty()
                               join cultura in db.GetTable<Cultura>() on l.IdCultura equals cultura.Id into culturas
                               from cultura in culturas.DefaultIfEmpty()
                               join variedade in db.GetTable<Variedade>() on l.IdVariedade equals (int?)variedade.Id into variedades
                               from variedade in variedades.DefaultIfEmpty()
                               where l.Id == romaneio.IdLavoura.Value
                               select new
                               {
                                   l.IdCultura,
                                   l.Area,
                                   codigoDoTalhao = talhao.Codigo,
                                   nomeDoTalhao = talhao.Nome,
                                   nomeDaCultura = cultura.Nome,
                                   nomeDaVariedade = variedade.Nome
                               }).FirstOrDefault();
                if (lavoura != null)
                {
                    // With a field id, the crop comes only from the field; if that id points to no
                    // row, the item's crop is not used either, since the else branch depends only
                    // on HasValue.
                    romaneio.IdCultura = lavoura.IdCultura;
                    romaneio.AreaDaLavoura = lavoura.Area;
                    romaneio.CodigoDoTalhao = lavoura.codigoDoTalhao;
                    romaneio.NomeDoTalhao = lavoura.nomeDoTalhao;
                    romaneio.NomeDaCultura = lavoura.nomeDaCultura;
                    romaneio.NomeDaVariedade = lavoura.nomeDaVariedade;
                }
            }
            else if (item != null && item.IdCultura.HasValue)
            {
                // Used only when the ticket has no field; an item without a crop leaves IdCultura
                // as it was.
                romaneio.IdCultura = item.IdCultura.Value;
            }

            if (romaneio.IdLocalOrigem.HasValue)
            {
                var local = db.GetTable<LocalDeArmazenagem>().FirstOrDefault(l => l.Id == romaneio.IdLocalOrigem.Value);
                romaneio.NomeDoLocalDeOrigem = local == null ? null : local.Nome;
            }

            // Each of the three ids may be null, which gives a null name without a query.
            romaneio.NomeDoCliente = nomeDoClienteFornecedor(romaneio.IdCliente);
            romaneio.NomeDaTransportadora = nomeDoClienteFornecedor(romaneio.IdTransportadora);
            romaneio.NomeDoProdutor = nomeDoClienteFornecedor(romaneio.IdProdutor);

            if (romaneio.IdContrato.HasValue)
            {
                var contrato = db.GetTable<ContratoDeVendaDeGraos>().FirstOrDefault(c => c.Id == romaneio.IdContrato.Value);
                if (contrato != null)
                {
                    romaneio.NumeroDoContrato = contrato.Numero;
                    romaneio.CaptionDoContrato = contrato.Caption;
                }
            }

            return romaneio;
        }

        /// <summary>
        /// The destination names already typed on tickets, distinct and in alphabetical order.
        /// </summary>
        public List<string> ListaLocaisDeDestino()
        {
            var query = (from romaneio in db.GetTable<Romaneio>()
                         where romaneio.NomeDoLocalDeDestino != null && romaneio.NomeDoLocalDeDestino != string.Empty
                         select romaneio.NomeDoLocalDeDestino).Distinct();
            return query.OrderBy(nome => nome).ToList();
        }

        /// <summary>
        /// Other tickets (a different Id) that carry the same origin ticket number or the same
        /// origin invoice number as the given one.
        /// </summary>
        public List<Romaneio> ListaRomaneiosComMesmoNumeroDeDocumento(Romaneio romaneio)
        {
            int? numeroRomaneio = romaneio.NumeroRomaneioOrigem;
            // An empty invoice number is treated as no number, so tickets with blank invoices are
            // not reported as duplicates of each other.
            string numeroNotaFiscal = string.IsNullOrEmpty(romaneio.NumeroNotaFiscalOrigem) ? null : romaneio.NumeroNotaFiscalOrigem;
            // With neither number there is nothing to compare, so an empty list is returned
            // without a query.
            if (numeroRomaneio == null && numeroNotaFiscal == null)
            {
                return new List<Romaneio>();
            }
            var query = from r in db.GetTable<Romaneio>()
                        where r.Id != romaneio.Id
                              && ((numeroRomaneio != null && r.NumeroRomaneioOrigem == numeroRomaneio)
                                  || (numeroNotaFiscal != null && r.NumeroNotaFiscalOrigem == numeroNotaFiscal))
                        orderby r.DataDaEntrada, r.Id
                        select r;
            return query.ToList();
        }

        private string nomeDoClienteFornecedor(int? id)
        {
            if (!id.HasValue)
            {
                return null;
            }
            // Also null when no row has this id.
            return db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == id.Value).Select(c => c.Nome).FirstOrDefault();
        }
    }
}
