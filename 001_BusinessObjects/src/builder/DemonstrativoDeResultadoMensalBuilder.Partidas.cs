using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using Domain.view;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoMensalBuilder
    {
        /// <summary>
        /// Accrual basis: every posted (non-forecast) entry line with its account. Valor is
        /// unsigned and Natureza is "CREDITO" or "DEBITO".
        /// </summary>
        private IQueryable<Partida> QueryPartidasRegimeDeCompetencia
        {
            get
            {
                return from p in Db.GetTable<ViewPartidaContabil>()
                       join conta in Db.GetTable<ContaContabil>() on p.PartidaIdContaContabil equals conta.Id
                       where !p.LancamentoIsPrevisao
                       select new Partida
                       {
                           IdConta = p.PartidaIdContaContabil,
                           NomeDaConta = conta.Nome,
                           ClassificacaoDaConta = conta.Classificacao,
                           CodigoReduzidoDaConta = conta.CodigoReduzido,
                           IdEmpresa = p.LancamentoIdEmpresa,
                           IdAnoAgricola = p.LancamentoIdAnoAgricola,
                           DataReferencia = p.LancamentoDataReferencia,
                           Mes = p.LancamentoDataReferencia.Month,
                           Ano = p.LancamentoDataReferencia.Year,
                           IdUnidadeDeNegocio = p.PartidaIdUnidadeDeNegocio,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           Natureza = p.PartidaNatureza,
                           Valor = p.PartidaValor
                       };
            }
        }

        /// <summary>
        /// Cash basis: the cash book lines (money in or out of an account, posted against a
        /// result account). Money in counts as a credit and money out as a debit of the result
        /// account, so both bases share the same sign rule.
        /// </summary>
        private IQueryable<Partida> QueryPartidasRegimeDeCaixa
        {
            get
            {
                return from l in Db.GetTable<ViewLancamentoCaixa>()
                       join conta in Db.GetTable<ContaContabil>() on l.IdContaContabil equals conta.Id
                       select new Partida
                       {
                           IdConta = l.IdContaContabil,
                           NomeDaConta = l.NomeDaContaContabil,
                           ClassificacaoDaConta = l.Classificacao,
                           CodigoReduzidoDaConta = l.CodigoReduzido,
                           IdEmpresa = l.IdEmpresa,
                           IdAnoAgricola = l.IdAnoAgricola,
                           DataReferencia = l.DataReferencia,
                           Mes = l.DataReferencia.Month,
                           Ano = l.DataReferencia.Year,
                           IdUnidadeDeNegocio = l.IdUnidadeDeNegocio,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           Natureza = l.ValorEntrada != null ? "CREDITO" : "DEBITO",
                           Valor = l.ValorEntrada ?? l.ValorSaida ?? 0
                       };
            }
        }

        /// <summary>
        /// Same as the accrual path, read from the cash book lines.
        /// </summary>
        private void carregaValoresRegimeDeCaixa(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            var mesInicial = new MyMonthAndYear(filtro.MesInicial);
            var mesFinal = new MyMonthAndYear(filtro.MesFinal);

            var dataInicial = new DateTime(mesInicial.Year, mesInicial.Month, 1);
            var dataFinal = MyDate.UltimoDiaDoMes(mesFinal.Month, mesFinal.Year);

            // Obtém meses apartir da data inicial
            var meses = new List<int>();
            // Always twelve month keys in yyyyMM form, counted from the start month whatever the
            // final month is. For a 2023-11 start, the keys run 202311, 202312, 202401 … 202410,
            // so Valor01..Valor12 follow the calendar and not the filter's end month.
            for (int i = 0; i < 12; i++)
            {
                var data    = dataInicial.AddMonths(i);
                var mes     = (data.ToString("yyyyMM")).ToInt();
                meses.Add(mes);
            }

            var consulta = QueryPartidasRegimeDeCaixa;
            
            consulta = consulta.Where(p => filtro.IdsEmpresas.Contains(p.IdEmpresa));
            consulta = consulta.Where(p => p.DataReferencia >= dataInicial);
            consulta = consulta.Where(p => p.DataReferencia <= dataFinal);
            
            if (filtro.IdAnoAgricola != null)
                consulta = consulta.Where(p => p.IdAnoAgricola == filtro.IdAnoAgricola.Value);
            
            // The business-unit filter applies only when units are chosen and entries without a
            // unit are not wanted. Otherwise no unit filter is applied at all, not even to the
            // chosen units.
            if (!filtro.IncluirLancamentosSemUnidadeDefinida && filtro.IdsUnidadesDeNegocio != null && filtro.IdsUnidadesDeNegocio.Any())
                consulta = consulta.Where(p => p.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(p.IdUnidadeDeNegocio.Value));
            
            // The two criteria are exclusive. Production-cost reporting drops CUSTOS DOS PRODUTOS
            // VENDIDOS rows, and cost-of-goods-sold reporting drops CUSTOS rows. Any other value
            // keeps both.
            if (filtro.CriterioDeApuracao == "Custos de Produção")
                consulta = consulta.Where(p => p.GrupoDoDRE != "CUSTOS DOS PRODUTOS VENDIDOS");
            
            if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
                consulta = consulta.Where(p => p.GrupoDoDRE != "CUSTOS");

            var valoresPorConta = consulta.GroupBy(p => new { p.ClassificacaoDaConta, p.NomeDaConta, p.CodigoReduzidoDaConta, p.IdConta, p.Ano, p.Mes })
                                          .Select(grupo => new
                                                                {
                                                                    grupo.Key.IdConta,
                                                                    grupo.Key.ClassificacaoDaConta,
                                                                    grupo.Key.NomeDaConta,
                                                                    grupo.Key.CodigoReduzidoDaConta,
                                                                    grupo.Key.Ano,
                                                                    grupo.Key.Mes,
                                                                    Valor = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : -p.Valor)
                                                                });

            // Materialises the grouped query once, keyed by account, so each leaf reads only its
            // own monthly rows. Accounts without rows yield an empty sequence.
            var lookup = valoresPorConta.ToLookup(r => r.IdConta, r => new {r.ClassificacaoDaConta, r.NomeDaConta, r.CodigoReduzidoDaConta, r.IdConta, r.Ano, r.Mes, r.Valor});

            foreach (var item in hierarquia.Movimentos)
            {
                var invertSignal = GruposDoDRE.GruposDeNaturezaCredora.Contains(item.Nome) ? "CREDORA" : "DEVEDORA";

                foreach (var itemAninhado in item.Movimentos)
                {
                    foreach (var itemAninhado2 in itemAninhado.Movimentos)
                    {
                        foreach (var r in lookup[itemAninhado2.IdConta])
                        {
                            // Builds the same yyyyMM integer as the keys in meses, so the
                            // comparisons below order months correctly across year boundaries. For
                            // example, year 2024 and month 3 become 202403.
                            var mes = (r.Ano.ToString("0000") + r.Mes.ToString("00")).ToInt();

                            // Months earlier than the first slot go into Valor01 and months later
                            // than the twelfth go into Valor12. A range longer than twelve months
                            // therefore piles its edges into the first and last columns, while
                            // ValorTotal still takes every row.
                            itemAninhado2.Valor01 += mes <= meses[0] ? r.Valor : 0;
                            itemAninhado2.Valor02 += mes == meses[1] ? r.Valor : 0;
                            itemAninhado2.Valor03 += mes == meses[2] ? r.Valor : 0;
                            itemAninhado2.Valor04 += mes == meses[3] ? r.Valor : 0;
                            itemAninhado2.Valor05 += mes == meses[4] ? r.Valor : 0;
                            itemAninhado2.Valor06 += mes == meses[5] ? r.Valor : 0;
                            itemAninhado2.Valor07 += mes == meses[6] ? r.Valor : 0;
                            itemAninhado2.Valor08 += mes == meses[7] ? r.Valor : 0;
                            itemAninhado2.Valor09 += mes == meses[8] ? r.Valor : 0;
                            itemAninhado2.Valor10 += mes == meses[9] ? r.Valor : 0;
                            itemAninhado2.Valor11 += mes == meses[10] ? r.Valor : 0;
                            itemAninhado2.Valor12 += mes >= meses[11] ? r.Valor : 0;
                            itemAninhado2.ValorTotal += r.Valor;
                        }

                        // Negation is applied once per account, after all of its months have been
                        // summed. Negating inside the loop over rows would flip the sign back and
                        // forth.
                        if (invertSignal != "CREDORA")
                        {
                            itemAninhado2.Valor01 = -itemAninhado2.Valor01;
                            itemAninhado2.Valor02 = -itemAninhado2.Valor02;
                            itemAninhado2.Valor03 = -itemAninhado2.Valor03;
                            itemAninhado2.Valor04 = -itemAninhado2.Valor04;
                            itemAninhado2.Valor05 = -itemAninhado2.Valor05;
                            itemAninhado2.Valor06 = -itemAninhado2.Valor06;
                            itemAninhado2.Valor07 = -itemAninhado2.Valor07;
                            itemAninhado2.Valor08 = -itemAninhado2.Valor08;
                            itemAninhado2.Valor09 = -itemAninhado2.Valor09;
                            itemAninhado2.Valor10 = -itemAninhado2.Valor10;
                            itemAninhado2.Valor11 = -itemAninhado2.Valor11;
                            itemAninhado2.Valor12 = -itemAninhado2.Valor12;
                            itemAninhado2.ValorTotal = -itemAninhado2.ValorTotal;
                        }
                    }
                }
            }
        }
    }
}
