/*
 * Builds ClassificacaoContabilBO objects, each a list of items that tie an amount to an accounting
 * account, cost center, client/supplier and business unit. The overloads fall into four groups.
 * Some start from nothing or from a fixed value and account. Some copy journal-entry lines. One
 * merges several classifications into a single item that keeps only the attributes they share. One
 * spreads a new total over a base classification in the same proportions. Every overload except
 * the proportional one allocates a fresh Itens list; that one works on a clone obtained from
 * Clona.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace Domain.factory
{
    public class ClassificacaoContabilFactory
    {
        /// <summary>
        /// Returns a classification holding one blank item, so the caller always has a row to fill.
        /// </summary>
        public ClassificacaoContabilBO Cria()
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            var item = new ClassificacaoContabilBO.Item();
            classificacao.Itens.Add(item);
            return classificacao;
        }

        public ClassificacaoContabilBO Cria(decimal valor)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            var item = new ClassificacaoContabilBO.Item();
            item.Valor = valor;
            classificacao.Itens.Add(item);
            return classificacao;
        }

        public ClassificacaoContabilBO Cria(int idContaContabil, decimal valor)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            var item = new ClassificacaoContabilBO.Item();
            item.Valor = valor;
            item.IdContaContabil = idContaContabil;
            classificacao.Itens.Add(item);
            return classificacao;
        }

        /// <summary>
        /// Each entry line becomes one item. The business unit is kept only when the line has no
        /// cost center. The value is the debit when present, otherwise the credit: ValorDebito null
        /// with ValorCredito 50 gives 50. If both are null, the cast throws
        /// InvalidOperationException. An empty input gives an empty Itens list.
        /// </summary>
        public ClassificacaoContabilBO Cria(IEnumerable<LancamentoContabilBO.Partida> partidas)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            foreach (var partida in partidas)
            {
                var item = new ClassificacaoContabilBO.Item();
                item.IdCentroDeCustos = partida.IdCentroDeCustos;
                item.IdClienteFornecedor = partida.IdClienteFornecedor;
                item.IdContaContabil = partida.IdContaContabil;
                item.IdUnidadeDeNegocio = partida.IdCentroDeCustos == null ? partida.IdUnidadeDeNegocios : null;
                item.Valor = partida.ValorDebito == null ? (decimal)partida.ValorCredito : (decimal)partida.ValorDebito;
                classificacao.Itens.Add(item);
            }
            return classificacao;
        }

        /// <summary>
        /// Single-line version of the mapping above; it yields a classification with exactly one
        /// item.
        /// </summary>
        public ClassificacaoContabilBO Cria(LancamentoContabilBO.Partida partida)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            var item = new ClassificacaoContabilBO.Item();
            item.IdCentroDeCustos = partida.IdCentroDeCustos;
            item.IdClienteFornecedor = partida.IdClienteFornecedor;
            item.IdContaContabil = partida.IdContaContabil;
            item.IdUnidadeDeNegocio = partida.IdCentroDeCustos == null ? partida.IdUnidadeDeNegocios : null;
            item.Valor = partida.ValorDebito == null ? (decimal)partida.ValorCredito : (decimal)partida.ValorDebito;
            classificacao.Itens.Add(item);
            return classificacao;
        }

        /// <summary>
        /// Same mapping as for the entries above, but the value comes straight from Valor.
        /// </summary>
        public ClassificacaoContabilBO Cria(IEnumerable<PartidaContabil> partidas)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            foreach (var partida in partidas)
            {
                var item = new ClassificacaoContabilBO.Item();
                item.IdCentroDeCustos = partida.IdCentroDeCusto;
                item.IdClienteFornecedor = partida.IdClienteFornecedor;
                item.IdContaContabil = partida.IdContaContabil;
                item.IdUnidadeDeNegocio = partida.IdCentroDeCusto == null ? partida.IdUnidadeDeNegocio : null;
                item.Valor = partida.Valor;
                classificacao.Itens.Add(item);
            }
            return classificacao;
        }

        /// <summary>
        /// Produces one item carrying valor. Account, cost center and business unit are copied only
        /// when every base item agrees on them, a shared null included. For example, accounts 10
        /// and 10 with cost centers 3 and 7 give account 10 and cost center null. Client/supplier
        /// is never set. With no base items, each Distinct count is 0, so every attribute stays
        /// null and First is not reached.
        /// </summary>
        public ClassificacaoContabilBO Cria(IEnumerable<ClassificacaoContabilBO> classificacoesBase, decimal valor)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            var itemVazio = new ClassificacaoContabilBO.Item() { Valor = valor };
            classificacao.Itens.Add(itemVazio);
            var itensBase = new List<ClassificacaoContabilBO.Item>();
            foreach (var classificacaoBase in classificacoesBase)
            {
                // Classifications with a null or empty Itens list contribute nothing, rather than
                // failing AddRange.
                if ((classificacaoBase.Itens != null) && classificacaoBase.Itens.Any())
                    itensBase.AddRange(classificacaoBase.Itens);
            }
            itemVazio.IdContaContabil = itensBase.Select(i => i.IdContaContabil).Distinct().Count() == 1 ? itensBase.First().IdContaContabil : null;
            itemVazio.IdCentroDeCustos = itensBase.Select(i => i.IdCentroDeCustos).Distinct().Count() == 1 ? itensBase.First().IdCentroDeCustos : null;
            itemVazio.IdUnidadeDeNegocio = itensBase.Select(i => i.IdUnidadeDeNegocio).Distinct().Count() == 1 ? itensBase.First().IdUnidadeDeNegocio : null;
            return classificacao;
        }

        /// <summary>
        /// Spreads valor over the base's items in the base's proportions, working on a clone so the
        /// base is left unchanged.
        /// </summary>
        public ClassificacaoContabilBO Cria(ClassificacaoContabilBO classificacaoBase, decimal valor)
        {
            var clone = classificacaoBase.Clona();
            // A zero total has no proportions to apply, and returning here also avoids dividing by
            // zero below; a single item still takes the value in the next step.
            if (clone.ValorTotal == 0 && (clone.Itens == null || clone.Itens.Count != 1))
                return clone;
            // With a single item, proportions do not matter; it receives the whole value even when
            // the base total is zero.
            if (clone.Itens.Count == 1)
            {
                clone.Itens[0].Valor = valor;
                return clone;
            }
            // Base and clone are indexed in step, which relies on Clona keeping the same item
            // count and order. Items of 30 and 70 (total 100) spread over valor 50 give 15 and 35.
            // Three items of 1 spread over 100 give 33.33 each (99.99), and the target total is
            // then handed to CorrigeDiferencaDeArredondamento.
            for (var i = 0; i < classificacaoBase.Itens.Count; i++)
            {
                var itemBase = classificacaoBase.Itens[i];
                var item = clone.Itens[i];
                var valorProporcionalDoItem = itemBase.Valor / classificacaoBase.ValorTotal;
                item.Valor = Math.Round(valor * valorProporcionalDoItem, 2);
            }
            clone.CorrigeDiferencaDeArredondamento(valor);
            return clone;
        }

        /// <summary>
        /// Same mapping as for a single entry line, but the value is supplied instead of being read
        /// from debit or credit.
        /// </summary>
        public ClassificacaoContabilBO Cria(LancamentoContabilBO.Partida partidaBase, decimal valor)
        {
            var classificacao = new ClassificacaoContabilBO();
            classificacao.Itens = new List<ClassificacaoContabilBO.Item>();
            var item = new ClassificacaoContabilBO.Item();
            item.IdCentroDeCustos = partidaBase.IdCentroDeCustos;
            item.IdClienteFornecedor = partidaBase.IdClienteFornecedor;
            item.IdContaContabil = partidaBase.IdContaContabil;
            item.IdUnidadeDeNegocio = partidaBase.IdCentroDeCustos == null ? partidaBase.IdUnidadeDeNegocios : null;
            item.Valor = valor;
            classificacao.Itens.Add(item);
            return classificacao;
        }
    }
}
