/*
 * Queries for the receivables report. recuperaContasAReceber builds the query of open receivables,
 * recuperaOrigens joins it to invoice items, and montaDTOs maps it, together with the receipts
 * view, to rows carrying the amount received and the balance.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder {
	public partial class ContaAReceberComOrigensBuilder {

        /// <summary>
        /// Receivables that are not forecasts and still have an amount to receive: the principal
        /// less what their receipts add up to.
        /// </summary>
        private IQueryable<ContaAReceber> recuperaContasAReceber(IQueryable<ViewRecebimentoDeTitulo> recebimentos) {
            // The receipt compared is the first matching row's ValorRecebido. The cast to decimal?
            // makes a receivable with no receipt row compare against 0, so it stays as long as its
            // principal is above 0.
            return from contaAReceber in Db.GetTable<ContaAReceber>()
                   where contaAReceber.Tipo != "Previsao"
                      && contaAReceber.ValorPrincipal > (recebimentos.Where(r => r.IdContaAReceber == contaAReceber.Id).Select(r => (decimal?)r.ValorRecebido).FirstOrDefault() ?? 0)
                   select contaAReceber;
        }

        /// <summary>
        /// The invoice (Fatura) items each receivable charges, one origin per item, with the
        /// receivable's appropriation number.
        /// </summary>
        private List<ContaAReceberComOrigensDTO.Origem> recuperaOrigens(IQueryable<ContaAReceber> queryContasAReceber) {
            // The nullable IdFatura is matched against the cast item id. A receivable with no
            // invoice gives no origin, and one whose invoice has three items gives three.
            return (from contaAReceber in queryContasAReceber
                    join item in Db.GetTable<ItemDeFaturaEntity>() on contaAReceber.IdFatura equals (int?)item.IdFatura
                    select new ContaAReceberComOrigensDTO.Origem() {
                        Descricao = item.Especificacao,
                        IdCliente = contaAReceber.IdCliente,
                        IdContaAReceber = contaAReceber.Id,
                        NumeroDaDotacao = contaAReceber.NumeroDaDotacao,
                        ValorTotal = item.ValorLiquido
                    }).ToList();
        }

        private IEnumerable<ContaAReceberComOrigensDTO> montaDTOs(IQueryable<ContaAReceber> contasAReceber, IQueryable<ViewRecebimentoDeTitulo> recebimentos) {
            // The receipts are read once into a dictionary holding one value per receivable.
            // ToDictionary throws if the view returns two rows for the same receivable.
            var recebidos = recebimentos.ToDictionary(r => r.IdContaAReceber, r => r.ValorRecebido);
            // The result is deferred: the receivables are read only when the caller enumerates it.
            // Valor and ValorPrincipal both take the principal, and SaldoAReceber is the principal
            // less the amount received, e.g. 1000 - 400 = 600.
            return from contaAReceber in contasAReceber
                   let valorRecebido = recebidos.ContainsKey(contaAReceber.Id) ? recebidos[contaAReceber.Id] : 0
                   select new ContaAReceberComOrigensDTO {
                       Id = contaAReceber.Id,
                       DataVencimento = contaAReceber.DataVencimento,
                       DataEmissao = contaAReceber.DataEmissao ?? contaAReceber.DataVencimento,
                       IdSacado = contaAReceber.IdCliente,
                       NumeroDocumento = contaAReceber.NumeroDocumento,
                       ValorPrincipal = contaAReceber.ValorPrincipal,
                       Valor = contaAReceber.ValorPrincipal,
                       ValorRecebido = valorRecebido,
                       SaldoAReceber = contaAReceber.ValorPrincipal - valorRecebido
                   };
        }
	}
}
