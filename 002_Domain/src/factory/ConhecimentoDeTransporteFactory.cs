/*
 * Builds a transport-document business object from a purchase note by copying the note's net
 * weight and spreading the item values over accounting classification lines. The two overloads
 * apply the same rules, one to a supplier-note object and one to a purchase-note DTO. Each starts
 * from a fresh classification and uses its first line to collect every item not sent to stock,
 * while each stock item gets its own line on its stock account. The collecting line is removed
 * when it totals zero; otherwise it gets the expense account and cost centre passed in.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;

namespace Domain.factory
{
    public class ConhecimentoDeTransporteFactory
    {
        /// <summary>
        /// For example, an item of 100 bound for "Estoque" with a stock item, plus items of 30 and
        /// 20 bound elsewhere, give a stock-account line of 100 and a first line of 50 on
        /// idContaContabilDespesa.
        /// </summary>
        public ConhecimentoDeTransporteBO Cria(NotaFiscalDeFornecedorBO nota, int? idContaContabilDespesa, int? idCentroDeCustos)
        {
            var conhecimento = new ConhecimentoDeTransporteBO();
            conhecimento.PesoBruto = nota.PesoLiquido;
            conhecimento.PesoLiquido = nota.PesoLiquido;
            conhecimento.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria();

            // With no items the classification is returned as created, so its first line is
            // neither removed nor given the expense account.
            if (!nota.Itens.Any())
                return conhecimento;

            // The first line created by the classification factory serves as the running total for
            // items that are not stock.
            var itemDeServico = conhecimento.ClassificacaoContabil.Itens[0];
            foreach (var item in nota.Itens)
            {
                // The comparison is exact and case-sensitive, and an item flagged "Estoque"
                // without a stock item still goes to the collecting line.
                if (item.Destino != "Estoque" || item.ItemDeEstoque == null)
                {
                    itemDeServico.Valor += item.Valor;
                    continue;
                }

                // This requires the stock item's group and that group's stock account to be set.
                var contaContabil = item.ItemDeEstoque.Grupo.ContaDeEstoque;
                var itemDeDespesa = new ClassificacaoContabilBO.Item();
                itemDeDespesa.IdContaContabil = contaContabil.Id;
                itemDeDespesa.Valor = item.Valor;
                conhecimento.ClassificacaoContabil.Itens.Add(itemDeDespesa);
            }

            // A note made up only of stock items therefore ends with stock lines alone.
            if (itemDeServico.Valor == 0)
                conhecimento.ClassificacaoContabil.Itens.Remove(itemDeServico);
            else
            {
                itemDeServico.IdContaContabil = idContaContabilDespesa;
                itemDeServico.IdCentroDeCustos = idCentroDeCustos;
            }

            return conhecimento;
        }

        /// <summary>
        /// This follows the same rules as the overload above, but the DTO carries the stock item id
        /// and the stock account id directly, so no object graph is walked.
        /// </summary>
        public ConhecimentoDeTransporteBO Cria(NotaFiscalDeCompraDTO nota, int? idContaContabilDespesa, int? idCentroDeCustos)
        {
            var conhecimento = new ConhecimentoDeTransporteBO();
            conhecimento.PesoBruto = nota.PesoLiquido;
            conhecimento.PesoLiquido = nota.PesoLiquido;
            conhecimento.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria();

            if (!nota.Itens.Any())
                return conhecimento;

            var itemDeServico = conhecimento.ClassificacaoContabil.Itens[0];
            foreach (var item in nota.Itens)
            {
                // Here the stock test is on IdItem having a value rather than on a loaded stock
                // item.
                if (item.Destino != "Estoque" || !item.IdItem.HasValue)
                {
                    itemDeServico.Valor += item.Valor;
                    continue;
                }
                
                var itemDeDespesa = new ClassificacaoContabilBO.Item();
                itemDeDespesa.IdContaContabil = item.IdContaEstoque;
                itemDeDespesa.Valor = item.Valor;
                conhecimento.ClassificacaoContabil.Itens.Add(itemDeDespesa);
            }

            if (itemDeServico.Valor == 0)
                conhecimento.ClassificacaoContabil.Itens.Remove(itemDeServico);
            else
            {
                itemDeServico.IdContaContabil = idContaContabilDespesa;
                itemDeServico.IdCentroDeCustos = idCentroDeCustos;
            }

            return conhecimento;
        }
    }
}
