/*
 * Exercises both management-accounting services through WCF clients that the shared "Host" fixture
 * hands out, checking saved records read back, derived totals and the exact fault messages the
 * services raise. Each fact builds its own data with unique names, random CNPJ digits and random
 * years, so facts sharing one database do not see each other's records. NovaEmpresa, Lancamento
 * and NovoMovimento build companies and balanced two-line entries. Lancamento creates a business
 * unit and cost centre on first use and keeps their ids in fields; later steps of the same fact
 * (filters, allocation, competence adjustments) read those ids. xUnit builds a new class instance
 * per fact, so those ids never carry over between facts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.normalizer;
using Domain.type;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The management-accounting jobs (IContabilidadeGerencialService and IContabilidadeGerencialService2) through a WCF client.</summary>
    [Collection("Host")]
    public class ContabilidadeTests
    {
        /// <summary>
        /// Seeded from a fresh Guid's hash so every run draws different CNPJ digits, years and log
        /// days; being static, one generator serves every instance of the class.
        /// </summary>
        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// Supplies the SessionId passed to every call, WCF clients by endpoint name, and helpers
        /// such as Graus, NovaContaContabil and NovaContaCorrente.
        /// </summary>
        private readonly HostFixture host;
        private readonly IContabilidadeGerencialService servico;
        private readonly IContabilidadeGerencialService2 servico2;

        /// <summary>
        /// xUnit injects the fixture shared by the "Host" collection; both clients are opened once
        /// per instance and used by every fact of that instance.
        /// </summary>
        public ContabilidadeTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
            servico2 = host.Cliente<IContabilidadeGerencialService2>("ContabilidadeGerencialService2");
        }

        /// <summary>
        /// Appends the first 8 characters of a Guid in "N" format, uppercased, after a space: "CC"
        /// becomes something like "CC 3F2A9B1C". Names, titles and document numbers are unique this
        /// way, so lookups with Single or Contains match only this fact's record.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        /// <summary>
        /// CnpjCpf is 8 random digits followed by "000100", always 14 characters: a draw of
        /// 12345678 gives "12345678000100". Id and TimeStamp are copied back from the service's
        /// answer so the same object can be saved again or deleted with its current version.
        /// </summary>
        private EmpresaBO NovaEmpresa()
        {
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA"), RazaoSocial = Unico("RAZAO"), Natureza = "JURIDICA", CnpjCpf = Sorteio.Next(10000000, 99999999).ToString() + "000100", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
            var id = servico.SalvaEmpresa(host.SessionId, empresa);
            empresa.Id = id.Id;
            empresa.TimeStamp = id.TimeStamp;
            return empresa;
        }

        /// <summary>
        /// Zero until Lancamento first runs in this instance; facts that pass idUnidade or idCentro
        /// into a filter must call Lancamento or NovoMovimento before reading them, or they send 0.
        /// </summary>
        private int idUnidade, idCentro;

        /// <summary>A manual entry of one debit and one credit; both lines carry a business unit, and an expense line a cost centre (the accounts of the DESPESAS group demand one).</summary>
        private LancamentoContabilBO Lancamento(EmpresaBO empresa, DateTime data, decimal valor, ContaContabilDTO debito, ContaContabilDTO credito, string historico)
        {
            // Runs once per instance: the unit is created first because the cost centre is saved
            // with IdUnidade pointing at it.
            if (idUnidade == 0)
            {
                idUnidade = servico.SalvaUnidadeDeNegocio(host.SessionId, new UnidadeDeNegocioBO { Nome = Unico("UN") }).Id;
                idCentro = servico.SalvaCentroDeCusto(host.SessionId, new CentroDeCusto { Nome = Unico("CC"), Ativo = true, Tipo = "A", IdUnidade = idUnidade }).Id;
            }
            // Fetches the agricultural year covering the date, creating it when absent;
            // AnosAgricolas checks that a second call for the same date returns the same Id.
            var ano = servico.ConsultaOuCriaAnoAgricola(host.SessionId, data);
            // NumeroDocumento drops the "DOC " prefix from Unico, leaving just the 8 unique hex
            // characters.
            var lancamento = new LancamentoContabilBO
            {
                IdEmpresa = empresa.Id, IdAnoAgricola = ano.Id, DataReferencia = data, Historico = historico, NumeroDocumento = Unico("DOC").Substring(4),
                Valor = valor, Origem = "Manual", Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>()
            };
            // Debit line; only an account whose GrupoDoDRE is "DESPESAS" gets the cost centre,
            // every other line sends null. Debit and credit carry the same valor, so the entry
            // balances.
            lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = debito.Id, CodigoReduzidoDaContaContabil = debito.CodigoReduzido, IdUnidadeDeNegocios = idUnidade, IdCentroDeCustos = debito.GrupoDoDRE == "DESPESAS" ? idCentro : (int?)null, ValorDebito = valor });
            lancamento.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = credito.Id, CodigoReduzidoDaContaContabil = credito.CodigoReduzido, IdUnidadeDeNegocios = idUnidade, IdCentroDeCustos = credito.GrupoDoDRE == "DESPESAS" ? idCentro : (int?)null, ValorCredito = valor });
            // Returns the entry as saved by the service, carrying its Id and the agricultural year
            // id that later filters reuse.
            return servico.SalvaLancamentoContabilBO(host.SessionId, lancamento);
        }

        // ---- IContabilidadeGerencialService jobs ----

        [Fact]
        public void CentrosDeCustos()
        {
            // The unit is created first so the centre has an IdUnidade; Origem "TESTE-" plus the
            // unique name lets ListaCentrosDeCustosDaOrigem find exactly this centre.
            string nome = Unico("CC");
            int idUnidade = servico.SalvaUnidadeDeNegocio(host.SessionId, new UnidadeDeNegocioBO { Nome = Unico("UN") }).Id;
            var centro = servico.SalvaCentroDeCusto(host.SessionId, new CentroDeCusto { Nome = nome, Ativo = true, Tipo = "A", IdUnidade = idUnidade, Origem = "TESTE-" + nome, IdOrigem = 1 });
            Assert.Equal(nome, servico.ConsultaCentroDeCusto(host.SessionId, centro.Id).Nome);
            Assert.Contains(servico.ListaCentrosDeCustos(host.SessionId), c => c.Id == centro.Id);
            Assert.Contains(servico.ListaCentrosDeCustosAtivos(host.SessionId), c => c.Id == centro.Id);
            Assert.Contains(servico.ListaCentrosDeCustosNaoAgricolas(host.SessionId), c => c.Id == centro.Id);
            Assert.Contains(servico.ListaCentrosDeCustosDaOrigem(host.SessionId, "TESTE-" + nome), c => c.Id == centro.Id);
            Assert.False(servico.IsLavoura(host.SessionId, centro));
            // The saved centre is unique, while an unsaved one with the same name and unit is
            // reported as not unique.
            Assert.True(servico.UnicoCentroDeCusto(host.SessionId, centro));
            Assert.False(servico.UnicoCentroDeCusto(host.SessionId, new CentroDeCusto { Nome = nome, IdUnidade = idUnidade }));

            // Deactivates the centre: the situation lists with (false, true) must include it and
            // those with (true, false) must leave it out.
            servico.AlteraSituacaoDeCentrosDeCustos(host.SessionId, new[] { centro.Id }, false);
            Assert.Contains(servico.ListaCentrosDeCustosPorSituacao(host.SessionId, false, true), c => c.Id == centro.Id);
            Assert.DoesNotContain(servico.ListaCentrosDeCustosPorSituacao(host.SessionId, true, false), c => c.Id == centro.Id);

            // Deleting returns true once; a second delete of the same Id must fault with the
            // not-found message instead of returning false.
            Assert.True(servico.ExcluiCentroDeCusto(host.SessionId, centro.Id));
            Assert.Null(servico.ConsultaCentroDeCusto(host.SessionId, centro.Id));
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiCentroDeCusto(host.SessionId, centro.Id));
            Assert.Equal("Centro de custos não encontrado!", erro.Message);
        }

        [Fact]
        public void CentroDeCustoAlteradoDeUmaCopiaVelhaERecusado()
        {
            // Optimistic concurrency: the first rename is saved with the current TimeStamp and
            // gets a new one back, while the client-side object keeps the old value, as the
            // NotEqual shows.
            var original = servico.SalvaCentroDeCusto(host.SessionId, new CentroDeCusto { Nome = Unico("CC"), Ativo = true, Tipo = "A" });
            original.Nome = Unico("CC");
            var primeira = servico.SalvaCentroDeCusto(host.SessionId, original);
            Assert.NotEqual(original.TimeStamp, primeira.TimeStamp);
            original.Nome = Unico("CC");
            // A second save with the stale TimeStamp is refused with "Row not found or changed.",
            // and the stored name stays the one from the first rename.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaCentroDeCusto(host.SessionId, original));
            Assert.Equal("Row not found or changed.", erro.Message);
            Assert.Equal(primeira.Nome, servico.ConsultaCentroDeCusto(host.SessionId, original.Id).Nome);
        }

        [Fact]
        public void Empresas()
        {
            var empresa = NovaEmpresa();
            Assert.True(empresa.Id > 0);
            var lida = servico.ListaEmpresas(host.SessionId).Single(e => e.Id == empresa.Id);
            Assert.Equal(empresa.Nome, lida.Nome);
            Assert.Equal(empresa.CnpjCpf, lida.CnpjCpf);
            lida.Nome = Unico("EMPRESA");
            servico.SalvaEmpresa(host.SessionId, lida);
            Assert.Equal(lida.Nome, servico.ListaEmpresas(host.SessionId).Single(e => e.Id == empresa.Id).Nome);
            // A brand-new company has no talhões, so it must not appear among companies with
            // talhões.
            Assert.DoesNotContain(servico.ListaEmpresasComTalhoes(host.SessionId), e => e.Id == empresa.Id);
            servico.ExcluiEmpresa(host.SessionId, empresa.Id);
            Assert.DoesNotContain(servico.ListaEmpresas(host.SessionId), e => e.Id == empresa.Id);
            // Deleting an already removed company faults with the not-found message.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiEmpresa(host.SessionId, empresa.Id));
            Assert.Equal("Empresa não encontrada!", erro.Message);
        }

        [Fact]
        public void GrausDeContasContabeis()
        {
            // Graus reads the current degrees; ConsultaNovoGrau must offer the highest Grau plus
            // one.
            var graus = host.Graus();
            var lido = servico.ConsultaGrauDeContaContabil(host.SessionId, graus[0].Id);
            Assert.Equal(graus[0].Grau, lido.Grau);
            Assert.Equal(graus.Select(g => g.Id).OrderBy(i => i), servico.ListaGrausDeContaContabil(host.SessionId).Select(g => g.Id).OrderBy(i => i));
            Assert.Equal(graus.Max(g => g.Grau) + 1, servico.ConsultaNovoGrauDeContaContabil(host.SessionId).Grau);
            // Once an account exists, the first degree reports it cannot be deleted, while the
            // next unused degree number can.
            host.NovaContaContabil("DEVEDORA");
            Assert.False(servico.PodeExcluirGrauDeContaContabil(host.SessionId, graus[0].Grau));
            Assert.True(servico.PodeExcluirGrauDeContaContabil(host.SessionId, graus.Max(g => g.Grau) + 1));
        }

        [Fact]
        public void GrauDeContaContabilAlterado()
        {
            // Works on the last degree, shared by every fact, so the old Digitos value is put back
            // before asserting; a failing assert then leaves the degree as it was.
            var grau = host.Graus().Last();
            int digitos = grau.Digitos.Value;
            grau.Digitos = digitos + 1;
            servico.SalvaGrauDeContaContabil(host.SessionId, grau);
            var lido = servico.ConsultaGrauDeContaContabil(host.SessionId, grau.Id);
            grau.Digitos = digitos;
            servico.SalvaGrauDeContaContabil(host.SessionId, grau);
            Assert.Equal(digitos + 1, lido.Digitos);
        }

        /// <summary>
        /// The new account starts active; AlteraSituacao turns it inactive, and the list must
        /// reflect that.
        /// </summary>
        [Fact]
        public void PlanoDeContas()
        {
            var conta = host.NovaContaContabil("DEVEDORA");
            var lida = servico.ListaContasContabeis(host.SessionId).Single(c => c.Id == conta.Id);
            Assert.Equal(conta.Nome, lida.Nome);
            Assert.Equal(conta.Classificacao, lida.Classificacao);
            Assert.True(lida.Ativa);
            servico.AlteraSituacaoDeContaContabil(host.SessionId, conta.Id, false);
            Assert.False(servico.ListaContasContabeis(host.SessionId).Single(c => c.Id == conta.Id).Ativa);
            Assert.NotNull(servico.ListaContasFrequentes(host.SessionId, "DEBITO", "Manual"));
            // Reuses the deactivated account's CodigoReduzido: the save must be refused with the
            // duplicate-code message even though that account is inactive.
            var repetida = new ContaContabilDTO { Nome = Unico("CONTA"), Natureza = "DEVEDORA", Grau = 1, DigitosDoGrau = 1, Classificacao = "9", CodigoReduzido = conta.CodigoReduzido, Ativa = true };
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaContaContabil(host.SessionId, repetida));
            Assert.Equal("Código reduzido já existente!", erro.Message);
            servico.ExcluiContaContabil(host.SessionId, conta.Id);
            Assert.DoesNotContain(servico.ListaContasContabeis(host.SessionId), c => c.Id == conta.Id);
        }

        [Fact]
        public void UnidadesDeNegocio()
        {
            var unidade = new UnidadeDeNegocioBO { Nome = Unico("UN") };
            var id = servico.SalvaUnidadeDeNegocio(host.SessionId, unidade);
            Assert.True(id.Id > 0);
            Assert.Equal(unidade.Nome, servico.ListaUnidadesDeNegocio(host.SessionId).Single(u => u.Id == id.Id).Nome);
            servico.ExcluiUnidadeDeNegocio(host.SessionId, id.Id);
            Assert.DoesNotContain(servico.ListaUnidadesDeNegocio(host.SessionId), u => u.Id == id.Id);
        }

        [Fact]
        public void AnosAgricolas()
        {
            // Years 3000 to 8999 are far beyond real data, which makes a clash with an existing
            // agricultural year unlikely.
            int inicial = Sorteio.Next(3000, 9000);
            var ano = new AnoAgricolaBO { AnoInicial = inicial, AnoFinal = inicial + 1, Ativo = true };
            var id = servico.SalvaAnoAgricola(host.SessionId, ano);
            Assert.Contains(servico.ListaAnosAgricolas(host.SessionId), a => a.Id == id.Id && a.AnoInicial == inicial);
            Assert.Contains(servico.ListaAnosAgricolasAtivos(host.SessionId), a => a.Id == id.Id);
            Assert.NotNull(servico.ListaAnosComVendasAFaturar(host.SessionId));
            // A date two years past the random start has no year yet, so the first call creates
            // one and the second must return the same Id.
            var criado = servico.ConsultaOuCriaAnoAgricola(host.SessionId, new DateTime(inicial + 2, 3, 1));
            Assert.True(criado.Id > 0);
            Assert.Equal(criado.Id, servico.ConsultaOuCriaAnoAgricola(host.SessionId, new DateTime(inicial + 2, 3, 1)).Id);
            Assert.True(servico.ExcluiAnoAgricola(host.SessionId, id.Id));
            Assert.DoesNotContain(servico.ListaAnosAgricolas(host.SessionId), a => a.Id == id.Id);
            // AnoInicial 0 counts as no year given; Contains is used because the fault message may
            // hold more text.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaAnoAgricola(host.SessionId, new AnoAgricolaBO { AnoInicial = 0 }));
            Assert.Contains("Ano não informado!", erro.Message);
        }

        [Fact]
        public void LancamentosContabeis()
        {
            var empresa = NovaEmpresa();
            var debito = host.NovaContaContabil("DEVEDORA");
            var credito = host.NovaContaContabil("CREDORA");
            var data = new DateTime(2024, 5, 10);
            // One entry of 150.25 between a debtor and a creditor account, so reading it back must
            // yield two lines with 150.25 on the debit side.
            var lancamento = Lancamento(empresa, data, 150.25m, debito, credito, Unico("HIST"));
            Assert.True(lancamento.Id > 0);

            var lido = servico.ConsultaLancamentoContabilBO(host.SessionId, lancamento.Id);
            Assert.Equal(lancamento.Historico, lido.Historico);
            Assert.Equal(2, lido.Partidas.Count);
            Assert.Equal(150.25m, lido.Partidas.Single(p => p.IdContaContabil == debito.Id).ValorDebito);
            Assert.Contains("Manual", servico.ListaOrigensDeLancamentosContabeis(host.SessionId));

            // Filters on a single day and a single selected company; the Has flags switch the two
            // dates on.
            var filtro = new FiltroDeLancamentosContabeisDTO { DataInicial = data, DataFinal = data, HasDataInicial = true, HasDataFinal = true, Empresas = new Domain.selectable.SelectableList() };
            filtro.Empresas.Add(new Domain.selectable.SelectableItem(true, empresa.Id, empresa.Nome, null));
            var lista = servico.ListaLancamentosContabeisBO(host.SessionId, filtro).ToList();
            // Two rows come back for the one entry, one of them the total row carrying 150.25.
            Assert.Equal(2, lista.Count);
            Assert.Equal(150.25m, lista.Single(l => l.IsTotal).Valor);

            var partida = lido.Partidas.First();
            // Relinks one line to a "Contrato de serviços" with id 77 and expects the returned
            // line to carry the new link id.
            var relinkada = servico.AlteraVinculoDePartidaContabil(host.SessionId, partida.Id, "Contrato de serviços", 77);
            Assert.Equal(77, relinkada.IdVinculo);

            // Whichever line index 1 is, setting its credit to 1 breaks the equality of debits and
            // credits, so saving must be refused.
            lido.Partidas[1].ValorCredito = 1m;
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaLancamentoContabilBO(host.SessionId, lido));
            Assert.Contains("Total de débitos não corresponde ao total de créditos!", erro.Message);

            servico.ExcluiLancamentoContabilBO(host.SessionId, lancamento);
            Assert.Null(servico.ConsultaLancamentoContabilBO(host.SessionId, lancamento.Id));
        }

        [Fact]
        public void LancamentoNumPeriodoEncerradoERecusado()
        {
            var empresa = NovaEmpresa();
            var debito = host.NovaContaContabil("DEVEDORA");
            var credito = host.NovaContaContabil("CREDORA");
            // December 1899 lies in a closed accounting period; the fault message carries the date
            // as dd/MM/yyyy.
            var erro = Assert.ThrowsAny<FaultException>(() => Lancamento(empresa, new DateTime(1899, 12, 1), 10m, debito, credito, "ANTIGO"));
            Assert.Equal("A contabilidade de 01/12/1899 já está encerrada!", erro.Message);
        }

        [Fact]
        public void BalanceteRazaoEDiario()
        {
            var empresa = NovaEmpresa();
            var caixa = host.NovaContaContabil("DEVEDORA");
            var receita = host.NovaContaContabil("CREDORA", "RECEITA BRUTA");
            var despesa = host.NovaContaContabil("DEVEDORA", "DESPESAS");
            var inicio = new DateTime(2023, 2, 1);
            // Three entries in February 2023 give the cash account debits 1000 + 500 = 1500 and a
            // credit of 300, so its balance is 1500 - 300 = 1200.
            Lancamento(empresa, inicio.AddDays(1), 1000m, caixa, receita, "VENDA 1");
            Lancamento(empresa, inicio.AddDays(2), 500m, caixa, receita, "VENDA 2");
            Lancamento(empresa, inicio.AddDays(3), 300m, despesa, caixa, "PAGAMENTO");

            var graus = host.Graus();
            // DataFinal is the start plus one month minus one day, 28 February 2023; the last
            // degree is asked for so the new analytic accounts appear as their own rows.
            var balancete = servico.ConsultaBalancete(host.SessionId, new FiltroDoBalanceteDTO
            {
                DataInicial = inicio, DataFinal = inicio.AddMonths(1).AddDays(-1), IdGrau = graus.Last().Id,
                IdsEmpresas = new List<int> { empresa.Id }, IncluirContasSemSaldo = false, CriterioDeApuracaoDoResultado = FiltroDoBalanceteDTO.ApuracaoDoResultadoPorCPV
            });
            var linhaCaixa = balancete.Detalhes.Single(d => d.IdConta == caixa.Id);
            Assert.Equal(1500m, linhaCaixa.Debitos);
            Assert.Equal(300m, linhaCaixa.Creditos);
            Assert.Equal(1500m, balancete.Detalhes.Single(d => d.IdConta == receita.Id).Creditos);
            Assert.Equal(300m, balancete.Detalhes.Single(d => d.IdConta == despesa.Id).Debitos);
            // The cash account's parent row sums its child: debits 1500 and SaldoAtual 1200.
            var raizDoCaixa = balancete.Detalhes.Single(d => d.IdConta == caixa.IdContaMae);
            Assert.Equal(1500m, raizDoCaixa.Debitos);
            Assert.Equal(1200m, raizDoCaixa.SaldoAtual);

            var razao = servico.GeraRazaoContabil(host.SessionId, new FiltroDoRazaoContabil
            {
                DataInicial = inicio, DataFinal = inicio.AddMonths(1).AddDays(-1), ConsiderarDataInicial = true, ConsiderarDataFinal = true, ConsiderarSaldoInicial = true,
                IdContaContabil = caixa.Id, IdsEmpresas = new List<int> { empresa.Id }
            });
            // Leaves out the opening and closing balance rows; the three remaining rows are the
            // three entries that touch cash.
            var movimentos = razao.Detalhes.Where(d => !d.IsSaldoInicial && !d.IsSaldoFinal).ToList();
            Assert.Equal(3, movimentos.Count);
            Assert.Equal(1200m, razao.Detalhes.Last().ValorSaldo);

            var diario = servico.ConsultaDiario(host.SessionId, inicio, inicio.AddMonths(1).AddDays(-1), false);
            // Three entries of two lines each give six lines of this company in the diary.
            Assert.Equal(6, diario.Partidas.Count(p => p.IdEmpresa == empresa.Id));
        }

        [Fact]
        public void EncerramentoDeAno()
        {
            var empresa = NovaEmpresa();
            var ano = servico.ConsultaOuCriaAnoAgricola(host.SessionId, new DateTime(2022, 6, 1));
            var receita = host.NovaContaContabil("CREDORA", "RECEITA BRUTA");
            var caixa = host.NovaContaContabil("DEVEDORA");
            Lancamento(empresa, new DateTime(2022, 6, 2), 800m, caixa, receita, "VENDA");
            // After one sale of 800, the closing list for this company and year holds just one
            // movement, the revenue account's credit of 800.
            var movimento = servico.ListaMovimentosContabeisParaEncerramento(host.SessionId, ano.Id, empresa.Id).Single();
            Assert.Equal(receita.Id, movimento.IdConta);
            Assert.Equal(800m, movimento.ValorCredito);
            Assert.Contains(servico.ListaEncerramentosDeAno(host.SessionId, ano.Id), e => e.IdEmpresa == empresa.Id);
            // The company appears among the year's closings, but no closing entry exists yet, so
            // reverting must fault with "not yet closed".
            Assert.Null(servico.ConsultaLancamentoDeEncerramentoDeExercicio(host.SessionId, ano.Id, empresa.Id));
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ReverteEncerramentoDeAno(host.SessionId, ano.Id, empresa.Id));
            Assert.Equal("Ano exercício ainda não encerrado!", erro.Message);
        }

        [Fact]
        public void PermissoesDeAcessoAEmpresas()
        {
            var empresa = NovaEmpresa();
            // Substitui replaces the company's whole permission set: one entry for user 1 first,
            // then an empty array clears it.
            servico.SubstituiPermissoesDaEmpresa(host.SessionId, empresa.Id, new[] { new PermissaoDeAcessoAEmpresa { IdEmpresa = empresa.Id, IdUsuario = 1 } });
            Assert.Single(servico.ListaPermissoesDaEmpresa(host.SessionId, empresa.Id), p => p.IdUsuario == 1);
            Assert.Contains(servico.ListaPermissoesDoUsuario(host.SessionId, 1), p => p.IdEmpresa == empresa.Id);
            servico.SubstituiPermissoesDaEmpresa(host.SessionId, empresa.Id, new PermissaoDeAcessoAEmpresa[0]);
            Assert.Empty(servico.ListaPermissoesDaEmpresa(host.SessionId, empresa.Id));
        }

        [Fact]
        public void ContasCorrentesParaDeposito()
        {
            var empresa = NovaEmpresa();
            // The bank account comes from the fixture for the same company and is then registered
            // as the company's deposit account.
            servico.SalvaContasCorrentesParaDeposito(host.SessionId, empresa.Id, new[] { new ContaCorrenteParaDeposito { IdEmpresa = empresa.Id, IdContaCorrente = host.NovaContaCorrente(empresa.Id).Id } });
            Assert.Single(servico.ListaContasCorrentesParaDeposito(host.SessionId, empresa.Id));
        }

        [Fact]
        public void LogContabil()
        {
            // January 2024 may hold no log rows at all; only Itens being a non-null list is
            // checked.
            var log = servico.ConsultaLogContabil(host.SessionId, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31));
            Assert.NotNull(log.Itens);

            // two accounts of one name in the log: each item gets back its own account's classification
            var a = host.NovaContaContabil("DEVEDORA");
            var b = host.NovaContaContabil("DEVEDORA");
            // Gives the second account the first one's name, so the log can tell them apart only
            // by id or reduced code.
            b.Nome = a.Nome;
            b = servico.SalvaContaContabil(host.SessionId, b);
            var idEmpresa = NovaEmpresa().Id;
            // A random day between 1990 and about 2000 keeps these two rows apart from other
            // facts' log rows.
            var dia = new DateTime(1990, 1, 1).AddDays(Sorteio.Next(0, 3650));
            // Inserts the log rows straight into the database inside one transaction; ToList is
            // needed because Select is lazy, and without it the inserts would never run.
            HostFixture.NoBancoComTransacao(db => new[] { a, b }.Select(c => HostFixture.Insere(db, new LogContabilEntity { IdContaContabil = c.Id, IdEmpresa = idEmpresa, DataReferencia = dia, DataCriacao = dia, Natureza = "D", Operacao = "I", Valor = 1m })).ToList());
            log = servico.ConsultaLogContabil(host.SessionId, dia, dia);
            // Denormalize fills each item's account fields; each item must then carry its own
            // account's classification, not the other account of the same name.
            log.Denormalize();
            Assert.Equal(a.Classificacao, Assert.Single(log.Itens, i => i.CodigoReduzido == a.CodigoReduzido).Classificacao);
            Assert.Equal(b.Classificacao, Assert.Single(log.Itens, i => i.CodigoReduzido == b.CodigoReduzido).Classificacao);
        }
        // ---- IContabilidadeGerencialService2 jobs ----

        /// <summary>A company of its own with a sale (1000) and an expense (300) in February 2023.</summary>
        private class Movimento
        {
            /// <summary>
            /// Holds the records NovoMovimento creates so facts can reach the company, its three
            /// accounts and both entries.
            /// </summary>
            public EmpresaBO Empresa;
            public ContaContabilDTO Caixa, Receita, Despesa;
            public LancamentoContabilBO Venda, Pagamento;
        }

        /// <summary>
        /// Sale of 1000 on 5 February 2023 from revenue to cash, payment of 300 on 6 February from
        /// cash to expense; this also sets idUnidade and idCentro, and the expense line carries the
        /// cost centre.
        /// </summary>
        private Movimento NovoMovimento()
        {
            var m = new Movimento { Empresa = NovaEmpresa(), Caixa = host.NovaContaContabil("DEVEDORA"), Receita = host.NovaContaContabil("CREDORA", "RECEITA BRUTA"), Despesa = host.NovaContaContabil("DEVEDORA", "DESPESAS") };
            m.Venda = Lancamento(m.Empresa, new DateTime(2023, 2, 5), 1000m, m.Caixa, m.Receita, "VENDA");
            m.Pagamento = Lancamento(m.Empresa, new DateTime(2023, 2, 6), 300m, m.Despesa, m.Caixa, "PAGAMENTO");
            return m;
        }

        [Fact]
        public void CenariosDePrecosAgricolas()
        {
            string nome = Unico("CENARIO");
            var cenario = servico2.SalvaCenarioDePrecosAgricolas(host.SessionId, new CenarioDePrecosAgricolas { Nome = nome, IdUsuario = 1, DataEHora = DateTime.Now });
            Assert.True(cenario.Id > 0);
            Assert.Contains(servico2.ListaCenariosDePrecosAgricolas(host.SessionId), c => c.Id == cenario.Id && c.Nome == nome);
            Assert.Equal(nome, servico2.ConsultaCenarioDePrecosAgricolas(host.SessionId, cenario.Id).Nome);
            Assert.Empty(servico2.ListaItensDeCenariodePrecosAgricolas(host.SessionId, cenario.Id));
            // Saving an empty item array returns an empty result instead of faulting.
            Assert.Empty(servico2.SalvaItensDeCenariodePrecosAgricolas(host.SessionId, new ItemDeCenarioDePrecosAgricolas[0]));
            servico2.ExcluiCenarioDePrecosAgricolas(host.SessionId, cenario);
            Assert.DoesNotContain(servico2.ListaCenariosDePrecosAgricolas(host.SessionId), c => c.Id == cenario.Id);
        }

        [Fact]
        public void DemonstrativosDeResultado()
        {
            var m = NovoMovimento();
            var empresas = new List<int> { m.Empresa.Id };
            // Valid only after NovoMovimento has run, since idUnidade is set by its first
            // Lancamento.
            var unidades = new List<int> { idUnidade };
            int outraUnidade = servico.SalvaUnidadeDeNegocio(host.SessionId, new UnidadeDeNegocioBO { Nome = Unico("UN") }).Id;
            // A 70 sale placed in a second unit: the filters list only idUnidade, so the revenue
            // row must stay at 1000, not 1070.
            var fora = new LancamentoContabilBO
            {
                IdEmpresa = m.Empresa.Id, IdAnoAgricola = m.Venda.IdAnoAgricola, DataReferencia = new DateTime(2023, 2, 7), Historico = "OUTRA UNIDADE",
                NumeroDocumento = Unico("DOC").Substring(4), Valor = 70m, Origem = "Manual", Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>()
            };
            fora.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = m.Caixa.Id, CodigoReduzidoDaContaContabil = m.Caixa.CodigoReduzido, IdUnidadeDeNegocios = outraUnidade, ValorDebito = 70m });
            fora.Partidas.Add(new LancamentoContabilBO.Partida { IdContaContabil = m.Receita.Id, CodigoReduzidoDaContaContabil = m.Receita.CodigoReduzido, IdUnidadeDeNegocios = outraUnidade, ValorCredito = 70m });
            servico.SalvaLancamentoContabilBO(host.SessionId, fora);
            var mensal = servico2.GeraDemonstrativoDeResultadoMensal(host.SessionId, new FiltroDoDemonstrativoDeResultadoMensalDTO
            {
                Regime = "Competência", MesInicial = "02/2023", MesFinal = "02/2023", Grau = FiltroDoDemonstrativoDeResultadoMensalDTO.GrauAnalitico,
                Ordem = FiltroDoDemonstrativoDeResultadoMensalDTO.OrdemDeClassificacao, CriterioDeApuracao = FiltroDoDemonstrativoDeResultadoMensalDTO.ApuracaoPorCPV,
                IncluirLancamentosSemUnidadeDefinida = true, IdsEmpresas = empresas, IdsUnidadesDeNegocio = unidades
            });
            // February is both first and last month, so Valor01 holds it; Math.Abs compares
            // magnitudes so either sign convention of the report passes.
            Assert.Equal(1000m, Math.Abs(mensal.Detalhes.Single(d => d.IdConta == m.Receita.Id).Valor01));
            Assert.Equal(300m, Math.Abs(mensal.Detalhes.Single(d => d.IdConta == m.Despesa.Id).Valor01));
            var porUnidade = servico2.GeraDemonstrativoDeResultadoPorUnidade(host.SessionId, new FiltroDoDemonstrativoDeResultadoPorUnidadeDTO
            {
                Abrangencia = FiltroDoDemonstrativoDeResultadoPorUnidadeDTO.AbrangenciaPeriodo, DataInicial = new DateTime(2023, 2, 1), DataFinal = new DateTime(2023, 2, 28),
                Regime = "Competência", Grau = FiltroDoDemonstrativoDeResultadoPorUnidadeDTO.GrauAnalitico, Ordem = FiltroDoDemonstrativoDeResultadoPorUnidadeDTO.OrdemDeClassificacao,
                CriterioDeApuracao = FiltroDoDemonstrativoDeResultadoPorUnidadeDTO.ApuracaoPorCPV, IdsEmpresas = empresas, IdsUnidadesDeNegocio = unidades
            });
            Assert.NotNull(porUnidade);
            var anual = servico2.GeraDemonstrativoDeResultadoDoAnoAgricola(host.SessionId, new FiltroDoDemonstrativoDeResultadoAnualDTO
            {
                Grau = FiltroDoDemonstrativoDeResultadoAnualDTO.GrauAnalitico, Ordem = FiltroDoDemonstrativoDeResultadoAnualDTO.OrdemDeClassificacao,
                CriterioDeApuracao = FiltroDoDemonstrativoDeResultadoAnualDTO.ApuracaoPorCPV, IncluirLancamentosSemUnidadeDefinida = true,
                IdAnoAgricola = m.Venda.IdAnoAgricola, IdsEmpresas = empresas, IdsUnidadesDeNegocio = unidades
            });
            Assert.NotNull(anual);
            // Contract id -1 matches no contract; only a non-null result is required.
            var contratos = servico2.ConsultaDemonstrativoDeResultadoDeContratos(host.SessionId, new FiltroDoDemonstrativoDeResultadoDeContratosDTO
            {
                MesInicial = "02/2023", MesFinal = "02/2023", Grau = FiltroDoDemonstrativoDeResultadoDeContratosDTO.GrauAnalitico,
                Ordem = FiltroDoDemonstrativoDeResultadoDeContratosDTO.OrdemDeClassificacao, IdsContratos = new List<int> { -1 }
            });
            Assert.NotNull(contratos);
        }

        [Fact]
        public void CustosAgricolas()
        {
            var ano = servico.ConsultaOuCriaAnoAgricola(host.SessionId, new DateTime(2023, 2, 1));
            // Culture -1 and no cost centres: the query, activation and its removal must run
            // without faulting on empty data.
            var custos = servico2.ConsultaCustosAgricolas(host.SessionId, new FiltroDeCustosAgricolasDTO { IdAnoAgricola = ano.Id, IdCultura = -1, Ordem = "Classificação", CriterioDeApuracao = "Custos de Produção", IdsCentrosDeCustos = new List<int>() });
            Assert.NotNull(custos);
            servico2.AtivaCustosAgricolas(host.SessionId, ano.Id, -1);
            servico2.ExcluiAtivacaoDeCustosAgricolas(host.SessionId, ano.Id, -1);

            string nomeDoProduto = Unico("RACAO");
            // The stock item sits in the group CenarioDeEstoques provides, and the factory centre
            // is tied to it with capacity 100 and production 80.
            int idItem = host.Cliente<IEstoquesService>("EstoquesService").SalvaItemDeEstoque(host.SessionId, new ItemDeEstoqueBO { Nome = nomeDoProduto, Ativo = true, IdTipo = 1, IdGrupo = CenarioDeEstoques.Do(host).IdGrupo, IdUnidade = 1 }).Id;
            var fabrica = servico.SalvaCentroDeCusto(host.SessionId, new CentroDeCusto { Nome = Unico("FABRICA"), Ativo = true, Tipo = "A", Capacidade = 100m, QuantidadeProduzida = 80m, IdItemDeEstoque = idItem });
            var demonstrativo = servico2.MontaDemonstrativoDeCustosDeProducao(host.SessionId, new DemonstrativoDeCustosDeProducao.Filtro { IdItemDeEstoque = idItem, IdsCentrosDeCustosSelecionados = new List<int> { fabrica.Id }, Ordem = "Classificação" });
            Assert.Equal(nomeDoProduto, demonstrativo.DocumentHeader.NomeDoProduto);
            // The report's production must equal the centre's QuantidadeProduzida, 80, not its
            // capacity of 100.
            Assert.Equal(80m, demonstrativo.Producao);
        }

        [Fact]
        public void LivrosPeloRegimeDeCaixa()
        {
            var m = NovoMovimento();
            var razao = servico2.ConsultaRazaoRegimeDeCaixa(host.SessionId, new RazaoRegimeDeCaixa.Filtro
            {
                DataInicial = new DateTime(2023, 2, 1), DataFinal = new DateTime(2023, 2, 28), ConsiderarDataInicial = true, ConsiderarDataFinal = true,
                IdContaContabil = m.Receita.Id, IdsEmpresas = new List<int> { m.Empresa.Id }, IdsUnidadesDeNegocios = new List<int> { idUnidade }, IncluirLancamentosSemUnidadeDefinida = true
            });
            Assert.NotNull(razao);
            var livro = servico2.MontaLivroCaixa(host.SessionId, new LivroCaixa.Filtro { IdsEmpresas = new List<int> { m.Empresa.Id }, DataInicial = new DateTime(2023, 2, 1), DataFinal = new DateTime(2023, 2, 28) });
            Assert.NotNull(livro);
        }

        [Fact]
        public void Rateios()
        {
            var m = NovoMovimento();
            // Only the 300 expense line carries idCentro, so that centre must appear exactly once
            // among those with a balance to allocate.
            Assert.Single(servico2.ListaCentrosDeCustosComSaldoARatear(host.SessionId, m.Empresa.Id, m.Venda.IdAnoAgricola), c => c.Id == idCentro);
            var relatorio = servico2.MontaRelatorioDeRateio(host.SessionId, m.Empresa.Id, m.Venda.IdAnoAgricola, idCentro, new DateTime(2023, 2, 1), new DateTime(2023, 2, 28));
            Assert.NotNull(relatorio);
        }

        [Fact]
        public void ExportacoesContabeis()
        {
            var m = NovoMovimento();
            var exportacao = servico2.ExportaLancamentos(host.SessionId, new ExportacaoContabil
            {
                IdEmpresa = m.Empresa.Id, DataDeRealizacao = DateTime.Now, DataInicial = new DateTime(2023, 2, 1), DataFinal = new DateTime(2023, 2, 28),
                SistemaDeContabilidade = "Domínio", CodigoDaEmpresa = 1, CodigoDaFilial = 1, TipoDeLote = "X", NomeDoUsuario = "ADMIN", Origens = new List<string> { "Manual" }
            });
            Assert.True(exportacao.Id > 0);
            // Four lines from the two entries and a total of 1000 + 300 = 1300 for the "Manual"
            // origin in February.
            Assert.Equal(4, exportacao.NumeroDeLancamentos);
            Assert.Equal(1300m, exportacao.ValorTotal);
            Assert.Contains(servico2.ListaExportacoesContabeis(host.SessionId, m.Empresa.Id), e => e.Id == exportacao.Id);
            Assert.Equal(exportacao.Id, servico2.ConsultaUltimaExportacao(host.SessionId, m.Empresa.Id).Id);
            servico2.ExcluiExportacaoContabil(host.SessionId, new List<ExportacaoContabil> { exportacao });
            // The company is fresh, so after deleting its only export the list must be empty.
            Assert.Empty(servico2.ListaExportacoesContabeis(host.SessionId, m.Empresa.Id));
        }

        [Fact]
        public void Cfops()
        {
            Assert.NotNull(servico2.ListaCfopsUtilizaveisEmNFSe(host.SessionId));
            // Id -1 matches no CFOP: the list comes back empty and the single lookup null.
            Assert.Empty(servico2.ListaCfopsPorId(host.SessionId, new[] { -1 }));
            Assert.Null(servico2.ConsultaCfop(host.SessionId, -1));
        }

        [Fact]
        public void Impostos()
        {
            var empresa = NovaEmpresa();
            string nome = Unico("ISS");
            var imposto = servico2.SalvaImposto(host.SessionId, new Imposto { Nome = nome, IdEmpresa = empresa.Id, Aliquota = 5m, Ativo = true });
            Assert.True(imposto.Id > 0);
            Assert.Equal(5m, servico2.ConsultaImposto(host.SessionId, imposto.Id).Aliquota);
            Assert.Contains(servico2.ListaImpostos(host.SessionId, empresa.Id), i => i.Id == imposto.Id && i.Nome == nome);
            servico2.ExcluiImposto(host.SessionId, imposto);
            Assert.Null(servico2.ConsultaImposto(host.SessionId, imposto.Id));
        }

        [Fact]
        public void DespesasPorCentroDeCustos()
        {
            var m = NovoMovimento();
            var relatorio = servico2.ConsultaRelatorioDeDespesasPorCentroDeCustos(host.SessionId, new RelatorioDeDespesasPorCentroDeCustos.Filtro { IdsEmpresas = new List<int> { m.Empresa.Id }, IdsCentrosDeCustos = new List<int> { idCentro }, DataFinal = new DateTime(2023, 2, 28) });
            // A DataFinal of 28/02/2023 makes the header's final month "02/2023".
            Assert.Equal("02/2023", relatorio.Cabecalho.MesFinal);
            var linha = relatorio.Detalhes.Single(d => d.NomeConta.Contains(m.Despesa.Nome));
            // The assertions place February's 300 expense in Valor12 and also as the row total;
            // Math.Abs ignores the sign the report uses.
            Assert.Equal(300m, Math.Abs(linha.Valor12));
            Assert.Equal(300m, Math.Abs(linha.ValorTotal));
        }

        [Fact]
        public void OrcamentosEOrcadoRealizado()
        {
            var m = NovoMovimento();
            // January to March 2023 with this company and unit must return the February movements
            // NovoMovimento created.
            var movimento = servico2.ListaMovimentoContabilPorContaEMes(host.SessionId, new[] { m.Empresa.Id }, new[] { idUnidade }, new int[0], new DateTime(2023, 1, 1), new DateTime(2023, 3, 31));
            Assert.NotEmpty(movimento);

            var orcamento = new Orcamento { Titulo = Unico("ORCAMENTO"), DataInicial = new DateTime(2023, 1, 1), DataFinal = new DateTime(2023, 12, 31), Abrangencia = "Unidades de negócio", IdsEmpresas = new List<int> { m.Empresa.Id }, IdsUnidadesDeNegocio = new List<int> { idUnidade }, IdsCentrosDeCustos = new List<int>(), Verbas = new ExtendedBindingList<Orcamento.Verba>() };
            // Budgets 1200 for the revenue account in Valor02, the February column of a 2023
            // budget.
            orcamento.Verbas.Add(new Orcamento.Verba { IdConta = m.Receita.Id, Valor02 = 1200m });
            var salvo = servico2.SalvaOrcamento(host.SessionId, orcamento);
            Assert.True(salvo.Id > 0);
            Assert.Contains(servico2.ListaOrcamentos(host.SessionId), o => o.Id == salvo.Id);
            Assert.Equal(orcamento.Titulo, servico2.ConsultaOrcamento(host.SessionId, salvo.Id).Titulo);
            Assert.NotNull(servico2.ConsultaOrcadoRealizado(host.SessionId, salvo.Id, "Competência"));
            servico2.ExcluiOrcamento(host.SessionId, salvo.Id);
            Assert.DoesNotContain(servico2.ListaOrcamentos(host.SessionId), o => o.Id == salvo.Id);
        }

        [Fact]
        public void AjustesDeCompetencia()
        {
            var m = NovoMovimento();
            // Moves the 300 expense from 6 February back to 31 January, linked to the payment
            // entry through IdLancamento.
            var ajuste = servico2.SalvaAjusteDeCompetencia(host.SessionId, new AjusteDeCompetencia
            {
                IdEmpresa = m.Empresa.Id, IdContaContabil = m.Despesa.Id, IdUnidadeDeNegocio = idUnidade, Valor = 300m, DataDeReferenciaOriginal = new DateTime(2023, 2, 6),
                DataDeReferenciaAjustada = new DateTime(2023, 1, 31), NumeroDocumento = "AJ1", IdLancamento = m.Pagamento.Id, Observacoes = "TESTE"
            });
            Assert.True(ajuste.Id > 0);
            Assert.Contains(servico2.ListaAjustesDeCompetencia(host.SessionId), a => a.Id == ajuste.Id);
            Assert.Equal(300m, servico2.ConsultaAjusteDeCompetencia(host.SessionId, ajuste.Id).Valor);
            // That entry already has an adjustment, so creating another from it must fault with
            // "Ajuste já realizado!".
            var erro = Assert.ThrowsAny<FaultException>(() => servico2.CriaAjusteDeCompetenciaDeNF(host.SessionId, m.Pagamento.Id));
            Assert.Equal("Ajuste já realizado!", erro.Message);
            servico2.ExcluiAjusteDeCompetencia(host.SessionId, ajuste.Id);
            Assert.DoesNotContain(servico2.ListaAjustesDeCompetencia(host.SessionId), a => a.Id == ajuste.Id);
            // Id -1 matches no entry, so creating an adjustment from it faults with the not-found
            // message.
            erro = Assert.ThrowsAny<FaultException>(() => servico2.CriaAjusteDeCompetenciaDeNF(host.SessionId, -1));
            Assert.Equal("Lançamento contábil não encontrado!", erro.Message);
        }

        [Fact]
        public void ConciliacoesDeFornecedores()
        {
            // Only a non-null result is required for the end of February 2023.
            Assert.NotNull(servico2.ListaConciliacoesDeFornecedores(host.SessionId, new DateTime(2023, 2, 28)));
        }
    }
}
