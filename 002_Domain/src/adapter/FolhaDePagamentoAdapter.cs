/*
 * Maps a payroll and its child lines onto persistence entities, and a payroll onto a list proxy.
 * The payroll overload copies the reference and posting dates, the keys, the net value per payment
 * kind and their total as given, without summing them. Earnings, deductions and taxes share one
 * shape (event key and value). Account items add the nature, and commitments receive the payroll
 * key from the caller. Each entity overload ends by passing both timestamps to the base-class
 * Copia helper; the proxy overload does not.
 */
#region Usings

using System;
using Domain.vo;
using Domain.bo;
using Domain.entity;
using RENRAVO.Infra;

#endregion

namespace Domain.adapter
{
    public class FolhaDePagamentoAdapter : AdapterBase
    {
        /// <summary>
        /// The payroll's own Id is not assigned in this overload. ValorTotalLiquido is copied as
        /// stored, not recalculated from the nine net values above.
        /// </summary>
        public void Adapta(FolhaDePagamento folha, FolhaDePagamentoEntity entity)
        {
            entity.DataDeReferencia = folha.DataDeReferencia;
            entity.DataDeLancamento = folha.DataDeLancamento;

            entity.IdCentroDeCusto = folha.IdCentroDeCusto;
            entity.IdEmpresa = folha.IdEmpresa;
            entity.IdAnoAgricola = folha.IdAnoAgricola;
            entity.Historico = folha.Historico;
            entity.ContemProventos = folha.ContemProventos;
            entity.MatriculaCEI = folha.MatriculaCEI;

            entity.IdFuncionario = folha.IdFuncionario;

            entity.ValorLiquidoSalarioMensal = folha.ValorLiquidoSalarioMensal;
            entity.ValorLiquidoDecimoTerceiro = folha.ValorLiquidoDecimoTerceiro;
            entity.ValorLiquidoFerias = folha.ValorLiquidoFerias;
            entity.ValorLiquidoProLabore = folha.ValorLiquidoProLabore;
            entity.ValorLiquidoAutonomos = folha.ValorLiquidoAutonomos;

            entity.ValorLiquidoAdiantamentoSalario = folha.ValorLiquidoAdiantamentoSalario;
            entity.ValorLiquidoAdiantamentoDecimoTerceiro = folha.ValorLiquidoAdiantamentoDecimoTerceiro;
            entity.ValorLiquidoAdiantamentoFerias = folha.ValorLiquidoAdiantamentoFerias;
            entity.ValorLiquidoRescisao = folha.ValorLiquidoRescisao;

            entity.ValorTotalLiquido = folha.ValorTotalLiquido;

            Copia(folha.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Only the event key and value are copied; no payroll key is set here.
        /// </summary>
        public void Adapta(FolhaDePagamento.Provento provento, ProventoEmFolhaDePagamentoEntity entity)
        {
            entity.IdEvento = provento.IdEvento;
            entity.Valor = provento.Valor;

            Copia(provento.TimeStamp, entity.TimeStamp);
        }

        public void Adapta(FolhaDePagamento.Desconto desconto, DescontoEmFolhaDePagamentoEntity entity)
        {
            entity.IdEvento = desconto.IdEvento;
            entity.Valor = desconto.Valor;

            Copia(desconto.TimeStamp, entity.TimeStamp);
        }

        public void Adapta(FolhaDePagamento.Tributo tributo, TributoEmFolhaDePagamentoEntity entity)
        {
            entity.IdEvento = tributo.IdEvento;
            entity.Valor = tributo.Valor;

            Copia(tributo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta(FolhaDePagamento.Item item, ItemDeFolhaDePagamentoEntity entity)
        {
            entity.IdContaContabil = item.IdContaContabil;
            entity.Natureza = item.Natureza;
            entity.Valor = item.Valor;

            Copia(item.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The payroll key comes from idFolha. The payable's key is read from the ContaAPagar
        /// object, so that object must be non-null.
        /// </summary>
        public void Adapta(Int32 idFolha, FolhaDePagamento.Compromisso compromisso, CompromissoDeFolhaDePagamentoEntity entity)
        {
            entity.IdFolha = idFolha;
            entity.IdContaAPagar = compromisso.ContaAPagar.Id;
            entity.IdContaContabil = compromisso.IdContaContabil;
            entity.IdFornecedor = compromisso.IdFornecedor;
            entity.Valor = compromisso.Valor;
            entity.Vencimento = compromisso.Vencimento;

            Copia(compromisso.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Unlike the entity overloads, the proxy overload copies the payroll Id and flattens the
        /// company into its key and name, so folha.Empresa must be non-null. No timestamp is
        /// touched.
        /// </summary>
        public void Adapta(FolhaDePagamento folha, proxy.FolhaDePagamentoProxy proxy)
        {
            proxy.Id = folha.Id;
            proxy.DataDeReferencia = folha.DataDeReferencia;
            proxy.Historico = folha.Historico;
            proxy.IdEmpresa = folha.Empresa.Id;
            proxy.NomeDaEmpresa = folha.Empresa.Nome;
            proxy.NomeDoCentroDeCusto = folha.NomeDoCentroDeCusto;
            proxy.ValorTotalLiquido = folha.ValorTotalLiquido;
        }
    }
}
