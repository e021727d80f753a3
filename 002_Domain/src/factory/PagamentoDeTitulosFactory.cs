/*
 * Assembles payment batches (PagamentoDeTitulosBO) for accounts payable. The first Cria opens a
 * batch from selected titles and turns each title's outstanding amounts into a Pagamento. The
 * second builds a batch for one installment by scaling every Pagamento of an existing batch by a
 * fraction. A third maps an advance-settlement line to a single PagamentoDeTitulo. Favorecidos,
 * the payee list, come from queryFavorecidos, which reads the batch's TitulosPagos, so that list
 * must be assigned before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;

using Domain.entity;

using Domain.type;

namespace Domain.factory
{
  public class PagamentoDeTitulosFactory
  {
    public PagamentoDeTitulosBO Cria(DateTime dataDePagamento, string formaDePagamento, IEnumerable<ContaAPagar> titulos)
    {
      var lote = new PagamentoDeTitulosBO();

      lote.Pagamentos = new ExtendedBindingList<PagamentoDeTitulosBO.Pagamento>();
      // titulos is enumerated several times in this method, so a lazy sequence is evaluated again
      // on each use.
      lote.TitulosPagos = titulos.ToList();
      
      lote.DataDePagamento = dataDePagamento;
      // The batch company comes from the first title, and an empty titulos throws
      // InvalidOperationException.
      lote.IdEmpresa = titulos.First().IdEmpresa;
      lote.FormaDePagamento = formaDePagamento;
      // Produces one Favorecido per title, drops duplicates as far as Favorecido's equality
      // decides, and sorts by name.
      lote.Favorecidos = queryFavorecidos(lote).Distinct().OrderBy(f => f.Nome).ToList();
      
      foreach(var titulo in titulos)
      {
        var pagamento = new PagamentoDeTitulosBO.Pagamento();
        
        pagamento.DataVencimento = titulo.DataVencimento;
        pagamento.IdContaAPagar = titulo.Id;
        pagamento.IdFornecedor = titulo.IdFornecedor;
        pagamento.NomeDoFornecedor = titulo.NomeDoFornecedor;
        pagamento.IdAnoAgricola = titulo.IdAnoAgricola;
        pagamento.NumeroDocumento = titulo.NumeroDocumento;
        pagamento.NumeroParcela = titulo.NumeroParcela;
        // Amounts are what remains unpaid: principal 1000 with 400 already paid gives 600. Multa,
        // outros acréscimos and variação cambial follow the same rule.
        pagamento.ValorPrincipal = titulo.ValorPrincipal - titulo.ValorPrincipalPago;
        // Interest is the provisioned amount in full, and the same value is recorded as the
        // provision to write off.
        pagamento.ValorDosJuros = titulo.ValorDosJurosProvisionados;
        pagamento.ValorDaMulta = titulo.ValorDaMulta - titulo.ValorDaMultaPaga;
        pagamento.ValorDeOutrosAcrescimos = titulo.ValorDeOutrosAcrescimos - titulo.ValorDeOutrosAcrescimosPagos;
        pagamento.ValorDaVariacaoCambial = titulo.ValorDaVariacaoCambial - titulo.ValorDaVariacaoCambialPaga;
        pagamento.ValorBaixaProvisaoJuros = titulo.ValorDosJurosProvisionados;
        
        lote.Pagamentos.Add(pagamento);
      }
      
      lote.ClassificacaoDesconto = new PagamentoDeTitulosBO.ClassificacaoContabil() {Referencia="desconto"};
      lote.ClassificacaoMulta = new PagamentoDeTitulosBO.ClassificacaoContabil() {Referencia="multa"};
      lote.ClassificacaoJuros = new PagamentoDeTitulosBO.ClassificacaoContabil() {Referencia="juros"};
      lote.ClassificacaoOutrosAcrescimos = new PagamentoDeTitulosBO.ClassificacaoContabil() {Referencia="outros acréscimos"};
      lote.ClassificacaoVariacaoCambial = new PagamentoDeTitulosBO.ClassificacaoContabil() {Referencia="variação cambial"};

      return lote;
    }
    
    /// <summary>
    /// Only fracao scales the amounts; parcela is not read in this method.
    /// </summary>
    public PagamentoDeTitulosBO Cria(PagamentoDeTitulosBO loteOriginal, ParcelamentoBO.Parcela parcela, decimal fracao)
    {
      var lote = new PagamentoDeTitulosBO();
      
      lote.IsConsolidado = loteOriginal.IsConsolidado;
      lote.TitulosPagos = loteOriginal.TitulosPagos;
      
      lote.DataDePagamento = loteOriginal.DataDePagamento;
      lote.IdContaSacada = loteOriginal.IdContaSacada;
      lote.IdEmpresa = loteOriginal.IdEmpresa;
      lote.FormaDePagamento = loteOriginal.FormaDePagamento;
      
      lote.Pagamentos = new ExtendedBindingList<PagamentoDeTitulosBO.Pagamento>();
      // This runs after TitulosPagos is taken from the original batch, so the payees come from the
      // original titles.
      lote.Favorecidos = queryFavorecidos(lote).Distinct().OrderBy(f => f.Nome).ToList();
      
      foreach(var titulo in loteOriginal.Pagamentos)
      {
        var pagamento = new PagamentoDeTitulosBO.Pagamento();
        
        pagamento.DataVencimento = titulo.DataVencimento;
        pagamento.IdContaAPagar = titulo.IdContaAPagar;
        pagamento.IdFornecedor = titulo.IdFornecedor;
        pagamento.NomeDoFornecedor = titulo.NomeDoFornecedor;
        pagamento.IdAnoAgricola = titulo.IdAnoAgricola;
        pagamento.NumeroDocumento = titulo.NumeroDocumento;
        pagamento.NumeroParcela = titulo.NumeroParcela;
        // Each amount is multiplied by fracao and rounded to 2 places with Decimal.Round's default
        // banker's rounding: 10.05 × 0.5 = 5.025 becomes 5.02. Because each amount is rounded on
        // its own, the installments of one batch need not add back exactly to the original.
        pagamento.ValorPrincipal = Decimal.Round(titulo.ValorPrincipal * fracao, 2);
        pagamento.ValorDosDescontos = Decimal.Round(titulo.ValorDosDescontos * fracao, 2);
        pagamento.ValorDosJuros = Decimal.Round(titulo.ValorDosJuros * fracao, 2);
        pagamento.ValorDaMulta = Decimal.Round(titulo.ValorDaMulta * fracao, 2);
        pagamento.ValorDeOutrosAcrescimos = Decimal.Round(titulo.ValorDeOutrosAcrescimos * fracao, 2);
        pagamento.ValorDaVariacaoCambial = Decimal.Round(titulo.ValorDaVariacaoCambial * fracao, 2);
        pagamento.ValorBaixaProvisaoJuros = Decimal.Round(titulo.ValorBaixaProvisaoJuros * fracao, 2);
        
        lote.Pagamentos.Add(pagamento);
      }
      
      lote.ClassificacaoDesconto = loteOriginal.ClassificacaoDesconto;
      lote.ClassificacaoMulta = loteOriginal.ClassificacaoMulta;
      lote.ClassificacaoJuros = loteOriginal.ClassificacaoJuros;
      lote.ClassificacaoOutrosAcrescimos = loteOriginal.ClassificacaoOutrosAcrescimos;
      lote.ClassificacaoVariacaoCambial = loteOriginal.ClassificacaoVariacaoCambial;
      
      return lote;
    }

    /// <summary>
    /// Records a settlement against an advance as a payment dated dataDaBaixa, with form
    /// "Adiantamento". It carries the baixa's amount components and uses ValorParaPagamento as
    /// ValorPago.
    /// </summary>
    public PagamentoDeTitulo Cria(BaixaDeContasAPagarContraAdiantamentoBO.Baixa baixa, DateTime dataDaBaixa)
    {
      return new PagamentoDeTitulo()
      {
        IdContaAPagar = baixa.IdContaAPagar,
        DataPagamento = dataDaBaixa,
        FormaPagamento = "Adiantamento",
        ValorPrincipal = baixa.ValorPrincipal,
        ValorDosJuros = baixa.ValorDosJuros,
        ValorDaMulta = baixa.ValorDaMulta,
        ValorDeOutrosAcrescimos = baixa.ValorDeOutrosAcrescimos,
        ValorDaVariacaoCambial = baixa.ValorDaVariacaoCambial,
        ValorDosDescontos = baixa.ValorDosDescontos,
        ValorPago = baixa.ValorParaPagamento,
        ValorBaixaProvisaoJuros = baixa.ValorBaixaProvisaoJuros
      };
    }
    
    
    /// <summary>
    /// Projects each paid title into a Favorecido, and both e-mail fields start with the title's
    /// notification e-mail.
    /// </summary>
    private IEnumerable<PagamentoDeTitulosBO.Favorecido> queryFavorecidos(PagamentoDeTitulosBO formulario)
    {
      return from t in formulario.TitulosPagos
      select new PagamentoDeTitulosBO.Favorecido() {IdFornecedor = t.IdFornecedor, Nome = t.NomeDoFornecedor, EmailOriginal = t.EmailNotificacaoPagamento, Email = t.EmailNotificacaoPagamento
         };
    }
  }
}
