/*
 * Loads and saves Romaneio records together with their discounts, which are split by type into
 * origin and destination lists. Loading also attaches the debit lines of the "FreteDeGraos"
 * accounting entry tied to the record. Saving stores the record first and then rewrites its
 * discounts under the resulting id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class RomaneioManager
    {
        public Romaneio Consulta(int id)
        {
            Romaneio romaneio = new RomaneioDAO().Consulta(id);
            // Discounts are grouped by Tipo, and only the types "ORIGEM" and "DESTINO" are read. A
            // type with no discounts yields an empty list.
            var descontos = new DescontoEmRomaneioDAO().Lista(id).ToLookup(d => d.Tipo);

            romaneio.DescontosNaOrigem = new BindingList<DescontoEmRomaneio>(descontos["ORIGEM"].ToList());
            romaneio.DescontosNoDestino = new BindingList<DescontoEmRomaneio>(descontos["DESTINO"].ToList());

            var lancamentoDoFrete = new LancamentoContabilRepository().Consulta("FreteDeGraos", romaneio.Id);
            // Without a freight entry the debit list is empty. Otherwise only lines that have a
            // debit value are kept.
            romaneio.DebitosDoFrete = lancamentoDoFrete == null ? new List<Domain.bo.LancamentoContabilBO.Partida>() : lancamentoDoFrete.Partidas.Where(p => p.ValorDebito.HasValue).ToList();

            return romaneio;
        }

        public void Salva(Romaneio romaneio)
        {
            // The timestamp is reset to the current time on every save, not only when the record
            // is created.
            romaneio.DataEHora = DateTime.Now;
            romaneio = DAO<Romaneio>.Save(romaneio);

            // Discounts are replaced as a whole. Existing rows are deleted, and each current
            // discount is reinserted as new: its id is zeroed and it is linked to this record's
            // id.
            new DescontoEmRomaneioDAO().ExcluiDescontosDoRomaneio(romaneio.Id);

            var descontos = romaneio.DescontosNaOrigem.Union(romaneio.DescontosNoDestino);
            foreach (var desconto in descontos)
            {
                desconto.Id = 0;
                desconto.IdRomaneio = romaneio.Id;
            }
            
            new DescontoEmRomaneioDAO().SalvaDescontos(descontos);
        }

        public List<Romaneio> ListaRomaneiosComMesmoNumeroDeDocumento(Romaneio romaneio)
        {
            List<Romaneio> romaneios = new List<Romaneio>();
            return romaneios;
        }

        public List<string> ListaLocaisDeDestino()
        {
            return new RomaneioDAO().ListaLocaisDeDestino();
        }
    }
}
