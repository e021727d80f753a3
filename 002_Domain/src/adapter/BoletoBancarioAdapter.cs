/*
 * Copies a bank-slip business object onto its persistence entity one property at a time, with no
 * conversion or calculation.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class BoletoBancarioAdapter : AdapterBase
    {
        /// <summary>
        /// Writes each value as it stands, so ValorFinal is stored as given and is not recomputed
        /// from Valor and the discount, interest and fine values. Id and TimeStamp are not assigned
        /// here, so whatever the entity already holds for them is left unchanged. A null boleto or
        /// entity throws NullReferenceException on the first assignment, and entity is changed in
        /// place.
        /// </summary>
        public void Adapta(BoletoBancario boleto, BoletoBancarioEntity entity)
        {
            entity.Aceite = boleto.Aceite;
            entity.BairroDoSacado = boleto.BairroDoSacado;
            entity.CNPJDoSacado = boleto.CNPJDoSacado;
            entity.CPFDoSacado = boleto.CPFDoSacado;
            entity.CepDoSacado = boleto.CepDoSacado;
            entity.CidadeDoSacado = boleto.CidadeDoSacado;
            entity.CodigoDaAgencia = boleto.CodigoDaAgencia;
            entity.CodigoDoBanco = boleto.CodigoDoBanco;
            entity.CodigoDoCedente = boleto.CodigoDoCedente;
            entity.DataDeVencimento = boleto.DataDeVencimento;
            entity.DataDoDocumento = boleto.DataDoDocumento;
            entity.Demonstrativo = boleto.Demonstrativo;
            entity.EnderecoDoSacado = boleto.EnderecoDoSacado;
            entity.EstadoDoSacado = boleto.EstadoDoSacado;
            entity.IdContaAReceber = boleto.IdContaAReceber;
            entity.IdContaCorrente = boleto.IdContaCorrente;
            entity.IdEmpresa = boleto.IdEmpresa;
            entity.InstrucoesCaixa = boleto.InstrucoesCaixa;
            entity.NomeDoSacado = boleto.NomeDoSacado;
            entity.NossoNumero = boleto.NossoNumero;
            entity.NossoNumeroCompleto = boleto.NossoNumeroCompleto;
            entity.NumeroDaContaCorrente = boleto.NumeroDaContaCorrente;
            entity.TipoDeDocumento = boleto.TipoDeDocumento;
            entity.Valor = boleto.Valor;
            entity.ValorAbatimento = boleto.ValorAbatimento;
            entity.ValorDesconto = boleto.ValorDesconto;
            entity.ValorFinal = boleto.ValorFinal;
            entity.ValorJuros = boleto.ValorJuros;
            entity.ValorMulta = boleto.ValorMulta;
            entity.ValorOutrosAcrescimos = boleto.ValorOutrosAcrescimos;
        }
    }
}
