/*
 * Computes storage costs per fortnight (Quinzena) for one stock item across a set of storage
 * locations. CalculaCustos drives the steps in a fixed order. It builds one CustoDeArmazenagemBO
 * per location and fortnight, fills in entries and exits from MovimentoDeEstoque rows, calls
 * calculaCustosDeRecepcao, then computes the running base, technical loss, stock and cost. The
 * chain starts at the earliest movement so the running totals include all history. Only the
 * fortnights from QuinzenaInicial onward are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.builder
{
    public partial class CustosDeArmazenagemBuilder : BuilderBase
    {
        public List<CustoDeArmazenagemBO> CalculaCustos(ParametrosCustosDeArmazenagemDTO parametros)
        {
            DateTime? dataDoPrimeiroMovimento = recuperaDataDoPrimeiroMovimento(parametros);
            // A null date means no movement matched, so the chain starts at a copy of
            // QuinzenaInicial. Copying keeps the parameter object from being shared or changed.
            Quinzena quinzenaDoPrimeiroMovimento = dataDoPrimeiroMovimento == null ? parametros.QuinzenaInicial.Clona() : new Quinzena(dataDoPrimeiroMovimento.Value);

            List<CustoDeArmazenagemBO> custos = criaEstrutura(parametros, quinzenaDoPrimeiroMovimento);
            // Keys come from each BO's GetHashCode. ToDictionary throws if two entries produce the
            // same key. carregaMovimentos can only reach entries whose hash equals that of its
            // padded key string.
            Dictionary<int, CustoDeArmazenagemBO> custosDic = custos.ToDictionary(c => c.GetHashCode());
            carregaMovimentos(parametros, quinzenaDoPrimeiroMovimento, custosDic);
            calculaCustosDeRecepcao(parametros, custosDic);
            calculaQuebrasTecnicasECustosDeArmazenagem(parametros, custos);
            // Earlier fortnights exist only to feed the running sums, so they are dropped here
            // after the calculation.
            var custosDaQuinzenaInicial = custos.Where(c => c.Quinzena.MaiorOuIgualA(parametros.QuinzenaInicial));
            return custosDaQuinzenaInicial.ToList();
        }

        private DateTime? recuperaDataDoPrimeiroMovimento(ParametrosCustosDeArmazenagemDTO parametros)
        {
            var query = from movimento in Db.GetTable<MovimentoDeEstoque>()
                        where parametros.IdsLocaisDeArmazenagem.Contains(movimento.IdLocal) &&
                            movimento.IdItem == parametros.IdItemDeEstoque
                        select movimento.DataReferencia;

            // Min over the nullable DataReferencia yields null when no movement matches.
            var dataDoPrimeiroMovimento = query.Min();
            return dataDoPrimeiroMovimento;
        }

        private List<CustoDeArmazenagemBO> criaEstrutura(ParametrosCustosDeArmazenagemDTO parametros, Quinzena quinzenaDoPrimeiroMovimento)
        {
            List<CustoDeArmazenagemBO> custos = new List<CustoDeArmazenagemBO>();
            foreach (int idLocal in parametros.IdsLocaisDeArmazenagem)
            {
                // The loop advances quinzena in place with AdicionaQuinzena, so each stored entry
                // gets its own clone. If the start fortnight is after QuinzenaFinal, that location
                // gets no entries.
                Quinzena quinzena = quinzenaDoPrimeiroMovimento.Clona();
                while (parametros.QuinzenaFinal.MaiorOuIgualA(quinzena))
                {
                    CustoDeArmazenagemBO c = new CustoDeArmazenagemBO();
                    c.IdLocalDeArmazenagem = idLocal;
                    c.IdItemDeEstoque = parametros.IdItemDeEstoque;
                    c.Quinzena = quinzena.Clona();
                    custos.Add(c);

                    quinzena.AdicionaQuinzena(1);
                }
            }
            return custos;
        }

        private void carregaMovimentos(ParametrosCustosDeArmazenagemDTO parametros, Quinzena quinzenaDoPrimeiroMovimento, Dictionary<int, CustoDeArmazenagemBO> custosDic)
        {
            var query = from movimento in Db.GetTable<MovimentoDeEstoque>()
                        where parametros.IdsLocaisDeArmazenagem.Contains(movimento.IdLocal) &&
                            movimento.IdItem == parametros.IdItemDeEstoque &&
                            movimento.DataReferencia >= quinzenaDoPrimeiroMovimento.DataInicial &&
                            movimento.DataReferencia <= parametros.QuinzenaFinal.DataFinal &&
                            movimento.Origem != "Quebra técnica" && movimento.Origem != "Custo quebra técnica"
                        select movimento;

            var grouping = from movimento in query
                           group movimento by new
                           {
                               movimento.IdLocal,
                               movimento.IdItem,
                               movimento.DataReferencia.Value.Year,
                               movimento.DataReferencia.Value.Month,
                               NumeroDaQuinzena = (movimento.DataReferencia.Value.Day <= 15 ? 1 : 2)
                           };

            var agrupado = from grupo in grouping
                           select new
                           {
                               grupo.Key.IdLocal,
                               grupo.Key.IdItem,
                               grupo.Key.Year,
                               grupo.Key.Month,
                               grupo.Key.NumeroDaQuinzena,
                               Entradas = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : 0),
                               Saidas = grupo.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : 0)
                           };

            var lista = agrupado.ToList();
            foreach (var i in lista)
            {
                // The zero-padded fields make a fixed-width key; for example, local 7 and item 42
                // start it with "00700042". Groups without a matching entry are ignored.
                int hash = (i.IdLocal.ToString("000") + i.IdItem.ToString("00000") + i.Year.ToString("0000") + i.Month.ToString("00") + i.NumeroDaQuinzena.ToString("0")).GetHashCode();
                if (custosDic.ContainsKey(hash))
                {
                    CustoDeArmazenagemBO c = custosDic[hash];
                    c.Entradas = (int)i.Entradas;
                    c.Saidas = (int)i.Saidas;
                }
            }

        }

        private void calculaQuebrasTecnicasECustosDeArmazenagem(ParametrosCustosDeArmazenagemDTO parametros, List<CustoDeArmazenagemBO> custos)
        {
            // Each location and item chain is ordered by fortnight. The loop reads QuebraTecnica
            // and Estoque values set for earlier indexes, so this order is required.
            var grupos = custos.GroupBy(custo => new { custo.IdLocalDeArmazenagem, custo.IdItemDeEstoque })
                .Select(grupo => new { grupo.Key.IdLocalDeArmazenagem, grupo.Key.IdItemDeEstoque, Custos = grupo.OrderBy(c => c.Quinzena.ToInteger).ToList() });

            var grps = grupos.ToList();
            foreach (var g in grps)
            {
                for (int i = 0; i < g.Custos.Count; i++)
                {
                    CustoDeArmazenagemBO c = g.Custos[i];
                    // For i = 3, entries come from indexes 0–1, exits from 0–3, and technical loss
                    // from 0–2. The current and the immediately previous fortnight's entries are
                    // left out.
                    int entradasDaQuinzenaAnterior = i < 2 ? 0 : g.Custos.Take(i - 1).Sum(c1 => c1.Entradas);
                    int saidasDaQuinzenaPosterior = g.Custos.Take(i + 1).Sum(c1 => c1.Saidas);
                    int quebrasTecnicas = i < 1 ? 0 : g.Custos.Take(i).Sum(c1 => c1.QuebraTecnica);

                    c.BaseDeCalculo = (entradasDaQuinzenaAnterior - saidasDaQuinzenaPosterior - quebrasTecnicas);
                    // A negative base is clamped to 0, so neither technical loss nor cost goes
                    // negative.
                    if (c.BaseDeCalculo < 0) c.BaseDeCalculo = 0;

                    // Math.Round on decimal uses banker's rounding by default, so 2.5 becomes 2.
                    c.QuebraTecnica = (int)Math.Round((c.BaseDeCalculo) * (parametros.PercentagemDeQuebraTecnica / 100.0m), 0);

                    int estoqueDaQuinzenaAnterior = i < 1 ? 0 : g.Custos[i - 1].Estoque;
                    int quebraTecnicaDaQuinzenaAnterior = i < 1 ? 0 : g.Custos[i - 1].QuebraTecnica;
                    c.Estoque = estoqueDaQuinzenaAnterior + c.Entradas - c.Saidas - quebraTecnicaDaQuinzenaAnterior;

                    // Integer division truncates: a base of 2500 gives 2, and only 2 is multiplied
                    // by TaxaDeArmazenagem.
                    int toneladasParaCalculo = c.BaseDeCalculo / 1000;
                    c.CustoArmazenagem = Decimal.Round((toneladasParaCalculo * parametros.TaxaDeArmazenagem), 2);
                }
            }
        }
    }
}
