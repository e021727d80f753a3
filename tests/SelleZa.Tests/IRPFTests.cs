/*
 * Tests the income-tax ledger service through WCF channels opened on the hosts that the shared
 * HostFixture keeps running, with every call passing the fixture's session id. Each test makes its
 * own company and accounts, with GUID-derived names and random classifications and reduced codes,
 * so tests on the one shared database do not collide. NovaContaIRPF builds an account chain that
 * follows the levels the fixture guarantees, and the tests then follow one account through
 * listing, deactivation, a duplicate-code fault and deletion. Other tests cover importing a
 * management root account and how a saved opening balance shows up in the trial balance, ledger,
 * books and income statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.type;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The income-tax (IRPF) books through IIRPFService, as a WCF client calls them; the company and the management accounts come from IContabilidadeGerencialService.</summary>
    [Collection("Host")]
    public class IRPFTests
    {
        /// <summary>
        /// Seeded from the hash of a fresh GUID rather than the clock, so instances made at the
        /// same moment still draw different sequences.
        /// </summary>
        private static readonly Random Sorteio = new Random(Guid.NewGuid().GetHashCode());
        private readonly HostFixture host;
        private readonly IIRPFService servico;
        private readonly IContabilidadeGerencialService contabilidade;

        /// <summary>
        /// xUnit passes in the one fixture shared by the "Host" collection, and it builds a new
        /// class instance for each test, so these two channels are made once per test.
        /// </summary>
        public IRPFTests(HostFixture host)
        {
            this.host = host;
            servico = host.Cliente<IIRPFService>("IRPFService");
            contabilidade = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService");
        }

        /// <summary>
        /// Appends the first eight hex characters of a new GUID, uppercased, so a call like
        /// Unico("IRPF") gives something like "IRPF 3F2A9C1B".
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        private EmpresaBO NovaEmpresa()
        {
            // The CPF is nine random digits followed by "00", which gives eleven characters.
            var empresa = new EmpresaBO { Nome = Unico("EMPRESA IRPF"), RazaoSocial = Unico("RAZAO"), Natureza = "FISICA", CnpjCpf = Sorteio.Next(100000000, 999999999).ToString() + "00", Ativa = true, Enderecos = new ExtendedBindingList<EmpresaBO.Endereco>() };
            // The service's generated Id is copied onto the local object so callers can use it as
            // the company filter.
            empresa.Id = contabilidade.SalvaEmpresa(host.SessionId, empresa).Id;
            return empresa;
        }

        /// <summary>An analytic IRPF account (highest level) under a synthetic root of its own.</summary>
        private ContaIRPFDTO NovaContaIRPF(string natureza, string grupoDoDRE)
        {
            // A null parent marks the root level, and each pass through the loop saves the next
            // level down as a child of the previous one.
            ContaIRPFDTO mae = null;
            string nome = Unico("IRPF");
            // host.Graus() makes sure at least two levels exist, ordered by Grau, so the account
            // returned comes from the last level, which is the analytic one.
            foreach (var grau in host.Graus())
            {
                // Next's upper bound is exclusive, so a 4-digit level draws 1 to 9998 and a level
                // with null Digitos, treated as 1 digit, draws 1 to 8.
                int sequencia = Sorteio.Next(1, (int)Math.Pow(10, grau.Digitos ?? 1) - 1);
                // A format of repeated zeros pads the number to the level's width. For example, 42
                // at 4 digits becomes "0042", and the child of root "0042" drawn as 7 becomes
                // "0042.0007".
                string classificacao = sequencia.ToString(new string('0', grau.Digitos ?? 1));
                mae = servico.SalvaContaIRPF(host.SessionId, new ContaIRPFDTO
                {
                    Nome = nome + " G" + grau.Grau, Natureza = natureza, GrupoDoDRE = grupoDoDRE, Grau = grau.Grau, DigitosDoGrau = grau.Digitos ?? 0, Ativa = true,
                    SequenciaClassificacao = sequencia, IdContaMae = mae == null ? (int?)null : mae.Id,
                    Classificacao = mae == null ? classificacao : mae.Classificacao + "." + classificacao,
                    CodigoReduzido = Sorteio.Next(100000, 999999999)
                });
            }
            // The deepest account is returned, and its IdContaMae is the parent that the balance
            // test checks for the rolled-up amount.
            return mae;
        }

        [Fact]
        public void ContasIRPF()
        {
            var conta = NovaContaIRPF("DEVEDORA", "DESPESAS");
            var lida = servico.ListaContasIRPF(host.SessionId).Single(c => c.Id == conta.Id);
            Assert.Equal(conta.Nome, lida.Nome);
            Assert.True(lida.Ativa);
            servico.AlteraSituacaoDeContaIRPF(host.SessionId, conta.Id, false);
            Assert.False(servico.ListaContasIRPF(host.SessionId).Single(c => c.Id == conta.Id).Ativa);
            // This second account copies only the first one's CodigoReduzido, so the fault can
            // only come from that duplicate. ThrowsAny also accepts FaultException<T> subtypes.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.SalvaContaIRPF(host.SessionId, new ContaIRPFDTO { Nome = Unico("IRPF"), Natureza = "DEVEDORA", Grau = 1, DigitosDoGrau = 1, Classificacao = "9", CodigoReduzido = conta.CodigoReduzido, Ativa = true }));
            Assert.Equal("Código reduzido já existente!", erro.Message);
            servico.ExcluiContaIRPF(host.SessionId, conta.Id);
            Assert.DoesNotContain(servico.ListaContasIRPF(host.SessionId), c => c.Id == conta.Id);
        }

        [Fact]
        public void ImportacaoDoPlanoGerencial()
        {
            var graus = host.Graus();
            string nome = Unico("GERENCIAL");
            // The fixture's interlocked counter keeps this root's classification apart from every
            // other root made in this run.
            int sequencia = HostFixture.NovaSequenciaDeRaiz();
            // Only a level-1 root is made, and its DRE group is "RECEITA BRUTA".
            var raiz = contabilidade.SalvaContaContabil(host.SessionId, new ContaContabilDTO { Nome = nome, Natureza = "CREDORA", GrupoDoDRE = "RECEITA BRUTA", Grau = 1, DigitosDoGrau = graus[0].Digitos ?? 1, Classificacao = sequencia.ToString(new string('0', graus[0].Digitos ?? 1)), SequenciaClassificacao = sequencia, Ativa = true, CodigoReduzido = Sorteio.Next(100000, 999999999) });
            // The assertions below expect the import to keep the management account's Id on the
            // IRPF account, map "RECEITA BRUTA" to "RECEITAS", and link the management account
            // back through IdContaIRPF.
            servico.ImportaPlanoDeContasGerencial(host.SessionId);
            var importada = servico.ListaContasIRPF(host.SessionId).Single(c => c.Id == raiz.Id);
            Assert.Equal(nome, importada.Nome);
            Assert.Equal("RECEITAS", importada.GrupoDoDRE);
            Assert.Equal(raiz.Id, contabilidade.ListaContasContabeis(host.SessionId).Single(c => c.Id == raiz.Id).IdContaIRPF);
        }

        [Fact]
        public void SaldosIniciaisEBalanceteRazaoELivros()
        {
            var empresa = NovaEmpresa();
            var conta = NovaContaIRPF("DEVEDORA", "NÃO SE APLICA");
            var container = servico.ListaSaldosIniciaisIRPF(host.SessionId, empresa.Id);
            Assert.Equal(empresa.Id, container.IdEmpresa);
            // The balance is dated on the last day of 2021, so every 2022 query below sees it as
            // the opening balance rather than as a movement.
            container.DataDeReferencia = new DateTime(2021, 12, 31);
            // The container lists every account flat, so the new analytic account's row is found
            // by its id and given a debit.
            container.SaldosSemHierarquia.Single(s => s.IdConta == conta.Id).ValorDebito = 2500m;
            servico.SalvaSaldosIniciaisIRPF(host.SessionId, container);
            var lido = servico.ListaSaldosIniciaisIRPF(host.SessionId, empresa.Id);
            Assert.Equal(2500m, lido.SaldosSemHierarquia.Single(s => s.IdConta == conta.Id).ValorDebito);

            var graus = host.Graus();
            // IncluirContasSemSaldo is false, so rows appear only when they carry a balance. The
            // parent's 2500 check therefore shows that the child's balance rolls up to the level
            // above.
            var balancete = servico.ConsultaBalancete(host.SessionId, new FiltroDoBalanceteIRPFDTO { DataInicial = new DateTime(2022, 1, 1), DataFinal = new DateTime(2022, 12, 31), IdGrau = graus.Last().Id, IdsEmpresas = new List<int> { empresa.Id }, IncluirContasSemSaldo = false });
            Assert.Equal(2500m, balancete.Detalhes.Single(d => d.IdConta == conta.Id).SaldoInicial);
            Assert.Equal(2500m, balancete.Detalhes.Single(d => d.IdConta == conta.IdContaMae).SaldoInicial);

            var razao = servico.ConsultaRazaoParaIRPF(host.SessionId, new FiltroDoRazaoIRPFDTO { DataInicial = new DateTime(2022, 1, 1), DataFinal = new DateTime(2022, 12, 31), IdContaContabil = conta.Id, IdsEmpresas = new List<int> { empresa.Id } });
            // Math.Abs makes the check hold whatever sign the ledger gives a debit balance. A null
            // ValorSaldo counts as 0 and fails the check.
            Assert.Equal(2500m, Math.Abs(razao.SaldoInicial.ValorSaldo ?? 0));

            var livroRazao = servico.ConsultaLivroRazaoParaIRPF(host.SessionId, new FiltroDoLivroRazaoIRPFDTO { DataInicial = new DateTime(2022, 1, 1), DataFinal = new DateTime(2022, 12, 31), IdsEmpresas = new List<int> { empresa.Id }, IdsContas = new List<int> { conta.Id } });
            Assert.Equal(2500m, Math.Abs(livroRazao.Razoes.Single(r => r.Conta.Id == conta.Id).SaldoInicial.ValorSaldo ?? 0));

            var diario = servico.ConsultaLivroDiarioParaIRPF(host.SessionId, new FiltroDoLivroDiarioIRPFDTO { DataInicial = new DateTime(2022, 1, 1), DataFinal = new DateTime(2022, 12, 31), IdsEmpresas = new List<int> { empresa.Id } });
            // Only an opening balance exists, so the journal has no movements in 2022.
            Assert.Empty(diario.Movimentos);

            var dre = servico.GeraDemonstrativoDeResultadoParaIRPF(host.SessionId, new FiltroDoDemonstrativoDeResultadoIRPFDTO { Ano = 2022, Grau = FiltroDoDemonstrativoDeResultadoIRPFDTO.GrauAnalitico, Ordem = FiltroDoDemonstrativoDeResultadoIRPFDTO.OrdemDeClassificacao, IdsEmpresas = new List<int> { empresa.Id } });
            // Whatever the accounts hold, the income statement for one year is expected to have
            // one entry per month.
            Assert.Equal(12, dre.Meses.Count);
        }

        [Fact]
        public void LancamentosRetroativos()
        {
            // Only checks that generation up to a date far in the future completes without a
            // fault. There is no assertion.
            servico.GeraLancamentosRetroativos(host.SessionId, new DateTime(2090, 1, 1));
        }
    }
}
