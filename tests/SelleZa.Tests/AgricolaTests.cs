/*
 * Smoke-tests the agricultural planning and control services through the shared host, then runs
 * one end-to-end case. That case builds a third-party service order over a planting with its own
 * cost centre, closes the order, and reads it back. Service calls go through clients that
 * HostFixture hands out for a named service, always with the fixture's SessionId. The closing case
 * also writes rows straight to the database inside HostFixture.NoBancoComTransacao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>
    /// Joining the "Host" collection makes xUnit run these tests one after another, sharing a
    /// single HostFixture instance with the other classes in that collection.
    /// </summary>
    [Collection("Host")]
    public class AgricolaTests
    {
        private readonly HostFixture host;

        public AgricolaTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void FarmsListAndOperatorsAreServed()
        {
            // Only a non-null result is required; the list may be empty on a fresh database.
            var planejamento = host.Cliente<IPlanejamentoAgricolaService>("PlanejamentoAgricolaService");
            Assert.NotNull(planejamento.ConsultaFazendasDTO(host.SessionId));

            var controle = host.Cliente<IControleAgricolaService>("ControleAgricolaService");
            Assert.NotNull(controle.ListaOperadoresDTO(host.SessionId));
        }

        [Fact]
        public void FarmOperationsFormIsServed()
        {
            var planejamento2 = host.Cliente<IPlanejamentoAgricolaService2>("PlanejamentoAgricolaService2");
            Assert.NotNull(planejamento2.LoadFormOperacoesAgricolas(host.SessionId));
            // The id -1 is passed as one expected to match no operational budget, so the call must
            // answer false rather than fail.
            Assert.False(planejamento2.ExisteOrcamentoOperacional(host.SessionId, -1));
        }

        /// <summary>The program runs in pt-BR: a decimal setting is written and read back in the same culture.</summary>
        [Fact]
        public void PlantingAdjustmentCoefficientReadsBackAsSaved()
        {
            var planejamento = host.Cliente<IPlanejamentoAgricolaService>("PlanejamentoAgricolaService");
            var preferencia = planejamento.ConsultaPreferenciasDeLavoura(host.SessionId).Preferencia;
            preferencia.CoeficienteDeAjuste = 1.05m;
            // The value is read back through a fresh query, so the assertion checks what the
            // service stored and not the local object that was just edited.
            planejamento.SalvaPreferenciasLavoura(host.SessionId, preferencia);
            Assert.Equal(1.05m, planejamento.ConsultaPreferenciasDeLavoura(host.SessionId).Preferencia.CoeficienteDeAjuste);
        }

        /// <summary>A third-party order is posted to the services account (which demands a cost centre) with its planting's cost centre.</summary>
        [Fact]
        public void OrdemDeTerceiroEncerradaComOCentroDeCustoDaLavoura()
        {
            // The scenario supplies the company (Empresa) and the agricultural year
            // (IdAnoAgricola) that the farm, planting and order below all refer to.
            var cenario = CenarioDeComprasEVendas.Do(host);
            // Eight uppercase hex characters from a new GUID make every name created by this run
            // distinct from those of earlier runs on the same database.
            string nome = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var contaDeServicos = host.NovaContaContabil("DEVEDORA", "DESPESAS");
            int idUnidade = host.NovaUnidadeDeNegocio();
            int idCentro = host.Cliente<IContabilidadeGerencialService>("ContabilidadeGerencialService").SalvaCentroDeCusto(host.SessionId, new CentroDeCusto { Nome = "CC " + nome, Ativo = true, Tipo = "A", IdUnidade = idUnidade }).Id;
            var administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            // This system parameter is global for the host, so every later test in the collection
            // sees the new expense account as the third-party services account.
            var parametro = administracao.ConsultaParametroDeSistemaPorNome(host.SessionId, "CONTA_CONTABIL_SERVICOS_DE_TERCEIROS");
            parametro.Valor = contaDeServicos.CodigoReduzido.ToString();
            administracao.SalvaParametroDeSistema(host.SessionId, parametro);
            // A random eight-digit root plus a fixed six-digit suffix gives a 14-digit CNPJ that
            // differs between runs.
            var fornecedor = new ClienteFornecedorBO { Nome = "FORNECEDOR " + nome, Juridica = true, Cnpj = new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999) + "000177", IdMunicipio = 1, IsFornecedor = true, Ativo = true, IdContaFornecedor = host.NovaContaContabil("CREDORA").Id, IdsCategorias = new List<int>(), ContasCorrentes = new List<ClienteFornecedorBO.ContaCorrente>() };
            int idFornecedor = host.Cliente<IFinanceiroService>("FinanceiroService").SalvaClienteFornecedor(host.SessionId, fornecedor).Id;
            var controle = host.Cliente<IControleAgricolaService>("ControleAgricolaService");
            var contrato = controle.SalvaContratoDeServico(host.SessionId, new ContratoDeServicoAgricola { IdEmpresa = cenario.Empresa.Id, IdFornecedor = idFornecedor, NumeroContrato = nome, DataInicio = DateTime.Today, DataTermino = DateTime.Today.AddYears(1), Ativo = true, OperacoesDeServico = new System.ComponentModel.BindingList<OperacaoDeContratoDeServicoAgricola>() });
            // The farm, plot, crop and planting are inserted directly in the database. The lambda
            // returns the order object built from their ids, which is then saved through the
            // service.
            var ordem = HostFixture.NoBancoComTransacao(db =>
            {
                var fazenda = HostFixture.Insere(db, new Fazenda { Nome = "FAZENDA " + nome, Ativa = 1, IdEmpresa = cenario.Empresa.Id, IdUnidadeDeNegocio = idUnidade });
                var talhao = HostFixture.Insere(db, new Talhao { IdAnoAgricola = cenario.IdAnoAgricola, IdFazenda = fazenda.Id, Codigo = "T1", Nome = "TALHAO " + nome, AreaUtil = 10m });
                var cultura = HostFixture.Insere(db, new Cultura { Nome = "CULTURA " + nome, Ativo = true, IdUnidadeDeMedida = 1 });
                // IdCentroDeCusto on the planting is the value the closed order must carry; the
                // assertion at the end compares against it.
                var lavoura = HostFixture.Insere(db, new Lavoura { IdAnoAgricola = cenario.IdAnoAgricola, IdEmpresa = cenario.Empresa.Id, IdFazenda = fazenda.Id, IdTalhao = talhao.Id, IdCultura = cultura.Id, IdCentroDeCusto = idCentro, Area = 10m, Situacao = true });
                return new OrdemDeServicoBO
                {
                    IdAnoAgricola = cenario.IdAnoAgricola, DataDeEmissao = DateTime.Today, DataExecucaoInicial = DateTime.Today, DataExecucaoFinal = DateTime.Today, IdFazenda = fazenda.Id, IdCultura = cultura.Id,
                    IdOperador = HostFixture.Insere(db, new Operador { Nome = "OPERADOR " + nome, Ativo = true }).Id, IdOperacaoAgricola = HostFixture.Insere(db, new OperacaoAgricola { Nome = "OPERACAO " + nome, IdUnidadeDeMedida = 1, Ativa = true }).Id,
                    Situacao = "Em Aberto", QuantidadeDeLavouras = 1, AreaTotal = 10m, ValorPorHa = 25m, IdContratoDeServico = contrato.Id,
                    Lavouras = new List<OrdemDeServicoBO.Lavoura> { new OrdemDeServicoBO.Lavoura { IdLavoura = lavoura.Id, Sequencia = 1, Area = 10m } }, Insumos = new List<OrdemDeServicoBO.Insumo>()
                };
            });
            // IdContratoDeServico ties the order to the supplier's contract, and that contract is
            // what makes it a third-party order.
            int idOrdem = controle.SalvaOrdemDeServicoBO(host.SessionId, ordem).Id;

            // Closing with a realisation date and worked hours should move the order to
            // "Encerrada" and post it with the planting's cost centre.
            controle.EncerraOrdemDeServico(host.SessionId, new EncerramentoDeOrdemDeServicoDTO { IdOrdem = idOrdem, DataRealizacao = DateTime.Today, HorasTrabalhadas = 2m });
            var encerrada = controle.ConsultaOrdemDeServico(host.SessionId, idOrdem);
            Assert.Equal("Encerrada", encerrada.Situacao);
            Assert.Equal(idCentro, encerrada.Lavouras.Single().IdCentroDeCusto);
        }
    }
}
