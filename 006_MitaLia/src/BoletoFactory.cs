/*
 * Copies each BoletoBancario onto a new collection document of the CobreBemX account. The services
 * first build the account with ContaCorrenteFactory, then call this, then read DocumentosCobranca.
 * NossoNumeroService pairs the documents back to the boletos by index, so they must be added in
 * list order.
 */
using System.Collections.Generic;
using CobreBemX;
using Domain.bo;

namespace MitaLia
{
    /// <summary> Esta classe cria os Boletos com base nos titulos cedidos</summary>
    public class BoletoFactory
    {
        /// <summary> Cria os Boletos com base nos titulos cedidos</summary>
        /// <param name="contaCorrente">ContaCorrente</param>
        /// <param name="boletos">Lista de Boletos com os parametros cadastrados</param>
        public void CriaBoletos(ContaCorrente contaCorrente, List<BoletoBancario> boletos)
        {
            foreach (BoletoBancario boleto in boletos)
            {
                // Add is read as a property with no call parentheses, and the document it returns
                // is filled in by the lines below.
                IDocumentoCobranca documentoCobranca = contaCorrente.DocumentosCobranca.Add;
                documentoCobranca.NumeroDocumento = boleto.IdContaAReceber.ToString();
				documentoCobranca.NossoNumero = boleto.NossoNumero;
				documentoCobranca.NomeSacado = boleto.NomeDoSacado;
                documentoCobranca.CPFSacado = boleto.CPFDoSacado;
                documentoCobranca.CNPJSacado = boleto.CNPJDoSacado;
                documentoCobranca.EnderecoSacado = boleto.EnderecoDoSacado;
                documentoCobranca.BairroSacado = boleto.BairroDoSacado;
                documentoCobranca.CidadeSacado = boleto.CidadeDoSacado;
                documentoCobranca.EstadoSacado = boleto.EstadoDoSacado;
                // Strips hyphens and dots, so "12.345-678" becomes "12345678". A null CEP becomes
                // an empty string.
                documentoCobranca.CepSacado = boleto.CepDoSacado == null ? string.Empty : boleto.CepDoSacado.Replace("-", "").Replace(".", "");
                // ToShortDateString follows the current culture, so the date text depends on the
                // machine's settings.
                documentoCobranca.DataDocumento = boleto.DataDoDocumento.ToShortDateString();
                documentoCobranca.DataVencimento = boleto.DataDeVencimento.ToShortDateString();
                // Converts decimal to double because the component takes a double.
                documentoCobranca.ValorDocumento = (double)boleto.Valor;
                documentoCobranca.Aceite = boleto.Aceite;
                documentoCobranca.TipoDocumentoCobranca = boleto.TipoDeDocumento;
                documentoCobranca.PadroesBoleto.Demonstrativo = boleto.Demonstrativo;
                documentoCobranca.PadroesBoleto.InstrucoesCaixa = boleto.InstrucoesCaixa;
            }
        }
    }
}
