/*
 * Builds the initial-balance tree for one company and reference date. Root accounts (no parent)
 * are ordered by Classificacao and each becomes a Saldo filled from the matching balance, if any.
 * Their subordinate accounts are then walked recursively in the same order. Below the root level,
 * leaf accounts that are inactive and have no non-zero debit or credit are dropped. Once the tree
 * is built, the container's Calcula runs over it.
 */
namespace Domain.factory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain.bo;
    using Domain.dto;

    public class SaldosIniciaisIRPFFactory
    {
        public SaldosIniciaisIRPFContainerDTO CriaContainer(int idEmpresa, string nomeDaEmpresa, DateTime dataDeReferencia, IEnumerable<ContaIRPFBO> contas, IEnumerable<SaldoIRPFDTO> saldos)
        {
            // Balances are indexed by account id. ToDictionary throws if two balances share an
            // IdConta, so the input must hold at most one balance per account.
            var saldosDic = saldos.ToDictionary(s => s.IdConta);
            var container = new SaldosIniciaisIRPFContainerDTO
                                {
                                    IdEmpresa = idEmpresa,
                                    NomeDaEmpresa = nomeDaEmpresa,
                                    DataDeReferencia = dataDeReferencia,
                                    Saldos = new List<SaldosIniciaisIRPFContainerDTO.Saldo>()
                                };
            // Roots are never pruned: an inactive root with no balance still appears.
            var contasNivelMaisAlto = contas.Where(c => !c.IdContaMae.HasValue).OrderBy(c => c.Classificacao).ToList();
            foreach (var conta in contasNivelMaisAlto)
            {
                var saldo = this.criaSaldo(conta, saldosDic.ContainsKey(conta.Id) ? saldosDic[conta.Id] : null);
                saldo.Saldos = this.carregaSaldosSubordinados(conta, saldosDic);
                container.Saldos.Add(saldo);
            }
            // Calcula runs only after the whole tree is attached, so it sees every level.
            container.Calcula();
            return container;
        }

        /// <summary>
        /// Copies the account's descriptive fields. When no balance exists, both values stay null
        /// rather than 0, so an empty account is distinguishable from one with explicit zeros.
        /// </summary>
        private SaldosIniciaisIRPFContainerDTO.Saldo criaSaldo(ContaIRPFBO conta, SaldoIRPFDTO saldoIRPF)
        {
            var saldo = new SaldosIniciaisIRPFContainerDTO.Saldo
                            {
                                ContaAtiva = conta.Ativa,
                                Classificacao = conta.Classificacao,
                                CodigoReduzido = conta.CodigoReduzido,
                                Grau = conta.Grau,
                                IdConta = conta.Id,
                                Nome = conta.Nome,
                                ValorCredito = saldoIRPF == null ? null : saldoIRPF.ValorCredito,
                                ValorDebito = saldoIRPF == null ? null : saldoIRPF.ValorDebito
                            };
            return saldo;
        }

        private List<SaldosIniciaisIRPFContainerDTO.Saldo> carregaSaldosSubordinados(ContaIRPFBO conta, IDictionary<int, SaldoIRPFDTO> saldosDic)
        {
            // ContasSubordinadas is enumerated directly, so it must not be null.
            var contasSubordinadas = conta.ContasSubordinadas.OrderBy(c => c.Classificacao).ToList();
            // A leaf yields null, not an empty list. The pruning test below relies on this to
            // recognise leaves.
            if (!contasSubordinadas.Any())
                return null;

            var listaDeSaldos = new List<SaldosIniciaisIRPFContainerDTO.Saldo>();
            foreach (var c in contasSubordinadas)
            {
                var saldo = this.criaSaldo(c, saldosDic.ContainsKey(c.Id) ? saldosDic[c.Id] : null);
                saldo.Saldos = this.carregaSaldosSubordinados(c, saldosDic);
                // A child is skipped only when it is a leaf, inactive, and both its debit and
                // credit are null or 0. For example, an inactive leaf with debit null and credit 0
                // is dropped, while the same leaf marked active is kept. A parent whose children
                // were all dropped gets an empty list rather than null, so it is never pruned
                // itself.
                if (saldo.Saldos == null && ((saldo.ValorDebito == null || saldo.ValorDebito == 0) && (saldo.ValorCredito == null || saldo.ValorCredito == 0)) && !saldo.ContaAtiva)// conta de ultimo nivel que nao pode ser editada
                    continue;
                listaDeSaldos.Add(saldo);
            }
            return listaDeSaldos;
        }
    }
}
