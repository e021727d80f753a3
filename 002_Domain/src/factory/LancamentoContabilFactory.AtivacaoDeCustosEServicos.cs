/*
 * Builds double-entry accounting entries (LancamentoContabilBO holding Partida lines) for
 * activating a crop's costs and for the adjustments that follow, and for the revenue and taxes of
 * a service invoice. Each method checks the accounts it needs and throws a plain Exception when
 * one is missing. It then fills a header dated on the given day and appends debit and credit
 * partidas. The four activation methods post against the crop's formation account
 * (IdContaCulturasEmFormacao), and each line they add there offsets the other lines. The two
 * invoice methods read the same NotaFiscalDeServicos, skip taxes in DELETED state and resolve tax
 * setups and accounts through the dictionaries passed in.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.service;
using Domain.type;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Posts each nonzero total on its own account with the sign flipped and offsets the sums
        /// on the formation account. Example: totals +100 on A and -30 on B give A credit 100, B
        /// debit 30, formation debit 100 and formation credit 30. Debits and credits both come to
        /// 130, and Valor is 130. An empty totals yields no partidas and Valor 0.
        /// </summary>
        public LancamentoContabilBO CriaAtivacaoDeCustos(DateTime dataReferencia, AtivacaoDeCustos ativacao,
            AnoAgricolaBO anoAgricolaBO, Cultura cultura, IEnumerable<ValorContabilDTO> totais)
        {
            // Value is read later with .Value, so a null id has to be stopped here. Zero is also
            // rejected, and any other id passes.
            if (!cultura.IdContaCulturasEmFormacao.HasValue || cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception(string.Format("Conta contábil de culturas em formação não atribuída para {0}!", cultura.Nome));

            // Positive and negative totals are kept apart rather than netted, so the formation
            // account gets one debit and one credit line instead of a single net line.
            var valorDebito = totais.Where(t => t.Valor > 0).Select(t => t.Valor).Sum();
            var valorCredito = totais.Where(t => t.Valor < 0).Select(t => -t.Valor).Sum();

            // SpecifyKind only relabels the truncated date as UTC and does not shift the clock.
            // Valor adds both sides, so it is the gross movement, not the net.
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.SpecifyKind(dataReferencia.Date, DateTimeKind.Utc),
                Historico = string.Format("ATIVAÇÃO DOS CUSTOS DE {0} - {1}", cultura.Nome, anoAgricolaBO.AnoFormatado),
                IdAnoAgricola = anoAgricolaBO.Id,
                IdEmpresa = ativacao.IdEmpresa,
                IdOrigem = ativacao.Id,
                Origem = "Ativação de custos",
                IsTransferenciaDeSaldo = false,
                Valor = valorDebito + valorCredito,
            };

            foreach (var item in totais)
            {
                // Zero totals are skipped, so no partida is created with both sides null.
                if (item.Valor == 0)
                    continue;

                // A positive total becomes a credit and a negative one a debit of its absolute
                // value. The formation lines added below take the opposite side.
                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = item.IdContaContabil,
                    ValorDebito = item.Valor < 0 ? (decimal?)-item.Valor : null,
                    ValorCredito = item.Valor > 0 ? (decimal?)item.Valor : null,
                };

                lancamento.Partidas.Add(partida);
            }

            // Each formation line is added only when its side is nonzero, so a one-signed set of
            // totals yields a single formation line.
            if (valorDebito != 0)
            {
                var partidaDebito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                    ValorDebito = valorDebito
                };

                lancamento.Partidas.Add(partidaDebito);
            }

            if (valorCredito != 0)
            {
                var partidaCredito = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                    ValorCredito = valorCredito
                };

                lancamento.Partidas.Add(partidaCredito);
            }

            return lancamento;
        }

        /// <summary>
        /// Moves the summed adjustment between the formation account and the accounting account of
        /// each stock item's group. The values are paired with the balances by position. Example:
        /// adjustments +50 and -20 give ajuste 30, a formation credit of 30, a debit of 50 on the
        /// first group and a credit of 20 on the second.
        /// </summary>
        public LancamentoContabilBO CriaAjusteFinanceiroDeEstoque(int idEmpresa, DateTime dataReferencia,
            AnoAgricolaBO anoAgricolaBO, Cultura cultura, IEnumerable<SaldoDeEstoqueBO> saldosDeEstoque,
            List<decimal> valoresDosAjustes, int idOrigem, Dictionary<int, ItemDeEstoqueBO> itensDeEstoque, Dictionary<int, GrupoDeEstoqueBO> gruposDeEstoque)
        {
            if (!cultura.IdContaCulturasEmFormacao.HasValue || cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception(string.Format("Conta contábil de culturas em formação não atribuída para {0}!", cultura.Nome));

            // The net of all adjustments decides which side the formation line takes. Valor stores
            // its absolute value.
            var ajuste = valoresDosAjustes.Sum();

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.SpecifyKind(dataReferencia.Date, DateTimeKind.Utc),
                Historico = string.Format("AJUSTE DE CUSTO MÉDIO DE {0} - {1} (ATIVAÇÃO DOS CUSTOS)", cultura.Nome, anoAgricolaBO.AnoFormatado),
                IdAnoAgricola = anoAgricolaBO.Id,
                IdEmpresa = idEmpresa,
                IdOrigem = idOrigem,
                Origem = "Ativação de custos",
                IsTransferenciaDeSaldo = true,
                Valor = Math.Abs(ajuste),
            };

            // When ajuste is zero, both sides stay null, but the partida is still added.
            var partidaCultura = new LancamentoContabilBO.Partida
            {
                IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                ValorDebito = ajuste < 0 ? -ajuste : (decimal?)null,
                ValorCredito = ajuste > 0 ? ajuste : (decimal?)null
            };

            lancamento.Partidas.Add(partidaCultura);

            // valoresDosAjustes[i] must exist for every balance, or the indexer throws. Extra
            // values beyond the balance count still count toward ajuste.
            for (int i = 0; i < saldosDeEstoque.Count(); i++)
            {
                var saldoDeEstoque = saldosDeEstoque.ElementAt(i);
                var valor = valoresDosAjustes[i];

                // An item or group that is missing from the dictionaries aborts the whole entry
                // instead of skipping that balance.
                if (!itensDeEstoque.ContainsKey(saldoDeEstoque.IdItem))
                    throw new Exception("Item de estoque não localizado!");

                var itemDeEstoque = itensDeEstoque[saldoDeEstoque.IdItem];

                if (!gruposDeEstoque.ContainsKey(itemDeEstoque.IdGrupo))
                    throw new Exception("Grupo de estoque não localizado!");

                var grupoDeEstoque = gruposDeEstoque[itemDeEstoque.IdGrupo];

                // Signs are the reverse of the formation line. A positive adjustment debits the
                // group account, and a zero one leaves both sides null.
                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = grupoDeEstoque.IdContaContabil,
                    ValorDebito = valor > 0 ? valor : (decimal?)null,
                    ValorCredito = valor < 0 ? -valor : (decimal?)null
                };

                lancamento.Partidas.Add(partida);
            }

            return lancamento;
        }

        /// <summary>
        /// Moves valor between the formation account and the CMV account, splitting it across the
        /// sales in proportion to quantity sold, with each share tagged with its sale's business
        /// unit.
        /// </summary>
        public LancamentoContabilBO CriaAjusteDeCmv(DateTime dataReferencia, AnoAgricolaBO anoAgricolaBO, Cultura cultura,
            decimal valor, IEnumerable<VendaDTO> vendas, int idOrigem)
        {
            if (!cultura.IdContaCulturasEmFormacao.HasValue || cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception(string.Format("Conta contábil de culturas em formação não atribuída para {0}!", cultura.Nome));

            if (!cultura.IdContaCmv.HasValue || cultura.IdContaCmv == 0)
                throw new Exception(string.Format("Conta contábil de CMV não atribuída para {0}!", cultura.Nome));

            // quantidadeTotal is the divisor for every share. If it is zero and valor is nonzero,
            // the decimal division throws DivideByZeroException.
            var quantidadeTotal = vendas.Select(c => c.Quantidade).Sum();

            // vendas.First() throws on an empty sequence, so at least one sale is required. The
            // company is taken from the first sale only.
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.SpecifyKind(dataReferencia.Date, DateTimeKind.Utc),
                Historico = string.Format("AJUSTE DE CMV DE {0} - {1}", cultura.Nome, anoAgricolaBO.AnoFormatado),
                IdAnoAgricola = anoAgricolaBO.Id,
                IdEmpresa = vendas.First().IdEmpresa,
                IdOrigem = idOrigem,
                Origem = "Ativação de custos",
                IsTransferenciaDeSaldo = true,
                Valor = Math.Abs(valor),
            };

            // A positive valor credits the formation account and is debited to CMV below. A
            // negative one runs the other way.
            var partidaCultura = new LancamentoContabilBO.Partida
            {
                IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                ValorDebito = valor < 0 ? -valor : (decimal?)null,
                ValorCredito = valor > 0 ? valor : (decimal?)null
            };

            lancamento.Partidas.Add(partidaCultura);

            foreach (var venda in vendas)
            {
                // Each share is rounded to two places with decimal.Round's default
                // midpoint-to-even rule. Example: valor 100 over quantities 1 and 2 gives 33.33
                // and 66.67. When valor is zero, neither branch divides and both sides are null.
                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = cultura.IdContaCmv.Value,
                    IdUnidadeDeNegocios = venda.IdUnidadeDeNegocio,
                    ValorDebito = valor > 0 ? decimal.Round((valor * venda.Quantidade) / quantidadeTotal, 2) : (decimal?)null,
                    ValorCredito = valor < 0 ? decimal.Round((-valor * venda.Quantidade) / quantidadeTotal, 2) : (decimal?)null
                };

                lancamento.Partidas.Add(partida);
            }

            return lancamento;
        }

        /// <summary>
        /// Signs run opposite to the stock and CMV adjustments. Here a positive valor debits the
        /// formation account and credits profit and loss. A negative one credits the formation
        /// account for its absolute value.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeLucrosEPerdas(DateTime dataReferencia, AnoAgricolaBO anoAgricolaBO, Cultura cultura,
            decimal valor, int idEmpresa, int idOrigem, ContaContabilDTO contaLucrosEPerdas)
        {
            if (!cultura.IdContaCulturasEmFormacao.HasValue || cultura.IdContaCulturasEmFormacao == 0)
                throw new Exception(string.Format("Conta contábil de culturas em formação não atribuída para {0}!", cultura.Nome));

            // This is checked after the formation account, so a crop with no formation account
            // reports that error first.
            if (contaLucrosEPerdas == null)
                throw new Exception("Conta de lucros e perdas não atribuída!");

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.SpecifyKind(dataReferencia.Date, DateTimeKind.Utc),
                Historico = string.Format("AJUSTE DE ATIVAÇÃO DE CUSTOS DE {0} - {1}", cultura.Nome, anoAgricolaBO.AnoFormatado),
                IdAnoAgricola = anoAgricolaBO.Id,
                IdEmpresa = idEmpresa,
                IdOrigem = idOrigem,
                Origem = "Ativação de custos",
                IsTransferenciaDeSaldo = true,
                Valor = Math.Abs(valor),
            };

            var partidaCultura = new LancamentoContabilBO.Partida
            {
                IdContaContabil = cultura.IdContaCulturasEmFormacao.Value,
                ValorDebito = valor > 0 ? valor : (decimal?)null,
                ValorCredito = valor < 0 ? -valor : (decimal?)null
            };

            lancamento.Partidas.Add(partidaCultura);

            var partidaLucros = new LancamentoContabilBO.Partida
            {
                IdContaContabil = contaLucrosEPerdas.Id,
                ValorDebito = valor < 0 ? -valor : (decimal?)null,
                ValorCredito = valor > 0 ? valor : (decimal?)null
            };

            lancamento.Partidas.Add(partidaLucros);

            return lancamento;
        }

        /// <summary>
        /// Debits the client for the net invoice amount and each retained tax for its retained
        /// value. It credits revenue per account, business unit and contract. Valor is the gross
        /// total.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeReceita(NotaFiscalDeServicos nota, ClienteFornecedorBO cliente,
            Dictionary<int, Imposto> impostos, Dictionary<int, ContaContabilBO> contasContabeis)
        {
            if (!cliente.IdContaCliente.HasValue)
                throw new Exception("Cliente sem vinculação a conta contábil. Verificar cadastro!");

            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.SpecifyKind(nota.DataDeEmissao.Date, DateTimeKind.Utc),
                Historico = string.Format("SERVIÇOS PRESTADOS A {0} NF {1}", nota.NomeDoCliente, nota.NumeroDaNota),
                IdAnoAgricola = nota.IdAnoAgricola,
                IdEmpresa = nota.IdEmpresa,
                IdOrigem = nota.Id,
                NumeroDocumento = string.Format("NF {0}", nota.NumeroDaNota),
                Origem = "NotaFiscalDeServicosReceita",
                Valor = nota.ValorTotalBruto,
            };

            // The client line carries only a debit. That keeps it, like the retention lines, out
            // of the credit-only match used to merge revenues below.
            var partidaCliente = new LancamentoContabilBO.Partida
            {
                IdClienteFornecedor = nota.IdCliente,
                IdContaContabil = cliente.IdContaCliente.Value,
                ValorDebito = nota.ValorTotalLiquido
            };

            lancamento.Partidas.Add(partidaCliente);

            foreach (var imposto in nota.Impostos)
            {
                // Deleted taxes and taxes with nothing retained produce no line.
                if (imposto.State == State.DELETED || imposto.ValorRetido == 0)
                    continue;

                // A tax id absent from impostos throws KeyNotFoundException from the indexer,
                // before the retention-account check.
                var cadastroImposto = impostos[imposto.IdImposto];

                if (!cadastroImposto.IdContaContabilRetencao.HasValue)
                    throw new Exception(string.Format("A conta para débito da retenção de {0} não foi definida no cadastro de impostos!", imposto.NomeDoImposto));

                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = cadastroImposto.IdContaContabilRetencao.Value,
                    ValorDebito = imposto.ValorRetido
                };

                lancamento.Partidas.Add(partida);
            }

            foreach (var receita in nota.Receitas)
            {
                // A revenue whose account, unit and contract equal an existing credit line's
                // stored values is added to that line instead of creating a new one.
                var partidaReceita = lancamento.Partidas.Where(p => p.ValorCredito.HasValue &&
                    p.IdContaContabil == receita.IdContaContabil && p.IdUnidadeDeNegocios == receita.IdUnidadeDeNegocio && p.IdVinculo == receita.IdContrato).FirstOrDefault();

                if (partidaReceita != null)
                {
                    partidaReceita.ValorCredito = partidaReceita.ValorCredito + receita.Valor;
                    continue;
                }

                var contaContabil = contasContabeis[receita.IdContaContabil];

                // When the account requires a business unit, the line carries the unit and
                // IdClienteFornecedor 0. Otherwise, it carries no unit and the invoice's client. A
                // contract, if present, is linked as "Contrato de serviços".
                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = receita.IdContaContabil,
                    IdUnidadeDeNegocios = contaContabil.ExigeUnidadeDeNegocios ? receita.IdUnidadeDeNegocio : (int?)null,
                    IdClienteFornecedor = contaContabil.ExigeUnidadeDeNegocios ? 0 : nota.IdCliente,
                    ValorCredito = receita.Valor,
                    TipoDeVinculo = receita.IdContrato.HasValue ? "Contrato de serviços" : null,
                    IdVinculo = receita.IdContrato,
                };

                lancamento.Partidas.Add(partida);
            }

            return lancamento;
        }

        /// <summary>
        /// Spreads each tax's amount due over the invoice's revenues as debits and then credits
        /// each tax in full on its own credit account. Debits are balanced against the total before
        /// the credits are added.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeImpostos(NotaFiscalDeServicos nota, Dictionary<int, Imposto> impostos,
            Dictionary<int, ContaContabilBO> contasContabeis)
        {
            // Valor sums ValorDevido over all non-deleted taxes. Zero-valued taxes are included
            // here but add nothing.
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = DateTime.SpecifyKind(nota.DataDeEmissao.Date, DateTimeKind.Utc),
                Historico = string.Format("IMPOSTOS SOBRE SERVIÇOS PRESTADOS A {0} NF {1}", nota.NomeDoCliente, nota.NumeroDaNota),
                IdAnoAgricola = nota.IdAnoAgricola,
                IdEmpresa = nota.IdEmpresa,
                IdOrigem = nota.Id,
                NumeroDocumento = string.Format("NF {0}", nota.NumeroDaNota),
                Origem = "NotaFiscalDeServicosImpostos",
                Valor = nota.Impostos.Where(imposto => imposto.State != State.DELETED).Select(imposto => imposto.ValorDevido).Sum(),
            };

            foreach (var imposto in nota.Impostos)
            {
                if (imposto.State == State.DELETED || imposto.ValorDevido == 0)
                    continue;

                var cadastroImposto = impostos[imposto.IdImposto];

                // A missing debit account aborts the entry, even if other taxes are already
                // posted.
                if (!cadastroImposto.IdContaContabilDebito.HasValue)
                    throw new Exception(string.Format("A conta para débito do imposto {0} não foi definida no cadastro de impostos!", imposto.NomeDoImposto));

                var contaContabil = contasContabeis[cadastroImposto.IdContaContabilDebito.Value];

                foreach (var receita in nota.Receitas)
                {
                    // A revenue's share is its fraction of the gross total, rounded to two places.
                    // Example: 10 due with revenues of 60 and 40 out of 100 gives 6.00 and 4.00. A
                    // zero ValorTotalBruto makes the decimal division throw.
                    var valor = Math.Round(imposto.ValorDevido * (receita.Valor / nota.ValorTotalBruto), 2);

                    // The match uses the debit account and unit only, not the contract. Different
                    // taxes sharing a debit account, and revenues of different contracts in the
                    // same unit, accumulate on one line.
                    var partidaDebito = lancamento.Partidas.Where(p => p.ValorDebito.HasValue &&
                        p.IdContaContabil == cadastroImposto.IdContaContabilDebito &&
                        p.IdUnidadeDeNegocios == receita.IdUnidadeDeNegocio).FirstOrDefault();

                    if (partidaDebito != null)
                    {
                        partidaDebito.ValorDebito += valor;
                        continue;
                    }

                    // The unit and contract link are kept only when the account requires a cost
                    // center or a business unit. Otherwise, both are null.
                    var partida = new LancamentoContabilBO.Partida
                    {
                        IdContaContabil = cadastroImposto.IdContaContabilDebito.Value,
                        IdUnidadeDeNegocios = contaContabil.ExigeCentroDeCustos || contaContabil.ExigeUnidadeDeNegocios ? receita.IdUnidadeDeNegocio : (int?)null,
                        TipoDeVinculo = (contaContabil.ExigeCentroDeCustos || contaContabil.ExigeUnidadeDeNegocios) && receita.IdContrato != null ? "Contrato de serviços" : null,
                        IdVinculo = contaContabil.ExigeCentroDeCustos || contaContabil.ExigeUnidadeDeNegocios ? receita.IdContrato : (int?)null,

                        ValorDebito = valor
                    };

                    lancamento.Partidas.Add(partida);
                }
            }

            // Runs only after every tax debit is in place, and before any tax credit is added, so
            // it sees just the debit partidas. It is handed the entry's total, which is the sum of
            // ValorDevido over every tax not marked DELETED.
            new LancamentoContabilFacilities().AjustaDebitos(lancamento.Partidas.ToList(), lancamento.Valor.Value);

            // Each tax gets its own credit line for the full ValorDevido, with no merging. Two
            // taxes on the same credit account yield two lines.
            foreach (var imposto in nota.Impostos)
            {
                if (imposto.State == State.DELETED || imposto.ValorDevido == 0)
                    continue;

                var cadastroImposto = impostos[imposto.IdImposto];

                if (!cadastroImposto.IdContaContabilCredito.HasValue)
                    throw new Exception(string.Format("A conta para crédito do imposto {0} não foi definida no cadastro de impostos!", imposto.NomeDoImposto));

                var partida = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = cadastroImposto.IdContaContabilCredito.Value,
                    ValorCredito = imposto.ValorDevido,
                };

                lancamento.Partidas.Add(partida);
            }

            return lancamento;
        }
    }
}
