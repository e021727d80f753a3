/*
 * Fills a ContaAReceberProxy from a ContaAReceber entity, copying its dates, ids, document
 * numbers, balances and amounts unchanged and resolving the exchange situation from its name.
 */
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class ContaAReceberAdapter : AdapterBase
    {
        public void Adapta (ContaAReceber entity, ContaAReceberProxy proxy)
        {
            proxy.DataDoUltimoRecebimento = entity.DataDoUltimoRecebimento;
            proxy.DataEmissao = entity.DataEmissao;
            proxy.DataVencimento = entity.DataVencimento;
            proxy.Id = entity.Id;
            proxy.IdCliente = entity.IdCliente;
            proxy.IdEmpresa = entity.IdEmpresa;
            proxy.IdFatura = entity.IdFatura;
            proxy.IdMoeda = entity.IdMoeda;
            // The exchange situation is looked up by name through SituacaoDeCambio.Situacao. If no
            // match comes back, the id becomes 0; otherwise it takes the match's Id.
            proxy.IdSituacaoDoCambio = Domain.vo.SituacaoDeCambio.Situacao(entity.NomeDaSituacaoDoCambio)==null? 0 : Domain.vo.SituacaoDeCambio.Situacao(entity.NomeDaSituacaoDoCambio).Id;
            proxy.IdUnidadeDeNegocio = entity.IdUnidadeDeNegocio;
            // The proxy also stores the looked-up object itself, so when no name matches,
            // SituacaoDoCambio is null while IdSituacaoDoCambio is 0.
            proxy.SituacaoDoCambio = Domain.vo.SituacaoDeCambio.Situacao(entity.NomeDaSituacaoDoCambio);
            proxy.NomeDaUnidadeDeNegocio = entity.NomeDaUnidadeDeNegocio;
            proxy.NossoNumero = entity.NossoNumero;
            proxy.NumeroDocumento = entity.NumeroDocumento;
            proxy.NumeroParcela = entity.NumeroParcela;
            proxy.NumerosDosContratos = entity.NumerosDosContratos;
            // The balances and received amounts are copied from the entity as they are; none is
            // derived here from Valor or ValorRecebido.
            proxy.SaldoAReceber = entity.SaldoAReceber;
            proxy.SaldoDeAdiantamentos = entity.SaldoDeAdiantamentos;
            proxy.Tipo = entity.Tipo;
            proxy.ValorPrincipal = entity.ValorPrincipal;
            proxy.Valor = entity.Valor;
            proxy.ValorRecebido = entity.ValorRecebido;
            proxy.ValorPrincipalRecebido = entity.ValorPrincipalRecebido;
            proxy.ValorTotalEmMoedaEstrangeira = entity.ValorTotalEmMoedaEstrangeira;            
            proxy.NumeroDaLiquidacao = entity.NumeroDaLiquidacao;
            proxy.NumeroDaDotacao = entity.NumeroDaDotacao;            
        }
    }
}
