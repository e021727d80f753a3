/*
 * Reads and writes accounting entries (lançamentos) together with their partidas through the
 * shared data context Db. Most queries read a view in which each row carries both entry and
 * partida columns. They group those rows by entry id and pass them to LancamentoContabilFactory,
 * or they load entity rows and attach the partidas afterwards. Saving takes two SubmitChanges
 * calls: the first stores the entry so the database assigns its Id, and the second stores partidas
 * keyed by that Id. In the "Agrícola" vertical, saving then rebuilds the matching IRPF entries.
 * Deleting and saving both pass the reference date through LancamentoContabilValidator, except for
 * year-closing entries and forecasts (previsões).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.repository
{
    public partial class LancamentoContabilRepository : RepositoryBase, Domain.interfaces.ILancamentoContabilRepository
    {
        /// <summary>
        /// Reads the "VERTICAL" system parameter again on every access; nothing is cached.
        /// </summary>
        string Vertical { get { return new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL"); } }
        /// <summary>
        /// Builds a new, unexecuted query over the partida view on each access. Several rows can
        /// share one LancamentoId, which is why callers group them with ToLookup or hand a whole
        /// list to the factory.
        /// </summary>
        IQueryable<Domain.view.ViewPartidaContabil> QueryViewPartida { get { return Db.GetTable<Domain.view.ViewPartidaContabil>().Select(partida => partida); } }

        /// <summary>
        /// Returns the entries whose company is among the filter's selected companies. The start
        /// and end dates each apply only when the filter says they are set. A synthetic "Total" row
        /// is appended last.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> Lista(Domain.dto.FiltroDeLancamentosContabeisDTO filtro)
        {
            var lancamentos = Db.LancamentosContabeis.Where(lancamento => filtro.Empresas.SelectedIds().Contains(lancamento.IdEmpresa) && (!filtro.HasDataInicial || lancamento.DataReferencia >= filtro.DataInicial) && (!filtro.HasDataFinal || lancamento.DataReferencia <= filtro.DataFinal)).OrderBy(lancamento => lancamento.Id);
            var lista = montaLancamentos(lancamentos);
            // The total row has IsTotal set so it can be told apart from real entries. Its Valor
            // is the plain sum of all entries, e.g. 100 and -30 give 70, and an empty result still
            // gets a total row with 0.
            var totalRow = new Domain.bo.LancamentoContabilBO { NumeroDocumento = "Total", Valor = 0, IsTotal = true };
            totalRow.Valor = lista.Select(lancamento => lancamento.Valor).Sum();
            lista.Add(totalRow);
            return lista;
        }

        /// <summary>
        /// Groups the view rows of one origin type and a set of origin ids by entry id. ToLookup
        /// runs the query at this point, and the factory turns each group into one entry BO.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> Lista(string origem, List<int> idsOrigens)
        {
            var lancamentos = QueryViewPartida;
            lancamentos = lancamentos.Where(p => p.LancamentoOrigem == origem);
            lancamentos = lancamentos.Where(p => idsOrigens.Contains(p.LancamentoIdOrigem));
            var partidas = lancamentos.ToLookup(p => p.LancamentoId);
            return new Domain.factory.LancamentoContabilFactory().Cria(partidas);
        }

        /// <summary>
        /// Returns the entries of any of the given origins whose reference date is on or after
        /// dataInicial, inclusive, built the same way as the origin/ids overload.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> Lista(List<string> origens, DateTime dataInicial)
        {
            var lancamentos = QueryViewPartida;
            lancamentos = lancamentos.Where(p => origens.Contains(p.LancamentoOrigem));
            lancamentos = lancamentos.Where(p => p.LancamentoDataReferencia >= dataInicial);
            var partidas = lancamentos.ToLookup(p => p.LancamentoId);
            return new Domain.factory.LancamentoContabilFactory().Cria(partidas);
        }

        /// <summary>
        /// Finds the freight entries of purchase invoices linked to the freight payment
        /// authorization referenced by the payable's IdOrigem. The join key pairs the constant
        /// origin "FreteDeCompra" with the invoice Id. Both anonymous keys must keep the same
        /// property names and types for the join to compile.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> ListaLancamentosDeFretesDeCompra(Domain.entity.ContaAPagar titulo)
        {
            var notas = Db.GetTable<Domain.entity.NotaFiscalDeFornecedor>();
            var lancamentos = QueryViewPartida;
            // Sorting by PartidaNatureza descending before ToLookup keeps that order inside each
            // group, so every entry's partidas reach the factory in that order.
            var lancamentosDeFretesDeCompra = notas.Join(lancamentos, nota => new { Origem = "FreteDeCompra", IdOrigem = nota.Id }, lancamento => new { Origem = lancamento.LancamentoOrigem, IdOrigem = lancamento.LancamentoIdOrigem }, (nota, lancamento) => new { nota, lancamento }).Where(item => item.nota.IdAutorizacaoDePagamentoDoFrete == titulo.IdOrigem).OrderByDescending(item => item.lancamento.PartidaNatureza).Select(item => item.lancamento);
            var partidas = lancamentosDeFretesDeCompra.ToLookup(p => p.LancamentoId);
            return new Domain.factory.LancamentoContabilFactory().Cria(partidas);
        }

        /// <summary>
        /// Does the same as the purchase-freight query, but for grain-freight entries whose origin
        /// id is a romaneio linked to the payable's authorization.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> ListaLancamentosDeFretesDeGraos(Domain.entity.ContaAPagar titulo)
        {
            var romaneios = Db.GetTable<Domain.entity.Romaneio>();
            var lancamentos = QueryViewPartida;
            var lancamentosDeFretesDeGraos = romaneios.Join(lancamentos, romaneio => new { Origem = "FreteDeGraos", IdOrigem = romaneio.Id }, lancamento => new { Origem = lancamento.LancamentoOrigem, IdOrigem = lancamento.LancamentoIdOrigem }, (romaneio, lancamento) => new { romaneio, lancamento }).Where(item => item.romaneio.IdAutorizacaoDePagamentoDoFrete == titulo.IdOrigem).OrderByDescending(item => item.lancamento.PartidaNatureza).Select(item => item.lancamento);
            var partidas = lancamentosDeFretesDeGraos.ToLookup(p => p.LancamentoId);
            return new Domain.factory.LancamentoContabilFactory().Cria(partidas);
        }

        /// <summary>
        /// Matches entries with origin "Variação cambial de conta a pagar" to the given payables by
        /// Id. The entities come from montaLancamentos, and anexaPartidas then fills in their
        /// partidas and quantity totals.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> ListaLancamentosDeVariacaoCambialARealizar(IEnumerable<Domain.entity.ContaAPagar> contasAPagar)
        {
            // The passed collection becomes the outer side of the join, so only entries whose
            // IdOrigem equals one of these payables' Ids are returned.
            var titulos = contasAPagar.AsQueryable();
            var lancamentosDeVariacaoCambial = Db.LancamentosContabeis;
            var lancamentos = titulos.Join(lancamentosDeVariacaoCambial, contaAPagar => new { Origem = "Variação cambial de conta a pagar", IdOrigem = contaAPagar.Id }, lancamento => new { Origem = lancamento.Origem, IdOrigem = lancamento.IdOrigem }, (contaAPagar, lancamento) => new { contaAPagar, lancamento }).OrderBy(item => item.lancamento.Id).Select(item => item.lancamento);
            var listaLancamentos = montaLancamentos(lancamentos);
            anexaPartidas(listaLancamentos);
            return listaLancamentos;
        }

        /// <summary>
        /// Mirrors the payables overload, using the receivables origin text "Variação cambial de
        /// conta a receber".
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> ListaLancamentosDeVariacaoCambialARealizar(IEnumerable<Domain.entity.ContaAReceber> contasAReceber)
        {
            var titulos = contasAReceber.AsQueryable();
            var lancamentosDeVariacaoCambial = Db.LancamentosContabeis;
            var lancamentos = titulos.Join(lancamentosDeVariacaoCambial, contaAReceber => new { Origem = "Variação cambial de conta a receber", IdOrigem = contaAReceber.Id }, lancamento => new { Origem = lancamento.Origem, IdOrigem = lancamento.IdOrigem }, (contaAReceber, lancamento) => new { contaAReceber, lancamento }).OrderBy(item => item.lancamento.Id).Select(item => item.lancamento);
            var listaLancamentos = montaLancamentos(lancamentos);
            anexaPartidas(listaLancamentos);
            return listaLancamentos;
        }

        /// <summary>
        /// Returns the "Ativação de custos" entries whose activation record belongs to the given
        /// agricultural year and crop, ordered by entry Id, with their partidas attached.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> ListaLancamentosDeAtivacaoDeCustos(int idAnoAgricola, int idCultura)
        {
            var ativacoes = Db.GetTable<Domain.entity.AtivacaoDeCustos>();
            var lancamentosDeAtivacaoDeCustos = Db.LancamentosContabeis;
            var lancamentos = ativacoes.Join(lancamentosDeAtivacaoDeCustos, ativacao => new { Origem = "Ativação de custos", IdOrigem = ativacao.Id }, lancamento => new { Origem = lancamento.Origem, IdOrigem = lancamento.IdOrigem }, (ativacao, lancamento) => new { ativacao, lancamento }).Where(item => item.ativacao.IdAnoAgricola == idAnoAgricola && item.ativacao.IdCultura == idCultura).OrderBy(item => item.lancamento.Id).Select(item => item.lancamento);
            var listaLancamentos = montaLancamentos(lancamentos);
            anexaPartidas(listaLancamentos);
            return listaLancamentos;
        }

        /// <summary>
        /// The query is materialized first because carregaPartidas adds partidas to these exact
        /// instances. The same query is then reused as the source for the partida query.
        /// </summary>
        public List<Domain.bo.LancamentoContabilBO> ListaLancamentosDeBateladasDeRacao(int idLocalDeArmazenagem, int idItemDeEstoque, DateTime? dataInicial, DateTime? dataFinal)
        {
            var query = recuperaLancamentosDeBateladasDeRacao(idLocalDeArmazenagem, idItemDeEstoque, dataInicial, dataFinal);
            var lista = query.ToList();
            var queryPartidas = recuperaPartidas(query);
            carregaPartidas(lista, queryPartidas);
            return lista;
        }

        /// <summary>
        /// Grouping by Origem yields each distinct origin text once.
        /// </summary>
        public List<string> ListaOrigens()
        {
            var query = Db.GetTable<Domain.entity.LancamentoContabil>().GroupBy(lancamento => lancamento.Origem).Select(grupo => grupo.Key);
            return query.ToList();
        }

        /// <summary>
        /// Returns null when the entry has no view rows. Otherwise every row of that entry, sorted
        /// by PartidaNatureza descending, becomes one BO.
        /// </summary>
        public Domain.bo.LancamentoContabilBO Consulta(int idLancamento)
        {
            var partidas = QueryViewPartida.Where(p => p.LancamentoId == idLancamento);
            partidas = partidas.OrderByDescending(p => p.PartidaNatureza);
            var lista = partidas.ToList();
            if (!lista.Any()) return null;
            return new Domain.factory.LancamentoContabilFactory().Cria(lista);
        }

        /// <summary>
        /// Looks the entry up by origin type and origin id. When several entries share that pair,
        /// the factory receives all of their rows in one list.
        /// </summary>
        public Domain.bo.LancamentoContabilBO Consulta(string origem, int idOrigem)
        {
            var partidas = QueryViewPartida.Where(p => p.LancamentoOrigem == origem && p.LancamentoIdOrigem == idOrigem);
            partidas = partidas.OrderByDescending(p => p.PartidaNatureza);
            var lista = partidas.ToList();
            if (!lista.Any()) return null;
            return new Domain.factory.LancamentoContabilFactory().Cria(lista);
        }

        /// <summary>
        /// Finds the year-closing entry of one company and fiscal year. The fiscal year is matched
        /// against the entry's agricultural-year column. Returns null when there is none.
        /// </summary>
        public Domain.bo.LancamentoContabilBO ConsultaLancamentoDeEncerramentoDeExercicio(int idAnoExercicio, int idEmpresa)
        {
            var partidas = QueryViewPartida.Where(p => p.LancamentoOrigem == "EncerramentoDeExercicio");
            partidas = partidas.Where(p => p.LancamentoIdAnoAgricola == idAnoExercicio);
            partidas = partidas.Where(p => p.LancamentoIdEmpresa == idEmpresa);
            partidas = partidas.OrderByDescending(p => p.PartidaNatureza);
            var lista = partidas.ToList();
            if (!lista.Any()) return null;
            return new Domain.factory.LancamentoContabilFactory().Cria(lista);
        }

        /// <summary>
        /// Saves one entry and its partidas. Where the VERTICAL parameter is "Agrícola", it then
        /// rebuilds the IRPF entry derived from it.
        /// </summary>
        public void Salva(Domain.bo.LancamentoContabilBO lancamento)
        {
            try
            {
                // Stages the insert or update, and salvaLancamento stores the entity in
                // lancamento.Entity.
                salvaLancamento(lancamento);
                // This first submit must run before salvaPartidas: for a new entry, the entity Id
                // exists only after the insert, and the partidas are written with that Id.
                Db.SubmitChanges();
                lancamento.Id = (lancamento.Entity as Domain.entity.LancamentoContabil).Id;
                // Updates, inserts and deletes partidas so they match lancamento.Partidas exactly.
                salvaPartidas(lancamento);
                Db.SubmitChanges();
                if (new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") != "Agrícola")
                    return;
                // Removes any IRPF entry previously generated from this entry before creating a
                // new one. When the factory returns null, the old one stays removed and nothing
                // replaces it.
                new LancamentoIRPFRepository().ExcluiLancamentoDaOrigem(lancamento.Id);
                var lancamentoIRPFBO = new Domain.factory.LancamentoIRPFFactory().CriaLancamento(lancamento, new dataContext.Repositorio());
                if (lancamentoIRPFBO != null)
                {
                    lancamentoIRPFBO.Salva();
                }
            }
            catch (Exception e)
            {
                // Turns database foreign-key violations into readable messages by searching the
                // upper-cased exception message for each constraint name. Any exception in the try
                // block goes through these checks, including ones from the IRPF steps.
                if (e.Message.ToUpper().Contains("LANCAMENTOCONTABIL_FK01"))
                {
                    throw new Exception("Empresa não cadastrada!");
                }
                if (e.Message.ToUpper().Contains("LANCAMENTOCONTABIL_FK02"))
                {
                    throw new Exception("Ano não cadastrado!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK01"))
                {
                    throw new Exception("Lançamento contábil referenciado pela partida não existe!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK02"))
                {
                    throw new Exception("Conta contábil não existe!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK03"))
                {
                    throw new Exception("Centro de custo não cadastrado!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK04"))
                {
                    throw new Exception("Unidade de negócio não cadastrada!");
                }
                // Any other exception is rethrown unchanged, keeping its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Batch version of Salva. The sequence is enumerated several times, and the second loop
        /// reads the Entity set in the first. It must therefore yield the same objects each time,
        /// so pass a materialized collection.
        /// </summary>
        public void Salva(IEnumerable<Domain.bo.LancamentoContabilBO> lancamentos)
        {
            try
            {
                foreach (var lancamento in lancamentos)
                {
                    salvaLancamento(lancamento);
                }
                // One submit inserts or updates every entry, which assigns the Ids the partida
                // loop needs.
                Db.SubmitChanges();
                foreach (var lancamento in lancamentos)
                {
                    lancamento.Id = (lancamento.Entity as Domain.entity.LancamentoContabil).Id;
                    salvaPartidas(lancamento);
                }
                Db.SubmitChanges();
                if (new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") != "Agrícola")
                    return;
                // A single repository instance serves both the factory calls and the IRPF delete
                // and insert.
                var repositorioDataContext = new dataContext.Repositorio();
                var lancamentosIRPF = new List<Domain.bo.LancamentoIRPFBO>();
                foreach (var lancamento in lancamentos)
                {
                    var lancamentoIRPFBO = new Domain.factory.LancamentoIRPFFactory().CriaLancamento(lancamento, repositorioDataContext);
                    if (lancamentoIRPFBO != null)
                    {
                        lancamentosIRPF.Add(lancamentoIRPFBO);
                    }
                }
                // Only the origins for which the factory produced an IRPF entry have their
                // existing IRPF entries deleted. The deletion happens before the new ones are
                // included, so none are duplicated.
                var idsOrigens = lancamentosIRPF.Select(l => l.IdOrigem).ToList();
                repositorioDataContext.LancamentosIRPF.ExcluiLancamentosDasOrigens(idsOrigens);
                repositorioDataContext.LancamentosIRPF.Inclui(lancamentosIRPF);
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("LANCAMENTOCONTABIL_FK01"))
                {
                    throw new Exception("Empresa não cadastrada!");
                }
                if (e.Message.ToUpper().Contains("LANCAMENTOCONTABIL_FK02"))
                {
                    throw new Exception("Ano não cadastrado!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK01"))
                {
                    throw new Exception("Lançamento contábil referenciado pela partida não existe!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK02"))
                {
                    throw new Exception("Conta contábil não existe!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK03"))
                {
                    throw new Exception("Centro de custo não cadastrado!");
                }
                if (e.Message.ToUpper().Contains("PARTIDACONTABIL_FK04"))
                {
                    throw new Exception("Unidade de negócio não cadastrada!");
                }
                throw;
            }
        }

        /// <summary>
        /// The date is validated before the lookup, unless the entry is a year-closing one or a
        /// forecast. DataReferencia.Value throws if the date is null in that case.
        /// </summary>
        public void Exclui(Domain.bo.LancamentoContabilBO lancamento)
        {
            if (lancamento.Origem != "EncerramentoDeExercicio" && !lancamento.IsPrevisao)
            {
                new service.LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
            }
            var entity = Db.GetTable<Domain.entity.LancamentoContabil>().Cast<Domain.entity.LancamentoContabil>().FirstOrDefault(l=> l.Id == lancamento.Id);
            if (entity == null)
            {
                throw new Exception("Lançamento não encontrado!");
            }
            // The deletion is submitted right away. Any partida rows are left to whatever the
            // database or mapping does on delete.
            Db.GetTable<Domain.entity.LancamentoContabil>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Validates and stages every deletion first and submits once at the end. If any entry
        /// fails validation or is missing, the exception stops the loop before SubmitChanges, so
        /// none of them are committed by this call.
        /// </summary>
        public void Exclui(IEnumerable<Domain.bo.LancamentoContabilBO> lancamentos)
        {
            foreach (var lancamento in lancamentos)
            {
                if (lancamento.Origem != "EncerramentoDeExercicio" && !lancamento.IsPrevisao)
                {
                    new service.LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
                }
                var entity = Db.GetTable<Domain.entity.LancamentoContabil>().Cast<Domain.entity.LancamentoContabil>().FirstOrDefault(l => l.Id == lancamento.Id);
                if (entity == null)
                {
                    throw new Exception("Lançamento não encontrado!");
                }
                Db.GetTable<Domain.entity.LancamentoContabil>().DeleteOnSubmit(entity);                
            }
            Db.SubmitChanges();
        }

        /// <summary>
        /// Does nothing when no entry has this origin. When several match, only the first one
        /// returned is deleted.
        /// </summary>
        public void Exclui(string origem, int idOrigem)
        {
            var entity = Db.GetTable<Domain.entity.LancamentoContabil>().Where(l => l.Origem == origem && l.IdOrigem == idOrigem).FirstOrDefault();
            if (entity == null) return;
            // Here the forecast flag and the date come from the stored entity, not from a BO.
            if (origem != "EncerramentoDeExercicio" && !entity.IsPrevisao)
            {
                new service.LancamentoContabilValidator().Valida(entity.DataReferencia);
            }
            Db.GetTable<Domain.entity.LancamentoContabil>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes every entry of the origin whose IdOrigem is in the list, in one submit. Returns
        /// quietly when none match.
        /// </summary>
        public void Exclui(string origem, IEnumerable<int> idsOrigens)
        {
            var entities = Db.GetTable<Domain.entity.LancamentoContabil>().Where(l => l.Origem == origem && idsOrigens.Contains(l.IdOrigem)).ToList();
            if (!entities.Any()) return;
            if (origem != "EncerramentoDeExercicio")
            {
                // Forecast entries are skipped by the date validation, and year-closing origins
                // skip it entirely.
                var naoPrevisoes = entities.Where(l => !l.IsPrevisao).ToList();
                if (naoPrevisoes.Any())
                {
                    // The validator is called once, with the earliest reference date among the
                    // non-forecast entries. For example, of two entries only the earlier one's
                    // date is checked.
                    var menor = naoPrevisoes.Min(e => e.DataReferencia);
                    new service.LancamentoContabilValidator().Valida(menor);
                }
            }
            Db.GetTable<Domain.entity.LancamentoContabil>().DeleteAllOnSubmit(entities);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Attaches already-built partida BOs to their entries by IdLancamento and then computes
        /// each entry's quantity total. ToLookup runs the partida query once.
        /// </summary>
        void carregaPartidas(IEnumerable<Domain.bo.LancamentoContabilBO> lancamentos, IQueryable<Domain.bo.LancamentoContabilBO.Partida> queryPartidas)
        {
            var partidas = queryPartidas.ToLookup(i => i.IdLancamento);
            foreach (var lancamento in lancamentos)
            {
                // Entries without partidas are skipped here. They still pass through the totals
                // loop, where an empty sum gives 0.
                if (partidas.Contains(lancamento.Id))
                    foreach (var partida in partidas[lancamento.Id])
                    {
                        lancamento.Partidas.Add(partida);
                    }
            }
            foreach (var lancamento in lancamentos)
            {
                // QuantidadeTotal is the sum of the partidas' Quantidade, e.g. 2.5 and 1.5 give 4.
                // It is recomputed from the whole collection, so partidas that were already
                // present before this call are counted too.
                lancamento.QuantidadeTotal = lancamento.Partidas.Sum(p => p.Quantidade);
            }
        }

        /// <summary>
        /// Loads the partida entities of the given entries, builds their BOs with montaPartidas,
        /// and attaches them the same way carregaPartidas does.
        /// </summary>
        void anexaPartidas(IEnumerable<Domain.bo.LancamentoContabilBO> lancamentos)
        {
            // The ids are copied into a list so Contains can become an IN filter on the partida
            // table.
            var idsLancamentos = lancamentos.Select(l => l.Id).ToList();
            var queryPartidas = Db.GetTable<Domain.entity.PartidaContabil>().Where(partida => idsLancamentos.Contains(partida.IdLancamento));
            var partidas = montaPartidas(queryPartidas).ToLookup(i => i.IdLancamento);
            foreach (var lancamento in lancamentos)
            {
                if (partidas.Contains(lancamento.Id))
                    foreach (var partida in partidas[lancamento.Id])
                    {
                        lancamento.Partidas.Add(partida);
                    }
            }
            foreach (var lancamento in lancamentos)
            {
                lancamento.QuantidadeTotal = lancamento.Partidas.Sum(p => p.Quantidade);
            }
        }

        /// <summary>
        /// Prepares an entry for saving without submitting. It validates the BO, then either stages
        /// a new entity or copies the BO onto the stored one. In both cases lancamento.Entity
        /// points to that entity.
        /// </summary>
        void salvaLancamento(Domain.bo.LancamentoContabilBO lancamento)
        {
            // The new reference date is checked only for ordinary entries. Year-closing entries
            // and forecasts skip it, but the general Valida(lancamento) below always runs.
            if (lancamento.Origem != "EncerramentoDeExercicio" && !lancamento.IsPrevisao)
            {
                new service.LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
            }
            new service.LancamentoContabilValidator().Valida(lancamento);
            Domain.entity.LancamentoContabil entity;
            // An Id of 0 marks a new entry. Any other value must match a stored entry, otherwise
            // the method throws.
            if (lancamento.Id == 0)
            {
                entity = new Domain.entity.LancamentoContabil();
                new Domain.adapter.LancamentoContabilAdapter().Adapta(lancamento, entity);
                Db.GetTable<Domain.entity.LancamentoContabil>().InsertOnSubmit(entity);
                lancamento.Entity = entity;
            }
            else
            {
                entity = Db.GetTable<Domain.entity.LancamentoContabil>().Cast<Domain.entity.LancamentoContabil>().FirstOrDefault(l => l.Id == lancamento.Id);
                if (entity == null)
                {
                    throw new Exception("Lançamento não encontrado!");
                }
                // When editing, the stored date is validated as well as the new one, unless the
                // stored entry is a forecast. Both the old date and the new date therefore go
                // through the validator.
                if (!entity.IsPrevisao)
                {
                    new service.LancamentoContabilValidator().Valida(entity.DataReferencia);                    
                }
                new Domain.adapter.LancamentoContabilAdapter().Adapta(lancamento, entity);
                lancamento.Entity = entity;
            }            
        }

        /// <summary>
        /// Makes the stored partidas of one entry match lancamento.Partidas. The entry must already
        /// have its final Id, and the caller submits the changes.
        /// </summary>
        void salvaPartidas(Domain.bo.LancamentoContabilBO lancamento)
        {
            // The existing partidas are loaded into a dictionary by Id for the update lookups and
            // the deletion pass.
            var partidas = Db.GetTable<Domain.entity.PartidaContabil>().Where(p => p.IdLancamento == lancamento.Id)
                .ToDictionary(i => i.Id);
            var partidasLancamentoEdit = lancamento.Partidas.Where(p => p.Id > 0);
            foreach (var partidaNoLancamento in partidasLancamentoEdit)
            {
                // A partida with a positive Id that does not belong to this entry stops the save
                // with an error.
                if (!partidas.ContainsKey(partidaNoLancamento.Id)) throw new Exception(string.Format("Partida {0} não encontrada!", partidaNoLancamento.Id));
                new Domain.adapter.LancamentoContabilAdapter().Adapta(lancamento, partidaNoLancamento, partidas[partidaNoLancamento.Id]);
            }
            var partidasLancamentoNaoEdit = lancamento.Partidas.Where(p => p.Id == 0);            
            foreach (var partidaNoLancamento in partidasLancamentoNaoEdit)
            {
                // New partidas take the entry's Id on the BO itself before being adapted into a
                // new entity.
                partidaNoLancamento.IdLancamento = lancamento.Id;
                var partidaContabil = new Domain.entity.PartidaContabil();
                new Domain.adapter.LancamentoContabilAdapter().Adapta(lancamento, partidaNoLancamento, partidaContabil);
                Db.GetTable<Domain.entity.PartidaContabil>().InsertOnSubmit(partidaContabil);
            }
            // Any stored partida whose Id is missing from the BO list is deleted. For example,
            // with stored 5, 6 and 7 and a BO holding 5 plus one new partida, 5 is updated, one
            // row is inserted, and 6 and 7 are deleted.
            var idsMantidos = lancamento.Partidas.Select(p=> p.Id).ToList();
            var partidasASeremExcluidas = partidas.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
            Db.GetTable<Domain.entity.PartidaContabil>().DeleteAllOnSubmit(partidasASeremExcluidas);
        }
    }
}
