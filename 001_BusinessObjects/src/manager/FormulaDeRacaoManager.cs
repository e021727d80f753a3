/*
 * Manages feed formulas (fórmulas de ração) and their ingredient items: it lists formulas, loads
 * one with item costs, activates or retires formulas, saves formulas and deletes them. Every
 * operation that changes data ends by calling Consulta, so callers get the formula back with its
 * items reloaded and each ingredient priced at the current average cost. The active-formula rule
 * lives in Ativa: a product keeps one activated, non-inactivated formula, and the others are
 * retired with today's date. Version numbers come from NumeroDaUltimaVersao and are one more than
 * the highest existing version of the product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public class FormulaDeRacaoManager
    {
        public IEnumerable<FormulaDeRacao> Lista(bool ativas, bool inativas)
        {
            return new FormulaDeRacaoDAO().Lista(ativas, inativas);
        }

        /// <summary>
        /// All items are fetched in one call and grouped by formula id. A lookup returns an empty
        /// sequence for a missing key, so a current formula with no items gets an empty list, not
        /// null.
        /// </summary>
        public List<FormulaDeRacao> ListaFormulasVigentes()
        {
            List<FormulaDeRacao> formulasVigentes = new FormulaDeRacaoDAO().ListaFormulasVigentes(DateTime.Today);
            List<int> idsFormulasVigentes = formulasVigentes.Select(f => f.Id).ToList();
            ILookup<int, ItemDeFormulaDeRacao> itensPorIdFormula = new ItemDeFormulaDeRacaoDAO().ListaItens(idsFormulasVigentes).ToLookup(f => f.IdFormulaDeRacao);

            foreach (FormulaDeRacao formula in formulasVigentes)
            {
                List<ItemDeFormulaDeRacao> itens = itensPorIdFormula[formula.Id].ToList();
                formula.Itens = new System.ComponentModel.BindingList<ItemDeFormulaDeRacao>(itens);
            }

            return formulasVigentes;
        }

        public FormulaDeRacao Consulta(int idFormula)
        {
            // The storage-location parameter must be set. Zero counts as undefined, and the method
            // throws before any formula is read.
            int idLocalDeArmazenagem = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_LOCAL_DE_ARMAZENAGEM");

            if(idLocalDeArmazenagem == 0)
            {
                throw new Exception("Local de armazenagem de rações não definido!");
            }             

            FormulaDeRacao formula = new FormulaDeRacaoDAO().Consulta(idFormula);
            if (formula == null)
            {
                throw new Exception("Fórmula não encontrada!");
            }
            List<ItemDeFormulaDeRacao> itens = new ItemDeFormulaDeRacaoDAO().ListaItens(idFormula);
            formula.Itens = new System.ComponentModel.BindingList<ItemDeFormulaDeRacao>(itens);

            // Balances for the configured location are keyed by product id, and each item's cost
            // is taken from the balance of its product.
            Dictionary<int, Domain.bo.SaldoDeEstoqueBO> saldos = new SaldoDeEstoqueRepository().ListaSaldosAtuais(idLocalDeArmazenagem);
            foreach (ItemDeFormulaDeRacao item in formula.Itens)
            {
                // A product with no balance at this location falls back to a new SaldoDeEstoqueBO,
                // so the item takes that object's default CustoMedio.
                Domain.bo.SaldoDeEstoqueBO saldo = saldos.ContainsKey(item.IdProduto) ? saldos[item.IdProduto] : new Domain.bo.SaldoDeEstoqueBO();
                item.CustoUnitario = saldo.CustoMedio;
                // For example, a quantity of 2.5 at a unit cost of 3.14 gives 7.85. Math.Round
                // with two digits uses banker's rounding by default.
                item.CustoDoIngrediente = Math.Round(item.Quantidade * item.CustoUnitario, 2);
            }

            return formula;
        }

        public FormulaDeRacao ConsultaFormulaVigente(int idProduto)
        {
            List<FormulaDeRacao> formulasDoFabricado = new FormulaDeRacaoDAO().ListaFormulasVigentes(DateTime.Today);
            // If several current formulas exist for the product, the one with the highest Id is
            // used.
            FormulaDeRacao formulaDoFabricado = formulasDoFabricado.Where(f => f.IdProduto == idProduto).OrderByDescending(f => f.Id).FirstOrDefault();
            if (formulaDoFabricado == null)
            {
                throw new Exception("Não há fórmula ativa do produto!");
            }
            return Consulta(formulaDoFabricado.Id);
        }

        /// <summary>
        /// Returns 0 when the product has no formulas, so the first version saved or created
        /// becomes 1.
        /// </summary>
        public int NumeroDaUltimaVersao(int idProduto)
        {
            List<FormulaDeRacao> formulas = new FormulaDeRacaoDAO().ListaFormulasDoProduto(idProduto);
            FormulaDeRacao formulaDoFabricado = formulas.OrderByDescending(formula => formula.Versao).FirstOrDefault();
            if (formulaDoFabricado != null)
            {
                return formulaDoFabricado.Versao;
            }
            return 0;
        }

        /// <summary>
        /// Retires the product's other active formulas first. A formula that has never been
        /// activated is activated in place. A formula that already has an activation or
        /// inactivation date is left untouched, and an activated copy with the next version number
        /// is created instead.
        /// </summary>
        public FormulaDeRacao Ativa(FormulaDeRacao formulaDeRacao)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();

            // Active here means an activation date and no inactivation date. The formula being
            // activated is excluded, so it is not retired by its own activation.
            List<FormulaDeRacao> formulasAtivas = dataContext.GetTable<FormulaDeRacao>()
                .Where(formula => formula.IdProduto == formulaDeRacao.IdProduto
                    && !(formula.DataDaInativacao.HasValue)
                    && formula.DataDaAtivacao.HasValue
                    && formula.Id != formulaDeRacao.Id)
                    .ToList();

            foreach (FormulaDeRacao formula in formulasAtivas)
            {
                formula.DataDaInativacao = DateTime.Today;
            }

            // Retirements are saved before the branch, so the other formulas are no longer current.
            dataContext.SubmitChanges();
            FormulaDeRacao formulaAtivada = formulaDeRacao;

            if (formulaDeRacao.DataDaInativacao != null || formulaDeRacao.DataDaAtivacao != null)
            {
                // The new version follows the highest version among all formulas of the product.
                int ultimaVersao = NumeroDaUltimaVersao(formulaDeRacao.IdProduto);

                FormulaDeRacao n = new FormulaDeRacao();
                n.DataDaAtivacao = DateTime.Today;
                n.DataDaImplantacao = DateTime.Today;
                n.DataDaInativacao = null;
                n.IdProduto = formulaDeRacao.IdProduto;
                n.IdUsuario = formulaDeRacao.IdUsuario;
                n.Versao = ultimaVersao + 1;
                dataContext.GetTable<FormulaDeRacao>().InsertOnSubmit(n);
                // This submit runs before the items are cloned so that the database assigns n.Id,
                // which the copied items need.
                dataContext.SubmitChanges();
                formulaAtivada = n;

                // Clone items of formula

                var itens = dataContext.GetTable<ItemDeFormulaDeRacao>();
                var produtos = dataContext.GetTable<ItemDeEstoque>();

                // The inner join skips any item whose product has no ItemDeEstoque row, so such
                // items are not copied. Only product and quantity are copied, and costs are worked
                // out again by Consulta.
                var itensQuery = from item in itens
                                 join produto in produtos 
                                    on item.IdProduto equals produto.Id
                                 select new { item, produto };

                var itensDaFormula = from itemLista in itensQuery
                                        where itemLista.item.IdFormulaDeRacao == formulaDeRacao.Id
                                        select itemLista.item;

                foreach (ItemDeFormulaDeRacao item in itensDaFormula)
                {
                    ItemDeFormulaDeRacao t = new ItemDeFormulaDeRacao();
                    t.IdFormulaDeRacao = n.Id;
                    t.IdProduto = item.IdProduto;
                    t.Quantidade = item.Quantidade;
                    t.IsSummary = false;
                    dataContext.GetTable<ItemDeFormulaDeRacao>().InsertOnSubmit(t);
                }
            }
            else
            {
                formulaDeRacao.DataDaAtivacao = DateTime.Today;
                // Attach with true marks the detached formula as modified, so the next submit
                // writes the new activation date.
                dataContext.GetTable<FormulaDeRacao>().Attach(formulaDeRacao, true);
            }

            // This submit saves either the cloned items or the in-place activation.
            dataContext.SubmitChanges();

            // The active formula is reloaded: the new version created in the first branch, or the one passed in.
            return Consulta(formulaAtivada.Id);
        }

        /// <summary>
        /// Does not set the inactivation date itself. It writes whatever state the caller put on
        /// the detached object, then reloads the formula.
        /// </summary>
        public FormulaDeRacao Desativa(FormulaDeRacao formulaDeRacao)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();

            dataContext.GetTable<FormulaDeRacao>().Attach(formulaDeRacao, true);

            dataContext.SubmitChanges();

            return Consulta(formulaDeRacao.Id);
        }

        public FormulaDeRacao Salva(FormulaDeRacao formulaDeRacao)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();

            // Id 0 means a new formula, which gets the next version number for its product.
            // Otherwise the detached object is attached as modified.
            if (formulaDeRacao.Id == 0)
            {
                formulaDeRacao.Versao = NumeroDaUltimaVersao(formulaDeRacao.IdProduto) + 1;
                dataContext.GetTable<FormulaDeRacao>().InsertOnSubmit(formulaDeRacao);
            }
            else
            {
                dataContext.GetTable<FormulaDeRacao>().Attach(formulaDeRacao, true);
            }

            // Submitting here gives a new formula its generated Id before the items are relinked
            // to it.
            dataContext.SubmitChanges();

            // Limpa os itens da formula para reinserir os que vieram no objeto
            List<ItemDeFormulaDeRacao> itensDaFormula = dataContext.GetTable<ItemDeFormulaDeRacao>()
                .Where(itemDeFormula => itemDeFormula.IdFormulaDeRacao == formulaDeRacao.Id)
                .ToList();

            // Existing items are deleted and committed before the incoming items are inserted, so
            // the saved set matches the object's list exactly.
            dataContext.GetTable<ItemDeFormulaDeRacao>().DeleteAllOnSubmit(itensDaFormula);
            dataContext.SubmitChanges();

            foreach (ItemDeFormulaDeRacao item in formulaDeRacao.Itens)
            {
                item.IdFormulaDeRacao = formulaDeRacao.Id;
            }

            // Summary rows are given the formula id, but only rows with IsSummary false are
            // inserted.
            dataContext.GetTable<ItemDeFormulaDeRacao>().InsertAllOnSubmit(formulaDeRacao.Itens.Where(c => c.IsSummary == false));
            dataContext.SubmitChanges();

            return Consulta(formulaDeRacao.Id);
        }

        public void Exclui(FormulaDeRacao formulaDeRacao)
        {
            AppDataContext dataContext = WorkingUnit.GetDb();

            // The formula is attached as unchanged and then marked for deletion. Only the formula
            // row is deleted here.
            dataContext.GetTable<FormulaDeRacao>().Attach(formulaDeRacao);
            dataContext.GetTable<FormulaDeRacao>().DeleteOnSubmit(formulaDeRacao);

            dataContext.SubmitChanges();
        }

    }
}
