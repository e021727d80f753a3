/*
 * Reads plantings with the names of their field, farm, crop, variety and agricultural year, and
 * changes whether they are active. Most lists filter QueryLavourasProxy and pass it through
 * ordena, so they share one order: year, harvest, farm, field code, Id. The two tree methods load
 * the filtered plantings into memory and group them two levels deep, with criaNo building each
 * leaf. ListaLavouras returns tracked entities, and AlteraSituacaoDeLavouras changes and submits
 * them through the same Db.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public class LavouraRepository : RepositoryBase, ILavouraRepository
    {
        /// <summary>
        /// Plantings with the names of their field, farm, crop, variety and agricultural year.
        /// Inner joins on field, farm, crop and year; the variety is optional.
        /// </summary>
        private IQueryable<LavouraProxy> QueryLavourasProxy
        {
            get
            {
                return from lavoura in Db.GetTable<Lavoura>()
                       join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                       join fazenda in Db.Fazendas on lavoura.IdFazenda equals fazenda.Id
                       join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id
                       join ano in Db.GetTable<AnoAgricola>() on lavoura.IdAnoAgricola equals ano.Id
                       join variedade in Db.GetTable<Variedade>() on lavoura.IdVariedade equals (int?)variedade.Id into variedades
                       from variedade in variedades.DefaultIfEmpty()
                       select new LavouraProxy
                       {
                           Id = lavoura.Id,
                           IdAnoAgricola = lavoura.IdAnoAgricola,
                           IdFazenda = lavoura.IdFazenda,
                           IdTalhao = lavoura.IdTalhao,
                           IdCentroDeCusto = lavoura.IdCentroDeCusto,
                           Area = lavoura.Area,
                           IdCultura = lavoura.IdCultura,
                           IdVariedade = lavoura.IdVariedade,
                           IdEmpresa = lavoura.IdEmpresa,
                           Situacao = lavoura.Situacao ? "ATIVA" : "INATIVA",
                           NomeDaFazenda = fazenda.Nome,
                           CodigoDoTalhao = talhao.Codigo,
                           NomeDoTalhao = talhao.Nome,
                           NomeDaCultura = cultura.Nome,
                           NomeDaVariedade = variedade == null ? null : variedade.Nome,
                           IdUnidadeDeNegocio = fazenda.IdUnidadeDeNegocio,
                           AnoFormatado = ano.AnoFormatado,
                           Safra = lavoura.Safra
                       };
            }
        }

        public LavouraBO ConsultaLavoura(int idLavoura)
        {
            // Reads the planting table alone, so a planting is found even when its field, farm,
            // crop or year row is missing, unlike ConsultaLavouraProxy; it also carries the
            // TimeStamp.
            var lavoura = (from l in Db.GetTable<Lavoura>()
                           where l.Id == idLavoura
                           select new LavouraBO
                           {
                               Id = l.Id,
                               TimeStamp = l.TimeStamp,
                               IdAnoAgricola = l.IdAnoAgricola,
                               Safra = l.Safra,
                               IdFazenda = l.IdFazenda,
                               IdTalhao = l.IdTalhao,
                               IdCentroDeCusto = l.IdCentroDeCusto,
                               Area = l.Area,
                               OrdemDePlantio = l.OrdemDePlantio,
                               TipoDeCultura = l.TipoDeCultura,
                               IdCultura = l.IdCultura,
                               IdVariedade = l.IdVariedade,
                               Populacao = l.Populacao,
                               Pms = l.Pms,
                               Germinacao = l.Germinacao,
                               CoeficienteDeAjuste = l.CoeficienteDeAjuste,
                               QuantidadeUnitariaDeSementes = l.QuantidadeUnitariaDeSementes,
                               QuantidadeTotalDeSementes = l.QuantidadeTotalDeSementes,
                               Produtividade = l.Produtividade,
                               IdEmpresa = l.IdEmpresa,
                               Situacao = l.Situacao,
                               PercentagemColhida = l.PercentagemColhida,
                               DataDePlantioInicial = l.DataDePlantioInicial,
                               DataDePlantioFinal = l.DataDePlantioFinal,
                               DataMedia = l.DataMedia
                           }).FirstOrDefault();

            // Null when no planting has this id; otherwise it can load its field, crop and variety.
            if (lavoura != null)
                lavoura.Repositorio = new Repositorio();

            return lavoura;
        }

        public LavouraProxy ConsultaLavouraProxy(int idLavoura)
        {
            // Null when no planting has this id or when one of its inner-joined rows is missing.
            return QueryLavourasProxy.Where(l => l.Id == idLavoura).FirstOrDefault();
        }

        public List<LavouraProxy> ListaLavourasProxy(int[] idsAnosAgricolas, int[] idsFazendas)
        {
            // Both arrays are applied in the database; an empty array in either gives an empty
            // list.
            var lavouras = QueryLavourasProxy.Where(l => idsAnosAgricolas.Contains(l.IdAnoAgricola) && idsFazendas.Contains(l.IdFazenda));
            return ordena(lavouras).ToList();
        }

        /// <summary>
        /// Active plantings of active agricultural years, the ones a harvest weighing can point to.
        /// </summary>
        public List<LavouraProxy> ListaLavourasProxyParaPesagem()
        {
            // Not run on its own; it becomes a subquery of the filter on the next line.
            var idsAnosAtivos = Db.GetTable<AnoAgricola>().Where(a => a.Ativo).Select(a => a.Id);
            var lavouras = QueryLavourasProxy.Where(l => l.Situacao == "ATIVA" && idsAnosAtivos.Contains(l.IdAnoAgricola));
            return ordena(lavouras).ToList();
        }

        /// <summary>
        /// Active plantings of the year, harvest and crop.
        /// </summary>
        public List<LavouraProxy> ListaLavourasProxy(int idAnoAgricola, string safra, int idCultura)
        {
            // The harvest is compared as an exact string.
            var lavouras = QueryLavourasProxy.Where(l => l.IdAnoAgricola == idAnoAgricola && l.Safra == safra && l.IdCultura == idCultura && l.Situacao == "ATIVA");
            return ordena(lavouras).ToList();
        }

        public List<LavouraProxy> ListaLavourasProxy(int idAnoAgricola, int idEmpresa, int[] idsCulturas)
        {
            // Unlike the overload with harvest and crop, this one also returns inactive plantings.
            var lavouras = QueryLavourasProxy.Where(l => l.IdAnoAgricola == idAnoAgricola && l.IdEmpresa == idEmpresa && idsCulturas.Contains(l.IdCultura));
            return ordena(lavouras).ToList();
        }

        public LavourasDoAnoSafraECulturaDTO ListaLavourasDoAnoSafraECultura(int idAnoAgricola, string safra, int idCultura)
        {
            // Inactive plantings are included here, unlike ListaLavourasProxy with the same three
            // arguments.
            var lavouras = QueryLavourasProxy.Where(l => l.IdAnoAgricola == idAnoAgricola && l.Safra == safra && l.IdCultura == idCultura);

            // Projecting after ordena keeps the ordered sequence in the DTO's list.
            var itens = from l in ordena(lavouras)
                        select new LavourasDoAnoSafraECulturaDTO.Lavoura
                        {
                            Id = l.Id,
                            IdFazenda = l.IdFazenda,
                            IdTalhao = l.IdTalhao,
                            CodigoDoTalhao = l.CodigoDoTalhao,
                            NomeDoTalhao = l.NomeDoTalhao,
                            IdCentroDeCusto = l.IdCentroDeCusto,
                            IdEmpresa = l.IdEmpresa,
                            Area = l.Area,
                            NomeDaFazenda = l.NomeDaFazenda,
                            NomeDaVariedade = l.NomeDaVariedade
                        };

            // The filter arguments are echoed back so the caller can tell which year, harvest and
            // crop the list is for.
            return new LavourasDoAnoSafraECulturaDTO
            {
                IdAnoAgricola = idAnoAgricola,
                Safra = safra,
                IdCultura = idCultura,
                Lavouras = itens.ToList()
            };
        }

        /// <summary>
        /// Tracked entities, so AlteraSituacaoDeLavouras can save them.
        /// </summary>
        public List<Lavoura> ListaLavouras(IEnumerable<int> idsLavouras)
        {
            // Ids with no row are left out without error.
            return Db.GetTable<Lavoura>().Where(l => idsLavouras.Contains(l.Id)).ToList();
        }

        public void AlteraSituacaoDeLavouras(IEnumerable<Lavoura> lavouras, bool ativa)
        {
            foreach (var lavoura in lavouras)
            {
                // Only changes the tracked entities in memory; the submit below writes all of them
                // together, so they must come from this repository's Db, as ListaLavouras gives
                // them.
                lavoura.Situacao = ativa;
            }
            Db.SubmitChanges();
        }

        /// <summary>
        /// Plantings of the year grouped by farm, then by crop.
        /// </summary>
        public Tree ConsultaArvorePorFazendaCultura(int idAnoAgricola)
        {
            // Ordered in the database, then loaded, so the grouping below runs in memory;
            // in-memory GroupBy keeps the elements' order, so the leaves stay in ordena order
            // inside each group.
            var lavouras = ordena(QueryLavourasProxy.Where(l => l.IdAnoAgricola == idAnoAgricola)).ToList();

            return new Tree
            {
                Nodes = (from porFazenda in lavouras.GroupBy(l => new { l.IdFazenda, l.NomeDaFazenda })
                         orderby porFazenda.Key.NomeDaFazenda
                         select new Tree.Node
                         {
                             Id = porFazenda.Key.IdFazenda,
                             Nome = porFazenda.Key.NomeDaFazenda,
                             Nodes = (from porCultura in porFazenda.GroupBy(l => new { l.IdCultura, l.NomeDaCultura })
                                      orderby porCultura.Key.NomeDaCultura
                                      select new Tree.Node
                                      {
                                          Id = porCultura.Key.IdCultura,
                                          Nome = porCultura.Key.NomeDaCultura,
                                          Nodes = porCultura.Select(criaNo).ToList()
                                      }).ToList()
                         }).ToList()
            };
        }

        /// <summary>
        /// Plantings of the year grouped by crop, then by farm.
        /// </summary>
        public Tree ConsultaArvorePorCulturaFazenda(int idAnoAgricola)
        {
            // Same steps as ConsultaArvorePorFazendaCultura with the two levels swapped: crops
            // first, each holding its farms.
            var lavouras = ordena(QueryLavourasProxy.Where(l => l.IdAnoAgricola == idAnoAgricola)).ToList();

            return new Tree
            {
                Nodes = (from porCultura in lavouras.GroupBy(l => new { l.IdCultura, l.NomeDaCultura })
                         orderby porCultura.Key.NomeDaCultura
                         select new Tree.Node
                         {
                             Id = porCultura.Key.IdCultura,
                             Nome = porCultura.Key.NomeDaCultura,
                             Nodes = (from porFazenda in porCultura.GroupBy(l => new { l.IdFazenda, l.NomeDaFazenda })
                                      orderby porFazenda.Key.NomeDaFazenda
                                      select new Tree.Node
                                      {
                                          Id = porFazenda.Key.IdFazenda,
                                          Nome = porFazenda.Key.NomeDaFazenda,
                                          Nodes = porFazenda.Select(criaNo).ToList()
                                      }).ToList()
                         }).ToList()
            };
        }

        private static Tree.Node criaNo(LavouraProxy lavoura)
        {
            // The node's name is the planting's Descricao, which QueryLavourasProxy does not
            // assign directly.
            return new Tree.Node { Id = lavoura.Id, Nome = lavoura.Descricao };
        }

        private static IQueryable<LavouraProxy> ordena(IQueryable<LavouraProxy> lavouras)
        {
            // AnoFormatado sorts as text; Id comes last so plantings equal in every other key
            // still have a fixed order.
            return lavouras.OrderBy(l => l.AnoFormatado).ThenBy(l => l.Safra).ThenBy(l => l.NomeDaFazenda).ThenBy(l => l.CodigoDoTalhao).ThenBy(l => l.Id);
        }
    }
}
