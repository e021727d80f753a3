/*
 * Copies one ixverention origin from the business object onto its entity. Connection, billing and
 * accounting settings overwrite the stored values, but the three sequence counters can only grow.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class ParametrosDeIxverencaoDORNEVOAdapter : AdapterBase
    {
        /// <summary>
        /// Copies ixverention settings, including the connection credentials and the accounting
        /// accounts used when bills are created.
        /// </summary>
        public void Adapta(ParametrosDeIxverencaoJMKBO.Origem bo, OrigemDeIxverencaoEntity entity)
        {
            entity.Id = bo.Id;
            entity.IdCliente = bo.IdCliente;
            // Connection fields, Senha included, are copied verbatim with no transformation.
            entity.NomeDoBancoDeDados = bo.NomeDoBancoDeDados;
            entity.NomeDoServidor = bo.NomeDoServidor;
            entity.NomeDoUsuario = bo.NomeDoUsuario;
            entity.Porta = bo.Porta;
            entity.Senha = bo.Senha;
            entity.DiasVencimentoFaturas = bo.DiasVencimentoFaturas;
            entity.MetodoDeCalculoVencimentoFaturas = bo.MetodoDeCalculoVencimentoFaturas;
            entity.IdCentroDeCustos = bo.IdCentroDeCustos;
            entity.IdContaCreditoFornecedores = bo.IdContaCreditoFornecedores;
            entity.IdContaCreditoRebates = bo.IdContaCreditoRebates;
            entity.IdContaDebito = bo.IdContaDebito;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.IdContaDebitoValorNaoReembolsavel = bo.IdContaDebitoValorNaoReembolsavel;
            entity.IdCentroDeCustoValorNaoReembolsavel = bo.IdCentroDeCustoValorNaoReembolsavel;
            // Each counter keeps the larger of the incoming and stored values. For example, an
            // incoming 120 over a stored 150 leaves 150, and an incoming 160 gives 160, so an
            // older business object never lowers a counter.
            entity.NumeroDeOrcamentos = bo.NumeroDeOrcamentos>entity.NumeroDeOrcamentos ? bo.NumeroDeOrcamentos : entity.NumeroDeOrcamentos;
            entity.NumeroDeOrdensDeServico = bo.NumeroDeOrdensDeServico>entity.NumeroDeOrdensDeServico ? bo.NumeroDeOrdensDeServico : entity.NumeroDeOrdensDeServico;
            entity.NumeroDeTaxasAdm = bo.NumeroDeTaxasAdm>entity.NumeroDeTaxasAdm ? bo.NumeroDeTaxasAdm : entity.NumeroDeTaxasAdm;            
        }
    }
}
