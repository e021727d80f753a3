/*
 * Builds an income-tax (IRPF) general ledger for a set of companies and accounts over a date
 * range. MontaLivroRazao first fills the opening and closing terms and the header. It then gathers
 * accounts, opening balances, the prior movement and the entries in the period. carregaRazoes puts
 * these together into one ledger per account, each starting with an opening line.
 * calculaSaldoFinal must run next to append the closing line, and only then can
 * calculaSaldosDosDetalhes fill the running balance of the lines between the first and the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using Domain.entity;
using Domain.dto;

namespace BusinessObjects.builder
{
    public class LivroRazaoIRPFBuilder : BuilderBase
    {
        #region Consulta Livro Razão

        public LivroRazaoIRPFDTO MontaLivroRazao(FiltroDoLivroRazaoIRPFDTO filtro)
        {
            // Db is shared by every query in this builder, so the longer timeout also covers the
            // grouped and joined queries run later.
            Db.CommandTimeout = 300;

            LivroRazaoIRPFDTO livroRazao = new LivroRazaoIRPFDTO();

            livroRazao.IncluirTermosDeAberturaEEncerramento = filtro.IncluirTermosDeAberturaEEncerramento;
            livroRazao.TermoDeAbertura = montaTermoDeAbertura(filtro);
            livroRazao.TermoDeEncerramento = montaTermoDeEncerramento(filtro);
            livroRazao.Cabecalho = montaCabecalho(filtro);

            ContaIRPFRepository contaRepo = new ContaIRPFRepository();
            // Only accounts at this grau are listed, so the ledger is built for accounts at the
            // level ConsultaMaiorGrau returns.
            int maiorGrau = contaRepo.ConsultaMaiorGrau();

            IEnumerable<LivroRazaoIRPFDTO.Conta> contas = recuperaContas(maiorGrau, filtro).AsEnumerable();

            SaldoInicialIRPFRepository saldoRepo = new SaldoInicialIRPFRepository();
            List<SaldosIniciaisIRPFContainerDTO> saldosPorEmpresa = saldoRepo.ListaSaldos(filtro.IdsEmpresas);

            if (saldosPorEmpresa.Any())
            {
                // The companies' opening balances are added together into one figure per account,
                // which only makes sense if they all refer to the same date. So two companies with
                // different DataDeReferencia values abort the whole build.
                if (saldosPorEmpresa.Select(s => s.DataDeReferencia).Distinct().Count() > 1)
                {
                    throw new Exception("Empresas com saldos iniciais em datas diferentes!");
                }
            }

            // With no opening balances at all, the start of the filter is used as the reference
            // date. This leaves the prior-movement window in recuperaMovimentoAcumuladoAnterior
            // empty, because no date can be both after and before DataInicial.
            DateTime dataDoSaldoInicial = saldosPorEmpresa.Any() ? saldosPorEmpresa.First().DataDeReferencia : filtro.DataInicial;

            if (filtro.DataInicial < dataDoSaldoInicial)
            {
                throw new Exception(String.Format("Data inicial inferior à data de implantação dos saldos ({0})", dataDoSaldoInicial.ToString("dd/MM/yyyy")));
            }

            // Keyed by account id so carregaRazoes can find each account's consolidated opening
            // balance directly. ToDictionary requires one entry per key, which the grouping
            // upstream guarantees.
            Dictionary<int, Saldo> saldos = consolidaSaldosPorContaContabil(saldosPorEmpresa);
            Dictionary<int, MovimentoAcumulado> movimentoAcumuladoAnterior = recuperaMovimentoAcumuladoAnterior(filtro, dataDoSaldoInicial).ToDictionary(p => p.IdConta);
            // A lookup returns an empty sequence for an account with no entries instead of
            // throwing, which carregaRazoes relies on.
            ILookup<int, LivroRazaoIRPFDTO.Partida> lancamentos = recuperaPartidas(filtro).ToLookup(p => p.IdConta);

            carregaRazoes(livroRazao, filtro, contas, saldos, movimentoAcumuladoAnterior, lancamentos);
            calculaSaldoFinal(livroRazao);
            // Must follow calculaSaldoFinal: the detail loop stops before the last element, which
            // is correct only once the closing line has been appended.
            calculaSaldosDosDetalhes(livroRazao);

            return livroRazao;
        }

        /// <summary>
        /// Returns null when the filter spans more than one distinct company or when no template is
        /// found, so the term is then left out. Otherwise it fills the template's placeholders with
        /// the company's data, today's date written out with the month name, and the period
        /// description.
        /// </summary>
        private string montaTermoDeAbertura(FiltroDoLivroRazaoIRPFDTO filtro)
        {
            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasDistintas(filtro.IdsEmpresas);
            if (empresas.Count > 1)
            {
                return null;
            }

            ModeloDeDocumento modeloDeDocumento = new ModeloDeDocumentoRepository().ConsultaModelo("TERMO DE ABERTURA RAZÃO IRPF", "TERMO DE ABERTURA RAZÃO IRPF");

            if (modeloDeDocumento == null)
            {
                return null;
            }


            EmpresaBO empresa = empresas.First();

            // The address is required only if the template actually uses its placeholder; a
            // template without it works for a company with no registered address.
            if (modeloDeDocumento.Texto.Contains("[Endereço do Contribuinte]") && empresa.EnderecoDaSede == null)
            {
                throw new Exception("Endereço do domicílio (sede) do contribuinte não consta no cadastro!");
            }

            string termo = modeloDeDocumento.Texto;
            termo = termo.Replace("[CPF do Contribuinte]", empresa.CnpjCpf);
            termo = termo.Replace("[Data de Emissão Por Extenso]", DateTime.Today.ToStringWithMonthName());
            if (empresa.EnderecoDaSede != null)
            {
                termo = termo.Replace("[Endereço do Contribuinte]", empresa.EnderecoDaSede.EnderecoComMunicipioEEstado);
            }
            termo = termo.Replace("[Nome do Contribuinte]", empresa.RazaoSocial);
            termo = termo.Replace("[Periodo]", new PeriodoDTO(filtro.DataInicial, filtro.DataFinal).Descricao);

            return termo;
        }

        /// <summary>
        /// Same steps as montaTermoDeAbertura, applied to the closing-term template.
        /// </summary>
        private string montaTermoDeEncerramento(FiltroDoLivroRazaoIRPFDTO filtro)
        {
            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasDistintas(filtro.IdsEmpresas);
            if (empresas.Count > 1)
            {
                return null;
            }

            ModeloDeDocumento modeloDeDocumento = new ModeloDeDocumentoRepository().ConsultaModelo("TERMO DE ENCERRAMENTO RAZÃO IRPF", "TERMO DE ENCERRAMENTO RAZÃO IRPF");

            if (modeloDeDocumento == null)
            {
                return null;
            }


            EmpresaBO empresa = empresas.First();

            if (modeloDeDocumento.Texto.Contains("[Endereço do Contribuinte]") && empresa.EnderecoDaSede == null)
            {
                throw new Exception("Endereço do domicílio (sede) do contribuinte não consta no cadastro!");
            }

            string termo = modeloDeDocumento.Texto;
            termo = termo.Replace("[CPF do Contribuinte]", empresa.CnpjCpf);
            termo = termo.Replace("[Data de Emissão Por Extenso]", DateTime.Today.ToStringWithMonthName());
            if (empresa.EnderecoDaSede != null)
            {
                termo = termo.Replace("[Endereço do Contribuinte]", empresa.EnderecoDaSede.EnderecoComMunicipioEEstado);
            }
            termo = termo.Replace("[Nome do Contribuinte]", empresa.RazaoSocial);
            termo = termo.Replace("[Periodo]", new PeriodoDTO(filtro.DataInicial, filtro.DataFinal).Descricao);

            return termo;
        }


        /// <summary>
        /// Up to three companies are listed by name as "CnpjCpf - RazaoSocial" joined with ", ".
        /// With more, only the first is shown followed by "e outros". Accounts follow the same
        /// rule, except that an empty account filter means every account and shows "Todas".
        /// </summary>
        private LivroRazaoIRPFDTO.CabecalhoClass montaCabecalho(FiltroDoLivroRazaoIRPFDTO filtro)
        {
            LivroRazaoIRPFDTO.CabecalhoClass cabecalho = new LivroRazaoIRPFDTO.CabecalhoClass();

            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresasDistintas(filtro.IdsEmpresas).ToList();

            if (empresas.Count <= 3)
            {
                List<String> nomesDasEmpresas = empresas.Select(e => e.CnpjCpf + " - " + e.RazaoSocial).ToList();
                cabecalho.NomeDaEmpresa = nomesDasEmpresas.FromList(", ");
            }
            else
            {
                string primeiroNomeDaEmpresa = empresas.Select(e => e.CnpjCpf + " - " + e.RazaoSocial).FirstOrDefault();
                cabecalho.NomeDaEmpresa = String.Format("{0} e outros", primeiroNomeDaEmpresa);
            }

            List<ContaIRPFBO> contas = new ContaIRPFRepository().ListaContas(filtro.IdsContas).ToList();

            // The choice goes by the number of requested ids, not by how many accounts ListaContas
            // returned.
            if (filtro.IdsContas.Count == 0)
            {
                cabecalho.NomeDaConta = "Todas";
            }
            else if (filtro.IdsContas.Count <= 3)
            {
                List<String> nomesDasContas = contas.Select(c => c.Nome).ToList();
                cabecalho.NomeDaConta = nomesDasContas.FromList(", ");
            }
            else
            {
                string primeiroNomeDaConta = contas.Select(c => c.Nome).FirstOrDefault();
                cabecalho.NomeDaConta = String.Format("{0} e outras", primeiroNomeDaConta);
            }

            cabecalho.DataInicial = filtro.DataInicial;
            cabecalho.DataFinal = filtro.DataFinal;

            return cabecalho;
        }

        /// <summary>
        /// Opening balance of one account, summed over all selected companies.
        /// </summary>
        private class Saldo
        {
            public int IdConta { get; set; }
            public decimal ValorDebito { get; set; }
            public decimal ValorCredito { get; set; }
        }

        /// <summary>
        /// Debits and credits of one account posted between the opening-balance date and the start
        /// of the period.
        /// </summary>
        private class MovimentoAcumulado
        {
            public int IdConta { get; set; }
            public decimal ValorDebito { get; set; }
            public decimal ValorCredito { get; set; }
        }

        /// <summary>
        /// Deferred query: it runs when carregaRazoes enumerates it. An empty IdsContas means no
        /// account filter, and ordering by Classificacao sets the order of the ledgers in the
        /// output.
        /// </summary>
        private IQueryable<LivroRazaoIRPFDTO.Conta> recuperaContas(int grau, FiltroDoLivroRazaoIRPFDTO filtro)
        {
            var qry = from conta in Db.GetTable<ContaIRPFEntity>()
                      where conta.Grau == grau
                         && (filtro.IdsContas.Any() == false || filtro.IdsContas.Contains(conta.Id))
                      orderby conta.Classificacao
                      select new LivroRazaoIRPFDTO.Conta
                      {
                          Classificacao = conta.Classificacao,
                          CodigoReduzido = conta.CodigoReduzido,
                          Id = conta.Id,
                          Nome = conta.Nome,
                          Natureza = conta.Natureza
                      };

            return qry;
        }

        /// <summary>
        /// Flattens the balances of every company and sums them per account, counting a null debit
        /// or credit as zero. Example: account 7 with 100 debit and null credit in one company, and
        /// 50 debit and 30 credit in another, gives 150 debit and 30 credit.
        /// </summary>
        private Dictionary<int, Saldo> consolidaSaldosPorContaContabil(List<SaldosIniciaisIRPFContainerDTO> saldosPorEmpresa)
        {
            List<SaldosIniciaisIRPFContainerDTO.Saldo> saldos = new List<SaldosIniciaisIRPFContainerDTO.Saldo>();

            foreach (SaldosIniciaisIRPFContainerDTO saldoPorEmpresa in saldosPorEmpresa)
            {
                saldos.AddRange(saldoPorEmpresa.SaldosSemHierarquia);
            }

            var saldosConsolidados = saldos
                .GroupBy(saldo => saldo.IdConta)
                .Select(grupo => new Saldo()
                {
                    IdConta = grupo.Key,
                    ValorDebito = grupo.Sum(s => s.ValorDebito ?? 0),
                    ValorCredito = grupo.Sum(s => s.ValorCredito ?? 0)
                });

            Dictionary<int, Saldo> saldosPorConta = saldosConsolidados.ToDictionary(s => s.IdConta);

            return saldosPorConta;
        }

        /// <summary>
        /// Both date bounds are exclusive: entries on the opening-balance date itself are left out,
        /// and so are entries on DataInicial, which recuperaPartidas shows instead. The Natureza
        /// text decides which column a value counts toward; any other value adds nothing to either
        /// column.
        /// </summary>
        private IQueryable<MovimentoAcumulado> recuperaMovimentoAcumuladoAnterior(FiltroDoLivroRazaoIRPFDTO filtro, DateTime dataDoSaldoInicial)
        {
            var qry = from lancamento in Db.GetTable<LancamentoIRPFEntity>()
                      join partida in Db.GetTable<PartidaIRPFEntity>() on lancamento.Id equals partida.IdLancamento
                      where filtro.IdsEmpresas.Contains(lancamento.IdEmpresa)
                      && lancamento.DataReferencia < filtro.DataInicial
                      && lancamento.DataReferencia > dataDoSaldoInicial
                      && (!filtro.IdsContas.Any() || filtro.IdsContas.Contains(partida.IdContaIRPF))
                      group partida by partida.IdContaIRPF into grupo
                      select new MovimentoAcumulado
                      {
                          IdConta = grupo.Key,
                          ValorDebito = grupo.Sum(p => p.Natureza == "DEBITO" ? p.Valor : 0),
                          ValorCredito = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : 0)
                      };

            return qry;
        }

        /// <summary>
        /// Unlike the prior movement, both period bounds are inclusive here. Each row fills only
        /// the column matching its Natureza and leaves the other null, and the entry history is
        /// joined with the line history, using a blank when the line history is null.
        /// </summary>
        private IQueryable<LivroRazaoIRPFDTO.Partida> recuperaPartidas(FiltroDoLivroRazaoIRPFDTO filtro)
        {
            var qry = from partida_lancamento in (from lancamento in Db.GetTable<LancamentoIRPFEntity>()
                                                  join partida in Db.GetTable<PartidaIRPFEntity>() on lancamento.Id equals partida.IdLancamento
                                                  select new
                                                  {
                                                      lancamento,
                                                      partida
                                                  })
                      where filtro.IdsEmpresas.Contains(partida_lancamento.lancamento.IdEmpresa)
                      && partida_lancamento.lancamento.DataReferencia >= filtro.DataInicial
                      && partida_lancamento.lancamento.DataReferencia <= filtro.DataFinal
                      && (!filtro.IdsContas.Any() || filtro.IdsContas.Contains(partida_lancamento.partida.IdContaIRPF))
                      select new LivroRazaoIRPFDTO.Partida
                      {
                          Data = partida_lancamento.lancamento.DataReferencia,
                          IdConta = partida_lancamento.partida.IdContaIRPF,
                          IdLancamento = partida_lancamento.partida.IdLancamento,
                          IdLancamentoBaixa = partida_lancamento.lancamento.IdOrigem,
                          IdPartida = partida_lancamento.partida.Id,
                          Historico = partida_lancamento.lancamento.Historico + " " + (partida_lancamento.partida.Historico ?? " "),
                          ValorCredito = partida_lancamento.partida.Natureza == "CREDITO" ? (decimal?)partida_lancamento.partida.Valor : (decimal?)null,
                          ValorDebito = partida_lancamento.partida.Natureza == "DEBITO" ? (decimal?)partida_lancamento.partida.Valor : (decimal?)null,
                      };

            return qry;
        }

        /// <summary>
        /// An account gets a ledger only if it has an opening balance, prior movement or entries in
        /// the period. Within a ledger, the entries are sorted by date after the opening line.
        /// </summary>
        private void carregaRazoes(LivroRazaoIRPFDTO livroRazao, FiltroDoLivroRazaoIRPFDTO filtro, IEnumerable<LivroRazaoIRPFDTO.Conta> contas, IDictionary<int, Saldo> saldos, IDictionary<int, MovimentoAcumulado> movimentoAcumuladoAnterior, ILookup<int, LivroRazaoIRPFDTO.Partida> lancamentos)
        {
            livroRazao.Razoes = new List<LivroRazaoIRPFDTO.Razao>();

            foreach (LivroRazaoIRPFDTO.Conta conta in contas)
            {
                Saldo saldo = saldos.ContainsKey(conta.Id) ? saldos[conta.Id] : null;
                MovimentoAcumulado movimentoAcumulado = movimentoAcumuladoAnterior.ContainsKey(conta.Id) ? movimentoAcumuladoAnterior[conta.Id] : null;

                List<LivroRazaoIRPFDTO.Partida> partidas = lancamentos[conta.Id].OrderBy(l => l.Data).ToList();

                if (saldo != null || movimentoAcumulado != null || partidas.Any())
                {
                    LivroRazaoIRPFDTO.Razao razao = new LivroRazaoIRPFDTO.Razao();
                    razao.Conta = conta;
                    razao.Partidas = new List<LivroRazaoIRPFDTO.Partida>();

                    LivroRazaoIRPFDTO.Partida saldoInicial = new LivroRazaoIRPFDTO.Partida();
                    razao.Partidas.Add(saldoInicial);

                    saldoInicial.Data = filtro.DataInicial;
                    saldoInicial.Historico = "SALDO INICIAL";
                    // The opening balance is debit minus credit of the consolidated balance plus
                    // debit minus credit of the prior movement. Example: balance 150/30 and
                    // movement 20/5 give 120 + 15 = 135.
                    saldoInicial.ValorSaldo = (saldo == null ? 0 : saldo.ValorDebito - saldo.ValorCredito)
                                            + (movimentoAcumulado == null ? 0 : movimentoAcumulado.ValorDebito - movimentoAcumulado.ValorCredito);

                    if (partidas.Any())
                    {
                        razao.Partidas.AddRange(partidas);
                    }

                    // This drops a ledger whose opening figures net to zero and which has no
                    // entries in the period, since then Partidas holds only the opening line.
                    if (razao.SaldoInicial.ValorSaldo != 0 || razao.Partidas.Count != 1)
                    {
                        livroRazao.Razoes.Add(razao);
                    }
                }
            }
        }

        /// <summary>
        /// The closing line's debit and credit are the sums over the whole ledger; null values are
        /// skipped by Sum. The opening line has no debit or credit set, and the closing line still
        /// holds zero while being summed, so only the period entries count. Example: opening 135,
        /// entries of 40 debit and 25 credit give a closing 40/25 and a balance of 135 + 40 - 25 =
        /// 150.
        /// </summary>
        private void calculaSaldoFinal(LivroRazaoIRPFDTO livroRazao)
        {
            foreach (LivroRazaoIRPFDTO.Razao razao in livroRazao.Razoes)
            {
                razao.Partidas.Add(new LivroRazaoIRPFDTO.Partida()
                {
                    Historico = "SALDO FINAL",
                    ValorDebito = 0,
                    ValorCredito = 0,
                    ValorSaldo = 0
                });

                LivroRazaoIRPFDTO.Partida inicial = razao.Partidas.First();
                LivroRazaoIRPFDTO.Partida final = razao.Partidas.Last();
                final.ValorDebito = razao.Partidas.Sum(c => c.ValorDebito);
                final.ValorCredito = razao.Partidas.Sum(c => c.ValorCredito);
                final.ValorSaldo = inicial.ValorSaldo + final.ValorDebito - final.ValorCredito;

                // re-insere ao final da lista
                razao.Partidas.Remove(final);
                razao.Partidas.Add(final);
            }
        }

        /// <summary>
        /// Walks only the lines between the opening line at index 0 and the closing line at the
        /// end, each one adding its debit and subtracting its credit from the balance of the line
        /// before it. Example continuing from the opening 135: a 40 debit gives 175, and a 25
        /// credit then gives 150, which matches the closing balance.
        /// </summary>
        private void calculaSaldosDosDetalhes(LivroRazaoIRPFDTO livroRazao)
        {
            foreach (LivroRazaoIRPFDTO.Razao razao in livroRazao.Razoes)
            {
                for (int i = 1; i < razao.Partidas.Count()-1; i++)
                {
                    LivroRazaoIRPFDTO.Partida anterior = razao.Partidas[i- 1];
                    LivroRazaoIRPFDTO.Partida atual = razao.Partidas[i];
                    atual.ValorSaldo = anterior.ValorSaldo + (atual.ValorDebito ?? 0) - (atual.ValorCredito ?? 0);
                }
            }
        }

        #endregion
    }
}
