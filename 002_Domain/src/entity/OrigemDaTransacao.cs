namespace Domain.entity {
	/// <summary>
	/// Indica a origem de uma transação (criação ou edição).
	/// </summary>
	public enum OrigemDaTransacao {

		/// <summary>
		/// A origem da transação não foi definida.
		/// </summary>
		NAO_DEFINIDA,
		/// <summary>
		/// Values are implicit and follow declaration order, so inserting or reordering members
		/// changes the stored numbers.
		/// </summary>
		EDICAO_CONTA_A_PAGAR,
		EDICAO_CONTA_A_RECEBER,
		EDICAO_MOVIMENTACAO_FINANCEIRA,
		RECEBIMENTO_CONTA_A_RECEBER,
		TRANSFERENCIA_ENTRE_CONTAS,
		ORDENS_DE_COMPRA,
        AJUSTE_DE_ESTOQUE,
        NOTA_FISCAL_DE_FORNECEDOR,
		REQUISICAO_DE_MATERIAIS,
		ROMANEIO,
		ADIANTAMENTO, 
		MOVIMENTO_DE_ESTOQUE,
		RATEIO,
		AbastecimentoDeVeiculo,
		Baixa,
		SAIDA_CONTA_BANCARIA,
		TRANSFERENCIA_CLIENTE_FORNECEDOR
	}
}
