/*
 * Assembles receipt batches (RecebimentoDeTitulosBO) for accounts receivable in three ways: from
 * titles chosen for a date, from titles matched to one bank entry, and from a bank collection
 * return file. Each batch gets one RecebimentoDeTitulo per accepted title, plus five accounting
 * classifications keyed by a Referencia label. The return-file path groups paid details by credit
 * date into consolidated batches and matches them to titles by NossoNumero. It accepts only
 * details whose implied principal equals the amount still due and writes a message onto each
 * rejected detail.
 */
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.type;
using System;
using System.Linq;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
  public class RecebimentoDeTitulosFactory
  {
    public RecebimentoDeTitulosBO Cria(DateTime dataDeRecebimento, int idContaFavorecida, IEnumerable<ContaAReceber> titulos)
    {
      var lote = new RecebimentoDeTitulosBO();
      lote.Recebimentos = new ExtendedBindingList<RecebimentoDeTitulo>();
      lote.TitulosRecebidos = titulos.ToList();
      
      lote.DataDeRecebimento = dataDeRecebimento;
      lote.IdContaFavorecida = idContaFavorecida;
      
      foreach(var titulo in titulos)
      {
        var recebimento = new RecebimentoDeTitulo();
        
        recebimento.DataVencimento = titulo.DataVencimento;
        recebimento.IdContaAReceber = titulo.Id;
        recebimento.IdCliente = titulo.IdCliente;
        recebimento.NomeDoCliente = titulo.NomeDoCliente;
        recebimento.IdAnoAgricola = titulo.IdAnoAgricola;
        recebimento.NumeroDocumento = titulo.NumeroDocumento;
        recebimento.NumeroParcela = titulo.NumeroParcela;
        // Every component comes from the title's amounts still to receive or to apply, so the
        // batch settles the whole open balance.
        recebimento.ValorPrincipal = titulo.ValorPrincipalAReceber;
        recebimento.ValorDosDescontos = titulo.ValorDosDescontosAAplicar;
        recebimento.ValorDaMulta = titulo.ValorDaMultaAReceber;
        recebimento.ValorDosJuros = titulo.ValorDosJurosAReceber;
        recebimento.ValorDeOutrosAcrescimos = titulo.ValorDeOutrosAcrescimosAReceber;
        recebimento.ValorDaVariacaoCambial = titulo.ValorDaVariacaoCambialAReceber;
        
        lote.Recebimentos.Add(recebimento);
      }
      
      lote.ClassificacaoDesconto = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="desconto"};
      lote.ClassificacaoMulta = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="multa"};
      lote.ClassificacaoJuros = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="juros"};
      lote.ClassificacaoOutrosAcrescimos = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="outros acréscimos"};
      lote.ClassificacaoVariacaoCambial = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="variação cambial"};

      return lote;
    }
    
    public RecebimentoDeTitulosBO Cria(LancamentoBancarioDTO lancamentoBancario, int idContaFavorecida, IEnumerable<ContaAReceber> titulos)
    {
      var lote = new RecebimentoDeTitulosBO();
      lote.Recebimentos = new ExtendedBindingList<RecebimentoDeTitulo>();
      lote.TitulosRecebidos = titulos.ToList();
      
      lote.DataDeRecebimento = lancamentoBancario.Data;
      lote.IdContaFavorecida = idContaFavorecida;
      
      // A bank entry covering more than one title is marked as consolidated. titulos is enumerated
      // again here and once more in the loop.
      lote.IsConsolidado = titulos.Count() > 1;
      lote.ValorDaMovimentacaoFinanceira = lancamentoBancario.Valor;
      lote.NumeroDoDocumentoBancario = lancamentoBancario.Documento;
      
      foreach(var titulo in titulos)
      {
        var recebimento = new RecebimentoDeTitulo();
        
        recebimento.DataVencimento = titulo.DataVencimento;
        recebimento.IdContaAReceber = titulo.Id;
        recebimento.IdCliente = titulo.IdCliente;
        recebimento.NomeDoCliente = titulo.NomeDoCliente;
        recebimento.IdAnoAgricola = titulo.IdAnoAgricola;
        recebimento.NumeroDocumento = titulo.NumeroDocumento;
        recebimento.NumeroParcela = titulo.NumeroParcela;
        // Only the remaining balance goes into principal, and the other components keep their
        // defaults.
        recebimento.ValorPrincipal = titulo.SaldoAReceber;
        
        lote.Recebimentos.Add(recebimento);
      }
      
      lote.ClassificacaoDesconto = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="desconto"};
      lote.ClassificacaoMulta = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="multa"};
      lote.ClassificacaoJuros = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="juros"};
      lote.ClassificacaoOutrosAcrescimos = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="outros acréscimos"};
      lote.ClassificacaoVariacaoCambial = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="variação cambial"};

      return lote;
    }
    
    public List<RecebimentoDeTitulosBO> Cria(ArquivoDeRetornoDeCobrancaDTO arquivo, IEnumerable<ContaAReceber> contasAReceber)
    {
      var lista = new List<RecebimentoDeTitulosBO>();
      // Titles are indexed by NossoNumero, and two titles with the same NossoNumero make
      // ToDictionary throw ArgumentException.
      var dict = contasAReceber.ToDictionary(c => c.NossoNumero);
      // Only payment details that have a credit date are used, and each distinct DataDoCredito
      // string becomes one batch.
      var list = from d in arquivo.Detalhes where d.IsPagamento && !string.IsNullOrEmpty(d.DataDoCredito) select d;
      var dataLookup = list.ToLookup(d => d.DataDoCredito);
      
      foreach(var data in dataLookup)
      {
        var lote = new RecebimentoDeTitulosBO();
        lote.Recebimentos = new ExtendedBindingList<RecebimentoDeTitulo>();
        lote.TitulosRecebidos = new List<ContaAReceber>();
        
        // The grouping key string is turned back into a date through MyDate.FromString.
        lote.DataDeRecebimento = MyDate.FromString(data.Key).Value;
        lote.IdContaFavorecida = arquivo.IdContaCorrente;
        lote.IsConsolidado = true;
        // The movement total sums ValorRecebido over every detail of the date, including details
        // that are later rejected or match no title.
        lote.ValorDaMovimentacaoFinanceira = data.Sum(d => d.ValorRecebido);
     
        lote.ClassificacaoDesconto = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="desconto"};
        lote.ClassificacaoMulta = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="multa"};
        lote.ClassificacaoJuros = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="juros"};
        lote.ClassificacaoOutrosAcrescimos = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="outros acréscimos"};
        lote.ClassificacaoVariacaoCambial = new RecebimentoDeTitulosBO.ClassificacaoContabil() {Referencia="variação cambial"};
        
        foreach(var detalhe in data)
        {
          // Details whose NossoNumero matches no title are skipped without a message.
          if(dict.ContainsKey(detalhe.NossoNumero))
          {
            var titulo = dict[detalhe.NossoNumero];
            // The title joins TitulosRecebidos before validation, so rejected titles also appear
            // in that list.
            lote.TitulosRecebidos.Add(titulo);
            
            var recebimento = new RecebimentoDeTitulo();
            
            recebimento.DataVencimento = titulo.DataVencimento;
            recebimento.IdContaAReceber = titulo.Id;
            recebimento.IdCliente = titulo.IdCliente;
            recebimento.NomeDoCliente = titulo.NomeDoCliente;
            recebimento.IdAnoAgricola = titulo.IdAnoAgricola;
            recebimento.NumeroDocumento = titulo.NumeroDocumento;
            recebimento.NumeroParcela = titulo.NumeroParcela;
            
            recebimento.ValorDaMulta = detalhe.ValorMulta;
            // Discount and abatimento are merged into one discount amount.
            recebimento.ValorDosDescontos = detalhe.ValorDesconto + detalhe.ValorAbatimento;
            recebimento.ValorDosJuros = detalhe.ValorJuros;
            recebimento.ValorDeOutrosAcrescimos = detalhe.ValorOutrosAcrescimos;
            // Principal is worked back from the amount received. With received 1050, multa 20,
            // juros 30, outros 0, desconto 10 and abatimento 0, the result is 1050 − 20 − 30 − 0 +
            // 10 + 0 = 1010.
            recebimento.ValorPrincipal = detalhe.ValorRecebido - detalhe.ValorMulta - detalhe.ValorJuros - detalhe.ValorOutrosAcrescimos + detalhe.ValorDesconto + detalhe.ValorAbatimento;

            // A title with nothing left to receive is flagged "Boleto já liquidado". Otherwise the
            // computed principal must equal ValorPrincipalAReceber exactly, or the detail gets
            // "Valor incorreto".
            if(titulo.ValorPrincipalAReceber <= 0)
            {
              detalhe.Mensagem = "Boleto já liquidado";
            }
            else if(recebimento.ValorPrincipal != titulo.ValorPrincipalAReceber)
            {
              detalhe.Mensagem = "Valor incorreto";
            }
            else
            {
              // Only accepted receipts get ValorRecebido and join the batch.
              recebimento.ValorRecebido = detalhe.ValorRecebido;
              lote.Recebimentos.Add(recebimento);
            }
          }
        }
        
        // A date with no accepted receipt produces no batch, so the returned list can be empty.
        if(lote.Recebimentos.Any())
          lista.Add(lote);
      }

      return lista;
    }
  }
}
