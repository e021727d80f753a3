using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoPorUnidadeBuilder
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
                           IdUnidadeDeNegocio = p.PartidaIdUnidadeDeNegocio ?? 0,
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
                           IdUnidadeDeNegocio = l.IdUnidadeDeNegocio ?? 0,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           Natureza = l.ValorEntrada != null ? "CREDITO" : "DEBITO",
                           Valor = l.ValorEntrada ?? l.ValorSaida ?? 0
                       };
            }
        }

        /// <summary>
        /// Same as the accrual path, read from the cash book lines.
        /// </summary>
        private void carregaValoresRegimeDeCaixa(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro, List<DemonstrativoDeResultadoPorUnidadeBO.Unidade> unidades)
        {
            // Maps a unit id to its column index. Repeated ids in the filter make Add throw.
            var covertor = new Dictionary<int, int>();
            foreach (var unidade in unidades)
            {
                covertor.Add(unidade.Id, unidades.IndexOf(unidade));
            }

            var partidas = QueryPartidasRegimeDeCaixa;
            partidas = partidas.Where(p => filtro.IdsEmpresas.Contains(p.IdEmpresa));
            // The filter uses the requested ids, not only the units found. Entries for units that
            // were not found are dropped by the ContainsKey check below.
            partidas = partidas.Where(p => filtro.IdsUnidadesDeNegocio.Contains(p.IdUnidadeDeNegocio));

            if (filtro.Abrangencia == "Período")
            {
                partidas = partidas.Where(p => p.DataReferencia >= filtro.DataInicial && p.DataReferencia <= filtro.DataFinal);
            }

            if (filtro.Abrangencia == "Ano agrícola")
            {
                partidas = partidas.Where(p => p.IdAnoAgricola == filtro.IdAnoAgricola);
            }

            // Each criterion removes the other cost group, so only one of CUSTOS and CUSTOS DOS
            // PRODUTOS VENDIDOS carries values.
            if (filtro.CriterioDeApuracao == "Custos de Produção")
            {
                partidas = partidas.Where(p => p.GrupoDoDRE != "CUSTOS DOS PRODUTOS VENDIDOS");
            }

            if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
            {
                partidas = partidas.Where(p => p.GrupoDoDRE != "CUSTOS");
            }

            // The grouping includes the unit, so each lookup entry holds one summed value per
            // account and unit.
            var valoresAgrupados = partidas
                .GroupBy(partida => new
                {
                    partida.ClassificacaoDaConta,
                    partida.NomeDaConta,
                    partida.CodigoReduzidoDaConta,
                    partida.IdConta,
                    partida.IdUnidadeDeNegocio,
                })
                .Select(grupo => new
                {
                    grupo.Key.IdConta,
                    grupo.Key.ClassificacaoDaConta,
                    grupo.Key.NomeDaConta,
                    grupo.Key.CodigoReduzidoDaConta,
                    grupo.Key.IdUnidadeDeNegocio,
                    Valor = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : -p.Valor),
                })
                .ToLookup(r => r.IdConta);

            foreach (var p in hierarquia.Movimentos)
            {
                foreach (var m in p.Movimentos)
                {
                    foreach (var c in m.Movimentos)
                    {
                        // Only analytic nodes receive ledger values. Synthetic nodes and group
                        // nodes are filled only by calculaTotaisDaHierarquia.
                        foreach (var v in valoresAgrupados[c.IdConta])
                        {
                            if (covertor.ContainsKey(v.IdUnidadeDeNegocio))
                            {
                                var indice = covertor[v.IdUnidadeDeNegocio];
                                c.Valores[indice] += v.Valor;
                                c.ValorTotal += v.Valor;
                            }
                        }

                        // Accounts of debit nature are negated so that costs and expenses show as
                        // positive amounts. For example, a debit of 100 gives -100 after the sum
                        // and 100 after this step. The subtractions in calculaIndicadores rely on
                        // this.
                        if(c.Natureza != "CREDORA")
                        {
                            for (var x = 0; x < c.Valores.Length; x++)
                            {
                                c.Valores[x] = -c.Valores[x];
                            }

                            c.ValorTotal = -c.ValorTotal;
                        }
                    }
                }
            }
        }
    }
}
