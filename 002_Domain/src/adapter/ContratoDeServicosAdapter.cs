namespace Domain.adapter
{
    using System;

    using Domain.bo;
    using Domain.dto;
    using Domain.entity;

    /// <summary>
    /// Adaptador para contratos de serviços.
    /// </summary>
    public class ContratoDeServicosAdapter : AdapterBase
    {
        /// <summary>
        /// Adapta os dados de um contrato a partir de um contrato de serviços do
        /// domínio do faturamento, ou seja, <c>Domain.bo.ContratoDeServicos</c>.
        /// </summary>
        /// <param name="contrato">
        /// O contrato do domínio de faturamento.
        /// </param>
        /// <param name="entity">
        /// O contrato na forma de um objeto de persistência.
        /// </param>
        public void Adapta(ContratoDeServicos contrato, ContratoDeServicosEntity entity)
        {
            // Ixverention contracts skip the row version check, so they can overwrite a record
            // whatever its current version.
            if (!contrato.Ixverencao)
            {
                this.Copia(contrato.TimeStamp, entity.TimeStamp);
            }

            entity.Ativo = contrato.Ativo;
            entity.DataContratacao = contrato.DataContratacao;
            entity.DataInicio = contrato.DataInicio;
            entity.DataTermino = contrato.DataTermino;
            entity.Id = contrato.Id;
            entity.IdCliente = contrato.IdCliente;
            entity.IdUnidadeDeNegocio = contrato.IdUnidadeDeNegocio;
            entity.IdEmpresa = contrato.IdEmpresa;
            entity.NumeroContrato = contrato.NumeroContrato;
            entity.Observacao = contrato.Observacao;
            entity.IdRepresentante = contrato.IdRepresentante;
            entity.NomeDoProjeto = contrato.NomeDoProjeto;
            entity.SituacaoDoProjeto = contrato.SituacaoDoProjeto;
            entity.NomeDoIndiceDeReajuste = contrato.NomeDoIndiceDeReajuste;
            entity.DataDoUltimoReajuste = contrato.DataDoUltimoReajuste;
            entity.FormaDeCobranca = contrato.FormaDeCobranca;
        }

        /// <summary>
        /// Adapta os dados do contrato de serviços para uma forma de representação
        /// utilizada na consulta de dados de contrato (ContratoDeServicosDTO).
        /// </summary>
        /// <param name="contrato">
        /// O contrato no formato utilizado no domínio de faturamento (bo).
        /// </param>
        /// <param name="dto">
        /// O objeto de transferência de dados que receberá os dados do contrato.
        /// </param>
        public void Adapta(ContratoDeServicos contrato, ContratoDeServicosDTO dto)
        {
            dto.Ativo = contrato.Ativo;
            dto.DataContratacao = contrato.DataContratacao;
            dto.DataInicio = contrato.DataInicio;
            dto.DataTermino = contrato.DataTermino;
            dto.Id = contrato.Id;
            dto.IdUnidadeDeNegocio = contrato.IdUnidadeDeNegocio;
            dto.IdEmpresa = contrato.IdEmpresa;
            dto.NumeroContrato = contrato.NumeroContrato;
            dto.NomeDoProjeto = contrato.NomeDoProjeto;
            dto.SituacaoDoProjeto = contrato.SituacaoDoProjeto;
            dto.NomeDoIndiceDeReajuste = contrato.NomeDoIndiceDeReajuste;
            dto.DataDoUltimoReajuste = contrato.DataDoUltimoReajuste;
            dto.FormaDeCobranca = contrato.FormaDeCobranca;
            dto.FormaDeRemuneracao = contrato.FormaDeRemuneracao;
            dto.IdCliente = contrato.IdCliente;
            dto.IdRepresentante = contrato.IdRepresentante;
            dto.Valor = contrato.Valor;
            dto.ValorFaturado = contrato.ValorFaturado;
            dto.ValorRecebido = contrato.ValorRecebido;
        }

        /// <summary>
        /// Adapta um item do contrato de serviços.
        /// </summary>
        /// <param name="contrato">
        /// O contrato obtido a partir do domínio de faturamento.
        /// </param>
        /// <param name="item">
        /// O item do contrato obtido a partir do domínio de faturamento.
        /// </param>
        /// <param name="entity">
        /// O item do contrato no formato de entidade de persistência.
        /// </param>
        public void Adapta(ContratoDeServicos contrato, ContratoDeServicos.Item item, ItemDeContratoDeServicosEntity entity)
        {
            // Same rule as for the contract: ixverention calls do not carry or copy a row version.
            if (!contrato.Ixverencao)
            {
                this.Copia(item.TimeStamp, entity.TimeStamp);
            }

            entity.DescricaoParaNF = item.DescricaoParaNF;
            entity.DiaDeVencimento = item.DiaDeVencimento;
            entity.FormaDeRemuneracao = item.FormaDeRemuneracao;
            entity.IdServico = item.IdServico;
            entity.ValorTotal = item.ValorTotal;
            entity.Comissao = item.Comissao;
            entity.VencimentoPrimeiraFatura = item.VencimentoPrimeiraFatura;
            entity.IdSacado = item.IdSacado;
            entity.IdContaDeReceita = item.IdContaDeReceita;
        }

        /// <summary>
        /// Adapta os dados de uma parcela de item de contrato de serviços.
        /// </summary>
        /// <param name="contrato">
        /// O contrato a que o item pertence.
        /// </param>
        /// <param name="item">
        /// O item.
        /// </param>
        /// <param name="parcela">
        /// A parcela que será adaptada.
        /// </param>
        /// <param name="entity">
        /// O objeto de persistência que receberá os dados da parcela.
        /// </param>
        public void Adapta(ContratoDeServicos contrato, ContratoDeServicos.Item item, ContratoDeServicos.Parcela parcela, FaturavelEntity entity)
        {
            if (parcelaFoiAlterada(parcela, entity) && entity.Situacao == "Faturado")
            {
                throw new Exception("Parcelas faturadas não podem ser alteradas!");
            }

            if (parcelaFoiAlterada(parcela, entity) && entity.Situacao == "Compensado")
            {
                throw new Exception("Parcelas recebidas em faturamento antecipado não podem ser alteradas!");
            }

            // New instalments coming from ixverention start awaiting authorization instead of
            // taking the incoming status.
            if (contrato.Ixverencao && parcela.Id == 0)
            {
                entity.Situacao = "Aguardando autorização";
            }

            // Only non-ixverention calls set status from the instalment; an existing ixverention
            // instalment keeps its stored status.
            if (!contrato.Ixverencao)
            {
                this.Copia(parcela.TimeStamp, entity.TimeStamp);
                entity.Situacao = parcela.Situacao;
            }

            entity.DataDeVencimento = parcela.DataDeVencimento;
            entity.ValorTotal = parcela.Valor;
            // The billing description comes from the item's invoice text, so every instalment of
            // an item shares it.
            entity.Descricao = item.DescricaoParaNF;
            entity.IdCliente = contrato.IdCliente;
            entity.IdSacado = item.IdSacado;
            entity.IdEmpresa = contrato.IdEmpresa;
        }

        /// <summary>
        /// Compares only due date and amount; a new, empty entity usually differs, but its status
        /// is not a blocked one, so the checks above pass.
        /// </summary>
        private bool parcelaFoiAlterada(ContratoDeServicos.Parcela parcela, FaturavelEntity entity)
        {
            return parcela.DataDeVencimento != entity.DataDeVencimento || parcela.Valor != entity.ValorTotal;
        }
    }
}
