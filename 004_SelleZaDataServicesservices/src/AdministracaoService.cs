using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.ServiceModel;
using RENRAVO.Infra.TypeExtension;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dao;
using BusinessObjects.repository;
using BusinessObjects.builder;
using Domain.factory;
using BusinessObjects.service;
using BusinessObjects.manager;
using BusinessObjects.cache;
using BusinessObjects.dataContext;
using Domain.proxy;
using System.Data;
using System.ServiceModel.Web;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Every operation follows one pattern. It validates the session, calls WorkingUnit.Init,
    /// starts a transaction if it writes, and commits. Any exception rolls back and is rethrown,
    /// and FinalizeWork always runs. Each write also saves an audit record through
    /// TransacaoRealizadaService inside the same transaction, so if the audit record fails, the
    /// data change is rolled back too.
    /// </summary>
    public class AdministracaoService : SelleZaDataServices.services.IAdministracaoService
    {

        #region Elementos de interface

        /// <summary>
        /// Lista todos os elementos da interface do sistema, que correspondem a 
        /// funcionalidades a serem exercidas pelos usuários
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        public IEnumerable<ElementoDeInterfaceBO> ListaElementosDeInterface(string sessionId)
        {
            // Validation runs outside try, so a rejected session skips FinalizeWork. No Init has
            // happened at that point.
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                // consulta elementos de interface
                return new ElementoDeInterfaceRepository().ListaElementos();
            }
            catch (Exception)
            {
                // This rethrows the same exception with its stack trace intact, and finally still
                // runs.
                throw;
            }
            finally
            {
                // This runs after the return value is computed. Any result that reads the database
                // lazily would do so after this point.
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion

        #region Permissoes

        /// <summary>
        /// Lista as permissoes para as funcionalidades do sistema de todos os perfis
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        public List<PermissaoPorFuncionalidadeBO> ListaPermissoesPorFuncionalidade(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta permissoes
                return new PermissaoPorFuncionalidadeRepository().ListaPermissoes();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        
        /// <summary>
        /// Lista as permissoes para as funcionalidades do sistema de um determinado perfil
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="idPerfil">identificador do perfil</param>
        public List<PermissaoPorFuncionalidadeBO> ListaPermissoesDoPerfil(string sessionId, int idPerfil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta permissoes do perfil
                return new PermissaoPorFuncionalidadeRepository().ListaPermissoes(idPerfil);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva as permissoes para as funcionalidades do sistema
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="permissoes">permissoes a serem salvas</param>
        public void SalvaPermissoes(string sessionId, List<PermissaoPorFuncionalidadeBO> permissoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction starts after Init because it uses the connection Init prepares.
                WorkingUnit.StartTransaction();

                new PermissaoPorFuncionalidadeRepository().SalvaPermissoes(permissoes);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                // Rollback is called for any exception, including one raised by CommitTransaction.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        
        /// <summary>
        /// Consulta a permissao para um elemento de interface de um determinado perfil
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="idPerfil">identificador do perfil</param>
        /// <param name="idElementoDeInterface">identificador do elemento de interface</param>
        public PermissaoPorFuncionalidadeBO ConsultaPermissao(string sessionId, int idPerfil, int idElementoDeInterface)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta permissao
                return new PermissaoPorFuncionalidadeRepository().ConsultaPermissao(idPerfil, idElementoDeInterface);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion

        #region Usuarios

        /// <summary>
        /// Consulta um usuário
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="id">identificador do usuário</param>
        public Usuario ConsultaUsuario(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta usuário
                return new UsuarioManager().Consulta(id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista todos os usuários não logicamente deletados
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        public IEnumerable<Usuario> ListaUsuarios(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // retorna lista de usuários
                return new UsuarioManager().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista todos os usuários não logicamente deletados de uma situação
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="situacao">situação dos usuários a serem listados</param>
        public IEnumerable<Usuario> ListaUsuariosPorSituacao(string sessionId,int situacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // retorna lista de usuários
                return new UsuarioManager().Lista(situacao);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva os dados de um usuário
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="usuario">dados do usuario a serem salvos</param>
        public Usuario SalvaUsuario(string sessionId, Usuario usuario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                //identifica tipo de modificacao efetuada 
                string operacao = (usuario.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");
                // salva usuario
                usuario = new UsuarioManager().Salva(usuario);
                
                // Runs after the user is saved, so the check sees the new or changed user. If it
                // throws, the catch rolls back the save.
                new LicencaController().Valida();

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "USUÁRIOS", operacao, usuario.Id);

                WorkingUnit.CommitTransaction();
                return usuario;

            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Exclui os dados do usuário da base. Esta exclusão é lógica, esta função marca o campo deletado no registro da tabela do usuário, 
        /// sem remover fisicamente o mesmo.
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="id">Identificador do usuário a ser excluído</param>
        public void ExcluiUsuario(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // exclui usuario
                new UsuarioManager().Exclui(id);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "USUÁRIOS", "EXCLUSÃO", id);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Total reset de senha do usuário, para uso quando esquece da senha
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="idUsuario">identificador do usuário</param>
        /// <param name="novaSenha">nova senha</param>
        public void AlteraSenhaDeUsuario(string sessionId, int idUsuario, string novaSenha)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // troca senha do usuario
                Usuario usuario = new UsuarioManager().Consulta(idUsuario);
                // The user is loaded, the new password is assigned, and the whole user is saved
                // back. Any change made to that user between the two steps in another session is
                // overwritten.
                usuario.Senha = novaSenha;
                new UsuarioManager().Salva(usuario);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "USUÁRIOS", "ALTERAÇÃO DE SENHA", usuario.Id);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Usuarios

        #region Perfis

        /// <summary>
        /// Consulta os dados de um perfil
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="id">id do perfil a ser procurado</param>
        public Perfil ConsultaPerfil(string sessionId, Int32 id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                return new PerfilManager().Consulta(id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista todos os perfis não logicamente deletados
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        public IEnumerable<Perfil> ListaPerfis(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                return new PerfilManager().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva os dados de um perfil
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="perfil">perfil a ser salvo</param>
        public Perfil SalvaPerfil(string sessionId, Perfil perfil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                //identifica tipo de modificacao efetuada 
                string operacao = (perfil.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");

                // salva perfil
                perfil = new PerfilManager().Salva(perfil);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "PERFIS DE USUÁRIOS", operacao, perfil.Id);

                WorkingUnit.CommitTransaction();
                return perfil;

            }
            catch (Exception)
            {

                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Exclui os dados do perfil da base. Esta exclusão é lógica, esta função marca o campo deletado no registro da tabela do perfil, 
        /// sem remover fisicamente o mesmo.
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="perfil">perfil a ser excluído</param>
        public bool ExcluiPerfil(string sessionId, Perfil perfil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // exclui perfil
                new PerfilManager().Exclui(perfil);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "PERFIS DE USUÁRIOS", "EXCLUSÃO", perfil.Id);

                WorkingUnit.CommitTransaction();
                // The result is only ever true. Any failure arrives as an exception after
                // rollback.
                return true;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Valida no banco se o nome do perfil ja esta cadastrado
        /// </summary>
        public bool UnicoNomeDePerfil(string sessionId, Perfil pPerfil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new PerfilManager().IsUnico(pPerfil);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Verifica se perfil pode ser excluido
        /// </summary>
        public bool PodeExcluirPerfil(string sessionId, int idPerfil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new PerfilManager().PodeExcluir(idPerfil);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Perfis

        #region Parâmetros de Sistema

        /// <summary>
        /// Consulta um parametro de sistema
        /// </summary>
        /// <param name="sessionId">identificocade da secao</param>
        /// <param name="id">identificador do parametro de sistema</param>
        public ParametroDeSistemaBO ConsultaParametroDeSistema(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta parametro
                return new ParametroDeSistemaRepository().ConsultaParametro(id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Consulta um parametro de sistema
        /// </summary>
        /// <param name="sessionId">identificocade da secao</param>
        /// <param name="nome">nome do parametro a ser consultado</param>
        public ParametroDeSistemaBO ConsultaParametroDeSistemaPorNome(string sessionId, string nome)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta parametro
                return new ParametroDeSistemaRepository().ConsultaParametro(nome);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista todos os parametros de sistema nao logicamente deletados
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        public List<ParametroDeSistemaBO> ListaParametrosDeSistema(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta parametros
                return new ParametroDeSistemaRepository().ListaParametros();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva os dados de um parametro de sistema
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="parametroDeSistema">parametro a ser salvo</param>
        public IdentificadorDTO SalvaParametroDeSistema(string sessionId, ParametroDeSistemaBO parametroDeSistema)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // salva parametro de sistema
                new ParametroDeSistemaRepository().SalvaParametro(parametroDeSistema, true);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "PARÂMETROS DE SISTEMA", "ALTERAÇÃO", parametroDeSistema.Id);

                WorkingUnit.CommitTransaction();
                // Id and TimeStamp are read after saving, so the caller gets the values as stored.
                return new IdentificadorDTO(parametroDeSistema.Id, parametroDeSistema.TimeStamp);
            }
            catch (Exception)
            {

                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        
        /// <summary>
        /// Salva os dados dos parametros de impostos
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="parametros">parametros a serem salvos</param>
        public void SalvaParametrosDasRetencoesDeImpostos(string sessionId, ParametrosDasRetencoesDeImpostos parametros)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // salva parametro de sistema
                new ParametroDeSistemaRepository().SalvaParametrosDasRetencoesDeImpostos(parametros);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "PARÂMETROS DE SISTEMA", "ALTERAÇÃO", 0, "Parametros das retenções de impostos");

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }       

        #endregion

        #region Contas De Email

        /// <summary>
        /// Recupera um lista de conta de e-mail cadastrada no banco de dados.
        /// </summary>
        /// <param name="sessionId">Identificaddor da sessão</param>
        public List<ContaDeEmail> ListaContasDeEmail(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContaDeEmailDAO().Lista();
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Recupera a conta do usuario de e-mail passando o id da conta como parâmetro.
        /// </summary>
        /// <param name="sessionId">Identificaddor da sessão</param>
        /// <param name="idConta">Identificador da conta de e-mail</param>
        public ContaDeEmail ConsultaContaDeEmail(string sessionId, int idConta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContaDeEmailDAO().Consulta(idConta);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva as alterações realizadas na conta de e-mail.
        /// </summary>
        /// <param name="sessionId">Identificaddor da sessão</param>
        /// <param name="conta">
        ///     Conta de e-mail que deve ser alterada.
        /// </param>
        public ContaDeEmail SalvaContaDeEmail(string sessionId, ContaDeEmail conta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Decided before saving, because the save returns an account that already has its
                // Id.
                string operacao = conta.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                conta = new ContaDeEmailDAO().Salva(conta);
                // Re-read after saving so the caller receives the stored state of the account.
                // This is read inside the open transaction.
                conta = new ContaDeEmailDAO().Consulta(conta.Id);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS DE E-MAIL", operacao, conta.Id);

                WorkingUnit.CommitTransaction();

                return conta;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Realiza a exclusão de uma conta de e-mail
        /// No momento a exclusão somente será realizada se a conta não se encontrar em uso pelo sistema
        /// </summary>
        /// <param name="sessionId">Identificaddor da sessão</param>
        /// <param name="idConta">Identificador da conta de e-mail</param>
        public void ExcluiContaDeEmail(string sessionId, int idConta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // An empty result means the account is unused. Any other text lists the uses and
                // is shown to the caller in the exception message.
                string quemUsaConta = new ContaDeEmailManager().ConsultaUsos(idConta);
                // This check is inside the transaction, so the throw goes through the catch, and
                // the rollback leaves the account and the audit log untouched.
                if (quemUsaConta.Length > 0)
                    throw new Exception(String.Format("Não é possível excluir porque a conta apresenta os seguintes usos: {0}", quemUsaConta));

                // exclui a conta
                new ContaDeEmailDAO().Exclui(idConta);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS DE E-MAIL", "EXCLUSÃO", idConta);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion contas de email

        #region Tipos de Documento


        /// <summary>
        /// Consulta um Tipo de Documento
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="id">identificador do tipo de documento</param>
        public TipoDeDocumento ConsultaTipoDeDocumento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // consulta tipo de documento
                return new TipoDeDocumentoManager().Consulta(id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista todos os Tipos de Documentos não logicamente deletados
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        public IEnumerable<TipoDeDocumento> ListaTiposDeDocumentos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);

                // retorna lista de tipo de documentos
                return new TipoDeDocumentoManager().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva os dados de um Tipo de Documento
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="tipoDeDocumento">dados do Tipo de Documento a serem salvos</param>
        public TipoDeDocumento SalvaTipoDeDocumento(string sessionId, TipoDeDocumento tipoDeDocumento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                //identifica tipo de modificacao efetuada 
                string operacao = (tipoDeDocumento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");
                // salva tipoDeDocumento
                var tipoDeDocumentoManager = new TipoDeDocumentoManager();
                // The return value is ignored. The code relies on Salva setting the Id on this
                // same object, because that Id is used for the audit record and the reload.
                tipoDeDocumentoManager.Salva(tipoDeDocumento);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "TIPO DE DOCUMENTO", operacao, tipoDeDocumento.Id);
                // Reloaded after the audit record is written and before commit, so the caller gets
                // the stored version rather than the object it sent.
                tipoDeDocumento = tipoDeDocumentoManager.Consulta(tipoDeDocumento.Id);

                WorkingUnit.CommitTransaction();
                return tipoDeDocumento;

            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Exclui os dados do Tipo de Documento da base. Esta exclusão é lógica, esta função marca o campo deletado no registro da tabela do Tipo de Documento, 
        /// sem remover fisicamente o mesmo.
        /// </summary>
        /// <param name="sessionId">identificade da secao</param>
        /// <param name="id">Identificador do Tipo de Documento a ser excluído</param>
        public bool ExcluiTipoDeDocumento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                // inicia dados de conexao
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // exclui Tipo de Documento
                new TipoDeDocumentoManager().Exclui(id);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "TIPO DE DOCUMENTO", "EXCLUSÃO", id);

                WorkingUnit.CommitTransaction();
                // The result is only ever true. Any failure arrives as an exception after
                // rollback.
                return true;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Tipos de Documento

        #region Documentos Compartilhados

        /// <summary>
        /// Lista as pastas de Documentos Compartilhados do sistema
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <returns>Lista de pastas de documento compartilhado</returns>
        public List<Pasta> ListaPastas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Folders are listed for the session's user id, not for an id passed in by the
                // caller.
                return new PastaRepository().Lista(SessionController.GetSession(sessionId).Usuario.Id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Recupera uma pasta de documentos compartilhados pelo seu identificador
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idPasta">Identificador da pasta que deverá ser retornado</param>
        /// <returns>Pasta de documentos compartilhados</returns>
        public Pasta ConsultaPasta(string sessionId, int idPasta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new PastaRepository().Consulta(idPasta);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Cria ou altera uma pasta de documentos compartilhados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="pasta">Pasta a ser salva</param>
        /// <returns>Pasta salva</returns>
        public Pasta SalvaPasta(string sessionId, Pasta pasta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                //identifica tipo de modificacao efetuada 
                string operacao = (pasta.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");

                new PastaRepository().Salva(pasta);

                // The string comparison works because operacao was fixed before saving, while
                // pasta.Id was still 0. After the save the id is no longer 0.
                if (operacao == "INCLUSÃO")
                {
                    // cria permissao de acesso para a pasta recem-criada para o seu criador
                    new PermissaoPastaRepository().Salva(new PermissaoPasta()
                    {
                        IdPasta = pasta.Id,
                        IdUsuario = SessionController.GetSession(sessionId).Usuario.Id
                    });
                }

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", operacao, pasta.Id);

                WorkingUnit.CommitTransaction();
                return pasta;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Exclui uma pasta de documentos compartilhados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="pasta">Pasta a ser excluída</param>
        public void ExcluiPasta(string sessionId, Pasta pasta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new PastaRepository().Exclui(pasta);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", "EXCLUSÃO", pasta.Id);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista os arquivos de uma pasta de documentos compartilhados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idPasta">Identificador da pasta cujos arquivos deverão ser retornados</param>
        /// <returns>Lista de arquivos da pasta</returns>
        public List<Arquivo> ListaArquivos(string sessionId, int idPasta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Only folders returned by Lista for the session's user are accepted. ToDictionary
                // throws if two folders share an Id.
                var pastasEncontradas = new PastaRepository().Lista(SessionController.GetSession(sessionId).Usuario.Id).ToDictionary(p => p.Id);
                if (!pastasEncontradas.ContainsKey(idPasta))
                {
                    // A missing folder and a folder outside the user's list give the same message,
                    // so the caller cannot tell them apart.
                    throw new System.Exception("Pasta inexistente ou não autorizada!");
                }

                return new ArquivoRepository().ListaArquivos(idPasta);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista os arquivos a partir dos seus ids
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idsArquivos">Ids dos arquivos a serem recuperados</param>
        public List<Domain.bo.Arquivo> ListaArquivosUsandoId(string sessionId, IEnumerable<int> idsArquivos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // This lists files by id directly, without the folder check done in ListaArquivos.
                return new ArquivoRepository().ListaArquivos(idsArquivos);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Consulta documentos vinculados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="origem">Entidade de origem</param>
        /// <param name="idOrigem">Id da entidade de origem</param>
        public DocumentosVinculadosDTO ConsultaDocumentosVinculados(string sessionId, string origem, int idOrigem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ArquivoRepository().ConsultaDocumentosVinculados(origem, idOrigem);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }

        }

        /// <summary>
        /// Consulta dados de um arquivo
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idArquivo">Identificador do arquivo que deverá ser retornado</param>
        public Arquivo ConsultaArquivo(string sessionId, int idArquivo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The file is read by id only, with no check against the user's folders.
                return new ArquivoRepository().ConsultaArquivo(idArquivo);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Consulta as propriedades de um documento compartilhado
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idArquivo">Id do arquivo</param>
        public PropriedadesDeDocumentoCompartilhadoDTO ConsultaPropriedadesDeDocumentoCompartilhado(string sessionId, int idArquivo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ArquivoRepository().ConsultaPropriedades(idArquivo);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva um arquivo
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="arquivo">Arquivo com dados para serem cadastrados</param>
        /// <returns>Identificador do arquivo</returns>
        public IdentificadorDTO SalvaArquivo(string sessionId, Domain.bo.Arquivo arquivo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                //identifica tipo de modificacao efetuada 
                string operacao = (arquivo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");

                new ArquivoRepository().Salva(arquivo);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", operacao, arquivo.Id);

                WorkingUnit.CommitTransaction();
                // Id and TimeStamp are read after saving, so for a new file the caller receives
                // the assigned id.
                return new IdentificadorDTO(arquivo.Id, arquivo.TimeStamp);
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva uma lista de arquivos
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="arquivos">Arquivos com dados para serem cadastrados</param>
        public List<IdentificadorDTO> SalvaArquivos(string sessionId, IEnumerable<Domain.bo.Arquivo> arquivos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // prepara registros de transacao realizada
                var db = WorkingUnit.GetDb();
                var session = SessionController.GetSession(sessionId);
                // Each file is paired with its own audit record, so the ids read after the batch
                // save are copied onto the matching record.
                var paresDeTransacoes = new List<RENRAVO.Infra.TypeExtension.Par>();
                var transacaoRealizadaFactory = new TransacaoRealizadaFactory();
                // Audit records are built before saving because each operation is decided from
                // arquivo.Id while it is still 0 for new files. After the save every file has an
                // id, so every entry would read "ALTERAÇÃO".
                foreach (var arquivo in arquivos)
                {
                    //identifica tipo de modificacao efetuada 
                    string operacao = (arquivo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");
                    // Elapsed time since the connection was opened, recorded with each audit
                    // entry. With no db it is the gap between two DateTime.Now calls, so close to
                    // zero rather than exactly zero.
                    var tempoDeExecucao = DateTime.Now.Subtract((db == null ? DateTime.Now : WorkingUnit.GetDb().InicioDaConexao));
                    var transacao = transacaoRealizadaFactory.Cria(session, "COMPARTILHAMENTO DE DOCUMENTOS", operacao, arquivo.Id, tempoDeExecucao);
                    paresDeTransacoes.Add(new RENRAVO.Infra.TypeExtension.Par(arquivo, transacao));
                }

                // The whole batch is saved in one call. Inserted files are expected to come back
                // with Id and TimeStamp set, because both are read from the same objects
                // afterwards.
                new ArquivoRepository().Salva(arquivos);

                // cria registros de transacao realizada
                var transacoes = new List<Domain.bo.TransacaoRealizadaBO>();
                var identificadores = new List<IdentificadorDTO>();
                foreach (var par in paresDeTransacoes)
                {
                    var arquivo = par.Objeto1 as Domain.bo.Arquivo;
                    var transacao = par.Objeto2 as TransacaoRealizadaBO;

                    // For new files the record was created with id 0. This copies the id assigned
                    // during the save.
                    transacao.IdOrigem = arquivo.Id;
                    transacoes.Add(transacao);
                    // Results are returned in the same order as the input files, one entry per
                    // file.
                    identificadores.Add(new IdentificadorDTO(arquivo.Id, arquivo.TimeStamp));
                }
                // All audit records are written in one call rather than one
                // TransacaoRealizadaService call per file. They stay in the same transaction as
                // the files.
                new TransacaoRealizadaRepository().Salva(transacoes);
                
                WorkingUnit.CommitTransaction();
                return identificadores;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Exclui arquivos de documentos compartilhados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idsArquivos">Identificadores de arquivos a serem excluídos</param>
        public void ExcluiArquivos(string sessionId, IEnumerable<int> idsArquivos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ArquivoRepository().Exclui(idsArquivos);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", "EXCLUSÃO", idsArquivos);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Cria ou altera as propriedades de um documento de para ser compartilhado
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="propriedades">Nome e descrição do documento a ser salvo</param>
        /// <returns>Identificador do documento</returns>
        public IdentificadorDTO SalvaPropriedadesDeDocumentoCompartilhado(string sessionId, PropriedadesDeDocumentoCompartilhadoDTO propriedades)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ArquivoRepository().Salva(propriedades);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", "ALTERAÇÃO", propriedades.Id);

                WorkingUnit.CommitTransaction();
                // Id and TimeStamp are read from the DTO after saving.
                return new IdentificadorDTO(propriedades.Id, propriedades.TimeStamp);
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Altera a pasta de destino de um documento compartilhado
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idsArquivos">Id dos arquivos a serem movimentados</param>
        /// <param name="idPasta">Id da pasta de destino</param>
        public void AlteraPastaDeDocumentosCompartilhados(string sessionId, IEnumerable<int> idsArquivos, int idPasta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ArquivoRepository().AlteraPasta(idsArquivos, idPasta);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", "ALTERAÇÃO");

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Documentos Compartilhados

        #region Acesso aos Documentos Compartilhados

        /// <summary>
        /// Lista as permissões de acesso a uma pasta de documentos compartilhados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="idPasta">Identificador da pasta</param>
        /// <returns>Lista de permissões de acesso à pasta</returns>
        public List<PermissaoPasta> ListaPermissoesDeAcessoAPasta(string sessionId, int idPasta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Permissions are listed by folder id only, with no check against the user's
                // folders.
                return new PermissaoPastaRepository().ListaPermissoes(idPasta);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva a permissão de acesso a uma pasta de documentos compartilhados
        /// </summary>
        /// <param name="sessionId">Identificade da secao</param>
        /// <param name="permissoes">Permissões a serem salvas</param>
        public void SalvaPermissoesDeAcessoAPasta(string sessionId, List<PermissaoPasta> permissoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new PermissaoPastaRepository().SalvaPermissoes(permissoes);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "COMPARTILHAMENTO DE DOCUMENTOS", "ATRIBUIÇÃO/REVOGAÇÃO DE PERMISSÕES", permissoes.Select(p => p.Id));

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Acesso aos Documentos Compartilhados

        #region Notificacoes e Boletins

        public List<NotificacaoDoSistema> ListaNotificacoesDoSistema(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The user and profile come from the session, so a caller can only list
                // notifications for its own login.
                var usuario = SessionController.GetSession(sessionId).Usuario;
                var idUsuario = usuario.Id;
                var idPerfil = usuario.IdPerfil;

                return new NotificacoesDoSistemaBuilder().ListaNotificacoes(idUsuario, idPerfil);
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<BoletimDeVersao> ListaBoletinsDeVersoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new BoletimDeVersaoRepository().ListaBoletins();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void RegistraVisualizacaoDeBoletinsDeVersao(string sessionId, List<int> idsBoletins)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Views are recorded for the session's user. This runs in a transaction but writes
                // no audit record.
                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                new BoletimDeVersaoRepository().RegistraVisualizacaoDeBoletins(idUsuario, idsBoletins);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {

                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Notificacoes e Boletins 

        #region Cache

        public PermissoesEPreferenciasDTO ConsultaPermissoesEPreferencias(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                var usuario = SessionController.GetSession(sessionId).Usuario;
                // Permissions are looked up by the user's profile and preferences by the user's
                // id. Both come from the session, not from arguments.
                return new PermissoesEPreferenciasDTO()
                {
                    Permissoes = new PermissaoPorFuncionalidadeRepository().ListaPermissoes(usuario.IdPerfil),
                    Preferencias = new PreferenciaDeUsuarioRepository().ListaPreferencias(usuario.Id),
                    ElementosDeInterface = new ElementoDeInterfaceRepository().ListaElementos(),
                };
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Considerando que não existe mais controle de invalidação automática, 
        /// este método pode ser disparado quando percebemos que os dados de cache estão 
        /// desatualizados.
        /// </summary>
        public void AtualizaCache(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The cache is keyed by the database name of the session's connection, so only
                // that database's entries are removed. GetDb is only valid after Init.
                CacheProvider.RemoveCache(WorkingUnit.GetDb().Connection.Database);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Cache

        #region Tags

        /// <summary>
        /// Lista todas as tags
        /// </summary>
        /// <seealso cref="ListaTagsProxy"/>
        public List<TagBO> ListaTags(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new TagRepository().ListaTags();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lista todas as tags
        /// </summary>
        /// <seealso cref="ListaTags"/>
        public List<TagProxy> ListaTagsProxy(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new TagRepository().ListaTagsProxy();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Consulta uma tag através do identificador da mesma
        /// </summary>
        public TagBO ConsultaTag(string sessionId, int idTag)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new TagRepository().ConsultaTag(idTag);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Cria um registro com os dados de uma nova tag ou salva alterações feitas em uma tag.
        /// </summary>
        public TagBO SalvaTag(string sessionId, TagBO tag)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Decided before saving, because SalvaTag is expected to set the Id of a new tag.
                string operacao = (tag.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");
                new TagRepository().SalvaTag(tag);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "TAGS", operacao, tag.Id);

                WorkingUnit.CommitTransaction();

                return tag;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Exclui um registro no banco de dados.
        /// </summary>
        public void ExcluiTag(string sessionId, int idTag)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new TagRepository().ExcluiTag(idTag);

                // cria registro de transacao realizada
                new TransacaoRealizadaService().Salva(sessionId, "TAGS", "EXCLUSÃO", idTag);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion Tags
    }
}
