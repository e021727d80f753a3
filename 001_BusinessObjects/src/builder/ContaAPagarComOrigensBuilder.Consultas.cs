using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder {

    public partial class ContaAPagarComOrigensBuilder {

        /// <summary>
        /// Payables that are not forecasts and still have an amount to pay: the value less what
        /// their payments add up to (a payable with no payment counts as nothing paid).
        /// </summary>
        private IQueryable<ContaAPagar> recuperaContasAPagar(IQueryable<ViewPagamentoDeTitulo> pagamentos) {
            return from contaAPagar in Db.GetTable<ContaAPagar>()
                   where contaAPagar.Tipo != "Previsao"
                      && contaAPagar.Valor > (pagamentos.Where(p => p.IdContaAPagar == contaAPagar.Id).Select(p => (decimal?)p.ValorPago).FirstOrDefault() ?? 0)
                   select contaAPagar;
        }

        /// <summary>
        /// The supplier invoices settled by each payable, through the invoice links of type
        /// "CONTA A PAGAR"; the amount is the part of the invoice the payable takes.
        /// </summary>
        private List<ContaAPagarComOrigensDTO.Origem> recuperaOrigens(IQueryable<ContaAPagar> queryContasAPagar) {
            return (from contaAPagar in queryContasAPagar
                    join vinculo in Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>() on contaAPagar.Id equals vinculo.IdObjeto
                    join nota in Db.GetTable<NotaFiscalDeFornecedor>() on vinculo.IdNotaFiscal equals nota.Id
                    where vinculo.TipoDeIxverencao == "CONTA A PAGAR"
                    select new ContaAPagarComOrigensDTO.Origem() {
                        DataEntrada = nota.DataDeEntrada,
                        NumeroNotaFiscal = nota.NumeroNotaFiscal,
                        Descricao = nota.Observacao,
                        IdCliente = nota.IdFornecedor,
                        IdContaAPagar = contaAPagar.Id,
                        ValorTotal = vinculo.Valor
                    }).ToList();
        }

        private IEnumerable<ContaAPagarComOrigensDTO> montaDTOs(IQueryable<ContaAPagar> contasAPagar, IQueryable<ViewPagamentoDeTitulo> pagamentos) {
            // pagamentos is a database query and contasAPagar a list in memory: the payments are
            // read once into a dictionary by payable.
            var pagos = pagamentos.ToDictionary(p => p.IdContaAPagar, p => p.ValorPago);
            return from contaAPagar in contasAPagar
                   let valorPago = pagos.ContainsKey(contaAPagar.Id) ? pagos[contaAPagar.Id] : 0
                   select new ContaAPagarComOrigensDTO {
                       Id = contaAPagar.Id,
                       DataVencimento = contaAPagar.DataVencimento,
                       DataEmissao = contaAPagar.DataEmissao ?? contaAPagar.DataVencimento,
                       IdFornecedor = contaAPagar.IdFornecedor,
                       NumeroDocumento = contaAPagar.NumeroDocumento,
                       NumeroParcela = contaAPagar.NumeroParcela,
                       FormaDeCobranca = contaAPagar.FormaDeCobranca,
                       ValorPrincipal = contaAPagar.ValorPrincipal,
                       Valor = contaAPagar.Valor,
                       ValorPago = valorPago,
                       SaldoAPagar = contaAPagar.Valor - valorPago
                   };
        }
    }
}
