/*
 * Keeps customer and supplier records, with their category links and bank accounts, in step
 * between the database tables and an in-memory cache kept per database. Most reads are served from
 * the cache. The cache property builds it on first use by loading every row, then attaching
 * municipality, ledger accounts, categories and bank accounts to each record. Writes go through
 * the data context's SubmitChanges and then push the saved values, including the refreshed row
 * timestamp, into the cache with Atualiza or Exclui. Database errors whose message names a known
 * table or constraint are turned into readable exceptions, and all other errors are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BusinessObjects.cache;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;
using Domain.proxy;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public partial class ClienteFornecedorRepository : RepositoryBase, IClienteFornecedorRepository
    {
        #region ClientesFornecedores

        /// <summary>
        /// Reads active customers straight from the table instead of the cache, so it sees the rows
        /// as currently stored. The query is handed to montaClientesFornecedoresProxy without being
        /// executed here.
        /// </summary>
        public List<ClienteFornecedorProxy> ListaClientesAtivosProxy()
        {
            var clientes = from c in Db.GetTable<ClienteFornecedorEntity>()
                           where c.IsCliente
                           where c.Ativo
                           select c;

            return montaClientesFornecedoresProxy(clientes);
        }

        public List<ClienteFornecedorBO> ListaClientesFornecedores()
        {
             // Returns the list the cache holds. The first access for a database builds the cache,
             // which takes several queries (see criaCache).
             return cache.ClientesFornecedores;
        }

        public List<ClienteFornecedorBO> ListaClientes()
        {
            // Filters the cached list in memory. A record flagged as both customer and supplier
            // appears here and also in ListaFornecedores.
            IEnumerable<ClienteFornecedorBO> clifor = from c in cache.ClientesFornecedores
                                                 where c.IsCliente
                                                 select c;

            return clifor.ToList();
        }

        public List<ClienteFornecedorBO> ListaFornecedores()
        {
            IEnumerable<ClienteFornecedorBO> clifor = from c in cache.ClientesFornecedores
                                                 where c.IsFornecedor
                                                 select c;

            return clifor.ToList();
        }

        /// <summary>
        /// Returns suppliers that have at least one approved purchase order drafted within the
        /// range, with both bounds inclusive. A null bound leaves that side open, so with both
        /// bounds null any approved order counts.
        /// </summary>
        public List<ClienteFornecedorBO> ListaFornecedoresPorData(DateTime? dataInicial, DateTime? dataFinal)
        {
            var fornecedores = from clifor in Db.GetTable<ClienteFornecedorEntity>()
                              join ordem in Db.OrdensDeCompra on clifor.Id equals ordem.IdFornecedor
                              where ordem.Situacao == (int)Domain.enumeration.SituacaoDeOrdemDeCompra.APROVADA
                              where (dataInicial == null) || (ordem.DataDeElaboracao >= dataInicial.Value)
                              where (dataFinal == null) || (ordem.DataDeElaboracao <= dataFinal.Value)
                              select clifor.Id;
            
            // Ids are materialised first and then deduplicated in memory, so a supplier with three
            // matching orders yields its id once.
            var distinctFornecedores= fornecedores.ToList().Distinct();

            var clientesFornecedores = new List<ClienteFornecedorBO>();
            foreach (var idFornecedor in distinctFornecedores)
            {
                // The full record comes from the cache. An id the cache does not hold is skipped
                // instead of raising an error.
                var fornecedor = ConsultaClienteFornecedor(idFornecedor);
                if (fornecedor != null)
                {
                    clientesFornecedores.Add(fornecedor);
                }
            }
            return clientesFornecedores;
        }

        /// <summary>
        /// Looks the key up in the cache's id dictionary. It returns null, not an exception, for an
        /// unknown id, and callers in this class check for that.
        /// </summary>
        public ClienteFornecedorBO ConsultaClienteFornecedor(int id)
        {
            if (!cache.ClientesFornecedoresPorId.ContainsKey(id))
            {
                return null;
            }
            return cache.ClientesFornecedoresPorId[id];
        }

        public ClienteFornecedorBO ConsultaClienteFornecedorPeloCnpj(string cnpj)
        {
            IEnumerable<ClienteFornecedorBO> clifor = from c in cache.ClientesFornecedores
                                                      where c.Cnpj == cnpj
                                                      select c;
            // Uses an exact string match against the cached records and returns the first match or
            // null. When several records share a CNPJ, such as the all-zero value validaCnpfCpf
            // lets through, only one of them is returned.
            return clifor.FirstOrDefault();
        }

        public void SalvaClienteFornecedor(ClienteFornecedorBO clifor)
        {
            // Runs first, so a duplicate document stops the save before any row is written.
            validaCnpfCpf(clifor);
            // Must run before the two calls below. For a new record it assigns the Id that they
            // use as the owner key.
            salvaClienteFornecedor(clifor);
            salvaCategorias(clifor);
            salvaContasCorrentes(clifor);
        }

        /// <summary>
        /// Deletes the row and removes it from the cache only after the delete has been committed.
        /// Any failure leaves the cache untouched.
        /// </summary>
        public void ExcluiClienteFornecedor(Int32 id)
        {
            try
            {
                ClienteFornecedorEntity clifor = (from e in Db.GetTable<ClienteFornecedorEntity>().Cast<ClienteFornecedorEntity>()
                                                  where e.Id == id
                                                  select e).FirstOrDefault();

                // The handler below catches this exception. Its message contains none of the
                // keywords checked there, so it is rethrown as it is.
                if (clifor == null) throw new Exception("Cliente/fornecedor não encontrado!");

                Db.GetTable<ClienteFornecedorEntity>().DeleteOnSubmit(clifor);

                Db.SubmitChanges();
            
                cache.Exclui(id);
            }
            catch (Exception e)
            {
                // Foreign-key errors from the database carry the name of the referencing object in
                // their message. Each check below upper-cases the message, looks for one such
                // name, and replaces the error with a readable one.
                if (e.Message.ToUpper().Contains("AUTORIZACAODEPAGAMENTODESERVICOS"))
                {
                    throw new Exception("Cliente/fornecedor consta em autorizações de pagamentos de serviços. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("CONTAAPAGAR"))
                {
                    throw new Exception("Cliente/fornecedor consta em contas a pagar. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("CONTAARECEBER"))
                {
                    throw new Exception("Cliente/fornecedor consta em contas a receber. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("CONTRATODESERVICOAGRICOLA"))
                {
                    throw new Exception("Cliente/fornecedor consta em contratos de serviços agrícolas. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("CONTRATODESERVICOS"))
                {
                    throw new Exception("Cliente/fornecedor consta em contratos de serviços. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("CONTRATODEVENDADEGRAOS"))
                {
                    throw new Exception("Cliente/fornecedor consta em contratos de venda de grãos. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("FATURA"))
                {
                    throw new Exception("Cliente/fornecedor consta em faturas. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("FOLHADEPAGAMENTO"))
                {
                    throw new Exception("Cliente/fornecedor em folhas de pagamento. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("NOTADEDEBITO"))
                {
                    throw new Exception("Cliente/fornecedor consta em notas de débito. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("NOTAFISCALDEFORNECEDOR"))
                {
                    throw new Exception("Cliente/fornecedor consta em notas fiscais de fornecedores. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("NOTAFISCALDESAIDA"))
                {
                    throw new Exception("Cliente/fornecedor consta em notas fiscais de saída. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("NOTAFISCALDESERVICOS"))
                {
                    throw new Exception("Cliente/fornecedor consta em notas fiscais de serviços. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("OBRIGACAOAGENDADA"))
                {
                    throw new Exception("Cliente/fornecedor consta na agenda de obrigações. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("OPCAODEVENDA"))
                {
                    throw new Exception("Cliente/fornecedor consta em opções de vendas. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("ORDEMDECOMPRA"))
                {
                    throw new Exception("Cliente/fornecedor consta em ordens de compra. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("RECIBODESERVICOS"))
                {
                    throw new Exception("Cliente/fornecedor consta em recibos de serviços. Exclusão não permitida!");
                }

                if (e.Message.ToUpper().Contains("ROMANEIO"))
                {
                    throw new Exception("Cliente/fornecedor consta cargas de grãos. Exclusão não permitida!");
                }

                // Catch-all for any other name containing _FK. It is placed last so the more
                // specific checks above get the first chance to match.
                if (e.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Cliente/fornecedor possui histórico. Exclusão não permitida!");
                }
                
                // An unrecognised error keeps its original type and stack trace.
                throw;
            }
        }

        /// <summary>
        /// Applies e-mail changes from the DTOs. Each change is committed on its own, so the row
        /// timestamp copied into the cache is the one the database produced for that change.
        /// </summary>
        public void AtualizaEmails(List<AtualizacaoDeEmailDTO> atualizacoes)
        {
            // Distinct ids keep the query's list of ids short. An empty list returns before the
            // database is touched.
            var idsClientes = atualizacoes.Select(a => a.Id).Distinct().ToList();

            if (!idsClientes.Any()) return;

            // One query loads all target rows. Ids with no row are absent from the dictionary, so
            // their updates are ignored.
            var clientes = from c in Db.GetTable<ClienteFornecedorEntity>() where idsClientes.Contains(c.Id) select c;

            var clientesPorId = clientes.ToDictionary(cliente => cliente.Id);

            foreach (var atualizacao in atualizacoes)
            {
                if (clientesPorId.ContainsKey(atualizacao.Id))
                {
                    var cliente = clientesPorId[atualizacao.Id];

                    // The stored value is the result of LimitLength(255) on the submitted e-mail,
                    // and that same value goes to both the row and the cache.
                    var email = atualizacao.Email.LimitLength(255);

                    if (cliente.Email != email)
                    {
                        cliente.Email = email;
                    }

                    // Called once per update inside the loop. If the same id appears twice, both
                    // changes are committed in turn and the later one wins.
                    Db.SubmitChanges();

                    // The cached record is edited and re-registered only when the cache holds it.
                    var clienteBO = ConsultaClienteFornecedor(atualizacao.Id);
                    if (clienteBO != null)
                    {
                        clienteBO.Email = email;
                        // The cache gets the timestamp of the row just submitted.
                        clienteBO.TimeStamp = cliente.TimeStamp;
                        cache.Atualiza(clienteBO);
                    }
                }
            }
        }

        /// <summary>
        /// Handles requests to send service invoices by e-mail. Only requests flagged to update the
        /// customer record are used, and their Destinatarios text becomes the customer's e-mail.
        /// </summary>
        public void AtualizaEmails(List<SolicitacaoDeEnvioDeFaturaDeServicosPorEmailDTO> solicitacoes)
        {
            var solicitacoesAtualizacao = solicitacoes.Where(solicitacao => solicitacao.AtualizarCadastroDoCliente).ToList();

            if (!solicitacoesAtualizacao.Any()) return;

            // Several requests for one customer collapse to one id for the query. Each request is
            // still applied in the loop below, so the last request for a customer wins.
            var idsClientes = solicitacoesAtualizacao.Select(solicitacao => solicitacao.IdCliente).Distinct().ToList();
            
            if (!idsClientes.Any()) return;

            var clientes = from c in Db.GetTable<ClienteFornecedorEntity>() where idsClientes.Contains(c.Id) select c;

            var clientesPorId = clientes.ToDictionary(cliente => cliente.Id);

            foreach (var solicitacao in solicitacoesAtualizacao)
            {
                if (clientesPorId.ContainsKey(solicitacao.IdCliente))
                {
                    var cliente = clientesPorId[solicitacao.IdCliente];

                    var email = solicitacao.Destinatarios.LimitLength(255);

                    if (cliente.Email != email)
                    {
                        cliente.Email = email;
                    }

                    // Cache entries are updated inside the loop, before the single SubmitChanges
                    // at the end. The timestamp copied here is therefore the one the query above
                    // loaded.
                    var clienteBO = ConsultaClienteFornecedor(solicitacao.IdCliente);
                    if (clienteBO != null)
                    {
                        clienteBO.Email = email;
                        clienteBO.TimeStamp = cliente.TimeStamp;
                        cache.Atualiza(clienteBO);
                    }
                }
            }

            // All row changes made in the loop are written in this one commit.
            Db.SubmitChanges();
        }

        /// <summary>
        /// Stores each payee's e-mail as the supplier's payment-notification address and commits
        /// once. It then copies the committed values back into the cache.
        /// </summary>
        public void AtualizaEmails(List<PagamentoDeTitulosBO.Favorecido> favorecidos)
        {
            // Null or empty input does nothing.
            if (favorecidos==null || !favorecidos.Any()) return;

            // Ids are not deduplicated, but the query returns each matching row only once, so
            // ToDictionary still receives unique keys.
            var idsFornecedores = favorecidos.Select(f => f.IdFornecedor).ToList();

            if (!idsFornecedores.Any()) return;

            var fornecedores = from f in Db.GetTable<ClienteFornecedorEntity>() where idsFornecedores.Contains(f.Id) select f;

            var fornecedoresPorId = fornecedores.ToDictionary(f => f.Id);

            // When two payees share a supplier, the last one in the list sets the address.
            foreach (var favorecido in favorecidos)
            {
                if (fornecedoresPorId.ContainsKey(favorecido.IdFornecedor))
                {
                    var fornecedor = fornecedoresPorId[favorecido.IdFornecedor];
                    fornecedor.EmailNotificacaoPagamentos = favorecido.Email;
                }
            }

            Db.SubmitChanges();

            // Runs after the commit, so the cache receives the timestamp that commit generated. It
            // refreshes every loaded supplier, including those whose value did not change.
            foreach (var fornecedor in fornecedoresPorId.Values)
            {
                var fornecedorBO = ConsultaClienteFornecedor(fornecedor.Id);
                if (fornecedorBO != null)
                {
                    fornecedorBO.EmailNotificacaoPagamentos = fornecedor.EmailNotificacaoPagamentos;
                    fornecedorBO.TimeStamp = fornecedor.TimeStamp;
                    cache.Atualiza(fornecedorBO);
                }
            }
        }

        /// <summary>
        /// Makes the set of customers linked to a service-invoice model equal to
        /// idsClientesVinculados. Example: customers 1 and 2 point to model 7 and the call passes
        /// {2, 3}. Customer 2 is left alone, 3 is set to 7, and 1 is set to null.
        /// </summary>
        public void AtualizaVinculoComModeloDeNFDeServicos(int idModelo, IEnumerable<int> idsClientesVinculados)
        {
            try
            {
                var clientes = ListaClientesFornecedores();

                // Starts from every cached customer currently pointing at this model. The entries
                // still in the dictionary after the loop are the ones to unlink.
                var clientesPorId = (from c in clientes
                                     where c.IdModeloNFServicos == idModelo
                                     select c).ToDictionary(i => i.Id);

                var clientesAAtualizar = new List<ClienteFornecedorBO>();
                foreach (var idCliente in idsClientesVinculados)
                {
                    if (clientesPorId.ContainsKey(idCliente))
                    {
                        // This customer is already linked and still wanted. Removing it here keeps
                        // it off both the unlink list and the update list.
                        clientesPorId.Remove(idCliente);
                    }
                    else
                    {
                        // An unknown id returns null and is skipped.
                        var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(idCliente);
                        if (cliente!=null)
                        {
                            cliente.IdModeloNFServicos = idModelo;
                            clientesAAtualizar.Add(cliente);
                        }
                    }
                }

                // Whatever remains was linked but not requested, so its link is cleared.
                foreach (var cliente in clientesPorId.Values)
                {
                    cliente.IdModeloNFServicos = null;
                    clientesAAtualizar.Add(cliente);
                }

                var collection = clientesAAtualizar.AsQueryable();

                // Loads the rows only for records that change. A record without a row is skipped
                // in the loop below.
                var clientesEntities = (from clienteAAtualizar in collection
                             join cliente in Db.GetTable<ClienteFornecedorEntity>() on clienteAAtualizar.Id equals cliente.Id
                             select cliente).ToDictionary(e => e.Id);

                foreach (var clienteAAtualizar in clientesAAtualizar)
                {
                    if (clientesEntities.ContainsKey(clienteAAtualizar.Id))
                    {
                        var clienteEntity = clientesEntities[clienteAAtualizar.Id];
                        clienteEntity.IdModeloNFServicos = clienteAAtualizar.IdModeloNFServicos;
                        // Each row is committed on its own, and its new timestamp is copied to the
                        // business object right afterwards.
                        Db.SubmitChanges();
                        clienteAAtualizar.TimeStamp = clienteEntity.TimeStamp;
                    }
                }
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("LAVOURADEORDEMDESERVICO_FK01"))
                {
                    throw new Exception("Ordem de serviço inexistente!");
                }

                if (e.Message.ToUpper().Contains("LAVOURADEORDEMDESERVICO_FK02"))
                {
                    throw new Exception("Lavoura inexistente!");
                }

                // Any other error propagates unchanged.
                throw;
            }
        }

        #endregion ClientesFornecedores

        #region Métodos particulares

        private void validaCnpfCpf(ClienteFornecedorBO clifor)
        {
            // A legal entity with a CNPJ of fourteen zeros, or a person with a CPF of eleven
            // zeros, skips the uniqueness check, so any number of records may carry those values.
            if (clifor.Juridica && clifor.Cnpj == "00000000000000")
            {
                return;
            }

            if (!clifor.Juridica && clifor.Cpf == "00000000000")
            {
                return;
            }

            // Both queries are only built here, and only the one matching Juridica runs below.
            // Excluding the record's own Id lets an update keep its own number, while a new record
            // (Id 0) is compared against all rows.
            var consultaDeCnpjRepetido = from c in Db.GetTable<ClienteFornecedorEntity>()
                          where c.Cnpj == clifor.Cnpj
                          where c.Id != clifor.Id
                          select c;

            var consultaDeCpfRepetido = from c in Db.GetTable<ClienteFornecedorEntity>()
                          where c.Cpf == clifor.Cpf
                          where c.Id != clifor.Id
                          select c;

            var cpfCnpjRepetido = clifor.Juridica ? consultaDeCnpjRepetido.Any() : consultaDeCpfRepetido.Any();

            if (!cpfCnpjRepetido)
            {
                return;
            }

            var mensagem = clifor.Juridica ? "CNPJ já cadastrado!" : "CPF já cadastrado!";

            // The message tells the caller why the save was refused. Nothing has been written at
            // this point.
            throw new Exception(mensagem);
        }

        /// <summary>
        /// Builds the whole cache in memory: all customer and supplier rows, then the municipality,
        /// ledger accounts, category ids and bank accounts attached to each record. It runs when
        /// the cache property finds no cache for the current database.
        /// </summary>
        private BusinessObjects.cache.ClienteFornecedorCache criaCache()
        { 
            var clientesFornecedores = from clifor in Db.GetTable<ClienteFornecedorEntity>()
                                select new ClienteFornecedorBO
                                       {
                                           Id = clifor.Id,
                                           TimeStamp = clifor.TimeStamp,
                                           Ativo = clifor.Ativo,
                                           Bairro = clifor.Bairro,
                                           Cep = clifor.Cep,
                                           Cnpj = clifor.Cnpj,
                                           Cpf = clifor.Cpf,
                                           Complemento = clifor.Complemento,
                                           Email = clifor.Email,
                                           EmailNotificacaoPagamentos = clifor.EmailNotificacaoPagamentos,
                                           Fax = clifor.Fax,
                                           IdContaCliente = clifor.IdContaCliente,
                                           IdContaFornecedor = clifor.IdContaFornecedor,
                                           IdModeloNFServicos = clifor.IdModeloNFServicos,
                                           IdMunicipio = clifor.IdMunicipio,
                                           InscricaoEstadual = clifor.InscricaoEstadual,
                                           InscricaoMunicipal = clifor.InscricaoMunicipal,
                                           IsCliente = clifor.IsCliente,
                                           IsFornecedor = clifor.IsFornecedor,
                                           Juridica = clifor.Juridica,
                                           Logradouro = clifor.Logradouro,
                                           Nome = clifor.Nome,
                                           NomeFantasia = clifor.NomeFantasia,
                                           Numero = clifor.Numero,
                                           Rg = clifor.Rg,
                                           Telefone = clifor.Telefone,
                                           Telefone1 = clifor.Telefone1,
                                           Telefone2 = clifor.Telefone2,
                                           FormaDeLancamentoDosRebates = clifor.FormaDeLancamentoDosRebates,
                                           PercentagemDeRebateMateriais = clifor.PercentagemDeRebateMateriais,
                                           PercentagemDeRebateServicos = clifor.PercentagemDeRebateServicos,
                                           TaxaDeAdministracao = clifor.TaxaDeAdministracao,
                                           FormaDeCobranca = clifor.FormaDeCobranca,
                                           IdContaDeReceita = clifor.IdContaDeReceita,
                                           IdUnidadeDeNegocio = clifor.IdUnidadeDeNegocio
                                       };
            // Materialised once, so the loops below enrich the same objects that are handed to the
            // cache.
            var listaDeClientesFornecedores = clientesFornecedores.ToList();

            var municipios = new MunicipioRepository();

            foreach(ClienteFornecedorBO clifor in listaDeClientesFornecedores)
            {
                // Makes one ConsultaMunicipio call per record.
                clifor.Municipio = municipios.ConsultaMunicipio(clifor.IdMunicipio);
            }

            // All ledger accounts are loaded into a dictionary keyed by id. A null or unknown
            // account id leaves the matching property null.
            var contasContabeis = new ContaContabilRepository().ListaContasDTO().ToDictionary(c => c.Id);
            foreach (var dto in listaDeClientesFornecedores)
            {
                dto.ContaContabilFornecedor = dto.IdContaFornecedor != null && contasContabeis.ContainsKey(dto.IdContaFornecedor.Value) ? contasContabeis[dto.IdContaFornecedor.Value] : null;
                dto.ContaContabilCliente = dto.IdContaCliente != null && contasContabeis.ContainsKey(dto.IdContaCliente.Value) ? contasContabeis[dto.IdContaCliente.Value] : null;
            }

            var categorias = from categoria in Db.GetTable<ClienteFornecedorCategoriaEntity>()
                             select new
                                        {
                                            categoria.IdClienteFornecedor,
                                            categoria.IdCategoria
                                        };

            // Grouped in memory by record. A lookup returns an empty sequence for a missing key,
            // so a record without categories gets an empty list, not null.
            var clientesFornecedoresCategorias = categorias.ToList().ToLookup(c => c.IdClienteFornecedor);

            foreach (var clifor in listaDeClientesFornecedores)
            {
                clifor.IdsCategorias = (from c in clientesFornecedoresCategorias[clifor.Id] select c.IdCategoria).ToList();
            }

            // Inner join with the bank table, so an account whose bank row is missing is left out
            // of the cache.
            var qContas = from conta in Db.GetTable<ContaCorrenteDeClienteFornecedor>()
                          join banco in Db.GetTable<Banco>() on conta.IdBanco equals banco.Id
                          select new ClienteFornecedorBO.ContaCorrente
                          {
                              CodigoDaAgencia = conta.CodigoAgencia,
                              CodigoDoBanco = banco.Codigo,
                              Id = conta.Id,
                              IdClienteFornecedor = conta.IdClienteFornecedor,
                              IdBanco = conta.IdBanco,
                              NomeDaAgencia = conta.NomeAgencia,
                              NomeDoBanco = banco.Nome,
                              NumeroDaConta = conta.Numero,
                              TimeStamp = conta.TimeStamp,
                              TipoDeConta = conta.TipoDeConta
                          };

            var contas = qContas.ToLookup(c => c.IdClienteFornecedor);

            foreach (ClienteFornecedorBO clifor in listaDeClientesFornecedores)
            {
                // As with categories, a record without accounts gets an empty list.
                clifor.ContasCorrentes = contas[clifor.Id].ToList();
            }

            return new ClienteFornecedorCache(listaDeClientesFornecedores);
        }

        /// <summary>
        /// Inserts when Id is 0 and otherwise updates the existing row. In both cases the Id and
        /// timestamp produced by the commit are copied into the business object before it goes to
        /// the cache.
        /// </summary>
        private void salvaClienteFornecedor(ClienteFornecedorBO clifor)
        {
            try
            {
                if (clifor.Id == 0)
                {
                    var c = new ClienteFornecedorEntity();
                    new Domain.adapter.ClienteFornecedorAdapter().Adapta(clifor,c);
                    Db.GetTable<ClienteFornecedorEntity>().InsertOnSubmit(c);

                    Db.SubmitChanges();

                    // Read only after SubmitChanges, which fills in the generated identity and
                    // timestamp on the entity.
                    clifor.Id = c.Id;
                    clifor.TimeStamp = c.TimeStamp;
                    cache.Atualiza(clifor);
                }
                else
                {
                    ClienteFornecedorEntity c = (from e in Db.GetTable<ClienteFornecedorEntity>().Cast<ClienteFornecedorEntity >()
                                    where e.Id == clifor.Id
                                    select e).FirstOrDefault();

                    // Raised inside the try block. Its message contains none of the foreign-key
                    // names checked below, so it is rethrown unchanged.
                    if (c == null) throw new Exception(string.Format("Cliente/fornecedor não encontrado!"));

                    new Domain.adapter.ClienteFornecedorAdapter().Adapta(clifor, c);

                    Db.SubmitChanges();

                    clifor.TimeStamp = c.TimeStamp;
                    cache.Atualiza(clifor);
                }
            }
            catch (Exception e)
            {
                // Maps constraint violations on the record's ledger accounts and municipality to
                // readable messages.
                if (e.Message.ToUpper().Contains("CLIENTEFORNECEDOR_FK01"))
                {
                    throw new Exception("Conta contábil do cliente inexistente!");
                }

                if (e.Message.ToUpper().Contains("CLIENTEFORNECEDOR_FK02"))
                {
                    throw new Exception("Conta contábil do fornecedor inexistente!");
                }

                if (e.Message.ToUpper().Contains("CLIENTEFORNECEDOR_FK04"))
                {
                    throw new Exception("Município inexistente!");
                }

                throw;
            }
        }

        /// <summary>
        /// Synchronises the category link rows with clifor.IdsCategorias. Example: categories 5 and
        /// 7 are stored and 7 and 9 are requested. Then 7 is kept, 9 is inserted and 5 is deleted,
        /// all in one commit.
        /// </summary>
        private void salvaCategorias(ClienteFornecedorBO clifor)
        {
            try
            {
                var categorias = from c in Db.GetTable<ClienteFornecedorCategoriaEntity>().Where(c => c.IdClienteFornecedor == clifor.Id)
                                 select c;
                // Keyed by category id. Entries removed during the loop are the ones kept, and
                // those left over are deleted.
                var idsCategorias = categorias.ToDictionary(i => i.IdCategoria);
                var alterados = new List<ClienteFornecedorCategoriaEntity>();
                ClienteFornecedorCategoriaEntity categoria;

                foreach (var id in clifor.IdsCategorias)
                {
                    if (idsCategorias.ContainsKey(id))
                    {
                        categoria = idsCategorias[id];
                        idsCategorias.Remove(id);
                    }
                    else
                    {
                        // Uses clifor.Id, which salvaClienteFornecedor has already set for a new
                        // record.
                        categoria = new ClienteFornecedorCategoriaEntity {IdClienteFornecedor = clifor.Id, IdCategoria = id};
                        Db.GetTable<ClienteFornecedorCategoriaEntity>().InsertOnSubmit(categoria); 
                    }
                    alterados.Add(categoria);
                }

                if (idsCategorias.Any())
                {
                    Db.GetTable<ClienteFornecedorCategoriaEntity>().DeleteAllOnSubmit(idsCategorias.Values);
                }

                
                Db.SubmitChanges();
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("CLIENTEFORNECEDORCATEGORIA_FK01"))
                {
                    throw new Exception("Cliente/fornecedor inexistente!");
                }

                if (e.Message.ToUpper().Contains("CLIENTEFORNECEDORCATEGORIA_FK02"))
                {
                    throw new Exception("Categoria inexistente!");
                }

                throw;
            }
        }

        /// <summary>
        /// Synchronises the bank account rows with clifor.ContasCorrentes by account Id. Known Ids
        /// are updated and any other Id, such as 0 for a new account, is inserted. Stored accounts
        /// missing from the list are deleted.
        /// </summary>
        private void salvaContasCorrentes(ClienteFornecedorBO clifor)
        {
            try
            {
                var entities = from c in Db.GetTable<ContaCorrenteDeClienteFornecedor>().Where(c => c.IdClienteFornecedor == clifor.Id)
                                 select c;
                var idsEntities = entities.ToDictionary(i => i.Id);
                var alterados = new List<ContaCorrenteDeClienteFornecedor>();
                ContaCorrenteDeClienteFornecedor entity;

                foreach (var conta in clifor.ContasCorrentes)
                {
                    // Gives each account the owner's current Id, which matters for a record
                    // inserted moments before.
                    conta.IdClienteFornecedor = clifor.Id;

                    if (idsEntities.ContainsKey(conta.Id))
                    {
                        entity = idsEntities[conta.Id];
                        idsEntities.Remove(conta.Id);
                    }
                    else
                    {
                        entity = new ContaCorrenteDeClienteFornecedor();
                        Db.GetTable<ContaCorrenteDeClienteFornecedor>().InsertOnSubmit(entity);
                    }

                    // Values are copied after the entity is registered for insert. The commit
                    // below writes them in either case.
                    new Domain.adapter.ClienteFornecedorAdapter().Adapta(conta, entity);

                    // Exactly one entity is added per account, in list order, so alterados[i]
                    // belongs to ContasCorrentes[i]. The copy-back loop below relies on that.
                    alterados.Add(entity);
                }

                if (idsEntities.Any())
                {
                    Db.GetTable<ContaCorrenteDeClienteFornecedor>().DeleteAllOnSubmit(idsEntities.Values);
                }

                Db.SubmitChanges();

                // Copies the generated Id and new timestamp of each inserted or updated row back
                // to its account.
                for (var i = 0; i < clifor.ContasCorrentes.Count; i++)
                {
                    clifor.ContasCorrentes[i].Id = alterados[i].Id;
                    clifor.ContasCorrentes[i].TimeStamp = alterados[i].TimeStamp;
                }
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("CONTACORRENTEDECLIENTEFORNECEDOR_FK01"))
                {
                    throw new Exception("Cliente/fornecedor inexistente!");
                }

                if (e.Message.ToUpper().Contains("CONTACORRENTEDECLIENTEFORNECEDOR_FK02"))
                {
                    throw new Exception("Banco inexistente!");
                }

                throw;
            }
            
        }

        #endregion

        #region Propriedades privadas auxiliares

        /// <summary>
        /// Returns the cache for the database of the current connection. On first use it builds the
        /// cache with criaCache and stores it in the session cache, so later calls reuse it.
        /// </summary>
        private ClienteFornecedorCache cache
        {
            get
            {
                var cacheDaSessao = CacheProvider.RecuperaCache(Db.Connection.Database);
                return cacheDaSessao.ClientesFornecedores ?? (cacheDaSessao.ClientesFornecedores = criaCache());
            }
        }

        #endregion
    }
}
