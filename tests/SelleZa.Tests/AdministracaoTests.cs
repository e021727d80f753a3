/*
 * Runs the authentication, administration and tools services end to end through WCF clients of a
 * host shared by the "Host" collection, asserting both results and the exact fault messages that
 * come back. Most calls pass the fixture's session (Sid), which the assertions treat as user 1,
 * ADMIN. Per-user cases instead create inactive users and open sessions straight through
 * UsuarioDAO and SessionController, because the licence check refuses login and saving an active
 * user. Setup rows that the services cannot write go in directly through
 * HostFixture.NoBancoComTransacao, followed by AtualizaCache wherever a cached list must see them.
 * Names made by Unico keep runs on the same database apart, and tests that change system
 * parameters put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    /// <summary>The jobs of IAutenticacaoService, IAdministracaoService and IFerramentasService through WCF clients of the running host.</summary>
    [Collection("Host")]
    public class AdministracaoTests
    {
        /// <summary>
        /// Fault text of the licence check; the tests that expect it rely on a licence that allows
        /// 0 active users.
        /// </summary>
        private const string Licenca = "Operação não permitida!\nO número máximo de usuários ativos da licença é 0.";

        /// <summary>
        /// Shared across the collection; it supplies the service clients, the session and the
        /// database helpers.
        /// </summary>
        private readonly HostFixture host;
        private readonly IAutenticacaoService autenticacao;
        private readonly IAdministracaoService administracao;
        private readonly IFerramentasService ferramentas;

        /// <summary>
        /// xunit builds a new instance for each test, so the three clients are fetched from the
        /// fixture again each time, each by its endpoint name.
        /// </summary>
        public AdministracaoTests(HostFixture host)
        {
            this.host = host;
            autenticacao = host.Cliente<IAutenticacaoService>("AutenticacaoService");
            administracao = host.Cliente<IAdministracaoService>("AdministracaoService");
            ferramentas = host.Cliente<IFerramentasService>("FerramentasService");
        }

        /// <summary>
        /// The fixture's session; the tests expect it to belong to user 1 (ADMIN), for example as
        /// folder creator, note author and audit user.
        /// </summary>
        private string Sid
        {
            get { return host.SessionId; }
        }

        /// <summary>
        /// Appends the first 8 hex digits of a new Guid, upper-cased, e.g. "PERFIL 1A2B3C4D", so
        /// repeated runs do not trip uniqueness checks such as UnicoNomeDePerfil or "Modelo já
        /// existe!".
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + " " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        /// <summary>An inactive user of its own (inactive: it does not count against the licence), saved behind the services.</summary>
        private static Usuario NovoUsuario()
        {
            // Saved with UsuarioDAO instead of SalvaUsuario, which refuses an active user with
            // Licenca; db is not used by the lambda and profile 1 is assigned.
            return HostFixture.NoBancoComTransacao(db => new UsuarioDAO().Salva(new Usuario { Nome = Unico("USUARIO"), Senha = "x", Ativo = false, IdPerfil = 1 }));
        }

        /// <summary>
        /// Opens a session for the user without a password or Autentica call, so it avoids the
        /// licence refusal; the returned SessionId is passed as the sid of service calls.
        /// </summary>
        private static string NovaSessao(Usuario usuario)
        {
            var credenciais = new CredenciaisDeUsuario { NomeDoBancoDeDados = HostFixture.Banco, NomeDoUsuario = usuario.Nome, NomeDoComputadorCliente = "tests", EnderecoIpDoComputadorCliente = "127.0.0.1" };
            return SessionController.CreateSession(HostFixture.Banco, usuario, credenciais).SessionId;
        }

        /// <summary>
        /// Reads audit rows straight from the database, matching screen, transaction type and user
        /// name; with a fresh user the count holds only what the current test caused.
        /// </summary>
        private static int ContaTransacoes(string tela, string tipo, string nomeDoUsuario)
        {
            return HostFixture.NoBancoComTransacao(db => db.GetTable<TransacaoRealizada>().Count(t => t.Tela == tela && t.Transacao == tipo && t.NomeDoUsuario == nomeDoUsuario));
        }

        // ---- IAutenticacaoService

        [Fact]
        public void ServiceVersionIsTheAssemblyVersion()
        {
            // The version is compared with the AutenticacaoService assembly loaded in this test
            // process, so the host must serve that same build.
            string versao = autenticacao.ConsultaVersaoDoServico();
            Assert.Equal(typeof(AutenticacaoService).Assembly.GetName().Version.ToString(), versao);
        }

        [Fact]
        public void LoginIsRefusedByTheLicenceCheck()
        {
            // Both entry points must fail the same way; ThrowsAny also accepts FaultException
            // subclasses such as FaultException<T>.
            var credenciais = new CredenciaisDeUsuario { NomeDoBancoDeDados = HostFixture.Banco, NomeDoUsuario = "ADMIN", SenhaDoUsuario = "admin", NomeDoComputadorCliente = "tests", EnderecoIpDoComputadorCliente = "127.0.0.1" };
            var erro = Assert.ThrowsAny<FaultException>(() => autenticacao.Autentica(credenciais, false));
            Assert.Equal(Licenca, erro.Message);
            erro = Assert.ThrowsAny<FaultException>(() => autenticacao.AutenticaAplicacaoCliente(credenciais));
            Assert.Equal(Licenca, erro.Message);
        }

        [Fact]
        public void LogOutSavesThePreferencesAndEndsTheSession()
        {
            var usuario = NovoUsuario();
            string sessao = NovaSessao(usuario);
            var preferencia = new PreferenciaDeUsuarioBO { IdUsuario = usuario.Id, NomeDaVariavel = "TEMA", ValorDaVariavel = "ESCURO" };

            // Ending the session saves the preference, records one LOGIN/LOGOFF row and
            // invalidates the session key, each checked below.
            autenticacao.EncerraSessao(sessao, new List<PreferenciaDeUsuarioBO> { preferencia });

            Assert.Equal("ESCURO", HostFixture.NoBancoComTransacao(db => db.GetTable<PreferenciaDeUsuario>().Single(p => p.IdUsuario == usuario.Id && p.NomeDaVariavel == "TEMA").ValorDaVariavel));
            Assert.Equal(1, ContaTransacoes("LOGIN", "LOGOFF", usuario.Nome));
            // Assert.Throws needs the exact type Exception, not a subclass, with this message.
            var erro = Assert.Throws<Exception>(() => SessionController.ValidateSession(sessao));
            Assert.Equal("Chave de sessão inválida", erro.Message);

            // A second session goes through the client-application logout; the count reaches 2
            // because both logoffs belong to the same new user.
            string sessaoDoCliente = NovaSessao(usuario);
            autenticacao.EncerraSessaoDeAplicacaoCliente(sessaoDoCliente);
            Assert.Throws<Exception>(() => SessionController.ValidateSession(sessaoDoCliente));
            Assert.Equal(2, ContaTransacoes("LOGIN", "LOGOFF", usuario.Nome));
            // Ending an already ended session is not ignored: it faults with the same invalid-key
            // message.
            Assert.Equal("Chave de sessão inválida", Assert.ThrowsAny<FaultException>(() => autenticacao.EncerraSessaoDeAplicacaoCliente(sessaoDoCliente)).Message);
        }

        // ---- IAdministracaoService

        [Fact]
        public void FeaturePermissionsOfAProfileAreSavedListedAndRemoved()
        {
            // The element has to be written directly, and AtualizaCache is what makes such a row
            // visible to ListaElementosDeInterface, as the cache test also checks.
            var perfil = administracao.SalvaPerfil(Sid, new Perfil { Nome = Unico("PERFIL") });
            var elemento = HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new ElementoDeInterface { Nome = Unico("TELA"), Disponivel = true }));
            administracao.AtualizaCache(Sid);
            Assert.Contains(administracao.ListaElementosDeInterface(Sid), e => e.Id == elemento.Id && e.Nome == elemento.Nome);

            // A new permission (Id 0) is inserted; the assertions below show an Id was assigned
            // and that three different queries find it.
            administracao.SalvaPermissoes(Sid, new List<PermissaoPorFuncionalidadeBO> { new PermissaoPorFuncionalidadeBO { IdPerfil = perfil.Id, IdElementoDeInterface = elemento.Id } });

            var permissao = Assert.Single(administracao.ListaPermissoesDoPerfil(Sid, perfil.Id));
            Assert.Equal(elemento.Id, permissao.IdElementoDeInterface);
            Assert.NotEqual(0, permissao.Id);
            Assert.Contains(administracao.ListaPermissoesPorFuncionalidade(Sid), p => p.Id == permissao.Id);
            Assert.Equal(permissao.Id, administracao.ConsultaPermissao(Sid, perfil.Id, elemento.Id).Id);

            // The same SalvaPermissoes call deletes when the item's State is Deleted, so the save
            // acts on each item's state.
            permissao.State = Domain.type.State.Deleted;
            administracao.SalvaPermissoes(Sid, new List<PermissaoPorFuncionalidadeBO> { permissao });
            Assert.Empty(administracao.ListaPermissoesDoPerfil(Sid, perfil.Id));
            // A missing permission gives null, not a fault.
            Assert.Null(administracao.ConsultaPermissao(Sid, perfil.Id, elemento.Id));
        }

        [Fact]
        public void SessionBootstrapBringsPermissionsPreferencesAndElements()
        {
            // New profile with one permission and a new user on it, so each list in the bootstrap
            // result can be checked with Single.
            var perfil = administracao.SalvaPerfil(Sid, new Perfil { Nome = Unico("PERFIL") });
            var elemento = HostFixture.NoBancoComTransacao(db => HostFixture.Insere(db, new ElementoDeInterface { Nome = Unico("TELA"), Disponivel = true }));
            administracao.AtualizaCache(Sid);
            administracao.SalvaPermissoes(Sid, new List<PermissaoPorFuncionalidadeBO> { new PermissaoPorFuncionalidadeBO { IdPerfil = perfil.Id, IdElementoDeInterface = elemento.Id } });
            var usuario = HostFixture.NoBancoComTransacao(db => new UsuarioDAO().Salva(new Usuario { Nome = Unico("USUARIO"), Senha = "x", Ativo = false, IdPerfil = perfil.Id }));
            // The user's only preference is stored through logout of a first session; the
            // bootstrap below uses a second session of the same user.
            autenticacao.EncerraSessao(NovaSessao(usuario), new List<PreferenciaDeUsuarioBO> { new PreferenciaDeUsuarioBO { IdUsuario = usuario.Id, NomeDaVariavel = "GRADE", ValorDaVariavel = "COMPACTA" } });

            // The result joins the profile's permissions, the user's preferences and the interface
            // elements for the session's user.
            var dto = administracao.ConsultaPermissoesEPreferencias(NovaSessao(usuario));
            Assert.Equal(elemento.Id, Assert.Single(dto.Permissoes).IdElementoDeInterface);
            Assert.Equal("COMPACTA", Assert.Single(dto.Preferencias).ValorDaVariavel);
            Assert.Contains(dto.ElementosDeInterface, e => e.Id == elemento.Id);
        }

        [Fact]
        public void UsersAreListedAndSavingOneIsRefusedByTheLicenceCheck()
        {
            // The assertions take situation 1 as active (user 1 is in it) and 0 as inactive (the
            // new inactive user is in it).
            Assert.Equal("ADMIN", administracao.ConsultaUsuario(Sid, 1).Nome);
            Assert.Contains(administracao.ListaUsuarios(Sid), u => u.Id == 1);
            Assert.Contains(administracao.ListaUsuariosPorSituacao(Sid, 1), u => u.Id == 1);

            string nome = Unico("NOVO");
            // An active new user is refused with Licenca, and the check below shows nothing was
            // saved.
            var erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaUsuario(Sid, new Usuario { Nome = nome, Senha = "x", Ativo = true, IdPerfil = 1 }));
            Assert.Equal(Licenca, erro.Message);
            Assert.DoesNotContain(administracao.ListaUsuarios(Sid), u => u.Nome == nome);

            var usuario = NovoUsuario();
            Assert.Contains(administracao.ListaUsuariosPorSituacao(Sid, 0), u => u.Id == usuario.Id);
            // ConsultaUsuario returns the password exactly as given to AlteraSenhaDeUsuario.
            administracao.AlteraSenhaDeUsuario(Sid, usuario.Id, "nova");
            Assert.Equal("nova", administracao.ConsultaUsuario(Sid, usuario.Id).Senha);
            administracao.ExcluiUsuario(Sid, usuario.Id);
            Assert.DoesNotContain(administracao.ListaUsuarios(Sid), u => u.Id == usuario.Id);
        }

        [Fact]
        public void ProfilesAreSavedCheckedAndDeleted()
        {
            // A new profile gets an Id above 0 on save.
            var perfil = administracao.SalvaPerfil(Sid, new Perfil { Nome = Unico("PERFIL") });
            Assert.NotEqual(0, perfil.Id);
            Assert.Equal(perfil.Nome, administracao.ConsultaPerfil(Sid, perfil.Id).Nome);
            Assert.Contains(administracao.ListaPerfis(Sid), p => p.Id == perfil.Id);

            // Saving under its own name counts as unique because the Id matches; a new Perfil (Id
            // 0) with the same name does not.
            Assert.True(administracao.UnicoNomeDePerfil(Sid, perfil));
            Assert.False(administracao.UnicoNomeDePerfil(Sid, new Perfil { Nome = perfil.Nome }));
            // Profile 1 cannot be deleted, while the fresh, unused profile can.
            Assert.False(administracao.PodeExcluirPerfil(Sid, 1));
            Assert.True(administracao.PodeExcluirPerfil(Sid, perfil.Id));

            // ExcluiPerfil takes the entity fetched again and returns true on success.
            Assert.True(administracao.ExcluiPerfil(Sid, administracao.ConsultaPerfil(Sid, perfil.Id)));
            Assert.DoesNotContain(administracao.ListaPerfis(Sid), p => p.Id == perfil.Id);
        }

        [Fact]
        public void SystemParametersAreReadSavedAndListed()
        {
            // An existing parameter is changed and then restored in finally, so later tests and
            // runs see its original value.
            const string nome = "ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS";
            var parametro = administracao.ConsultaParametroDeSistemaPorNome(Sid, nome);
            string original = parametro.Valor;
            try
            {
                parametro.Valor = Unico("ASSUNTO");
                // The returned identifier keeps the Id, so saving an existing parameter updates it
                // rather than inserting.
                var identificador = administracao.SalvaParametroDeSistema(Sid, parametro);
                Assert.Equal(parametro.Id, identificador.Id);
                Assert.Equal(parametro.Valor, administracao.ConsultaParametroDeSistema(Sid, parametro.Id).Valor);
                Assert.Contains(administracao.ListaParametrosDeSistema(Sid), p => p.Nome == nome && p.Valor == parametro.Valor);
            }
            finally
            {
                var atual = administracao.ConsultaParametroDeSistema(Sid, parametro.Id);
                atual.Valor = original;
                administracao.SalvaParametroDeSistema(Sid, atual);
            }

            // An unknown Id (-1) faults instead of creating a parameter.
            var erro = Assert.ThrowsAny<FaultException>(() => administracao.SalvaParametroDeSistema(Sid, new ParametroDeSistemaBO { Id = -1, Nome = Unico("X") }));
            Assert.Equal("Parâmetro de sistema não encontrado!", erro.Message);
        }

        [Fact]
        public void TaxWithholdingParametersAreSaved()
        {
            // saved with the values they hold now (none on a new database), and put back as they were afterwards
            string[] tributos = { "IR", "PIS", "COFINS", "CSLL", "ISS", "INSS" };
            // COFINS and CSLL take the feminine suffix, e.g. "DIA_VENCIMENTO_CSLL_RETIDA" against
            // "DIA_VENCIMENTO_PIS_RETIDO".
            Func<string, string> sufixo = t => t == "COFINS" || t == "CSLL" ? "RETIDA" : "RETIDO";
            // 6 taxes × 3 names each = 18 parameter names, read and restored one by one.
            var nomes = tributos.SelectMany(t => new[] { "CONTA_CONTABIL_RETENCOES_" + t, "DIA_VENCIMENTO_" + t + "_" + sufixo(t), "ID_FORNECEDOR_PROVISAO_" + t + "_" + sufixo(t) }).ToList();
            // Originals are read before saving so the finally block can restore them.
            var originais = nomes.ToDictionary(n => n, n => administracao.ConsultaParametroDeSistemaPorNome(Sid, n).Valor);
            // Null or empty becomes 0; any other value must parse as an int or the test throws
            // here.
            Func<string, int> valor = n => string.IsNullOrEmpty(originais[n]) ? 0 : int.Parse(originais[n]);
            Func<string, ParametrosDasRetencoesDeImpostos.Parametro> parametro = t => new ParametrosDasRetencoesDeImpostos.Parametro
            {
                NomeDoTributo = t,
                CodigoReduzidoDaConta = valor("CONTA_CONTABIL_RETENCOES_" + t),
                DiaDeVencimento = valor("DIA_VENCIMENTO_" + t + "_" + sufixo(t)),
                IdFornecedor = valor("ID_FORNECEDOR_PROVISAO_" + t + "_" + sufixo(t))
            };
            try
            {
                administracao.SalvaParametrosDasRetencoesDeImpostos(Sid, new ParametrosDasRetencoesDeImpostos
                {
                    ParametroIR = parametro("IR"), ParametroPIS = parametro("PIS"), ParametroCOFINS = parametro("COFINS"),
                    ParametroCSLL = parametro("CSLL"), ParametroISS = parametro("ISS"), ParametroINSS = parametro("INSS")
                });
                // Each parameter must now hold the decimal text of the value passed, so an
                // originally empty one becomes "0"; that is why the finally block compares before
                // restoring.
                Assert.All(nomes, n => Assert.Equal(valor(n).ToString(), administracao.ConsultaParametroDeSistemaPorNome(Sid, n).Valor));
            }
            finally
            {
                foreach (string nome in nomes)
                {
                    var atual = administracao.ConsultaParametroDeSistemaPorNome(Sid, nome);
                    // Only parameters whose value differs from the original are written back.
                    if (atual.Valor != originais[nome])
                    {
                        atual.Valor = originais[nome];
                        administracao.SalvaParametroDeSistema(Sid, atual);
                    }
                }
            }
        }

        [Fact]
        public void EmailAccountsAreSavedListedAndDeletedUnlessInUse()
        {
            // A new account gets an Id above 0; its fields are then read back and found in the
            // list.
            var conta = administracao.SalvaContaDeEmail(Sid, new ContaDeEmail { Descricao = Unico("CONTA"), ServidorSMTP = "smtp.exemplo.com", Porta = 587, Dominio = "exemplo.com", Usuario = "envio", Senha = "s" });
            Assert.NotEqual(0, conta.Id);
            Assert.Equal("smtp.exemplo.com", administracao.ConsultaContaDeEmail(Sid, conta.Id).ServidorSMTP);
            Assert.Contains(administracao.ListaContasDeEmail(Sid), c => c.Id == conta.Id && c.Descricao == conta.Descricao);

            conta.Porta = 465;
            // Saving an existing account returns it with the changed port.
            Assert.Equal(465, administracao.SalvaContaDeEmail(Sid, conta).Porta);

            // Pointing this parameter at the account puts it in use, which makes deletion fail
            // with a message naming that use.
            var parametro = administracao.ConsultaParametroDeSistemaPorNome(Sid, "CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
            string original = parametro.Valor;
            parametro.Valor = conta.Id.ToString();
            administracao.SalvaParametroDeSistema(Sid, parametro);
            try
            {
                var erro = Assert.ThrowsAny<FaultException>(() => administracao.ExcluiContaDeEmail(Sid, conta.Id));
                Assert.Equal("Não é possível excluir porque a conta apresenta os seguintes usos: Notificações de obrigações a usuários", erro.Message);
            }
            finally
            {
                parametro = administracao.ConsultaParametroDeSistema(Sid, parametro.Id);
                parametro.Valor = original;
                administracao.SalvaParametroDeSistema(Sid, parametro);
            }

            // After the parameter is restored the account is no longer in use, so the same delete
            // now succeeds.
            administracao.ExcluiContaDeEmail(Sid, conta.Id);
            Assert.DoesNotContain(administracao.ListaContasDeEmail(Sid), c => c.Id == conta.Id);
        }

        [Fact]
        public void DocumentTypesAreSavedListedAndDeleted()
        {
            // A new type gets an Id above 0, then is read back and found in the list.
            var tipo = administracao.SalvaTipoDeDocumento(Sid, new TipoDeDocumento { Tipo = Unico("TIPO") });
            Assert.NotEqual(0, tipo.Id);
            Assert.Equal(tipo.Tipo, administracao.ConsultaTipoDeDocumento(Sid, tipo.Id).Tipo);
            Assert.Contains(administracao.ListaTiposDeDocumentos(Sid), t => t.Id == tipo.Id);

            tipo.Tipo = Unico("OUTRO");
            // Saving an existing type returns the new name.
            Assert.Equal(tipo.Tipo, administracao.SalvaTipoDeDocumento(Sid, tipo).Tipo);

            // ExcluiTipoDeDocumento returns true when the type is deleted.
            Assert.True(administracao.ExcluiTipoDeDocumento(Sid, tipo.Id));
            Assert.DoesNotContain(administracao.ListaTiposDeDocumentos(Sid), t => t.Id == tipo.Id);
        }

        [Fact]
        public void FoldersAndTheirAccessRightsAreSavedListedAndDeleted()
        {
            // Saving the folder through Sid makes user 1 its creator, who is then listed with
            // access.
            var pasta = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("PASTA") });
            Assert.NotEqual(0, pasta.Id);
            Assert.Equal(pasta.Nome, administracao.ConsultaPasta(Sid, pasta.Id).Nome);
            Assert.Contains(administracao.ListaPastas(Sid), p => p.Id == pasta.Id);

            // the creator was given access; another (inactive) user is granted access and then revoked
            Assert.Single(administracao.ListaPermissoesDeAcessoAPasta(Sid, pasta.Id), p => p.IdUsuario == 1 && p.Selecionado);
            // A fresh inactive user starts with no access entry for the new folder.
            var usuario = NovoUsuario();
            Assert.DoesNotContain(administracao.ListaPermissoesDeAcessoAPasta(Sid, pasta.Id), p => p.IdUsuario == usuario.Id);
            // Selecionado = true grants access; the listed entry then carries the folder name.
            administracao.SalvaPermissoesDeAcessoAPasta(Sid, new List<PermissaoPasta> { new PermissaoPasta { IdPasta = pasta.Id, IdUsuario = usuario.Id, Selecionado = true } });
            var outro = Assert.Single(administracao.ListaPermissoesDeAcessoAPasta(Sid, pasta.Id), p => p.IdUsuario == usuario.Id);
            Assert.True(outro.Selecionado);
            Assert.Equal(pasta.Nome, outro.NomePasta);
            // Saving the same entry with Selecionado = false revokes it, and the user drops out of
            // the list.
            outro.Selecionado = false;
            administracao.SalvaPermissoesDeAcessoAPasta(Sid, new List<PermissaoPasta> { outro });
            Assert.DoesNotContain(administracao.ListaPermissoesDeAcessoAPasta(Sid, pasta.Id), p => p.IdUsuario == usuario.Id);

            // IdPasta makes this a subfolder of pasta, which blocks deleting pasta.
            var subpasta = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("SUB"), IdPasta = pasta.Id });
            var erro = Assert.ThrowsAny<FaultException>(() => administracao.ExcluiPasta(Sid, pasta));
            Assert.Equal("A pasta possui pastas subordinadas. Exclusão não permitida!", erro.Message);

            administracao.ExcluiPasta(Sid, subpasta);
            // After deletion ConsultaPasta returns null rather than faulting.
            Assert.Null(administracao.ConsultaPasta(Sid, subpasta.Id));
        }

        /// <summary>
        /// Unsaved file owned by user 1 in the given folder and type; Tamanho follows the data,
        /// e.g. { 65, 66, 67 } gives 3.
        /// </summary>
        private Arquivo NovoArquivo(Pasta pasta, TipoDeDocumento tipo, string extensao, byte[] dados)
        {
            return new Arquivo { Nome = Unico("DOC"), Extensao = extensao, IdPasta = pasta.Id, IdTipoDeDocumento = tipo.Id, IdUsuario = 1, ArquivadoEm = DateTime.Today, Dados = dados, Tamanho = dados.Length, Comentarios = "teste" };
        }

        [Fact]
        public void StoredFilesAreSavedListedFetchedAndDeleted()
        {
            var pasta = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("PASTA") });
            var tipo = administracao.SalvaTipoDeDocumento(Sid, new TipoDeDocumento { Tipo = Unico("TIPO") });

            // Only this file is linked to an origin ("TESTE", folder id), so the linked-documents
            // query below finds exactly one.
            var um = NovoArquivo(pasta, tipo, ".txt", new byte[] { 65, 66, 67 });
            um.Origem = "TESTE";
            um.IdOrigem = pasta.Id;
            var id = administracao.SalvaArquivo(Sid, um);
            Assert.NotEqual(0, id.Id);
            // Batch save returns one identifier per file, here 2.
            var outros = administracao.SalvaArquivos(Sid, new[] { NovoArquivo(pasta, tipo, ".txt", new byte[] { 1 }), NovoArquivo(pasta, tipo, ".txt", new byte[] { 2 }) });
            Assert.Equal(2, outros.Count);

            var lista = administracao.ListaArquivos(Sid, pasta.Id);
            // The folder is new, so it holds exactly the 3 files saved above, each showing the
            // type's name.
            Assert.Equal(3, lista.Count);
            Assert.All(lista, a => Assert.Equal(tipo.Tipo, a.NomeTipoDeDocumento));
            // Fetching by the two batch ids returns just those two.
            Assert.Equal(2, administracao.ListaArquivosUsandoId(Sid, outros.Select(o => o.Id)).Count);

            var consultado = administracao.ConsultaArquivo(Sid, id.Id);
            // ConsultaArquivo returns the stored bytes unchanged.
            Assert.Equal(new byte[] { 65, 66, 67 }, consultado.Dados);
            Assert.Equal(um.Nome, consultado.Nome);

            var vinculados = administracao.ConsultaDocumentosVinculados(Sid, "TESTE", pasta.Id);
            var item = Assert.Single(vinculados.Itens);
            Assert.Equal(id.Id, item.Id);

            // Deleting the two batch files by id leaves only the first one in the folder.
            administracao.ExcluiArquivos(Sid, outros.Select(o => o.Id));
            Assert.Single(administracao.ListaArquivos(Sid, pasta.Id));

            // Folder -1 faults with the missing-or-unauthorised message instead of returning an
            // empty list.
            var erro = Assert.ThrowsAny<FaultException>(() => administracao.ListaArquivos(Sid, -1));
            Assert.Equal("Pasta inexistente ou não autorizada!", erro.Message);
        }

        [Fact]
        public void SharedDocumentPropertiesAreEditedAndFilesMoved()
        {
            var pasta = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("PASTA") });
            var destino = administracao.SalvaPasta(Sid, new Pasta { Nome = Unico("DESTINO") });
            var tipo = administracao.SalvaTipoDeDocumento(Sid, new TipoDeDocumento { Tipo = Unico("TIPO") });
            var id = administracao.SalvaArquivo(Sid, NovoArquivo(pasta, tipo, ".txt", new byte[] { 9 }));

            // Properties carry the file's folder; a changed name saved through them shows in
            // ConsultaArquivo.
            var propriedades = administracao.ConsultaPropriedadesDeDocumentoCompartilhado(Sid, id.Id);
            Assert.Equal(pasta.Id, propriedades.IdPasta);
            propriedades.Nome = Unico("RENOMEADO");
            administracao.SalvaPropriedadesDeDocumentoCompartilhado(Sid, propriedades);
            Assert.Equal(propriedades.Nome, administracao.ConsultaArquivo(Sid, id.Id).Nome);

            // Moving by id list leaves the source folder empty and puts the file in destino.
            administracao.AlteraPastaDeDocumentosCompartilhados(Sid, new[] { id.Id }, destino.Id);
            Assert.Empty(administracao.ListaArquivos(Sid, pasta.Id));
            Assert.Equal(id.Id, Assert.Single(administracao.ListaArquivos(Sid, destino.Id)).Id);
        }

        [Fact]
        public void ReleaseNotesAreListedAndMarkedAsReadAndNoticesListed()
        {
            string versao = Unico("V");
            // Release notes have no save call here, so the row is inserted straight into the
            // database.
            var boletim = HostFixture.NoBancoComTransacao(db =>
            {
                var b = new BoletimDeVersaoEntity { Versao = versao, Data = DateTime.Today };
                db.GetTable<BoletimDeVersaoEntity>().InsertOnSubmit(b);
                db.SubmitChanges();
                return b;
            });
            Assert.Contains(administracao.ListaBoletinsDeVersoes(Sid), b => b.Id == boletim.Id && b.Versao == versao);

            // Registered twice; the count below must still be 1, so a repeated view by the same
            // user adds no row.
            administracao.RegistraVisualizacaoDeBoletinsDeVersao(Sid, new List<int> { boletim.Id });
            administracao.RegistraVisualizacaoDeBoletinsDeVersao(Sid, new List<int> { boletim.Id });
            Assert.Equal(1, HostFixture.NoBancoComTransacao(db => db.GetTable<VisualizacaoDeBoletimDeVersaoEntity>().Count(v => v.IdBoletim == boletim.Id && v.IdUsuario == 1)));

            // Only checked for not being null, since its contents depend on the database.
            Assert.NotNull(administracao.ListaNotificacoesDoSistema(Sid));
        }

        [Fact]
        public void CacheRefreshShowsRowsWrittenBehindTheCache()
        {
            // Listing first fills the cache before the row is written behind it.
            administracao.ListaElementosDeInterface(Sid);
            string nome = Unico("TELA");
            HostFixture.NoBancoComTransacao(db =>
            {
                db.GetTable<ElementoDeInterface>().InsertOnSubmit(new ElementoDeInterface { Nome = nome, Disponivel = true });
                db.SubmitChanges();
                return 0;
            });
            // After the refresh the new row is listed.
            administracao.AtualizaCache(Sid);
            Assert.Contains(administracao.ListaElementosDeInterface(Sid), e => e.Nome == nome);
        }

        [Fact]
        public void TagsAreSavedListedAndDeleted()
        {
            // One tag with two values and one required association to the CLIENTES screen.
            var tag = new TagBO { Nome = Unico("TAG"), Valores = new List<TagBO.ValorDeTag> { new TagBO.ValorDeTag { Valor = "A" }, new TagBO.ValorDeTag { Valor = "B" } }, Associacoes = new List<TagBO.Associacao> { new TagBO.Associacao { Tela = "CLIENTES", Rotulo = "Classe", Obrigatorio = true } } };
            tag = administracao.SalvaTag(Sid, tag);
            Assert.NotEqual(0, tag.Id);

            var consultada = administracao.ConsultaTag(Sid, tag.Id);
            // Assert.Equal on sequences checks order, so the values must come back as A then B.
            Assert.Equal(new[] { "A", "B" }, consultada.Valores.Select(v => v.Valor));
            Assert.Equal("CLIENTES", Assert.Single(consultada.Associacoes).Tela);
            Assert.Contains(administracao.ListaTags(Sid), t => t.Id == tag.Id);
            Assert.Contains(administracao.ListaTagsProxy(Sid), t => t.Id == tag.Id);

            // Two equal values make the save fault with "Valores repetidos!".
            var repetida = new TagBO { Nome = Unico("TAG"), Valores = new List<TagBO.ValorDeTag> { new TagBO.ValorDeTag { Valor = "A" }, new TagBO.ValorDeTag { Valor = "A" } }, Associacoes = new List<TagBO.Associacao>() };
            Assert.Equal("Valores repetidos!", Assert.ThrowsAny<FaultException>(() => administracao.SalvaTag(Sid, repetida)).Message);

            administracao.ExcluiTag(Sid, tag.Id);
            Assert.DoesNotContain(administracao.ListaTags(Sid), t => t.Id == tag.Id);
            // A second delete faults with the tag's Id in the message.
            Assert.Equal(string.Format("Tag {0} não encontrada!", tag.Id), Assert.ThrowsAny<FaultException>(() => administracao.ExcluiTag(Sid, tag.Id)).Message);
        }

        // ---- IFerramentasService

        [Fact]
        public void AuditTrailIsFilteredAndListed()
        {
            // Save, then rename, so the audit trail holds an INCLUSÃO followed by an ALTERAÇÃO for
            // this profile.
            var perfil = administracao.SalvaPerfil(Sid, new Perfil { Nome = Unico("PERFIL") });
            perfil.Nome = Unico("PERFIL");
            administracao.SalvaPerfil(Sid, perfil);

            var filtro = ferramentas.MontaFiltroDoHistoricoDeTransacoes(Sid);
            Assert.Equal("TODOS", filtro.Usuarios[0]);
            Assert.Contains("PERFIS DE USUÁRIOS", filtro.Telas.Cast<string>());
            Assert.Equal(DateTime.Today, filtro.DataInicial);
            // Filtered to the profiles screen and to ADMIN, the user of Sid.
            filtro.Tela = "PERFIS DE USUÁRIOS";
            filtro.NomeUsuario = "ADMIN";
            Assert.Contains(ferramentas.ListaHistoricoDeTransacoes(Sid, filtro).Historicos, h => h.IdOrigem == perfil.Id && h.Transacao == "ALTERAÇÃO");

            // Exact sequence, so the inclusion must be listed before the change.
            Assert.Equal(new[] { "INCLUSÃO", "ALTERAÇÃO" }, ferramentas.ListaTransacoesRealizadas(Sid, "PERFIS DE USUÁRIOS", perfil.Id).Select(t => t.Transacao));
            // Filtering by type keeps only the inclusion.
            Assert.Equal("INCLUSÃO", Assert.Single(ferramentas.ListaTransacoesRealizadasPorTipo(Sid, "PERFIS DE USUÁRIOS", perfil.Id, new[] { "INCLUSÃO" })).Transacao);
        }

        [Fact]
        public void GridColumnPreferencesAreSavedPerUser()
        {
            // The preferences belong to a new user's own session, so they can be told apart from
            // the fixture user's.
            var usuario = NovoUsuario();
            string sessao = NovaSessao(usuario);
            string tela = Unico("TELA");
            ferramentas.SalvaPreferenciasDeColunas(sessao, new List<PreferenciaDeColuna>
            {
                new PreferenciaDeColuna { IdUsuario = usuario.Id, NomeDaTela = tela, NomeDaColuna = "Nome", IsVisivel = true },
                new PreferenciaDeColuna { IdUsuario = usuario.Id, NomeDaTela = tela, NomeDaColuna = "Valor", IsVisivel = false }
            });
            var lista = ferramentas.ListaPreferenciasDeColunas(sessao, tela);
            // Sorted before comparing, since the order of the returned rows is not asserted.
            Assert.Equal(new[] { "Nome", "Valor" }, lista.Select(p => p.NomeDaColuna).OrderBy(n => n));
            Assert.False(lista.Single(p => p.NomeDaColuna == "Valor").IsVisivel);
            // The fixture's session sees none for the same screen, so column preferences are kept
            // per user.
            Assert.Empty(ferramentas.ListaPreferenciasDeColunas(Sid, tela));
        }

        [Fact]
        public void EmailTemplatesAreSavedPerCompanyAndType()
        {
            // A random company id between 1000000 and 2000000000 makes it unlikely that a template
            // already exists for it.
            int idEmpresa = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, 2000000000);
            // The template needs an account, so one is created for it.
            var conta = administracao.SalvaContaDeEmail(Sid, new ContaDeEmail { Descricao = Unico("CONTA"), ServidorSMTP = "smtp.exemplo.com", Porta = 25 });
            var modelo = ferramentas.SalvaModeloDeEmail(Sid, new ModeloDeEmail { Tipo = "COBRANCA", IdEmpresa = idEmpresa, IdConta = conta.Id, Assunto = "Fatura", Texto = "Prezado cliente" });
            Assert.NotEqual(0, modelo.Id);
            var consultado = ferramentas.ConsultaModeloDeEmail(Sid, "COBRANCA", idEmpresa);
            Assert.Equal("Prezado cliente", consultado.Texto);
            consultado.Assunto = "Fatura em aberto";
            Assert.Equal("Fatura em aberto", ferramentas.SalvaModeloDeEmail(Sid, consultado).Assunto);
            // The lookup by type and company still finds the same Id, so the second save updated
            // the row rather than adding one.
            Assert.Equal(consultado.Id, ferramentas.ConsultaModeloDeEmail(Sid, "COBRANCA", idEmpresa).Id);
        }

        [Fact]
        public void DocumentTemplatesAreSavedFoundByNameAndDeleted()
        {
            // A unique document type lets the name "PADRAO" be reused on every run.
            string tipo = Unico("CONTRATO");
            var modelo = ferramentas.SalvaModeloDeDocumento(Sid, new ModeloDeDocumento { TipoDeDocumento = tipo, Nome = "PADRAO", Texto = "Texto {0}" });
            Assert.NotEqual(0, modelo.Id);
            Assert.Equal("Texto {0}", ferramentas.ConsultaModeloDeDocumento(Sid, modelo.Id).Texto);
            Assert.Equal(modelo.Id, ferramentas.ConsultaModeloDeDocumentoPorNome(Sid, tipo, "PADRAO").Id);
            Assert.Contains(ferramentas.ListaModelosDeDocumentos(Sid), m => m.Id == modelo.Id);

            // The same type and name again faults with "Modelo já existe!".
            var erro = Assert.ThrowsAny<FaultException>(() => ferramentas.SalvaModeloDeDocumento(Sid, new ModeloDeDocumento { TipoDeDocumento = tipo, Nome = "PADRAO", Texto = "x" }));
            Assert.Equal("Modelo já existe!", erro.Message);

            ferramentas.ExcluiModeloDeDocumento(Sid, modelo.Id);
            // After deletion the query returns null, while a second delete faults with the
            // template's Id.
            Assert.Null(ferramentas.ConsultaModeloDeDocumento(Sid, modelo.Id));
            Assert.Equal(string.Format("Modelo {0} não encontrado!", modelo.Id), Assert.ThrowsAny<FaultException>(() => ferramentas.ExcluiModeloDeDocumento(Sid, modelo.Id)).Message);
        }

        [Fact]
        public void CacheContentsAreListed()
        {
            // Listing the parameters first is expected to fill ParametroDeSistemaCache, so it
            // appears among the cache infos.
            administracao.ListaParametrosDeSistema(Sid);
            // The unknown name "NaoExiste" is left out, so exactly one info comes back.
            var info = Assert.Single(ferramentas.ListaCacheInfos(Sid, new[] { "ParametroDeSistemaCache", "NaoExiste" }));
            Assert.Equal("ParametroDeSistemaCache", info.Nome);
        }

        [Fact]
        public void NotesAreAttachedToARecordEditedAndDeleted()
        {
            // A random object id keeps this note list (link 1, this object) empty at the start.
            int objeto = new Random(Guid.NewGuid().GetHashCode()).Next(1000000, 2000000000);
            var id = ferramentas.SalvaAnotacao(Sid, new AnotacaoBO { IdVinculo = 1, IdObjeto = objeto, IdUsuario = 1, Texto = "primeira", DataDeCriacao = DateTime.Now });
            Assert.NotEqual(0, id.Id);
            var anotacao = Assert.Single(ferramentas.ListaAnotacoesVinculadas(Sid, 1, objeto));
            // The listed note carries the author's name, resolved from IdUsuario 1.
            Assert.Equal("ADMIN", anotacao.NomeDoUsuario);
            anotacao.Texto = "alterada";
            // Saving a note that already has an Id updates its text.
            ferramentas.SalvaAnotacao(Sid, anotacao);
            Assert.Equal("alterada", ferramentas.ConsultaAnotacao(Sid, id.Id).Texto);

            ferramentas.ExcluiAnotacao(Sid, id.Id);
            Assert.Empty(ferramentas.ListaAnotacoesVinculadas(Sid, 1, objeto));
            // Deleting again faults with the note's Id in the message.
            Assert.Equal(string.Format("Anotação {0} não encontrada!", id.Id), Assert.ThrowsAny<FaultException>(() => ferramentas.ExcluiAnotacao(Sid, id.Id)).Message);
        }

        [Fact]
        public void ValueEquivalencesAreSavedPerDomain()
        {
            // A unique domain, so this test's list starts empty and holds only its own rows.
            string dominio = Unico("DOMINIO");
            ferramentas.SalvaEquivalencias(Sid, new EquivalenciasDTO
            {
                Dominio = dominio,
                Equivalencias = new List<EquivalenciasDTO.Equivalencia> { new EquivalenciasDTO.Equivalencia { Variavel = "CFOP", ValorOriginal = "5101", ValorEquivalente = "1101" } }
            });
            var lista = ferramentas.ListaEquivalencias(Sid, dominio);
            var linha = Assert.Single(lista.Equivalencias);
            Assert.Equal("1101", linha.ValorEquivalente);

            linha.ValorEquivalente = "2101";
            // Saving the listed DTO back with a changed value still leaves a single row, so the
            // existing row was updated.
            ferramentas.SalvaEquivalencias(Sid, lista);
            Assert.Equal("2101", Assert.Single(ferramentas.ListaEquivalencias(Sid, dominio).Equivalencias).ValorEquivalente);
            // Equivalences are kept per domain, so another domain returns none.
            Assert.Empty(ferramentas.ListaEquivalencias(Sid, Unico("OUTRO")).Equivalencias);
        }
    }
}
