using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class RecebimentoDeTituloRepository
    {
        /// <summary>
        /// Receipts with the data of the receivable they settle. For a receivable of an invoice
        /// with withholdings (its calculated discounts), CoeficienteDeRetencao is the gross value
        /// over the net value of the invoice, so that principal times the coefficient equals the
        /// amount received plus its share of the withholdings; otherwise it is 1.
        /// </summary>
        private IQueryable<RecebimentoDeTituloBO> QueryRecebimentosBO
        {
            get
            {
                return from recebimento in Db.GetTable<RecebimentoDeTitulo>()
                       join conta in Db.GetTable<ContaAReceber>() on recebimento.IdContaAReceber equals conta.Id
                       join fatura in Db.GetTable<FaturaEntity>() on conta.IdFatura equals (int?)fatura.Id into faturas
                       from fatura in faturas.DefaultIfEmpty()
                       select new RecebimentoDeTituloBO
                       {
                           Id = recebimento.Id,
                           TimeStamp = recebimento.TimeStamp,
                           IdContaAReceber = recebimento.IdContaAReceber,
                           DataRecebimento = recebimento.DataRecebimento,
                           DataVencimento = conta.DataVencimento,
                           IdContaCorrente = recebimento.IdContaCorrente,
                           NumeroDocumento = conta.NumeroDocumento,
                           NumeroDoCheque = recebimento.NumeroDoCheque,
                           NumeroParcela = conta.NumeroParcela,
                           IdMovimentacaoFinanceira = recebimento.IdMovimentacaoFinanceira,
                           IdCliente = conta.IdCliente,
                           ValorPrincipal = recebimento.ValorPrincipal,
                           ValorDosJuros = recebimento.ValorDosJuros,
                           ValorDaMulta = recebimento.ValorDaMulta,
                           ValorDeOutrosAcrescimos = recebimento.ValorDeOutrosAcrescimos,
                           ValorDaVariacaoCambial = recebimento.ValorDaVariacaoCambial,
                           ValorDosDescontos = recebimento.ValorDosDescontos,
                           ValorRecebido = recebimento.ValorRecebido,
                           CoeficienteDeRetencao = fatura == null || fatura.ValorTotalLiquido == 0
                               ? 1
                               : (fatura.ValorTotalLiquido + fatura.ValorDescontoCalculado) / fatura.ValorTotalLiquido
                       };
            }
        }
    }
}
