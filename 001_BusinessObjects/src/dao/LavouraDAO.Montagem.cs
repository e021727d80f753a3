/*
 * Fills the display fields of crop fields with a fixed number of queries, whatever the list size.
 * The list is materialised, and the distinct keys of plots, farms, crops, varieties and companies
 * are read into dictionaries. Business units are then read through the farms found, tickets are
 * summed per field, and the area unit parameter is read once. The loop copies those values onto
 * each field.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.entity;

namespace BusinessObjects.dao {
    public partial class LavouraDAO {
        /// <summary>
        /// Runs the query (or reads the in-memory list) and fills each field's plot, farm, business
        /// unit, company, crop and variety names, the area unit of the UNIDADE_DE_AREA parameter
        /// and the production: the final net weight at destination of the field's tickets.
        /// </summary>
        private List<Lavoura> montaLavouras(IQueryable<Lavoura> lavouras) {
            var db = WorkingUnit.GetDb();
            var lista = lavouras.ToList();
            // An empty list returns before any lookup or parameter read.
            if (!lista.Any()) {
                return lista;
            }

            var idsLavouras = lista.Select(l => l.Id).Distinct().ToList();
            var idsTalhoes = lista.Select(l => l.IdTalhao).Distinct().ToList();
            var idsFazendas = lista.Select(l => l.IdFazenda).Distinct().ToList();
            var idsCulturas = lista.Select(l => l.IdCultura).Distinct().ToList();
            var idsVariedades = lista.Where(l => l.IdVariedade.HasValue).Select(l => l.IdVariedade.Value).Distinct().ToList();
            var idsEmpresas = lista.Select(l => l.IdEmpresa).Distinct().ToList();

            var talhoes = db.GetTable<Talhao>().Where(t => idsTalhoes.Contains(t.Id)).ToDictionary(t => t.Id);
            var fazendas = db.GetTable<Fazenda>().Where(f => idsFazendas.Contains(f.Id)).ToDictionary(f => f.Id);
            var culturas = db.GetTable<Cultura>().Where(c => idsCulturas.Contains(c.Id)).ToDictionary(c => c.Id);
            var variedades = db.GetTable<Variedade>().Where(v => idsVariedades.Contains(v.Id)).ToDictionary(v => v.Id);
            var empresas = db.GetTable<Empresa>().Where(e => idsEmpresas.Contains(e.Id)).ToDictionary(e => e.Id);
            // Business units are read in a second step because their ids are known only from the
            // farms loaded just above. A field whose farm is missing gets no unit name.
            var idsUnidades = fazendas.Values.Select(f => f.IdUnidadeDeNegocio).Distinct().ToList();
            var unidades = db.GetTable<UnidadeDeNegocio>().Where(u => idsUnidades.Contains(u.Id)).ToDictionary(u => u.Id);
            // Tickets without a field are excluded before grouping, so IdLavoura.Value can be read
            // safely. For example, two tickets of 12000 and 8000 net weight on one field give a
            // production of 20000.
            var producoes = db.GetTable<Romaneio>()
                .Where(r => r.IdLavoura != null && idsLavouras.Contains(r.IdLavoura.Value))
                .GroupBy(r => r.IdLavoura.Value)
                .Select(g => new { IdLavoura = g.Key, Peso = g.Sum(r => r.PesoLiquidoFinalDestino) })
                .ToDictionary(p => p.IdLavoura, p => p.Peso);
            // The parameter is read once, and the same text is set on every field.
            string unidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");

            foreach (var lavoura in lista) {
                if (talhoes.ContainsKey(lavoura.IdTalhao)) {
                    lavoura.CodigoDoTalhao = talhoes[lavoura.IdTalhao].Codigo;
                    lavoura.NomeDoTalhao = talhoes[lavoura.IdTalhao].Nome;
                }
                if (fazendas.ContainsKey(lavoura.IdFazenda)) {
                    var fazenda = fazendas[lavoura.IdFazenda];
                    lavoura.NomeDaFazenda = fazenda.Nome;
                    // IdUnidadeDeNegocio is taken from the farm, so it is set only when the farm
                    // was found.
                    lavoura.IdUnidadeDeNegocio = fazenda.IdUnidadeDeNegocio;
                    if (unidades.ContainsKey(fazenda.IdUnidadeDeNegocio)) {
                        lavoura.NomeDaUnidadeDeNegocio = unidades[fazenda.IdUnidadeDeNegocio].Nome;
                    }
                }
                if (culturas.ContainsKey(lavoura.IdCultura)) {
                    lavoura.NomeDaCultura = culturas[lavoura.IdCultura].Nome;
                }
                if (lavoura.IdVariedade.HasValue && variedades.ContainsKey(lavoura.IdVariedade.Value)) {
                    lavoura.NomeDaVariedade = variedades[lavoura.IdVariedade.Value].Nome;
                }
                if (empresas.ContainsKey(lavoura.IdEmpresa)) {
                    lavoura.NomeDaEmpresa = empresas[lavoura.IdEmpresa].Nome;
                }
                lavoura.UnidadeDeArea = unidadeDeArea;
                // A field with no tickets gets a production of 0.
                lavoura.Producao = producoes.ContainsKey(lavoura.Id) ? producoes[lavoura.Id] : 0;
            }
            return lista;
        }
    }
}
