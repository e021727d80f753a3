namespace Domain.adapter
{
    using Domain.dto;

    using Domain.entity;
    using Domain.vo;

    /// <summary>
    /// Adaptador de objetos de conta a pagar.
    /// </summary>
    public class ContaAPagarAdapter : AdapterBase
    {
        /// <summary>
        /// Adapta os dados da conta a pagar para um objeto DTO de conta a pagar.
        /// </summary>
        public void Adapta(ContaAPagar entity, ContasAPagarDTO.Item dto)
        {
            dto.Contabilizacao = entity.Contabilizacao;
            dto.DataDoUltimoPagamento = entity.DataDoUltimoPagamento;
            dto.DataEmissao = entity.DataEmissao;
            dto.DataVencimento = entity.DataVencimento;
            dto.FormaDeCobranca = entity.FormaDeCobranca;
            dto.Id = entity.Id;
            dto.IdAnoAgricola = entity.IdAnoAgricola;
            dto.IdEmpresa = entity.IdEmpresa;
            dto.IdFornecedor = entity.IdFornecedor;
            dto.IdMoeda = entity.IdMoeda;
            // When the foreign-currency document is loaded its exchange status wins over the
            // stored id.
            dto.IdSituacaoDoCambio = entity.DocumentoEmMoedaEstrangeira == null ? entity.IdSituacaoDoCambio : entity.DocumentoEmMoedaEstrangeira.SituacaoDoCambio.Id;
            // The name is taken from the value chosen above, so id and name always match.
            // Zero means not applicable.
            dto.NomeDaSituacaoDoCambio = dto.IdSituacaoDoCambio == 0 ? SituacaoDeCambio.NaoSeAplica.Nome : SituacaoDeCambio.Situacao(dto.IdSituacaoDoCambio).Nome;
            dto.NomeDaEmpresa = entity.NomeDaEmpresa;
            dto.NomeDaMoeda = entity.NomeDaMoeda;
            dto.NomeECodigoDoFornecedor = entity.NomeECodigoDoFornecedor;
            dto.NomeFantasiaDoFornecedor = entity.NomeFantasiaDoFornecedor;
            dto.NomeDaUnidadeDeNegocio = entity.NomeDaUnidadeDeNegocio;
            dto.NumeroDocumento = entity.NumeroDocumento;
            dto.NumeroDoPedido = entity.NumeroDoPedido;
            dto.NumeroParcela = entity.NumeroParcela;
            dto.Observacoes = entity.Observacoes;
            dto.SaldoAPagar = entity.SaldoAPagar;
            dto.SaldoDeAdiantamentos = entity.SaldoDeAdiantamentos;
            dto.Tag1 = entity.Tag1;
            dto.Tag2 = entity.Tag2;
            dto.Tipo = entity.Tipo;
            dto.Valor = entity.Valor;
            dto.ValorPago = entity.ValorPago;
            dto.ValorPrincipalPago = entity.ValorPrincipalPago;
            dto.ValorPrincipal = entity.ValorPrincipal;
            dto.ValorTotalEmMoedaEstrangeira = entity.ValorTotalEmMoedaEstrangeira;
        }

        /// <summary>
        /// Adapta os dados da conta a pagar para um objeto DTO usado em ixverenções.
        /// </summary>
        public void Adapta(ContaAPagar entity, ContasAPagarParaIxverencaoDTO.Item dto)
        {
            dto.DataDoUltimoPagamento = entity.DataDoUltimoPagamento;
            dto.DataEmissao = entity.DataEmissao;
            dto.DataVencimento = entity.DataVencimento;
            dto.Id = entity.Id;
            dto.NumeroDocumento = entity.NumeroDocumento;
            dto.NumeroParcela = entity.NumeroParcela;
            dto.Tipo = entity.Tipo;
            dto.Valor = entity.Valor;
            dto.ValorIxverendo = entity.ValorIxverendo;
        }
    }
}
