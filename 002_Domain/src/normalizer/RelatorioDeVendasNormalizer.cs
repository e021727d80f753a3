/*
 * Passes a RelatorioDeVendasDTO's items through a Normalizer for seven pairs of item property
 * names: a value property and the property of the same name plus Key. Normalize stores each result
 * on its own DTO collection. Denormalize wraps the same items again and hands each collection back
 * with the pair that produced it. Both methods change the DTO in place and must list the same
 * pairs.
 */
using Domain.dto;

namespace Domain.normalizer
{
    public static class RelatorioDeVendasNormalizer
    {
        #region Métodos de extensão.

        /// <summary>
        /// Normaliza <seealso cref="RelatorioDeVendasDTO"/>.
        /// </summary>
        /// <param name="relatorio">Objeto a ser normalizado.</param>
        public static void Normalize(this RelatorioDeVendasDTO relatorio)
        {
            // The names are plain strings, so the compiler does not catch a renamed Item property.
            // The change must be made by hand both here and in Denormalize.
            var normalizer = new Normalizer<RelatorioDeVendasDTO.Item>(relatorio.Itens);
            relatorio.NaturezasDasOperacoes = normalizer.Normalize("NaturezaDaOperacao", "NaturezaDaOperacaoKey");
            relatorio.Empresas = normalizer.Normalize("NomeDaEmpresa", "NomeDaEmpresaKey");
            relatorio.Clientes = normalizer.Normalize("NomeDoCliente", "NomeDoClienteKey");
            relatorio.Contratos = normalizer.Normalize("NumeroDoContrato", "NumeroDoContratoKey");
            relatorio.UnidadesDeNegocios = normalizer.Normalize("NomeDaUnidadeDeNegocio", "NomeDaUnidadeDeNegocioKey");
            relatorio.UnidadesDeMedida = normalizer.Normalize("AbreviaturaDaUnidadeDeMedida", "AbreviaturaDaUnidadeDeMedidaKey");
            relatorio.Discriminacoes = normalizer.Normalize("Discriminacao", "DiscriminacaoKey");
        }

        /// <summary>
        /// Desnormaliza <seealso cref="RelatorioDeVendasDTO"/>.
        /// </summary>
        /// <param name="relatorio">Objeto a ser desnormalizado.</param>
        public static void Denormalize(this RelatorioDeVendasDTO relatorio)
        {
            // Each line mirrors one in Normalize. Every collection goes back with the exact pair
            // that filled it, so adding a field means adding a line in both methods.
            var normalizer = new Normalizer<RelatorioDeVendasDTO.Item>(relatorio.Itens);
            normalizer.Denormalize(relatorio.NaturezasDasOperacoes, "NaturezaDaOperacao", "NaturezaDaOperacaoKey");
            normalizer.Denormalize(relatorio.Empresas, "NomeDaEmpresa", "NomeDaEmpresaKey");
            normalizer.Denormalize(relatorio.Clientes, "NomeDoCliente", "NomeDoClienteKey");
            normalizer.Denormalize(relatorio.Contratos, "NumeroDoContrato", "NumeroDoContratoKey");
            normalizer.Denormalize(relatorio.UnidadesDeNegocios, "NomeDaUnidadeDeNegocio", "NomeDaUnidadeDeNegocioKey");
            normalizer.Denormalize(relatorio.UnidadesDeMedida, "AbreviaturaDaUnidadeDeMedida", "AbreviaturaDaUnidadeDeMedidaKey");
            normalizer.Denormalize(relatorio.Discriminacoes, "Discriminacao", "DiscriminacaoKey");
        }
        #endregion
    }
}
