/*
 * Builds a ledger report (RazaoContabil) for one accounting account: header text from the filter,
 * an optional opening balance, the matching entries in date order, running balances and a closing
 * row. MontaRelatorio runs a fixed sequence of private steps, and every step changes the same
 * report object and, in one step, the filter itself. Detalhes starts with two marker rows, the
 * opening row at index 0 and the closing row at index 1. Entries are appended after them, then the
 * closing row is moved to the end, so later steps depend on the opening row being first and the
 * closing row last. Balances are computed credit-positive and negated at the end unless the
 * account's Natureza is CREDORA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;
using Domain.view;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public class RazaoContabilBuilder : BuilderBase
    {
        #region Guts

        /// <summary>
        /// Flat projection of a PartidaContabil row carrying only the fields the opening-balance
        /// sum filters on and adds up.
        /// </summary>
        private class Movimento
        {
            public int IdEmpresa { get; set; }
            public int IdContaContabil { get; set; }
            public int? IdCentroDeCusto { get; set; }
            public DateTime DataReferencia { get; set; }
            public string Natureza { get; set; }
            public bool IsPrevisao { get; set; }
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Builds a new deferred query on each access, so each caller adds its own Where clauses;
        /// nothing runs against the database until the query is enumerated or summed.
        /// </summary>
        private IQueryable<Movimento> QueryMovimento
        {
            get
            {
                return from partida in Db.GetTable<PartidaContabil>()
                       select new Movimento
                                  {
                                      DataReferencia = partida.DataReferencia,
                                      IdCentroDeCusto = partida.IdCentroDeCusto,
                                      IdContaContabil = partida.IdContaContabil,
                                      IdEmpresa = partida.IdEmpresa,
                                      IsPrevisao = partida.IsPrevisao,
                                      Natureza = partida.Natureza,
                                      Valor = partida.Valor
                                  };
            }
        }

        #endregion Guts

        /// <summary>
        /// Step order matters. The header is filled before ajustaFiltro, so it shows the filter as
        /// received, and ajustaFiltro must precede the queries it narrows. The closing row is moved
        /// last before running balances are computed, and the sign flip comes after all balances
        /// exist. Without both flags the opening balance stays at the 0 set by inicializa.
        /// </summary>
        public RazaoContabil MontaRelatorio(FiltroDoRazaoContabil filtro)
        {
            var razao = new RazaoContabil();

            inicializa(razao);
            carregaCabecalho(razao, filtro);
            ajustaFiltro(razao, filtro);
            if (filtro.ConsiderarSaldoInicial && filtro.ConsiderarDataInicial)
            {
                recuperaECarregaSaldoInicial(razao, filtro);
            }
            carregaDetalhes(razao, filtro);
            calculaSaldoFinal(razao);
            calculaSaldosDosDetalhes(razao);
            inverteSinal(razao, filtro);

            return razao;
        }

        /// <summary>
        /// Seeds the two marker rows; the opening row must stay at index 0 because
        /// calculaSaldosDosDetalhes starts from it, while the closing row is found later by its
        /// IsSaldoFinal flag.
        /// </summary>
        private void inicializa(RazaoContabil razao)
        {
            razao.Detalhes = new List<RazaoContabil.Detail>();
            razao.Detalhes.Add(new RazaoContabil.Detail { IsSaldoInicial = true, Descricao = "Saldo inicial", ValorSaldo = 0 });
            razao.Detalhes.Add(new RazaoContabil.Detail { IsSaldoFinal = true, Descricao = "Totais/Saldo final", ValorDebito = 0, ValorCredito = 0, ValorSaldo = 0 });
        }

        private void carregaCabecalho(RazaoContabil razao, FiltroDoRazaoContabil filtro)
        {
            // IdContaContabil.Value throws when the filter has no account, so an account id is a
            // precondition of the whole report.
            var contaContabil = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil.Value);
            razao.DescricaoDaContaContabil = string.Format("{0} ({1})", contaContabil.Nome, contaContabil.CodigoReduzido);
            razao.ContaExigeCentroDeCustos = contaContabil.ExigeCentroDeCustos;
            razao.ContaExigeUnidadeDeNegocios = contaContabil.ExigeUnidadeDeNegocios;

            var listaDeEmpresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);
            var nomesDasEmpresas = listaDeEmpresas.Select(empresa => empresa.Nome).ToList();
            razao.NomesDasEmpresas = nomesDasEmpresas.FromList(", ");

            // An empty id list means no restriction and is shown as Qualquer; more than four names
            // are cut to the first four plus " ...", e.g. six centres show four names and the
            // ellipsis.
            if (!filtro.IdsCentrosDeCustos.Any())
            {
                razao.NomesDosCentrosDeCustos = "Qualquer";
            }
            else
            {
                var listaDeCentrosDeCustos = new CentroDeCustoDAO().Lista(filtro.IdsCentrosDeCustos);
                var nomesDosCentrosDeCustos = listaDeCentrosDeCustos.Select(centro => centro.Nome).ToList();
                if (nomesDosCentrosDeCustos.Count() <= 4)
                {
                    razao.NomesDosCentrosDeCustos = nomesDosCentrosDeCustos.FromList(", ");
                }
                else
                {
                    nomesDosCentrosDeCustos = nomesDosCentrosDeCustos.Take(4).ToList();
                    razao.NomesDosCentrosDeCustos = nomesDosCentrosDeCustos.FromList(", ") + " ...";
                }
            }

            if (!filtro.IdsUnidadesDeNegocios.Any())
            {
                razao.NomesDasUnidadesDeNegocios = "Qualquer";
            }
            else
            {
                var listaDeUnidadesDeNegocios = new UnidadeDeNegocioRepository().ListaUnidades(filtro.IdsUnidadesDeNegocios);
                var nomesDasUnidadesDeNegocios = listaDeUnidadesDeNegocios.Select(unidade => unidade.Nome).ToList();
                if (nomesDasUnidadesDeNegocios.Count() <= 4)
                {
                    razao.NomesDasUnidadesDeNegocios = nomesDasUnidadesDeNegocios.FromList(", ");
                }
                else
                {
                    nomesDasUnidadesDeNegocios = nomesDasUnidadesDeNegocios.Take(4).ToList();
                    razao.NomesDasUnidadesDeNegocios = nomesDasUnidadesDeNegocios.FromList(", ") + " ...";
                }
            }

            if (!filtro.IdsAnosAgricolas.Any())
            {
                razao.NomesDosAnosAgricolas = "Qualquer";
            }
            else
            {
                // Unlike centres and units, agricultural years are listed in full with no
                // four-name cap.
                var listaDeAnosAgricolas = new AnoAgricolaRepository().ListaAnos(filtro.IdsAnosAgricolas);
                var nomesDosAnosAgricolas = listaDeAnosAgricolas.Select(ano => ano.AnoFormatado).ToList();
                razao.NomesDosAnosAgricolas = nomesDosAnosAgricolas.FromList(", ");
            }

            // Each end shows its date as dd/MM/yyyy only when its flag is set, otherwise
            // Indeterminado, so an open start with a set end reads "Indeterminado a " followed by
            // the end date.
            razao.Periodo = (filtro.ConsiderarDataInicial ? filtro.DataInicial.Date.ToString("dd/MM/yyyy") : "Indeterminado") + " a " + (filtro.ConsiderarDataFinal ? filtro.DataFinal.Date.ToString("dd/MM/yyyy") : "Indeterminado");
            razao.IncluirPrevisoes = filtro.IncluirPrevisoes ? "Sim" : "Não";
        }

        /// <summary>
        /// Clears filters the account does not use so later queries ignore them: cost centres and
        /// business units each when the account does not require them, agricultural years only when
        /// it requires neither.
        /// </summary>
        private void ajustaFiltro(RazaoContabil razao, FiltroDoRazaoContabil filtro)
        {
            if (!razao.ContaExigeCentroDeCustos)
            {
                filtro.IdsCentrosDeCustos = new List<int>();
            }
            if (!razao.ContaExigeUnidadeDeNegocios)
            {
                filtro.IdsUnidadesDeNegocios = new List<int>();
            }
            if ((!razao.ContaExigeCentroDeCustos) && (!razao.ContaExigeUnidadeDeNegocios))
            {
                filtro.IdsAnosAgricolas = new List<int>();
            }
        }

        /// <summary>
        /// The opening balance is the signed sum of postings strictly before DataInicial, credits
        /// positive and debits negative; carregaDetalhes uses &gt;= DataInicial, so no day is
        /// counted twice. Only company, account, date, cost centre and forecast filters apply here.
        /// </summary>
        private void recuperaECarregaSaldoInicial(RazaoContabil razao, FiltroDoRazaoContabil filtro)
        {
            var query = QueryMovimento;

            query = query.Where(m => filtro.IdsEmpresas.Contains(m.IdEmpresa));
            query = query.Where(m => m.IdContaContabil == filtro.IdContaContabil);
            query = query.Where(m => m.DataReferencia < filtro.DataInicial);

            if (filtro.IdsCentrosDeCustos.Any())
            {
                // Postings without a cost centre are excluded whenever centres are filtered.
                query = query.Where(m => m.IdCentroDeCusto != null && filtro.IdsCentrosDeCustos.Contains(m.IdCentroDeCusto.Value));
            }

            if (!filtro.IncluirPrevisoes)
            {
                query = query.Where(m => !m.IsPrevisao);
            }

            // Any exception from the sum, including one a SQL provider can raise when no row
            // matches and SUM yields NULL, leaves the opening balance at 0.
            try
            {
                razao.SaldoInicial.ValorSaldo = query.Sum(m => m.Natureza == "DEBITO" ? -m.Valor : m.Valor);
            }
            catch (Exception)
            {
                razao.SaldoInicial.ValorSaldo = 0;
            }
        }

        private void carregaDetalhes(RazaoContabil razao, FiltroDoRazaoContabil filtro)
        {
            var query = Db.GetTable<ViewRazao>().Where(lancamento => lancamento.IdContaContabil == filtro.IdContaContabil && filtro.IdsEmpresas.Contains(lancamento.IdEmpresa));
            if (!filtro.IncluirPrevisoes)
            {
                query = query.Where(c => !c.IsPrevisao);
            }
            if (!filtro.IncluirRateios)
            {
                // Unless IncluirRateios is set, entries whose Origem is either allocation kind are
                // dropped.
                query = query.Where(c => c.Origem != "Rateio" && c.Origem != "RateioPorCapacidade");
            }
            if (filtro.IdsCentrosDeCustos.Any())
            {
                query = query.Where(c => filtro.IdsCentrosDeCustos.Contains(c.IdCentroDeCusto.Value));
            }
            if (filtro.IdsUnidadesDeNegocios.Any())
            {
                // Entries with no business unit pass only when
                // IncluirLancamentosSemUnidadeDefinida is set.
                query = query.Where(c => filtro.IdsUnidadesDeNegocios.Contains(c.IdUnidadeDeNegocio.Value) || (c.IdUnidadeDeNegocio == null && filtro.IncluirLancamentosSemUnidadeDefinida));
            }
            if (filtro.IdsAnosAgricolas.Any())
            {
                query = query.Where(c => filtro.IdsAnosAgricolas.Contains(c.IdAnoAgricola));
            }
            if (filtro.ConsiderarDataInicial)
            {
                query = query.Where(c => c.DataReferencia >= filtro.DataInicial);
            }
            if (filtro.ConsiderarDataFinal)
            {
                query = query.Where(c => c.DataReferencia <= filtro.DataFinal);
            }

            // A client/supplier id of 0 or less means no restriction.
            if (filtro.IdClienteFornecedor > 0)
                query = query.Where(c => c.IdClienteFornecedor == filtro.IdClienteFornecedor);

            // The link filter applies only when both the link type and the id list are given.
            if (filtro.TipoDeVinculo != null && filtro.IdsVinculos != null)
            {
                query = query.Where(c => c.TipoDeVinculo == filtro.TipoDeVinculo);
                query = query.Where(c => filtro.IdsVinculos.Contains(c.IdVinculo.Value));
            }

            // Inner join with AnoAgricola: an entry whose IdAnoAgricola matches no year is left
            // out. Ordering by date then entry id gives a fixed sequence for the running balances.
            var queryComAnoAgricola = query
                    .Join(
                        Db.GetTable<AnoAgricola>(),
                        razaoContabil => razaoContabil.IdAnoAgricola,
                        anoAgricola => anoAgricola.Id,
                        (razaoContabil, anoAgricola) => new
                        {
                            razaoContabil,
                            anoAgricola
                        }
                    )
                    .OrderBy(item => item.razaoContabil.DataReferencia)
                    .ThenBy(item => item.razaoContabil.IdLancamento);

            // Each entry fills one side: debit when Natureza is DEBITO, credit when CREDITO, the
            // other side null; any other value leaves both null.
            var detalhes = queryComAnoAgricola.Select(c => new RazaoContabil.Detail
            {
                IdMovimentacao = c.razaoContabil.IdLancamento.Formatted("#"),
                Data = c.razaoContabil.DataReferencia,
                Descricao = c.razaoContabil.Historico,
                Documento = c.razaoContabil.NumeroDocumento,
                CaptionDoAnoAgricola = c.anoAgricola.AnoFormatado,
                ValorDebito = c.razaoContabil.Natureza == "DEBITO" ? c.razaoContabil.Valor : default(Nullable<decimal>),
                ValorCredito = c.razaoContabil.Natureza == "CREDITO" ? c.razaoContabil.Valor : default(Nullable<decimal>)
            });

            // Appended after the two marker rows, so the closing row sits at index 1 until
            // calculaSaldoFinal moves it.
            foreach (var detalhe in detalhes)
            {
                razao.Detalhes.Add(detalhe);
            }
        }

        private void calculaSaldoFinal(RazaoContabil razao)
        {
            var saldoInicial = razao.Detalhes.SingleOrDefault(c => c.IsSaldoInicial);
            var saldoFinal = razao.Detalhes.SingleOrDefault(c => c.IsSaldoFinal);
            // The sums cover every row, markers included; the closing row's own values are still 0
            // here, so they add nothing.
            saldoFinal.ValorDebito = razao.Detalhes.Sum(c => c.ValorDebito);
            saldoFinal.ValorCredito = razao.Detalhes.Sum(c => c.ValorCredito);
            // Example: opening 100, debits 30 and credits 50 give 100 - 30 + 50 = 120.
            saldoFinal.ValorSaldo = saldoInicial.ValorSaldo - saldoFinal.ValorDebito + saldoFinal.ValorCredito;
            // Remove then Add moves the closing row to the end of the list.
            razao.Detalhes.Remove(saldoFinal);
            razao.Detalhes.Add(saldoFinal);
        }

        private void calculaSaldosDosDetalhes(RazaoContabil razao)
        {
            // Walks from the first entry to the row before the closing one, each balance being the
            // previous row's minus its debit plus its credit; e.g. opening 100, a debit of 30
            // gives 70, then a credit of 50 gives 120, matching the closing row's separate total.
            for (var i = 1; i < razao.Detalhes.Count() - 1; ++i)
            {
                var anterior = razao.Detalhes[i - 1];
                var atual = razao.Detalhes[i];
                atual.ValorSaldo = anterior.ValorSaldo - (atual.ValorDebito ?? 0) + (atual.ValorCredito ?? 0);
            }
        }

        /// <summary>
        /// For any account whose Natureza is not CREDORA, every row's balance, opening and closing
        /// included, is negated so it reads debit-positive; debit and credit columns keep their
        /// sign.
        /// </summary>
        private void inverteSinal(RazaoContabil razao, FiltroDoRazaoContabil filtro)
        {
            var contaContabil = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil.Value);
            if (contaContabil.Natureza == "CREDORA")
            {
                return;
            }

            foreach (var item in razao.Detalhes)
            {
                item.ValorSaldo = -item.ValorSaldo;
            }
        }
    }
}
