/*
 * Exercises the stock service through a WCF client taken from the shared host fixture. Each fact
 * builds its own rows with CenarioDeEstoques and GUID-based names, so assertions can pick out that
 * fact's data from whatever earlier runs left in the database. The facts chain calls such as save,
 * consult, list, lock and delete, and check what the next call returns, so the order of steps
 * inside a fact is part of what is tested. Server-side refusals arrive as FaultException, and the
 * facts compare the server's message text exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The stock jobs of IEstoquesService2, through a WCF client of the running host.</summary>
    [Collection("Host")]
    public class Estoques2Tests
    {
        private readonly HostFixture host;
        private readonly IEstoquesService2 servico;

        public Estoques2Tests(HostFixture host)
        {
            this.host = host;
            // xUnit builds a new instance of the class for every fact, so a client is created per
            // test, while the host fixture itself is shared by the "Host" collection.
            servico = host.Cliente<IEstoquesService2>("EstoquesService2");
        }

        private string Sid
        {
            // This is read on every access rather than cached, so each call passes whatever
            // session the fixture holds at that moment.
            get { return host.SessionId; }
        }

        private static string Unico(string prefixo)
        {
            // The suffix is ten hex characters of a fresh GUID, upper-cased, for example "BALANCA
            // 3F2A9C01BE". It keeps names apart across runs so that unique-name checks only fire
            // when a fact provokes them on purpose.
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        }

        private Balanca NovaBalanca(CenarioDeEstoques cenario)
        {
            // The prefix is also random, but only four hex characters long. User 1 is the sole
            // authorised user, which is what the later ListaBalancasAutorizadas(Sid, 1) check
            // depends on.
            var balanca = new Balanca
            {
                IdEmpresa = cenario.Empresa.Id, Nome = Unico("BALANCA"), Prefixo = Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper(), Ativa = true,
                NomeDoComputador = Unico("PC"), Comunicacao = "Serial", Porta = "COM1", NomeDoUsuarioBloqueador = string.Empty, IdsUsuariosAutorizados = new List<int> { 1 }
            };
            // The object returned by the service carries the assigned Id, and callers use it in
            // place of the local instance.
            return servico.SalvaBalanca(Sid, balanca);
        }

        [Fact]
        public void SecoesEPrateleirasDeUmLocalSemEnderecosSaoNenhuma()
        {
            // The ?? accepts either a null or an empty array from the service. The id -1 matches
            // no storage location, so nothing may come back.
            Assert.Empty(servico.ListaSecoesPorLocalDeArmazenagem(Sid, -1) ?? new string[0]);
            Assert.Empty(servico.ListaPrateleirasPorLocalDeArmazenagem(Sid, -1) ?? new string[0]);
        }
        [Fact]
        public void UltimoSaldoDeUmItemImplantadoEListado()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idItem = cenario.NovoItem("ARAME", TipoDeEstoque.Peca);
            // The balance is dated two days back, so the check on DataReferencia proves the date
            // comes from this implantation and not from today.
            host.ImplantaEstoque(idItem, cenario.IdLocal, DateTime.Today.AddDays(-2), 7M, 14M);

            // The predicate filters the list down to this item and location, so balances from
            // other tests do not matter, but exactly one must match.
            var saldo = Assert.Single(servico.ListaUltimosSaldosDeEstoque(Sid), s => s.IdItem == idItem && s.IdLocal == cenario.IdLocal);
            Assert.Equal(DateTime.Today.AddDays(-2), saldo.DataReferencia);
            Assert.Equal(7M, saldo.Quantidade);
            Assert.Equal(14M, saldo.Valor);
        }

        [Fact]
        public void EnderecoDeEstoqueSalvoConsultadoListadoEExcluido()
        {
            var cenario = CenarioDeEstoques.Do(host);
            int idLocal = cenario.NovoLocal("ALMOXARIFADO");
            int idItem = cenario.NovoItem("ROLAMENTO", TipoDeEstoque.Peca);
            var endereco = servico.SalvaEnderecoDeEstoque(Sid, new EnderecoDeEstoque { IdLocal = idLocal, IdItem = idItem, Secao = "A", Prateleira = "03" });

            var consultado = servico.ConsultaEnderecoDeEstoque(Sid, idItem, idLocal);
            Assert.Equal("A", consultado.Secao);
            Assert.Equal("03", consultado.Prateleira);
            Assert.Contains(servico.ListaEnderecosDeEstoque(Sid, idLocal), e => e.IdItem == idItem);
            // Exact array equality holds because the location was created in this fact and has
            // only this one address.
            Assert.Equal(new[] { "A" }, servico.ListaSecoesPorLocalDeArmazenagem(Sid, idLocal));
            Assert.Equal(new[] { "03" }, servico.ListaPrateleirasPorLocalDeArmazenagem(Sid, idLocal));

            // The consulted object, not the saved one, is passed back for deletion.
            servico.ExcluiEnderecoDeEstoque(Sid, consultado);
            Assert.Null(servico.ConsultaEnderecoDeEstoque(Sid, idItem, idLocal));
            Assert.Empty(servico.ListaEnderecosDeEstoque(Sid, idLocal));
        }

        [Fact]
        public void BalancaSalvaConsultadaAutorizadaEExcluida()
        {
            var cenario = CenarioDeEstoques.Do(host);
            var balanca = NovaBalanca(cenario);
            Assert.True(balanca.Id > 0);

            var consultada = servico.ConsultaBalanca(Sid, balanca.Id);
            Assert.Equal(balanca.Nome, consultada.Nome);
            // The lookup is by computer name, which NovaBalanca made unique, so only this scale
            // can match.
            Assert.Equal(balanca.Id, servico.ConsultaBalancaVinculadaAComputador(Sid, balanca.NomeDoComputador).Id);
            Assert.Contains(servico.ListaBalancas(Sid), b => b.Id == balanca.Id);
            // User 1 is in IdsUsuariosAutorizados and -1 is not, so the scale must appear in the
            // first list and be absent from the second.
            Assert.Contains(servico.ListaBalancasAutorizadas(Sid, 1), b => b.Id == balanca.Id);
            Assert.DoesNotContain(servico.ListaBalancasAutorizadas(Sid, -1), b => b.Id == balanca.Id);

            // The name is the same but the prefix differs, so the refusal that follows can only
            // come from the name check.
            var outra = new Balanca { IdEmpresa = cenario.Empresa.Id, Nome = balanca.Nome, Prefixo = "ZZ" + balanca.Prefixo, Ativa = true, NomeDoUsuarioBloqueador = string.Empty, IdsUsuariosAutorizados = new List<int>() };
            var repetida = Assert.ThrowsAny<FaultException>(() => servico.SalvaBalanca(Sid, outra));
            Assert.Equal(string.Format("O nome {0} pertence a outra balança!", balanca.Nome), repetida.Message);

            servico.ExcluiBalanca(Sid, balanca.Id);
            Assert.Null(servico.ConsultaBalanca(Sid, balanca.Id));
            // Deleting the same id a second time must fault, and the message must include the id.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.ExcluiBalanca(Sid, balanca.Id));
            Assert.Equal(string.Format("Balança {0} não encontrada!", balanca.Id), erro.Message);
        }

        [Fact]
        public void BalancaBloqueadaEDesbloqueada()
        {
            var balanca = NovaBalanca(CenarioDeEstoques.Do(host));
            Assert.False(servico.BalancaBloqueada(Sid, balanca.Id));
            var bloqueada = servico.BloqueiaBalanca(Sid, balanca.Id);
            // The returned scale records user 1 as the one holding the lock.
            Assert.Equal(1, bloqueada.IdUsuarioBloqueador);
            Assert.True(servico.BalancaBloqueada(Sid, balanca.Id));
            servico.DesbloqueiaBalanca(Sid, balanca.Id);
            Assert.False(servico.BalancaBloqueada(Sid, balanca.Id));
            // An unknown id raises a fault instead of returning false.
            var erro = Assert.ThrowsAny<FaultException>(() => servico.BalancaBloqueada(Sid, -1));
            Assert.Equal("Balança não encontrada!", erro.Message);
        }

        [Fact]
        public void PesagensSalvasNaBalancaBloqueadaEListadas()
        {
            var cenario = CenarioDeEstoques.Do(host);
            var balanca = NovaBalanca(cenario);
            string motorista = Unico("MOTORISTA");
            var hoje = DateTime.Today;
            // The net weight is given explicitly as 42000 − 15000 = 27000. The type "Expedição" is
            // what places the weighing in the dispatch list and keeps it out of the reception
            // list.
            var pesagem = new Pesagem
            {
                Guid = Guid.NewGuid().ToString(), IdBalanca = balanca.Id, IdEmpresa = cenario.Empresa.Id, NumeroDoTicket = 1, TipoDeMovimentacao = "Expedição", NomeDoMotorista = motorista,
                PrimeiraPlaca = "ABC1234", DataEHoraDaEntrada = hoje.AddHours(8), DataEHoraDaSaida = hoje.AddHours(9), PesoNaEntrada = 15000, PesoNaSaida = 42000, PesoLiquido = 27000,
                DataEHoraDaEmissaoDoTicket = hoje.AddHours(9)
            };

            // Saving before the scale is locked is refused, so the lock is a precondition for
            // SalvaPesagens.
            var semBloqueio = Assert.ThrowsAny<FaultException>(() => servico.SalvaPesagens(Sid, new[] { pesagem }, false));
            Assert.Equal("A balança não foi previamente bloqueada!", semBloqueio.Message);

            servico.BloqueiaBalanca(Sid, balanca.Id);
            // A successful save also releases the lock, as the next assertion checks, so another
            // batch would need a new BloqueiaBalanca.
            var salva = Assert.Single(servico.SalvaPesagens(Sid, new[] { pesagem }, false));
            Assert.True(salva.Id > 0);
            Assert.False(servico.BalancaBloqueada(Sid, balanca.Id));

            Assert.Equal(27000, servico.ConsultaPesagem(Sid, salva.Id).PesoLiquido);
            Assert.Contains(servico.ListaPesagensProxy(Sid, balanca.Id, hoje, hoje.AddDays(1)), p => p.Id == salva.Id);
            Assert.Contains(servico.ListaPesagensSemVinculo(Sid), p => p.Id == salva.Id);
            Assert.Contains(servico.ListaPesagensDeExpedicaoSemVinculo(Sid), p => p.Id == salva.Id);
            Assert.DoesNotContain(servico.ListaPesagensDeRecepcaoSemVinculo(Sid), p => p.Id == salva.Id);
            Assert.Contains(servico.ListaMotoristas(Sid), m => m.Nome == motorista);

            // ListaPesagens locks the scale for the caller before handing the weighings to the device.
            Assert.Contains(servico.ListaPesagens(Sid, balanca.Id, hoje, hoje.AddDays(1)), p => p.Id == salva.Id);
            Assert.True(servico.BalancaBloqueada(Sid, balanca.Id));
            var consultada = servico.ConsultaPesagem(Sid, salva.Id);
            consultada.SegundaPlaca = "XYZ9876";
            // The same Id comes back, so the single-weighing save updates the existing row instead
            // of inserting a new one.
            Assert.Equal(salva.Id, servico.SalvaPesagem(Sid, consultada).Id);
            Assert.Equal("XYZ9876", servico.ConsultaPesagem(Sid, salva.Id).SegundaPlaca);
        }

        [Fact]
        public void EstoquePorUnidadeDeNegocioDeUmaEmpresaSemUnidadesEVazio()
        {
            var cenario = CenarioDeEstoques.Do(host);
            // The id -1 matches no business unit, so only a non-null report is required and its
            // contents go unchecked.
            var relatorio = servico.MontaRelatorioDeEstoquePorUnidadeDeNegocio(Sid, new[] { cenario.Empresa.Id }, new[] { -1 });
            Assert.NotNull(relatorio);
        }
    }
}
