/*
 * Stores and lists named cash-flow filters and the items each one selects, using the data context
 * `Db` with table, insert and submit calls. Each public `SalvaFiltro` overload first upserts the
 * filter header through a private `salvaFiltro`, then passes the returned id to the matching
 * `salvaItens`. `salvaItens` reconciles the stored item rows with the DTO's selections. Filters
 * are matched by name rather than id, so saving under an existing name overwrites that filter's
 * owner and items. Header and items go to the database in two separate `SubmitChanges` calls, and
 * known constraint errors are rethrown with Portuguese messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.proxy;
using Domain.dto;

namespace BusinessObjects.repository
{
    public class FiltroDeFluxoDeCaixaRepository : RepositoryBase
    {
        /// <summary>
        /// Returns every filter with its owner's name, sorted by filter name. Because the join is
        /// inner, a filter whose `IdUsuario` matches no `Usuario` row is left out. The query runs
        /// only when `ToList` is called.
        /// </summary>
        public List<FiltroDeFluxoDeCaixaProxy> ListaFiltrosProxy()
        {
            var tFiltro = Db.GetTable<FiltroDeFluxoDeCaixa>();
            var tUsuario = Db.GetTable<Usuario>();

            var q = from filtro in tFiltro
                    join usuario in tUsuario on filtro.IdUsuario equals usuario.Id
                    orderby filtro.Nome
                    select new FiltroDeFluxoDeCaixaProxy
                    {
                        DataAlteracao = filtro.DataAlteracao,
                        Id = filtro.Id,
                        Nome = filtro.Nome,
                        NomeDoUsuario = usuario.Nome
                    };

            return q.ToList();
        }

        /// <summary>
        /// Overload for the DTO whose companies, business units and accounts are entries carrying a
        /// `Selected` flag.
        /// </summary>
        public void SalvaFiltro(FiltroFluxoDeCaixaDTO filtro, int idUsuario)
        {
            // Items are saved second because they need the filter id, and a new header only has
            // its id after it is submitted.
            var idFiltro = salvaFiltro(filtro, idUsuario);
            salvaItens(filtro, idFiltro);
        }

        /// <summary>
        /// Overload for the projected DTO, whose selections arrive as plain id lists.
        /// </summary>
        public void SalvaFiltro(FiltroDoFluxoDeCaixaProjetadoDTO filtro, int idUsuario)
        {
            var idFiltro = salvaFiltro(filtro, idUsuario);
            salvaItens(filtro, idFiltro);
        }

        /// <summary>
        /// Finds the filter by `NomeDoFiltroPreferido`. A new row gets defaults. An existing row
        /// only has its timestamp and owner updated, so its `Considerar*` flags stay as stored.
        /// </summary>
        private int salvaFiltro(FiltroFluxoDeCaixaDTO filtro, int idUsuario)
        {
            FiltroDeFluxoDeCaixa fil;
            try
            {
                fil = Db.GetTable<FiltroDeFluxoDeCaixa>()
                    .Where(e => e.Nome == filtro.NomeDoFiltroPreferido).FirstOrDefault();

                if (fil == null)
                {
                    fil = new FiltroDeFluxoDeCaixa();
                    fil.DataAlteracao = DateTime.Now;
                    fil.IdUsuario = idUsuario;
                    fil.Nome = filtro.NomeDoFiltroPreferido;

                    // Defaults for a new filter: overdue payables, overdue receivables and
                    // purchase orders are all included.
                    fil.ConsiderarContasAPagarVencidas = true;
                    fil.ConsiderarContasAReceberVencidas = true;
                    fil.ConsiderarOrdensDeCompra = true;
                    // True only when the system parameter `VERTICAL` equals exactly "Serviços" in
                    // an ordinal, case-sensitive string comparison; any other value leaves
                    // services to invoice out.
                    fil.ConsiderarServicosAFaturar = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") == "Serviços";

                    Db.GetTable<FiltroDeFluxoDeCaixa>().InsertOnSubmit(fil);
                }
                else
                {
                    // Saving someone else's filter under the same name moves ownership to
                    // `idUsuario`.
                    fil.DataAlteracao = DateTime.Now;
                    fil.IdUsuario = idUsuario;
                }

                Db.SubmitChanges();
            }
            catch(Exception ex)
            {
                // The unique-constraint name is matched in the upper-cased exception message and
                // turned into a "same name already exists" error. Any other exception is rethrown
                // unchanged with `throw`, which keeps its stack trace.
                if (ex.Message.ToUpper().Contains("FILTRODEFLUXODECAIXA_UK01"))
                {
                    throw new Exception("Já existe outro filtro com o mesmo nome!");
                }
                throw;
            }

            return fil.Id;
        }

        /// <summary>
        /// Unlike the other overload, the adapter fills the row both when it is new and when it
        /// already exists. The header fields therefore come entirely from the DTO, with no
        /// hard-coded defaults here.
        /// </summary>
        private int salvaFiltro(FiltroDoFluxoDeCaixaProjetadoDTO filtro, int idUsuario)
        {
            FiltroDeFluxoDeCaixa fil;
            try
            {
                fil = Db.GetTable<FiltroDeFluxoDeCaixa>()
                    .Where(e => e.Nome == filtro.NomeDoFiltroPreferido).FirstOrDefault();

                if (fil != null)
	            {
                    new Domain.adapter.FiltroDeFluxoDeCaixaAdapter()
                        .Adapta(filtro, idUsuario, fil);
	            }
                else
                {
                    fil = new FiltroDeFluxoDeCaixa();

                    new Domain.adapter.FiltroDeFluxoDeCaixaAdapter()
                        .Adapta(filtro, idUsuario, fil);

                    Db.GetTable<FiltroDeFluxoDeCaixa>().InsertOnSubmit(fil);
                }                

                Db.SubmitChanges();
            }
            catch(Exception ex)
            {
                if (ex.Message.ToUpper().Contains("FILTRODEFLUXODECAIXA_UK01"))
                {
                    throw new Exception("Já existe outro filtro com o mesmo nome!");
                }
                throw;
            }

            return fil.Id;
        }

        /// <summary>
        /// Reconciles the filter's item rows with the selected entries. Every stored row is first
        /// treated as a deletion candidate. Each selected entry that already has a row is taken off
        /// the candidate list, and each one without a row is queued for insert. Whatever remains is
        /// deleted. Example: stored `EMPRESA` 1 and 2, selected 2 and 3, so 2 is kept, 3 is
        /// inserted and 1 is deleted.
        /// </summary>
        private void salvaItens(FiltroFluxoDeCaixaDTO filtro, int idFiltro)
        {
            try
            {
                // Materialised with `ToList` so that matching and removal happen in memory and the
                // leftovers can be passed to `DeleteAllOnSubmit`.
                var removerItens = Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().Where(i => i.IdFiltro == idFiltro).ToList();

                ItemDeFiltroDeFluxoDeCaixa item;
                foreach (var empresa in filtro.Empresas)
                {
                    // Unselected entries are skipped, so their existing rows stay among the
                    // candidates and end up deleted.
                    if (empresa.Selected)
                    {
                        // A row matches only on both `Classe` and `IdObjeto`, because ids of
                        // different kinds share one table. If an id appears twice in the list, the
                        // second pass no longer finds the row in `removerItens` and queues another
                        // insert.
                        item = removerItens.Where(e => e.Classe == "EMPRESA" && e.IdObjeto == empresa.Id).FirstOrDefault();

                        if (item != null)
                        {
                            removerItens.Remove(item);
                        }
                        else
                        {
                            item = new ItemDeFiltroDeFluxoDeCaixa();
                            item.Classe = "EMPRESA";
                            item.IdFiltro = idFiltro;
                            item.IdObjeto = empresa.Id;

                            Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
                        }
                    }
                }

                // Same keep, insert or delete pattern for business units, under class
                // `UNIDADE_DE_NEGOCIO`.
                foreach (var unidadeDeNegocio in filtro.UnidadesDeNegocio)
                {
                    if (unidadeDeNegocio.Selected)
                    {
                        item = removerItens.Where(e => e.Classe == "UNIDADE_DE_NEGOCIO" && e.IdObjeto == unidadeDeNegocio.Id).FirstOrDefault();

                        if (item != null)
                        {
                            removerItens.Remove(item);
                        }
                        else
                        {
                            item = new ItemDeFiltroDeFluxoDeCaixa();
                            item.Classe = "UNIDADE_DE_NEGOCIO";
                            item.IdFiltro = idFiltro;
                            item.IdObjeto = unidadeDeNegocio.Id;

                            Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
                        }
                    }
                }

                // Same pattern for bank accounts, under class `CONTA_CORRENTE`.
                foreach (var contaCorrente in filtro.Contas)
                {
                    if (contaCorrente.Selected)
                    {
                        item = removerItens.Where(e => e.Classe == "CONTA_CORRENTE" && e.IdObjeto == contaCorrente.Id).FirstOrDefault();

                        if (item != null)
                        {
                            removerItens.Remove(item);
                        }
                        else
                        {
                            item = new ItemDeFiltroDeFluxoDeCaixa();
                            item.Classe = "CONTA_CORRENTE";
                            item.IdFiltro = idFiltro;
                            item.IdObjeto = contaCorrente.Id;

                            Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
                        }
                    }
                }

                // The rows left here belong to this filter but no longer match any selected entry
                // of their class.
                if (removerItens.Any())
                {
                    Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().DeleteAllOnSubmit(removerItens);
                }

                // Inserts and deletes are sent together in one submit, separate from the header's
                // submit.
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // The foreign-key constraint name in the message means `idFiltro` refers to no
                // filter row. That case becomes a "nonexistent filter" error, and other exceptions
                // are rethrown unchanged.
                if (ex.Message.ToUpper().Contains("ITEMDEFILTRODEFLUXODECAIXA_FK01"))
                {
                    throw new Exception("Filtro inexistente!");
                }
                throw;
            }
        }

        /// <summary>
        /// Same reconciliation as the other overload, but every id in the lists counts as selected.
        /// An empty list therefore deletes all stored rows of that class for this filter.
        /// </summary>
        private void salvaItens(FiltroDoFluxoDeCaixaProjetadoDTO filtro, int idFiltro)
        {
            try
            {
                var removerItens = Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().Where(i => i.IdFiltro == idFiltro).ToList();

                ItemDeFiltroDeFluxoDeCaixa item;
                foreach (var idEmpresa in filtro.IdsEmpresas)
                {
                    item = removerItens.Where(e => e.Classe == "EMPRESA" && e.IdObjeto == idEmpresa).FirstOrDefault();

                    if (item != null)
                    {
                        removerItens.Remove(item);
                    }
                    else
                    {
                        item = new ItemDeFiltroDeFluxoDeCaixa();
                        item.Classe = "EMPRESA";
                        item.IdFiltro = idFiltro;
                        item.IdObjeto = idEmpresa;

                        Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
                    }
                }

                foreach (var idUnidadeDeNegocio in filtro.IdsUnidadesDeNegocio)
                {
                    item = removerItens.Where(e => e.Classe == "UNIDADE_DE_NEGOCIO" && e.IdObjeto == idUnidadeDeNegocio).FirstOrDefault();

                    if (item != null)
                    {
                        removerItens.Remove(item);
                    }
                    else
                    {
                        item = new ItemDeFiltroDeFluxoDeCaixa();
                        item.Classe = "UNIDADE_DE_NEGOCIO";
                        item.IdFiltro = idFiltro;
                        item.IdObjeto = idUnidadeDeNegocio;

                        Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
                    }
                }

                // Account ids from `IdsContasCorrentes` are kept, inserted or left for deletion
                // exactly like companies and business units above.
                foreach (var idContaCorrente in filtro.IdsContasCorrentes)
                {
                    item = removerItens.Where(e => e.Classe == "CONTA_CORRENTE" && e.IdObjeto == idContaCorrente).FirstOrDefault();

                    if (item != null)
                    {
                        removerItens.Remove(item);
                    }
                    else
                    {
                        item = new ItemDeFiltroDeFluxoDeCaixa();
                        item.Classe = "CONTA_CORRENTE";
                        item.IdFiltro = idFiltro;
                        item.IdObjeto = idContaCorrente;

                        Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().InsertOnSubmit(item);
                    }
                }

                // Rows of any class that are absent from the id lists are deleted here.
                if (removerItens.Any())
                {
                    Db.GetTable<ItemDeFiltroDeFluxoDeCaixa>().DeleteAllOnSubmit(removerItens);
                }

                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Same translation of the foreign-key error as in the other `salvaItens`.
                if (ex.Message.ToUpper().Contains("ITEMDEFILTRODEFLUXODECAIXA_FK01"))
                {
                    throw new Exception("Filtro inexistente!");
                }
                throw;
            }
        }
    }
}
