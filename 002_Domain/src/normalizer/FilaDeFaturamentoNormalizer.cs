/*
 * Passes a FilaDeFaturamentoDTO's items through a Normalizer for twelve pairs of item property
 * names, each pairing a value property with the property of the same name plus Key. Normalize
 * stores the Normalizer's result for each pair on its own DTO collection. Denormalize hands each
 * collection back under the same pair, then copies each client's billing requirement flags onto
 * that client's items. Both methods change the DTO in place.
 */
using System.Linq;
using Domain.dto;

namespace Domain.normalizer
{
    public static class FilaDeFaturamentoNormalizer
    {
        #region Métodos de extensão.

        /// <summary>
        /// Normaliza <seealso cref="FilaDeFaturamentoDTO"/>.
        /// </summary>
        /// <param name="fila">Objeto a ser normalizado.</param>
        public static void Normalize(this FilaDeFaturamentoDTO fila)
        {
            // The pairs are plain strings, so the compiler does not catch a renamed Item property,
            // and each pair here must stay equal to its line in Denormalize.
            var normalizer = new Normalizer<FilaDeFaturamentoDTO.Item>(fila.Itens);
            fila.Empresas = normalizer.Normalize("NomeDaEmpresa", "NomeDaEmpresaKey");
            fila.Clientes = normalizer.Normalize("NomeDoCliente", "NomeDoClienteKey");
            fila.Sacados = normalizer.Normalize("NomeDoSacado", "NomeDoSacadoKey");
            fila.Origens = normalizer.Normalize("Origem", "OrigemKey");
            fila.Situacoes = normalizer.Normalize("Situacao", "SituacaoKey");
            fila.NotasDeEmpenho = normalizer.Normalize("NumeroDaNotaDeEmpenho", "NumeroDaNotaDeEmpenhoKey");
            fila.Dotacoes = normalizer.Normalize("NumeroDaDotacao", "NumeroDaDotacaoKey");
            fila.Departamentos = normalizer.Normalize("NomeDoDepartamento", "NomeDoDepartamentoKey");
            fila.Unidades = normalizer.Normalize("NomeDaUnidade", "NomeDaUnidadeKey");
            fila.CentrosDeCustos = normalizer.Normalize("NomeDoCentroDeCustos", "NomeDoCentroDeCustosKey");
            fila.NomesDeFornecedores = normalizer.Normalize("NomeDoFornecedor", "NomeDoFornecedorKey");
            fila.CnpjsDeFornecedores = normalizer.Normalize("CnpjDoFornecedor", "CnpjDoFornecedorKey");
        }

        /// <summary>
        /// Desnormaliza <seealso cref="FilaDeFaturamentoDTO"/>.
        /// </summary>
        /// <param name="fila">Objeto a ser desnormalizado.</param>
        public static void Denormalize(this FilaDeFaturamentoDTO fila)
        {
            // A fresh Normalizer over the same items. Each line gives back the collection that
            // Normalize filled, with the exact pair that filled it.
            var normalizer = new Normalizer<FilaDeFaturamentoDTO.Item>(fila.Itens);
            normalizer.Denormalize(fila.Empresas, "NomeDaEmpresa", "NomeDaEmpresaKey");
            normalizer.Denormalize(fila.Clientes, "NomeDoCliente", "NomeDoClienteKey");
            normalizer.Denormalize(fila.Sacados, "NomeDoSacado", "NomeDoSacadoKey");
            normalizer.Denormalize(fila.Origens, "Origem", "OrigemKey");
            normalizer.Denormalize(fila.Situacoes, "Situacao", "SituacaoKey");
            normalizer.Denormalize(fila.NotasDeEmpenho, "NumeroDaNotaDeEmpenho", "NumeroDaNotaDeEmpenhoKey");
            normalizer.Denormalize(fila.Dotacoes, "NumeroDaDotacao", "NumeroDaDotacaoKey");
            normalizer.Denormalize(fila.Departamentos, "NomeDoDepartamento", "NomeDoDepartamentoKey");
            normalizer.Denormalize(fila.Unidades, "NomeDaUnidade", "NomeDaUnidadeKey");
            normalizer.Denormalize(fila.CentrosDeCustos, "NomeDoCentroDeCustos", "NomeDoCentroDeCustosKey");
            normalizer.Denormalize(fila.NomesDeFornecedores, "NomeDoFornecedor", "NomeDoFornecedorKey");
            normalizer.Denormalize(fila.CnpjsDeFornecedores, "CnpjDoFornecedor", "CnpjDoFornecedorKey");

            // With no requirements list, the method stops after the twelve calls above, and every
            // item's Exige flags stay as they were.
            if (fila.RequisitosParaFaturamento == null)
            {
                return;
            }

            // Keyed by IdCliente. ToDictionary throws an ArgumentException if two entries share a
            // client id, before any item is changed.
            var requisitosParaFaturamentoPorCliente = fila.RequisitosParaFaturamento.ToDictionary(r => r.IdCliente);

            foreach (FilaDeFaturamentoDTO.Item item in fila.Itens)
            {
                // Items whose client has no entry keep their flags. For example, with requirements
                // only for client 7, an item of client 9 is left alone, and an item of client 7
                // gets all three of client 7's flags, overwriting its own.
                if (requisitosParaFaturamentoPorCliente.ContainsKey(item.IdCliente))
                {
                    var requisitosParaFaturamento = requisitosParaFaturamentoPorCliente[item.IdCliente];

                    item.ExigeNotaFiscalEmPdf = requisitosParaFaturamento.NotaFiscalEmPdf;

                    item.ExigeNotaFiscalEmXml = requisitosParaFaturamento.NotaFiscalEmXml;

                    item.ExigeRequisicaoDeServicoExterno = requisitosParaFaturamento.RequisicaoDeServicoExterno;
                }
            }
        }
        #endregion
    }
}
