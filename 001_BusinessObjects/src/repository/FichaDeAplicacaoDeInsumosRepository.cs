/*
 * Reads and writes input-application sheets and their application lines through the Db tables, and
 * keeps stock movements and accounting entries in step with them. The read methods build a query
 * of sheet entities, pass it to join to get domain objects, then call listaAplicacoes to fill
 * every sheet's Aplicacoes with one extra query. Salva runs a fixed sequence: it validates,
 * removes the stock movements and accounting entries derived from the sheets, saves the sheets,
 * then their lines, writes fresh stock movements and posts new accounting entries. Exclui removes
 * the derived records before deleting the sheets. Each step calls SubmitChanges on its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using Domain;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class FichaDeAplicacaoDeInsumosRepository : RepositoryBase
    {
        /// <summary>
        /// Returns one entry per year and farm pair that has at least one sheet, with display
        /// names, sorted by year label and then farm name.
        /// </summary>
        public List<GrupoDeFichasDeAplicacaoDeInsumosDTO> ListaGrupos()
        {
            var fichasSelect = from ficha in Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                               join anoAgricola in Db.GetTable<AnoAgricola>() on ficha.IdAnoAgricola equals anoAgricola.Id
                               select new { ficha, anoAgricola };

            // The cross query with the where on IdFazenda behaves as an inner join, so a sheet
            // whose farm is not in Fazendas is left out.
            var fazendasSelect = Db.Fazendas;

            var dto = from f in fichasSelect
                      from fazenda in fazendasSelect
                      where f.ficha.IdFazenda == fazenda.Id
                      select new GrupoDeFichasDeAplicacaoDeInsumosDTO()
                      {
                          IdAnoAgricola = f.ficha.IdAnoAgricola,
                          IdFazenda = f.ficha.IdFazenda,
                          NomeDoAnoAgricola = f.anoAgricola.AnoFormatado,
                          NomeDaFazenda = fazenda.Nome,
                      };

            // Sheets with the same year and farm project identical rows, so Distinct collapses
            // them into one group.
            dto = dto.Distinct();
            dto = dto.OrderBy(ficha => ficha.NomeDoAnoAgricola)
                     .ThenBy(ficha => ficha.NomeDaFazenda);

            return dto.ToList();
        }

        /// <summary>
        /// Returns the distinct, non-null author names of sheets applied from six months before
        /// today's midnight onward, sorted alphabetically.
        /// </summary>
        public List<string> ListaAutores()
        {
            var fichasSelect = Db.GetTable<FichaDeAplicacaoDeInsumosEntity>();

            var fazendasSelect = Db.Fazendas;

            // Only sheets whose farm exists in Fazendas count, because of the IdFazenda filter
            // against that table.
            var autores = from ficha in fichasSelect
                          from fazenda in fazendasSelect
                          where ficha.IdFazenda == fazenda.Id
                          where ficha.DataDaAplicacao >= DateTime.Today.AddMonths(-6)
                          where ficha.NomeDoAutor != null
                          select ficha.NomeDoAutor;

            autores = autores.Distinct();

            return autores.OrderBy(autor => autor).ToList();

        }

        /// <summary>
        /// Builds lightweight proxies for every sheet of one year and one farm, for listing rather
        /// than editing.
        /// </summary>
        public List<FichaDeAplicacaoDeInsumosProxy> Lista(int idAnoAgricola, int idFazenda)
        {
            var fichasSelect = Db
                    .GetTable<FichaDeAplicacaoDeInsumosEntity>().Where(ficha => ficha.IdAnoAgricola == idAnoAgricola
                                && ficha.IdFazenda == idFazenda);

            var localDeArmazenagemSelect = Db.LocaisDeArmazenagem;

            // The inner join drops any sheet whose storage location has no row in
            // LocaisDeArmazenagem.
            var ficha1 = from ficha in fichasSelect
                         join local in localDeArmazenagemSelect on ficha.IdLocalDeArmazenagem equals local.Id
                         select new { ficha, local };


            // Sorting by Id after the date keeps sheets from the same day in a stable order.
            ficha1 = ficha1.OrderBy(h => h.ficha.DataDaAplicacao)
                            .ThenBy(h => h.ficha.Id);

            var proxySelect = from h in ficha1
                              select new FichaDeAplicacaoDeInsumosProxy
                              {
                                  DataDaAplicacao = h.ficha.DataDaAplicacao,
                                  Id = h.ficha.Id,
                                  IdLocal = h.ficha.Id.ToString(),
                                  NomeDoAutor = h.ficha.NomeDoAutor,
                                  NomeDoLocalDeArmazenagem = h.local.Nome,
                              };

            return proxySelect.ToList();
        }

        /// <summary>
        /// Loads full sheets with their lines for the given Ids; an Id with no matching sheet is
        /// skipped without error.
        /// </summary>
        public List<FichaDeAplicacaoDeInsumos> Lista(List<int> ids)
        {
            IQueryable<FichaDeAplicacaoDeInsumosEntity> fichasSelect =
                                            Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                                                    .Cast<FichaDeAplicacaoDeInsumosEntity>()
                                            .Where(f => ids.Contains(f.Id));

            var fichas = join(fichasSelect);

            listaAplicacoes(fichas);

            return fichas;
        }

        /// <summary>
        /// The two filters are independent, so any combination matches: years {1,2} and farms {5,6}
        /// also return year 2 with farm 5.
        /// </summary>
        public List<FichaDeAplicacaoDeInsumos> Lista(int[] idsAnosAgricolas, int[] idsFazendas)
        {
            IQueryable<FichaDeAplicacaoDeInsumosEntity> fichasSelect =
                                            Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                                                    .Cast<FichaDeAplicacaoDeInsumosEntity>()
                                            .Where(f => idsAnosAgricolas.Contains(f.IdAnoAgricola)
                                                        && idsFazendas.Contains(f.IdFazenda));

            var fichas = join(fichasSelect);

            listaAplicacoes(fichas);

            return fichas;
        }

        /// <summary>
        /// Loads every sheet in the table together with all of its lines.
        /// </summary>
        public List<FichaDeAplicacaoDeInsumos> Lista()
        {
            IQueryable<FichaDeAplicacaoDeInsumosEntity> fichasSelect =
                                            Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                                                    .Cast<FichaDeAplicacaoDeInsumosEntity>()
                                            .Select(f => f);

            var fichas = join(fichasSelect);

            listaAplicacoes(fichas);

            return fichas;
        }

        /// <summary>
        /// Returns null when no sheet has this Id; otherwise the single sheet is wrapped in a list
        /// so listaAplicacoes can fill its lines.
        /// </summary>
        public FichaDeAplicacaoDeInsumos Consulta(int id)
        {
            IQueryable<FichaDeAplicacaoDeInsumosEntity> fichasSelect =
                                            Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                                                    .Cast<FichaDeAplicacaoDeInsumosEntity>()
                                            .Where(f => f.Id == id);

            var ficha = join(fichasSelect).FirstOrDefault();

            if (ficha == null) return null;

            List<FichaDeAplicacaoDeInsumos> fichas = new List<FichaDeAplicacaoDeInsumos>() { ficha };

            listaAplicacoes(fichas);

            return ficha;
        }

        /// <summary>
        /// The order matters: validation throws before anything is written, old movements and
        /// entries go first because they are rebuilt from the new content, salvaFichas sets the Ids
        /// that salvaAplicacoes copies into each line's IdFicha, and the stock and accounting steps
        /// run last so they see saved Ids.
        /// </summary>
        public void Salva(List<FichaDeAplicacaoDeInsumos> fichas, int idUsuario)
        {
            validaFichas(fichas);

            // This must run before salvaAplicacoes, because movements are found through stored
            // line rows, and lines removed from a sheet would otherwise be deleted first and their
            // movements could no longer be matched.
            excluiBaixasDeEstoque(fichas);

            ExcluiLancamentosContabeis(fichas);

            salvaFichas(fichas);

            salvaAplicacoes(fichas);

            baixaEstoques(fichas, idUsuario);

            Contabiliza(fichas);
        }

        /// <summary>
        /// Derived stock movements and accounting entries are removed first; the movement lookup
        /// joins through the stored lines, so it has to run while the sheets still exist.
        /// </summary>
        public void Exclui(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            List<int> idsFichas = fichas.Select(f => f.Id).ToList();

            excluiBaixasDeEstoque(fichas);

            ExcluiLancamentosContabeis(fichas);

            IQueryable<FichaDeAplicacaoDeInsumosEntity> fichasSelect =
                                            Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                                            .Where(f => idsFichas.Contains(f.Id));

            List<FichaDeAplicacaoDeInsumosEntity> fichasEntity = fichasSelect.ToList();

            Db.GetTable<FichaDeAplicacaoDeInsumosEntity>().DeleteAllOnSubmit(fichasEntity);

            Db.SubmitChanges();
        }

        /// <summary>
        /// New sheets (Id 0) are skipped because nothing has been posted for them yet; entries are
        /// matched by the origin text and the sheet Id.
        /// </summary>
        public void ExcluiLancamentosContabeis(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            List<int> idsFichas = fichas
                                        .Where(f => f.Id > 0)
                                        .Select(f => f.Id)
                                        .ToList();

            IQueryable<LancamentoContabil> lancamentos = Db.LancamentosContabeis
                                                            .Where(lancamento =>
                                                                    lancamento.Origem == "FichaDeAplicacaoDeInsumos"
                                                                    && idsFichas.Contains(lancamento.IdOrigem));

            Db.GetTable<LancamentoContabil>().DeleteAllOnSubmit(lancamentos.AsEnumerable());

            Db.SubmitChanges();
        }

        /// <summary>
        /// Collects the entries that LancamentoContabilFactory builds for each sheet and saves them
        /// all in one call. Run it after the sheets are saved so each ficha.Id is a real key.
        /// </summary>
        public void Contabiliza(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            var lancamentos = new List<LancamentoContabilBO>();

            foreach (var ficha in fichas)
            {
                lancamentos.AddRange(new LancamentoContabilFactory().Cria(ficha));
            }

            new LancamentoContabilRepository().Salva(lancamentos);
        }

        /// <summary>
        /// Fetches the lines of all given sheets in one query and groups them by IdFicha. A sheet
        /// with no lines gets an empty BindingList, because a lookup returns an empty sequence for
        /// a missing key.
        /// </summary>
        private void listaAplicacoes(IEnumerable<FichaDeAplicacaoDeInsumos> fichas)
        {
            List<int> idsFichas = fichas.Select(ficha => ficha.Id).ToList();

            // Ordering by Id keeps each sheet's lines in the order they were inserted.
            var aplicacoesSelect = Db.GetTable<AplicacaoDeInsumo>()
                            .Where(aplicacao => idsFichas.Contains(aplicacao.IdFicha))
                            .OrderBy(aplicacao => aplicacao.Id);

            var aplicacoesPorFichaId = join(aplicacoesSelect).ToLookup(a => a.IdFicha);

            foreach (var ficha in fichas)
            {
                ficha.Aplicacoes = new BindingList<FichaDeAplicacaoDeInsumos.Aplicacao>(aplicacoesPorFichaId[ficha.Id].ToList());
            }
        }

        /// <summary>
        /// Throws if any sheet was changed in the database since it was loaded, or if any sheet
        /// uses an inactive agricultural year. When both problems are present, only the stale-sheet
        /// message is raised.
        /// </summary>
        private void validaFichas(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            // A year Id with no row in AnoAgricola raises nothing here; the foreign-key handler in
            // salvaFichas reports it instead.
            var idsAnosAgricolas = fichas.Select(f => f.IdAnoAgricola).Distinct().ToList();

            var anosAgricolasSelect = from a in Db.GetTable<AnoAgricola>()
                                      where idsAnosAgricolas.Contains(a.Id)
                                      select a;

            var anosAgricolas = anosAgricolasSelect.ToList();


            var erros = new StringBuilder();

            foreach (var anoAgricola in anosAgricolas)
            {
                if (!anoAgricola.Ativo)
                {
                    var msg = string.Format("O ano {0} está inativo!", anoAgricola.AnoFormatado);
                    erros.AppendLine(msg);
                }
            }


            // Pairs each incoming sheet with its stored row by Id, so new sheets (Id 0) have no
            // partner and are never reported as stale.
            var ids = fichas.AsQueryable()
                            .Join
                            (
                                Db.GetTable<FichaDeAplicacaoDeInsumosEntity>(),
                                f => f.Id,
                                entity => entity.Id,
                                (ficha, entity) => new { ficha, entity }
                            )
                            .Where(h => !h.ficha.TimeStamp.SequenceEqual(h.entity.TimeStamp)).Select(h => h.ficha.Id);

            var idsDivergentes = ids.ToList();

            if (idsDivergentes.Any())
            {
                var erro = new StringBuilder();

                foreach (var id in idsDivergentes)
                {
                    var msg = string.Format("Ficha {0} desatualizada!", id);
                    erro.AppendLine(msg);
                }

                throw new Exception(erro.ToString());
            }

            if (erros.Length > 0)
            {
                throw new Exception(erros.ToString());
            }
        }

        /// <summary>
        /// Saves the sheet headers and writes the generated Ids and fresh TimeStamps back onto the
        /// domain objects. Foreign-key failures are turned into readable messages.
        /// </summary>
        private void salvaFichas(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            try
            {
                var idsFichas = fichas
                                    .Where(f => f.Id > 0)
                                    .Select(f => f.Id)
                                    .ToList();

                var fichasSelect = from e in Db.GetTable<FichaDeAplicacaoDeInsumosEntity>()
                                   where idsFichas.Contains(e.Id)
                                   select e;

                Dictionary<int, FichaDeAplicacaoDeInsumosEntity> fichasPorId = fichasSelect
                                            .ToDictionary(e => e.Id);

                // fichasEntity is kept index-aligned with fichas: the entity at position i belongs
                // to the sheet at position i, which the two loops below rely on.
                var fichasEntity = new List<FichaDeAplicacaoDeInsumosEntity>();

                foreach (var ficha in fichas)
                {
                    if (ficha.Id == 0)
                    {
                        fichasEntity.Add(new FichaDeAplicacaoDeInsumosEntity());
                    }
                    else
                    {
                        // A positive Id that no longer exists in the table stops the save before
                        // anything is written.
                        if (!fichasPorId.ContainsKey(ficha.Id))
                            throw new Exception(string.Format("Ficha {0} não encontrada!", ficha.Id));

                        fichasEntity.Add(fichasPorId[ficha.Id]);
                    }
                }

                for (int i = 0; i < fichas.Count; i++)
                {
                    FichaDeAplicacaoDeInsumos ficha = fichas[i];
                    FichaDeAplicacaoDeInsumosEntity entity = fichasEntity[i];
                    new FichaDeAplicacaoDeInsumosAdapter().Adapta(ficha, entity);

                    // Only the entities created above still have Id 0, so only those are queued
                    // for insert; the loaded ones are tracked and updated on submit.
                    if (fichasEntity[i].Id == 0)
                        Db.GetTable<FichaDeAplicacaoDeInsumosEntity>().InsertOnSubmit(fichasEntity[i]);
                }

                Db.SubmitChanges();


                // Copying back the new TimeStamp lets the same objects be saved again without
                // failing the staleness check in validaFichas.
                for (int i = 0; i < fichas.Count; i++)
                {
                    FichaDeAplicacaoDeInsumos ficha = fichas[i];
                    FichaDeAplicacaoDeInsumosEntity entity = fichasEntity[i];
                    ficha.Id = entity.Id;
                    ficha.TimeStamp = entity.TimeStamp;

                    // Lines of a new sheet receive the Id that was just generated, so
                    // salvaAplicacoes inserts them under the right sheet.
                    foreach (var aplicacao in ficha.Aplicacoes)
                    {
                        aplicacao.IdFicha = ficha.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                // Constraint names are matched case-insensitively in the database error text; any
                // other error is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("FICHADEAPLICACAODEINSUMOS_FK01"))
                    throw new Exception("Ano agrícola não cadastrado!");

                if (ex.Message.ToUpper().Contains("FICHADEAPLICACAODEINSUMOS_FK02"))
                    throw new Exception("Fazenda não cadastrada!");

                if (ex.Message.ToUpper().Contains("FICHADEAPLICACAODEINSUMOS_FK03"))
                    throw new Exception("Local de armazenagem não cadastrado!");

                throw;
            }
        }

        private void salvaAplicacoes(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            try
            {
                List<int> idsFichas = fichas
                                            .Where(f => f.Id > 0)
                                            .Select(f => f.Id)
                                            .ToList();


                var aplicacoes = new List<FichaDeAplicacaoDeInsumos.Aplicacao>();

                foreach (var ficha in fichas)
                {
                    aplicacoes.AddRange(ficha.Aplicacoes);
                }

                // Only stored lines of these sheets are loaded, so a line with a positive Id that
                // belongs to another sheet fails the lookup below.
                Dictionary<int, AplicacaoDeInsumo> aplicacoesEntityPorId =
                            Db.GetTable<AplicacaoDeInsumo>()
                                    .Where(i => idsFichas.Contains(i.IdFicha))
                                    .ToDictionary(i => i.Id);

                List<FichaDeAplicacaoDeInsumos.Aplicacao> aplicacoesASalvar =
                    aplicacoes.Where(a => a.Id > 0).ToList();

                foreach (FichaDeAplicacaoDeInsumos.Aplicacao aplicacao in aplicacoesASalvar)
                {
                    if (!aplicacoesEntityPorId.ContainsKey(aplicacao.Id))
                        throw new Exception(string.Format("Aplicação {0} não encontrada!", aplicacao.Id));

                    AplicacaoDeInsumo aplicacaoEntity = aplicacoesEntityPorId[aplicacao.Id];
                    new FichaDeAplicacaoDeInsumosAdapter().Adapta(aplicacao, aplicacaoEntity);
                }

                Db.SubmitChanges();


                var aplicacoesParaSalvar = aplicacoes.Where(a => a.Id == 0).ToList();

                // Each new line is submitted on its own so its generated Id can be written back to
                // the domain object right away.
                foreach (var aplicacao in aplicacoesParaSalvar)
                {
                    var aplicacaoEntity = new AplicacaoDeInsumo();
                    new FichaDeAplicacaoDeInsumosAdapter().Adapta(aplicacao, aplicacaoEntity);
                    Db.GetTable<AplicacaoDeInsumo>().InsertOnSubmit(aplicacaoEntity);
                    Db.SubmitChanges();
                    aplicacao.Id = aplicacaoEntity.Id;
                }

                // The dictionary was filled before the inserts, so new rows are never in it and
                // cannot be deleted here; only stored lines missing from the incoming list are
                // removed.
                var idsMantidos = aplicacoes.Select(i => i.Id).ToList();
                List<AplicacaoDeInsumo> aplicacoesEntityParaExcluir =
                    aplicacoesEntityPorId.Values
                                                .Where(e => !idsMantidos.Contains(e.Id))
                                                .ToList();

                Db.GetTable<AplicacaoDeInsumo>().DeleteAllOnSubmit(aplicacoesEntityParaExcluir);

                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Maps the line table's foreign-key violations to messages about a missing stock
                // item or crop; anything else is rethrown.
                if (ex.Message.ToUpper().Contains("APLICACAODEINSUMO_FK02"))
                    throw new Exception("Item de estoque não cadastrado");

                if (ex.Message.ToUpper().Contains("APLICACAODEINSUMO_FK03"))
                    throw new Exception("Lavoura não cadastrada!");

                throw;
            }
        }

        /// <summary>
        /// Deletes the stock movements whose origin is one of the stored lines of the given sheets,
        /// matched by the origin text and the line Id; sheets with Id 0 are ignored.
        /// </summary>
        private void excluiBaixasDeEstoque(List<FichaDeAplicacaoDeInsumos> fichas)
        {
            List<int> idsFichas = fichas.Where(f => f.Id > 0)
                                        .Select(f => f.Id)
                                        .ToList();

            var movimentosSelect = from movimento in Db.GetTable<MovimentoDeEstoque>()
                                   join aplicacao in Db.GetTable<AplicacaoDeInsumo>()
                                        on new { movimento.Origem, movimento.IdOrigem }
                                        equals new { Origem = "AplicacaoDeInsumos", IdOrigem = aplicacao.Id }
                                   where idsFichas.Contains(aplicacao.IdFicha)
                                   select movimento;

            Db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit(movimentosSelect.AsEnumerable());

            Db.SubmitChanges();
        }

        /// <summary>
        /// Creates one outgoing stock movement per application line, priced against the current
        /// balance of its location and item, submits them together and then passes them to
        /// SaldoDeEstoqueRepository.Valida.
        /// </summary>
        private void baixaEstoques(List<FichaDeAplicacaoDeInsumos> fichas, int idUsuario)
        {
            var idsLocalDeArmazenagem = fichas.Select(f => f.IdLocalDeArmazenagem)
                                              .Distinct()
                                              .ToList();

            var idsItemDeEstoque = new List<int>();

            foreach (var ficha in fichas)
            {
                idsItemDeEstoque.AddRange(ficha.Aplicacoes.Select(a => a.IdItemDeEstoque));
            }

            idsItemDeEstoque = idsItemDeEstoque.Distinct().ToList();

            // Balances for every location and item pair involved are fetched in one call before
            // any movement is built.
            var saldosAtuais = new SaldoDeEstoqueRepository()
                                    .ListaSaldosAtuais(idsLocalDeArmazenagem,
                                                       idsItemDeEstoque);

            var movimentos = new List<MovimentoDeEstoque>();

            foreach (var ficha in fichas)
            {
                foreach (var aplicacoes in ficha.Aplicacoes)
                {
                    var chave = new SaldoDeEstoqueBO.ChaveLocalItem(ficha.IdLocalDeArmazenagem, aplicacoes.IdItemDeEstoque, null);
                    // A pair with no recorded balance starts from a new, empty SaldoDeEstoqueBO.
                    var saldoAtual = saldosAtuais.ContainsKey(chave) ? saldosAtuais[chave] : new SaldoDeEstoqueBO();
                    MovimentoDeEstoque movimento = new MovimentoDeEstoqueFactory().Cria(ficha, aplicacoes, saldoAtual, idUsuario);
                    movimentos.Add(movimento);
                    // The balance is reduced in memory so a later line for the same item and
                    // location is priced against what remains: with quantity 100, a movement of 30
                    // leaves 70 for the next line.
                    saldoAtual.Quantidade -= movimento.Quantidade;
                    saldoAtual.Valor -= movimento.Valor;
                    Db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimento);
                }
            }

            Db.SubmitChanges();

            // Validation receives the movements only after they have been submitted.
            new SaldoDeEstoqueRepository().Valida(movimentos);
        }
    }
}
