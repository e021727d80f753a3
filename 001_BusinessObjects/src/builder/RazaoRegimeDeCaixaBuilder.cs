/*
 * Builds a cash-basis ledger report for one accounting account. MontaRazao creates an empty
 * RazaoRegimeDeCaixa and runs a fixed chain of steps on it: header text, detail lines, opening and
 * closing rows, running balances, then a sign flip that depends on the account's nature. Every
 * step mutates the same razao object, and the order matters. The running-balance loop expects the
 * opening row at index 0 and the closing row last, and the sign flip must come after all balances
 * are computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain;
using BusinessObjects.repository;
using RENRAVO.Infra.TypeExtension;
using System.Linq.Expressions;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class RazaoRegimeDeCaixaBuilder : BuilderBase
    {
        public RazaoRegimeDeCaixa MontaRazao(RazaoRegimeDeCaixa.Filtro filtro)
        {
            var razao = new RazaoRegimeDeCaixa();

            carregaCabecalho(razao, filtro);
            carregaDetalhes(razao, filtro);
            calculaSaldoFinal(razao);
            calculaSaldosDosDetalhes(razao);
            inverteSinal(razao, filtro);

            return razao;
        }

        /// <summary>
        /// Fills the descriptive header fields. It throws if the account does not exist or no
        /// company is selected. Each name list shows up to three names; beyond that it shows only
        /// the first name followed by "e outras".
        /// </summary>
        private void carregaCabecalho(RazaoRegimeDeCaixa razao, RazaoRegimeDeCaixa.Filtro filtro)
        {
            var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);
            if (conta == null)
            {
                throw new Exception("Conta contábil não encontrada!");
            }

            razao.DescricaoDaContaContabil = string.Format("{0} - {1} ({2})", conta.Classificacao, conta.Nome, conta.CodigoReduzido);

            if(!filtro.IdsEmpresas.Any())
            {
                throw new Exception("Nenhuma empresa selecionada!");
            }

            var empresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);

            // The count is taken from the companies actually returned, not from the requested ids.
            // With five companies found, the result is "Name1 e outras".
            if (empresas.Count <= 3)
            {
                var nomesEmpresas = empresas.Select(e => e.Nome).ToList();
                razao.NomesDasEmpresas = nomesEmpresas.FromList(", ");
            }
            else
            {
                var nomeEmpresa = empresas.Select(e => e.Nome).FirstOrDefault();
                razao.NomesDasEmpresas = string.Format("{0} e outras", nomeEmpresa);
            }

            if(filtro.IdsUnidadesDeNegocios.Any())
            {
                var unidades = new UnidadeDeNegocioRepository().ListaUnidades();

                if (filtro.IdsUnidadesDeNegocios.Count <= 3)
                {
                    var nomesUnidades = unidades.Where(e => filtro.IdsUnidadesDeNegocios.Contains(e.Id)).Select(e => e.Nome).ToList();
                    razao.NomesDasUnidadesDeNegocios = nomesUnidades.FromList(", ");
                }
                else
                {
                    // This looks up the first selected id. If that id is missing from the list,
                    // the name is null and string.Format renders the text as " e outras".
                    var nomeUnidade = unidades.Where(e => e.Id == filtro.IdsUnidadesDeNegocios.First()).Select(e => e.Nome).FirstOrDefault();
                    razao.NomesDasUnidadesDeNegocios = string.Format("{0} e outras", nomeUnidade);
                }
            }

            if(filtro.IdsCentrosDeCustos.Any())
            {
                if (filtro.IdsCentrosDeCustos.Count <= 3)
                {
                    var nomesCentrosDeCustos = Db.GetTable<CentroDeCusto>().Where(e => filtro.IdsCentrosDeCustos.Contains(e.Id)).Select(e => e.Nome).ToList();
                    razao.NomesDosCentrosDeCustos = nomesCentrosDeCustos.FromList(", ");
                }
                else
                {
                    var nomeCentroDeCusto = Db.GetTable<CentroDeCusto>().Where(e => e.Id == filtro.IdsCentrosDeCustos.First()).Select(e => e.Nome).FirstOrDefault();
                    razao.NomesDosCentrosDeCustos = string.Format("{0} e outras", nomeCentroDeCusto);
                }
            }

            // When a date flag is off, the text "qualquer data" replaces that date, so the period
            // reads "De qualquer data a ...".
            var campoDataInicial = filtro.ConsiderarDataInicial ? filtro.DataInicial.ToString("dd/MM/yyyy") : "qualquer data";
            var campoDataFinal = filtro.ConsiderarDataFinal ? filtro.DataFinal.ToString("dd/MM/yyyy") : "qualquer data";

            razao.Periodo = string.Format("De {0} a {1}", campoDataInicial, campoDataFinal);
        }

        private void calculaSaldoFinal(RazaoRegimeDeCaixa razao)
        {
            // The opening row always starts with a zero balance and goes first. The closing row is
            // appended after every detail line.
            razao.Detalhes.Insert(0, new RazaoRegimeDeCaixa.Detalhe { IsSaldoInicial = true, Historico = "Saldo inicial", ValorSaldo = 0 });
            razao.Detalhes.Add(new RazaoRegimeDeCaixa.Detalhe { IsSaldoFinal = true, Historico = "Totais/Saldo final", ValorDebito = 0, ValorCredito = 0, ValorSaldo = 0 });

            var saldoInicial = razao.Detalhes.SingleOrDefault(c => c.IsSaldoInicial);
            var saldoFinal = razao.Detalhes.SingleOrDefault(c => c.IsSaldoFinal);

            // Nullable Sum skips null values, so rows without a debit or credit contribute nothing
            // to the totals.
            saldoFinal.ValorDebito = razao.Detalhes.Sum(c => c.ValorDebito);
            saldoFinal.ValorCredito = razao.Detalhes.Sum(c => c.ValorCredito);
            // Debits lower the balance and credits raise it. For example, an opening balance of 0
            // with debits of 100 and credits of 30 gives -70.
            saldoFinal.ValorSaldo = saldoInicial.ValorSaldo - saldoFinal.ValorDebito + saldoFinal.ValorCredito;

            razao.Detalhes.Remove(saldoFinal);
            razao.Detalhes.Add(saldoFinal);
        }

        private void calculaSaldosDosDetalhes(RazaoRegimeDeCaixa razao)
        {
            // The loop skips index 0 (the opening row) and the last index (the closing row), so
            // the closing balance from calculaSaldoFinal is kept. For example, after a 100 debit
            // the balance becomes 0 - 100 = -100; a following 30 credit then gives -70.
            for (int i = 1; i < razao.Detalhes.Count() - 1; i++)
            {
                var anterior = razao.Detalhes[i - 1];
                var atual = razao.Detalhes[i];

                atual.ValorSaldo = anterior.ValorSaldo - (atual.ValorDebito ?? 0) + (atual.ValorCredito ?? 0);
            }
        }

        /// <summary>
        /// The account is queried again here. For any nature other than exactly "CREDORA", every
        /// balance is negated, including the opening and closing rows, so a debit-heavy account
        /// shows positive balances.
        /// </summary>
        private void inverteSinal(RazaoRegimeDeCaixa razao, RazaoRegimeDeCaixa.Filtro filtro)
        {
            var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);
            
            if (conta.Natureza == "CREDORA")
            {
                return;
            }

            foreach (var detalhe in razao.Detalhes)
            {
                detalhe.ValorSaldo = -detalhe.ValorSaldo;
            }
        }
    }
}
