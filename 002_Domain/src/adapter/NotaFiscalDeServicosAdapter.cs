/*
 * Fills list rows and revenue entities for service invoices. The list-row overload copies the
 * client name into CaptionDoCliente and passes through the dates, the verification code, the
 * billing form, the RPS numbers with the lot status and the totals. The revenue overload writes
 * one revenue line, linked to the note id it is given.
 */
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class NotaFiscalDeServicosAdapter : AdapterBase
    {
        public void Adapta(NotaFiscalDeServicos entity, NotaFiscalDeServicosProxy proxy)
        {
            proxy.CaptionDoCliente = entity.NomeDoCliente;
            proxy.CodigoDeVerificacao = entity.CodigoDeVerificacao;
            proxy.DataDeEmissao = entity.DataDeEmissao;
            proxy.DataDeReferencia = entity.DataDeReferencia;
            proxy.DataDoCancelamento = entity.DataDoCancelamento;
            proxy.FormaDeCobranca = entity.FormaDeCobranca;
            proxy.Id = entity.Id;
            proxy.IdEmpresa = entity.IdEmpresa;
            proxy.IdFatura = entity.IdFatura;
            proxy.NumeroDaNota = entity.NumeroDaNota;
            proxy.NumeroDoLoteDeRPS = entity.NumeroDoLoteDeRPS;
            proxy.NumeroDoRPS = entity.NumeroDoRPS;
            proxy.SituacaoDoLoteDeRPS = entity.SituacaoDoLoteDeRPS;
            proxy.ValorTotalBruto = entity.ValorTotalBruto;
            proxy.ValorTotalLiquido = entity.ValorTotalLiquido;
        }

        /// <summary>
        /// The note id comes from the caller.
        /// </summary>
        public void Adapta(int idNota, NotaFiscalDeServicos.Receita receita, ReceitaDeNotaFiscalDeServicosEntity entity)
        {
            // Each revenue row carries its account, contract, business unit and value; no row
            // version is copied.
            entity.Id = receita.Id;
            entity.IdContaContabil = receita.IdContaContabil;
            entity.IdContrato = receita.IdContrato;
            entity.IdNota = idNota;
            entity.IdUnidadeDeNegocio = receita.IdUnidadeDeNegocio;
            entity.Valor = receita.Valor;
        }
    }
}
