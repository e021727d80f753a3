/*
 * Builds a rain report with one group per farm, each holding a row per rain gauge whose values are
 * split into daily or monthly columns. MontaRelatorio works out the date window and builds three
 * deferred queries: farms, gauges joined to farms, and rain records inside the window.
 * carregaGrupos must run before carregaItens, because carregaItens walks the groups it created and
 * fills their Itens lists. Rain values are summed into the column their date falls in and into a
 * per-row total. The DTO then drops empty groups and computes group averages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Data.Linq;
using Domain;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;

namespace BusinessObjects.builder
{
    public class RelatorioDeChuvasBuilder:BuilderBase
    {
        /// <summary>
        /// Monta relatório histórico com 31 colunas (diária) ou 12 colunas (mensal), considerando todas fazendas e seus respectivos pluviômetros
        /// </summary>
        public RelatorioDeChuvasDTO MontaRelatorio(DateTime dataFinal, String frequencia)
        {
            // Any frequency string other than exactly "Diária" is treated as monthly, giving 12
            // columns.
            int quantidadeColunas = (frequencia == "Diária") ? 31 : 12;

            // Daily mode starts 29 days before dataFinal, so dataFinal March 31 gives dataInicial
            // March 2. Monthly mode goes back 11 months and keeps the day of month.
            DateTime dataInicial = ((frequencia == "Diária") ? dataFinal.AddDays(-29) : dataFinal.AddMonths(-11));
            // Only in monthly mode is the end date replaced, by MyDate.UltimoDiaDoMes for its
            // month and year, before it bounds the rain query.
            dataFinal=((frequencia == "Diária") ? dataFinal : MyDate.UltimoDiaDoMes(dataFinal.Month, dataFinal.Year));

            RelatorioDeChuvasDTO relatorio = new RelatorioDeChuvasDTO();

            //recupera itens a serem trabalhados, executando somente uma consulta de cada table
            IQueryable<Fazenda> queryFazendas = recuperaFazendas();
            IQueryable<Pluviometro> queryPluviometros = recuperaPluviometros();
            IQueryable<Chuva> queryChuvas = recuperaChuvas(dataInicial, dataFinal);

            //carrega grupos
            carregaGrupos(relatorio, queryFazendas, quantidadeColunas);

            //carrega itens
            carregaItens(relatorio, queryPluviometros, queryChuvas, dataInicial, frequencia, quantidadeColunas);

            //remove grupos sem itens
            relatorio.RemoveGruposVazios();

            //calcula a média de chuvas para cada grupo
            relatorio.CalculaMediasDosGrupos();

            return relatorio;
        }

        private IQueryable<Fazenda> recuperaFazendas()
        {
            // Ordering by name here sets the order in which groups are created, and so the report
            // order. Only Id and Nome are selected.
            IQueryable<Fazenda> fazendas = Db.Fazendas.OrderBy(fazenda => fazenda.Nome).Select(fazenda => new Fazenda
            {
                id = fazenda.Id,
                Nome = fazenda.Nome
            });

            return fazendas;
        }

        private IQueryable<Pluviometro> recuperaPluviometros()
        {
            IQueryable<Domain.entity.PluviometroEntity> pluviometrosEntity = Db.GetTable<PluviometroEntity>();
            IQueryable<Domain.entity.Fazenda> fazendas = Db.Fazendas;

            // This is an inner join, so a gauge whose IdFazenda matches no farm never reaches the
            // report. Ativo is carried so carregaItens can decide whether to keep inactive gauges.
            IQueryable<Pluviometro> pluvs = fazendas.Join(pluviometrosEntity, fazenda => fazenda.Id, pluviometro => pluviometro.IdFazenda, (fazenda, pluviometro) => new Pluviometro
            {
                Ativo=pluviometro.Ativo,
                Nome=pluviometro.Nome,
                Id=pluviometro.Id,
                IdFazenda=pluviometro.IdFazenda
            });

            return pluvs;
        }

        private IQueryable<Chuva> recuperaChuvas(DateTime dataInicial, DateTime dataFinal)
        {
            // Both date bounds are inclusive. The filter is part of the query, so only records
            // inside the window are loaded.
            IQueryable<ChuvaEntity> chuvasEntity = Db.GetTable<ChuvaEntity>().Where(chuva => chuva.Data >= dataInicial && chuva.Data <= dataFinal);

            IQueryable<Chuva> chuvas = chuvasEntity.Select(chuva => new Chuva {
                Data = chuva.Data,
                IdPluviometro = chuva.IdPluviometro,
                Valor = chuva.Valor
            });

            return chuvas;
        }

        private void carregaGrupos(RelatorioDeChuvasDTO relatorio, IQueryable<Fazenda> queryFazendas, int numeroDeColunas)
        {
            relatorio.Grupos = new List<RelatorioDeChuvasDTO.Grupo>();

            List<Fazenda> fazendas = queryFazendas.ToList();

            foreach (Fazenda fazenda in fazendas)
            {
                RelatorioDeChuvasDTO.Grupo grupo = new RelatorioDeChuvasDTO.Grupo();

                grupo.IdFazenda = fazenda.id;
                grupo.NomeDaFazenda = fazenda.Nome;
                // The group's Valor array starts with every slot null, one slot per column.
                // carregaGrupos fills nothing else in it.
                grupo.Valor = new int?[numeroDeColunas];

                relatorio.Grupos.Add(grupo);
            }
        }

        private void carregaItens(RelatorioDeChuvasDTO relatorio, IQueryable<Pluviometro> queryPluviometros, IQueryable<Chuva> queryChuvas, DateTime dataInicial, String frequencia, int numeroDeColunas)
        {
            // ToLookup runs each query once and groups the rows in memory, so the per-farm and
            // per-gauge loops below make no further database calls.
            ILookup<int, Pluviometro> pluviometrosPorFazenda = queryPluviometros.ToLookup(p => p.IdFazenda);
            ILookup<int, Chuva> chuvasPorPluviometro = queryChuvas.ToLookup(c => c.IdPluviometro);

            foreach (RelatorioDeChuvasDTO.Grupo grupo in relatorio.Grupos)
            {
                grupo.Itens = new List<RelatorioDeChuvasDTO.Item>();

                if (pluviometrosPorFazenda.Contains(grupo.IdFazenda))
                {
                    IEnumerable<Pluviometro> pluviometros = pluviometrosPorFazenda[grupo.IdFazenda];
                    foreach (Pluviometro pluviometro in pluviometros)
                    {
                        // An inactive gauge is still listed when it has at least one rain record
                        // in the window, even if all of that record's values are null.
                        if (pluviometro.Ativo || chuvasPorPluviometro.Contains(pluviometro.Id))
                        {
                            RelatorioDeChuvasDTO.Item item = new RelatorioDeChuvasDTO.Item();

                            item.IdPluviometro = pluviometro.Id;
                            item.NomeDoPluviometro = pluviometro.Nome;
                            item.Valor = new int?[numeroDeColunas];

                            grupo.Itens.Add(item);

                            //carrega chuvas
                            if (chuvasPorPluviometro.Contains(pluviometro.Id))
                            {

                                IEnumerable<Chuva> chuvas = chuvasPorPluviometro[pluviometro.Id];
                                foreach (Chuva chuva in chuvas)
                                {
                                    // A null Valor is skipped, so it leaves its column and the
                                    // running total untouched.
                                    if (chuva.Valor != null)
                                    {
                                        // In daily mode the column is the MyDate day difference
                                        // from dataInicial; in monthly mode it is the month
                                        // difference minus one. An index outside
                                        // 0..numeroDeColunas-1 is silently dropped instead of
                                        // causing an out-of-range error.
                                        int indiceArray = (frequencia == "Diária") ? MyDate.DiferencaEmDias(dataInicial, chuva.Data) : MyDate.DiferencaEmMeses(dataInicial, chuva.Data) - 1;
                                        if(indiceArray >= 0 && indiceArray <= numeroDeColunas - 1)
                                        {
                                            // Records that land in the same column are summed. The
                                            // null check keeps a column with no data as null
                                            // rather than 0. ValorAcumulado adds only values that
                                            // landed in a valid column.
                                            item.Valor[indiceArray] = ((item.Valor[indiceArray] != null) ? item.Valor[indiceArray] + chuva.Valor : chuva.Valor);
                                            item.ValorAcumulado = ((item.ValorAcumulado != null) ? item.ValorAcumulado + chuva.Valor : chuva.Valor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lightweight projection types. They let the queries fetch only the columns the report
        /// uses; note that Fazenda's key property is named id.
        /// </summary>
        private class Fazenda
        {
            public int id { get; set; }
            public String Nome { get; set; }
        }

        private class Pluviometro
        {
            public int Id { get; set; }
            public int IdFazenda { get; set; }
            public String Nome { get; set; }
            public Boolean Ativo { get; set; }
        }

        private class Chuva
        {
            public DateTime Data { get; set; }
            public int IdPluviometro { get; set; }
            public int? Valor { get; set; }
        }
    }
}
