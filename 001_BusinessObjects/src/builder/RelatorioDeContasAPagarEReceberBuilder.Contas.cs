using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeContasAPagarEReceberBuilder
    {
        /// <summary>
        /// Payables of the companies with an amount still to pay (value less amount paid), one
        /// item each with the supplier and currency names; the foreign-currency value only for
        /// payables that have one.
        /// </summary>
        private List<RelatorioDeContasAPagareReceberDTO.Item> carregaContasAPagar(List<int> idsEmpresas)
        {
            return (from conta in Db.GetTable<ContaAPagar>()
                    join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on conta.IdFornecedor equals fornecedor.Id
                    join m in Db.GetTable<MoedaEntity>() on conta.IdMoeda equals m.Id into moedas
                    from moeda in moedas.DefaultIfEmpty()
                    where idsEmpresas.Contains(conta.IdEmpresa) && conta.Valor - conta.ValorPago > 0
                    select new RelatorioDeContasAPagareReceberDTO.Item
                    {
                        Documento = conta.NumeroDocumento,
                        NumeroParcela = conta.NumeroParcela,
                        NomeFornecedor = fornecedor.Nome,
                        Observacao = conta.Observacoes,
                        DataVencimento = conta.DataVencimento,
                        ValorPagar = conta.Valor - conta.ValorPago,
                        NomeDaMoeda = moeda == null ? null : moeda.Nome,
                        ValorPagarEmMoedaEstrangeira = conta.ValorTotalEmMoedaEstrangeira
                    }).ToList();
        }

        /// <summary>
        /// Receivables of the companies with principal still to receive, one item each with the
        /// client (in the supplier column) and currency names.
        /// </summary>
        private List<RelatorioDeContasAPagareReceberDTO.Item> carregaContasAReceber(List<int> idsEmpresas)
        {
            return (from conta in Db.GetTable<ContaAReceber>()
                    join cliente in Db.GetTable<ClienteFornecedorEntity>() on conta.IdCliente equals cliente.Id
                    join m in Db.GetTable<MoedaEntity>() on conta.IdMoeda equals m.Id into moedas
                    from moeda in moedas.DefaultIfEmpty()
                    where idsEmpresas.Contains(conta.IdEmpresa) && conta.ValorPrincipal - conta.ValorPrincipalRecebido > 0
                    select new RelatorioDeContasAPagareReceberDTO.Item
                    {
                        Documento = conta.NumeroDocumento,
                        NumeroParcela = conta.NumeroParcela,
                        NomeFornecedor = cliente.Nome,
                        Observacao = conta.Observacoes,
                        DataVencimento = conta.DataVencimento,
                        ValorReceber = conta.ValorPrincipal - conta.ValorPrincipalRecebido,
                        NomeDaMoeda = moeda == null ? null : moeda.Nome,
                        ValorReceberEmMoedaEstrangeira = conta.ValorTotalEmMoedaEstrangeira
                    }).ToList();
        }
    }
}
