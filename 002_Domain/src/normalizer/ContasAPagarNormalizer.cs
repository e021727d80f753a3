/*
 * Converts a payables DTO between a compact form and a full form. Normalize collects supplier
 * names and trade names by supplier id, assigns numeric keys to repeated text columns through
 * Normalizer<T>, turns dates into day counts since DateTime.MinValue and can drop observations.
 * Denormalize reverses this: it writes the texts back from the lookup lists, rebuilds the dates
 * and composes the supplier label. Denormalize relies on the key properties and lookup lists that
 * Normalize filled, and a key only means something alongside the list it came with.
 */
using Domain.dto;
using Domain.vo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.normalizer
{
    public static class ContasAPagarNormalizer
    {
        /// <summary>
        /// When observacoesVisiveis is false, Observacoes is cleared on every item, and Denormalize
        /// cannot bring it back.
        /// </summary>
        public static void Normalize(this ContasAPagarDTO contasAPagar, bool observacoesVisiveis)
        {
            // Both maps are keyed by IdFornecedor. The first name seen for an id wins, so later
            // items with the same id and a different name do not change the entry.
            var fornecedores = new Dictionary<int, GenericoVO>();
            var fornecedoresFantasia = new Dictionary<int, GenericoVO>();

            foreach (var item in contasAPagar.Itens)
            {
                if (!fornecedores.ContainsKey(item.IdFornecedor))
                    fornecedores.Add(item.IdFornecedor, new GenericoVO(item.IdFornecedor, item.NomeDoFornecedor));

                if (!fornecedoresFantasia.ContainsKey(item.IdFornecedor))
                    fornecedoresFantasia.Add(item.IdFornecedor, new GenericoVO(item.IdFornecedor, item.NomeFantasiaDoFornecedor));

                // Whole days since DateTime.MinValue: a date one day after MinValue gives 1.
                // Because .Days truncates, the time of day is lost, and Denormalize restores
                // midnight.
                item.DataVencimentoInt = item.DataVencimento.Subtract(DateTime.MinValue).Days;
                // Null dates stay null, so the int fields carry the same optionality as the dates.
                item.DataEmissaoInt = item.DataEmissao == null ? (int?)null : item.DataEmissao.Value.Subtract(DateTime.MinValue).Days;
                item.DataDoUltimoPagamentoInt = item.DataDoUltimoPagamento == null ? (int?)null : item.DataDoUltimoPagamento.Value.Subtract(DateTime.MinValue).Days;

                item.Observacoes = observacoesVisiveis ? item.Observacoes : null;
            }

            // Each call below numbers the distinct non-null values of one column from 1, in order
            // of first appearance, and writes that number into the matching Key property of each
            // item.
            Normalizer<ContasAPagarDTO.Item> normalizer = new Normalizer<ContasAPagarDTO.Item>(contasAPagar.Itens);

            contasAPagar.Empresas = normalizer.Normalize("NomeDaEmpresa", "NomeDaEmpresaKey");
            contasAPagar.UnidadesDeNegocio = normalizer.Normalize("NomeDaUnidadeDeNegocio", "NomeDaUnidadeDeNegocioKey");
            contasAPagar.Moedas = normalizer.Normalize("NomeDaMoeda", "NomeDaMoedaKey");
            contasAPagar.Tipos = normalizer.Normalize("Tipo", "TipoKey");
            contasAPagar.Contabilizacoes = normalizer.Normalize("Contabilizacao", "ContabilizacaoKey");
            contasAPagar.FormasDeCobranca = normalizer.Normalize("FormaDeCobranca", "FormaDeCobrancaKey");
            contasAPagar.Tags1 = normalizer.Normalize("Tag1", "Tag1Key");
            contasAPagar.Tags2 = normalizer.Normalize("Tag2", "Tag2Key");
            contasAPagar.SituacoesDoCodigoDeBarras = normalizer.Normalize("SituacaoDoCodigoDeBarras", "SituacaoDoCodigoDeBarrasKey");
            // Denormalize looks suppliers up by Id, so the order of these lists does not matter.
            contasAPagar.NomesDosFornecedores = fornecedores.Values.ToList();
            contasAPagar.NomesFantasiaDosFornecedores = fornecedoresFantasia.Values.ToList();
        }

        /// <summary>
        /// Every list used here must be non-null and have unique Ids, because
        /// Normalizer.Denormalize builds a dictionary from it and would throw otherwise.
        /// </summary>
        public static void Denormalize(this ContasAPagarDTO contasAPagar)
        {
            var normalizer = new Normalizer<ContasAPagarDTO.Item>(contasAPagar.Itens);
            // IdFornecedor serves as the key itself, so items whose supplier id is 0 are skipped
            // and keep their current names.
            normalizer.Denormalize(contasAPagar.NomesDosFornecedores, "NomeDoFornecedor", "IdFornecedor");
            normalizer.Denormalize(contasAPagar.NomesFantasiaDosFornecedores, "NomeFantasiaDoFornecedor", "IdFornecedor"); 
            normalizer.Denormalize(contasAPagar.Empresas, "NomeDaEmpresa", "NomeDaEmpresaKey");
            normalizer.Denormalize(contasAPagar.UnidadesDeNegocio, "NomeDaUnidadeDeNegocio", "NomeDaUnidadeDeNegocioKey");
            normalizer.Denormalize(contasAPagar.Moedas, "NomeDaMoeda", "NomeDaMoedaKey");
            normalizer.Denormalize(contasAPagar.Tipos, "Tipo", "TipoKey");
            normalizer.Denormalize(contasAPagar.Contabilizacoes, "Contabilizacao", "ContabilizacaoKey");
            normalizer.Denormalize(contasAPagar.FormasDeCobranca, "FormaDeCobranca", "FormaDeCobrancaKey");
            normalizer.Denormalize(contasAPagar.Tags1, "Tag1", "Tag1Key");
            normalizer.Denormalize(contasAPagar.Tags2, "Tag2", "Tag2Key");
            normalizer.Denormalize(contasAPagar.SituacoesDoCodigoDeBarras, "SituacaoDoCodigoDeBarras", "SituacaoDoCodigoDeBarrasKey");

            foreach (var item in contasAPagar.Itens)
            {
                // This runs after the names are restored, so it uses the restored name; for
                // example, name X with id 42 gives "X (42)".
                item.NomeECodigoDoFornecedor = string.Format("{0} ({1})", item.NomeDoFornecedor, item.IdFornecedor);

                // AddDays inverts the day count from Normalize: a count of 1 gives one day after
                // MinValue, at midnight.
                item.DataVencimento = DateTime.MinValue.AddDays(item.DataVencimentoInt);
                item.DataEmissao = item.DataEmissaoInt == null ? (DateTime?)null : DateTime.MinValue.AddDays(item.DataEmissaoInt.Value);
                item.DataDoUltimoPagamento = item.DataDoUltimoPagamentoInt == null ? (DateTime?)null : DateTime.MinValue.AddDays(item.DataDoUltimoPagamentoInt.Value);
            }
        }
    }
}
