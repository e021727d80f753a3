/*
 * Reads and writes the settings for the DORNEVO integration, which come from two stores: named
 * system parameters, handled through ParametroDeSistemaRepository, and rows of the
 * OrigemDeIxverencaoEntity table. Two private query properties project those rows, one into
 * accounting-rule DTOs and one into Origem business objects, and the public read methods
 * materialize them. Saving writes the system parameters first and then brings the origin table in
 * line with the supplied list, inserting, updating and deleting rows inside a single
 * SubmitChanges.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Uses the Db data context inherited from RepositoryBase for all table access.
    /// </summary>
    public class ParametrosDeIxverencaoDORNEVORepository : RepositoryBase, Domain.interfaces.IParametrosDeIxverencaoDORNEVORepository
    {
        /// <summary>
        /// Deferred LINQ query: each read builds a new projection over every origin row, and
        /// nothing runs until a caller enumerates it. DiasVencimentoFaturas, the connection fields
        /// and the counters are not included.
        /// </summary>
        private IQueryable<Domain.dto.RegraDeContabilizacaoDeComprasJMKDTO> QueryRegrasDeContabilizacao
        {
            get
            {
                return from origem in Db.GetTable<Domain.entity.OrigemDeIxverencaoEntity>() select new Domain.dto.RegraDeContabilizacaoDeComprasJMKDTO
                {
                    IdCentroDeCustos = origem.IdCentroDeCustos,
                    IdCliente = origem.IdCliente,
                    IdContaCreditoFornecedores = origem.IdContaCreditoFornecedores,
                    IdContaCreditoRebates = origem.IdContaCreditoRebates,
                    IdContaDebito = origem.IdContaDebito,
                    IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio,
                    IdContaDebitoValorNaoReembolsavel = origem.IdContaDebitoValorNaoReembolsavel,
                    IdCentroDeCustoValorNaoReembolsavel = origem.IdCentroDeCustoValorNaoReembolsavel,
                    TimeStamp = origem.TimeStamp
                };
            }
        }
        /// <summary>
        /// Projection of every origin row, ordered by Id, so lists from ListaOrigens and
        /// ConsultaParametros come back in ascending Id order.
        /// </summary>
        private IQueryable<Domain.bo.ParametrosDeIxverencaoJMKBO.Origem> QueryOrigens
        {
            get
            {
                return Db.GetTable<Domain.entity.OrigemDeIxverencaoEntity>().OrderBy(origem => origem.Id).Select(origem => new Domain.bo.ParametrosDeIxverencaoJMKBO.Origem
                {
                    DiasVencimentoFaturas = origem.DiasVencimentoFaturas,
                    Id = origem.Id,
                    IdCentroDeCustos = origem.IdCentroDeCustos,
                    IdCliente = origem.IdCliente,
                    IdContaCreditoFornecedores = origem.IdContaCreditoFornecedores,
                    IdContaCreditoRebates = origem.IdContaCreditoRebates,
                    IdContaDebito = origem.IdContaDebito,
                    IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio,
                    IdContaDebitoValorNaoReembolsavel = origem.IdContaDebitoValorNaoReembolsavel,
                    IdCentroDeCustoValorNaoReembolsavel = origem.IdCentroDeCustoValorNaoReembolsavel,
                    MetodoDeCalculoVencimentoFaturas = origem.MetodoDeCalculoVencimentoFaturas,
                    NomeDoBancoDeDados = origem.NomeDoBancoDeDados,
                    NomeDoServidor = origem.NomeDoServidor,
                    NomeDoUsuario = origem.NomeDoUsuario,
                    NumeroDeOrcamentos = origem.NumeroDeOrcamentos,
                    NumeroDeOrdensDeServico = origem.NumeroDeOrdensDeServico,
                    NumeroDeTaxasAdm = origem.NumeroDeTaxasAdm,
                    Porta = (int)origem.Porta,
                    Senha = origem.Senha
                });
            }
        }

        /// <summary>
        /// Runs the query with no filter, giving one rule per origin row.
        /// </summary>
        public List<Domain.dto.RegraDeContabilizacaoDeComprasJMKDTO> ListaRegrasDeContabilizacaoDeCompras()
        {
            return QueryRegrasDeContabilizacao.ToList();
        }

        /// <summary>
        /// Returns null when no origin row has this IdCliente. If several rows match, the query
        /// sets no order, so which one comes back is not determined.
        /// </summary>
        public Domain.dto.RegraDeContabilizacaoDeComprasJMKDTO ConsultaRegraDeContabilizacaoDeCompras(int idCliente)
        {
            return QueryRegrasDeContabilizacao.FirstOrDefault(r => (r.IdCliente == idCliente));
        }

        /// <summary>
        /// Builds the full settings object from eleven fixed parameter keys plus the current origin
        /// list. Type conversion is left to the ValorDeParametro helpers.
        /// </summary>
        public Domain.bo.ParametrosDeIxverencaoJMKBO ConsultaParametros()
        {
            var repo = new ParametroDeSistemaRepository();
            return new Domain.bo.ParametrosDeIxverencaoJMKBO
            {
                EmailsANotificar = repo.ValorDeParametro("DORNEVO_EMAILS_A_NOTIFICAR"),
                RetornoFornecedoresAtivo = repo.ValorDeParametroAsBool("DORNEVO_RETORNO_FORNECEDORES_ATIVO"),
                RetornoClientesAtivo = repo.ValorDeParametroAsBool("DORNEVO_RETORNO_CLIENTES_ATIVO"),
                IdContaDeEmail = repo.ValorDeParametroAsNulableInt("DORNEVO_ID_CONTA_DE_EMAIL"),
                IdItemDeEstoquePecas = repo.ValorDeParametroAsNulableInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS"),
                IdItemDeEstoqueServicos = repo.ValorDeParametroAsNulableInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS"),
                IntervaloEntreRetornosFornecedores = repo.ValorDeParametroAsInt("DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES"),
                IntervaloEntreRetornosClientes = repo.ValorDeParametroAsInt("DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES"),
                IntervaloEntreLeituras = repo.ValorDeParametroAsInt("DORNEVO_INTERVALO_ENTRE_LEITURAS"),
                LeituraAtiva = repo.ValorDeParametroAsBool("DORNEVO_LEITURA_ATIVA"),
                NotificacaoAtiva = repo.ValorDeParametroAsBool("DORNEVO_NOTIFICACAO_ATIVA"),
                Origens = QueryOrigens.ToList()
            };
        }

        public List<Domain.bo.ParametrosDeIxverencaoJMKBO.Origem> ListaOrigens()
        {
            return QueryOrigens.ToList();
        }

        /// <summary>
        /// Parameters are saved before origins. If salvaOrigens throws, the call that saves the
        /// parameters has already run.
        /// </summary>
        public void SalvaParametros(Domain.bo.ParametrosDeIxverencaoJMKBO parametros)
        {
            salvaParametros(parametros);
            salvaOrigens(parametros.Origens);
        }

        /// <summary>
        /// Copies each field onto the matching system parameter as text, then hands the eleven
        /// parameters to repo.SalvaParametros in a single call.
        /// </summary>
        private void salvaParametros(Domain.bo.ParametrosDeIxverencaoJMKBO parametros)
        {
            var repo = new ParametroDeSistemaRepository();
            repo.ConsultaParametro("DORNEVO_EMAILS_A_NOTIFICAR").Valor = parametros.EmailsANotificar;
            // Booleans are stored as the strings "Sim" and "Não", matching what
            // ValorDeParametroAsBool reads back.
            repo.ConsultaParametro("DORNEVO_RETORNO_FORNECEDORES_ATIVO").Valor = parametros.RetornoFornecedoresAtivo ? "Sim" : "Não";
            repo.ConsultaParametro("DORNEVO_RETORNO_CLIENTES_ATIVO").Valor = parametros.RetornoClientesAtivo ? "Sim" : "Não";
            // Nullable ids are stored as null when empty, otherwise as their ToString text. For
            // example, 42 becomes "42".
            repo.ConsultaParametro("DORNEVO_ID_CONTA_DE_EMAIL").Valor = parametros.IdContaDeEmail == null ? null : parametros.IdContaDeEmail.Value.ToString();
            repo.ConsultaParametro("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS").Valor = parametros.IdItemDeEstoquePecas == null ? null : parametros.IdItemDeEstoquePecas.Value.ToString();
            repo.ConsultaParametro("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS").Valor = parametros.IdItemDeEstoqueServicos == null ? null : parametros.IdItemDeEstoqueServicos.Value.ToString();
            repo.ConsultaParametro("DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES").Valor = parametros.IntervaloEntreRetornosFornecedores.ToString();
            repo.ConsultaParametro("DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES").Valor = parametros.IntervaloEntreRetornosClientes.ToString();
            repo.ConsultaParametro("DORNEVO_INTERVALO_ENTRE_LEITURAS").Valor = parametros.IntervaloEntreLeituras.ToString();
            repo.ConsultaParametro("DORNEVO_LEITURA_ATIVA").Valor = parametros.LeituraAtiva ? "Sim" : "Não";
            repo.ConsultaParametro("DORNEVO_NOTIFICACAO_ATIVA").Valor = parametros.NotificacaoAtiva ? "Sim" : "Não";
            // Fetches the same eleven keys again so that one list can be passed to the save call.
            var parametrosDornevo = new List<Domain.bo.ParametroDeSistemaBO> 
            {  
                repo.ConsultaParametro("DORNEVO_EMAILS_A_NOTIFICAR"),
                repo.ConsultaParametro("DORNEVO_RETORNO_FORNECEDORES_ATIVO"),
                repo.ConsultaParametro("DORNEVO_RETORNO_CLIENTES_ATIVO"),
                repo.ConsultaParametro("DORNEVO_ID_CONTA_DE_EMAIL"),
                repo.ConsultaParametro("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS"),
                repo.ConsultaParametro("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS"),
                repo.ConsultaParametro("DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES"),
                repo.ConsultaParametro("DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES"),
                repo.ConsultaParametro("DORNEVO_INTERVALO_ENTRE_LEITURAS"),
                repo.ConsultaParametro("DORNEVO_LEITURA_ATIVA"),
                repo.ConsultaParametro("DORNEVO_NOTIFICACAO_ATIVA")
            };
            repo.SalvaParametros(parametrosDornevo);
        }

        /// <summary>
        /// Syncs the table to the given list by Id. Existing rows whose Id appears are updated,
        /// items with no matching row are inserted, and rows not in the list are deleted. For
        /// example, with stored Ids 1, 2 and 3 and incoming Ids 2 and 0: row 2 is updated, a new
        /// row is inserted, and rows 1 and 3 are deleted.
        /// </summary>
        private void salvaOrigens(List<Domain.bo.ParametrosDeIxverencaoJMKBO.Origem> origens)
        {   
            try
            {
                // Loads every stored row into a dictionary keyed by Id, so each incoming item can
                // be matched in one lookup.
                var origensAntigas = Db.GetTable<Domain.entity.OrigemDeIxverencaoEntity>().Select(o => o).ToDictionary(i => i.Id);
                var origensANoBanco = new List<Domain.entity.OrigemDeIxverencaoEntity>();
                foreach (var origem in origens)
                {
                    Domain.entity.OrigemDeIxverencaoEntity origemAtualizada;
                    // Removing a matched row means that whatever is left in the dictionary after
                    // the loop is exactly the set to delete. It also means a repeated Id in the
                    // input matches only once; later copies are inserted as new rows.
                    if (origensAntigas.ContainsKey(origem.Id))
                    {
                        origemAtualizada = origensAntigas[origem.Id];
                        origensAntigas.Remove(origem.Id);
                    }
                    else
                    {
                        // New entities are queued for insert here. They receive their Id only
                        // after SubmitChanges.
                        origemAtualizada = new Domain.entity.OrigemDeIxverencaoEntity();
                        Db.GetTable<Domain.entity.OrigemDeIxverencaoEntity>().InsertOnSubmit(origemAtualizada);
                    }
                    // The adapter copies the business-object fields onto the entity, whether it is
                    // tracked or new.
                    new Domain.adapter.ParametrosDeIxverencaoDORNEVOAdapter().Adapta(origem, origemAtualizada);
                    // This list stays index-aligned with origens, which is what lets the loop
                    // after the submit copy Ids back by position.
                    origensANoBanco.Add(origemAtualizada);
                }

                // Stored rows that no incoming item claimed are queued for deletion.
                if (origensAntigas.Any())
                {
                    Db.GetTable<Domain.entity.OrigemDeIxverencaoEntity>().DeleteAllOnSubmit(origensAntigas.Values);
                }
                // Inserts, updates and deletes are all sent in one SubmitChanges call.
                Db.SubmitChanges();
                // Writes the database Ids back into the caller's objects, so newly inserted
                // origins carry their generated Id after the save.
                for (int i = 0; i < origens.Count; i++)
                {
                    origens[i].Id = origensANoBanco[i].Id;
                }   
            }
            catch (Exception e)
            {
                // The constraint name is matched without regard to case. When it appears, the
                // error becomes a plain Exception with the "Cliente inexistente!" message, and the
                // original is not attached as an inner exception.
                if (e.Message.ToUpper().Contains("ORIGEMDEIXVERENCAO_FK01"))
                {
                    throw new Exception("Cliente inexistente!");
                }
                else
                {
                    // Rethrowing this way keeps the original exception and its stack trace.
                    throw;
                }
            }
        }
    }
}
