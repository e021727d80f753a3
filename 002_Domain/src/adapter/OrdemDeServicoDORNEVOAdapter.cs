/*
 * Maps a service order read through OrdemDeServicoJMKBO, and each of its budgets, onto the DORNEVO
 * entities. The order overload copies every field straight across. The budget overload takes the
 * client's CNPJ from an argument, while the supplier CNPJ, ids, number and values come from the
 * Orcamento object.
 */
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using Domain.dto;

namespace Domain.adapter
{
    public class OrdemDeServicoDORNEVOAdapter : AdapterBase
    {
        /// <summary>
        /// Copies a service order from the ixverention into its stored record, including the six
        /// CNPJs, the names, the totals and the contract discounts for parts and services.
        /// </summary>
        public void Adapta (OrdemDeServicoJMKBO bo, OrdemDeServicoDORNEVOEntity entity)
        {
            // The amounts are stored as given; ValorTotal is not recomputed from ValorDasPecas,
            // ValorDosServicos or the contract discounts.
            entity.CnpjDaUnidade = bo.CnpjDaUnidade;
            entity.CnpjDoCentroDeCustos = bo.CnpjDoCentroDeCustos;
            entity.CnpjDoCliente = bo.CnpjDoCliente;
            entity.CnpjDoDepartamento = bo.CnpjDoDepartamento;
            entity.CnpjDoOrgaoDoEmpenho = bo.CnpjDoOrgaoDoEmpenho;
            entity.CnpjDoOrgaoUsuario = bo.CnpjDoOrgaoUsuario;
            entity.DataDeFaturamento = bo.DataDeFaturamento;
            entity.Id = bo.Id;
            entity.NumeroDaDotacao = bo.NumeroDaDotacao;
            entity.NumeroDaNotaDeEmpenho = bo.NumeroDaNotaDeEmpenho;
            entity.NumeroDaOS = bo.NumeroDaOS;
            entity.ValorDasPecas = bo.ValorDasPecas;
            entity.ValorDosServicos = bo.ValorDosServicos;
            entity.ValorTotal = bo.ValorTotal;
            entity.Sequencia = bo.Sequencia;
            entity.SituacaoOS = bo.SituacaoOS;
            entity.NomeOrgao = bo.NomeOrgao;
            entity.NomeDepartamento = bo.NomeDepartamento;
            entity.NomeUnidade = bo.NomeUnidade;
            entity.NomeCentroDeCusto = bo.NomeCentroDeCusto;
            entity.PlacaOuIdentificacao = bo.PlacaOuIdentificacao;
            entity.ValorDescontoContratualPecas = bo.ValorDescontoContratualPecas;
            entity.ValorDescontoContratualServicos = bo.ValorDescontoContratualServicos;
        }

        /// <summary>
        /// IdOrdem and NumeroDaOS come from the Orcamento object, so the budget's link to its order
        /// rests on values the object already carries; no timestamp is copied.
        /// </summary>
        public void Adapta (OrdemDeServicoJMKBO.Orcamento bo, OrcamentoDORNEVOEntity entity, string cnpjDoCliente)
        {
            entity.CnpjDoCliente = cnpjDoCliente;
            entity.CnpjDoFornecedor = bo.CnpjDoFornecedor;
            entity.Id = bo.Id;
            entity.IdOrdem = bo.IdOrdem;
            entity.NumeroDaOS = bo.NumeroDaOS;
            entity.NumeroDoOrcamento = bo.NumeroDoOrcamento;
            entity.Sequencia = bo.Sequencia;
            entity.ValorDasPecas = bo.ValorDasPecas;
            entity.ValorDosServicos = bo.ValorDosServicos;
            entity.ValorTotal = bo.ValorTotal;
        }
    }
}
