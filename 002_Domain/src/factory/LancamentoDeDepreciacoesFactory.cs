/*
 * Turns a set of depreciation records into one posting DTO for a monthly or annual period.
 * CriaLancamento first checks the frequency and sets the posting date from the reference date. It
 * then turns each record with a nonzero period value into an item, and each such record must carry
 * a debit account, a cost center and a business unit. Any failed check throws, and no partial
 * result is returned.
 */
using Domain.bo;
using Domain.dto;
using Domain.interfaces;
using System;
using System.Collections.Generic;

namespace Domain.factory
{
    public class LancamentoDeDepreciacoesFactory
    {
        /// <summary>
        /// An empty sequence yields a DTO with an empty Itens list rather than an error.
        /// </summary>
        public LancamentoDeDepreciacoesDTO CriaLancamento(IEnumerable<DepreciacaoBO> depreciacoes, string frequenciaDeDepreciacao, DateTime dataDeReferencia)
        {
            // The comparison is exact and case-sensitive, so null or "mensal" also throws.
            if (frequenciaDeDepreciacao != "Mensal" && frequenciaDeDepreciacao != "Anual")
            {
                throw new Exception("Operação disponível apenas para depreciações mensais ou anuais!");
            }

            LancamentoDeDepreciacoesDTO result = new LancamentoDeDepreciacoesDTO();
            result.FrequenciaDeDepreciacao = frequenciaDeDepreciacao;
            result.DataDeReferencia = dataDeReferencia;
            // For annual runs, a reference date in any month of a year posts on December 31 of
            // that same year; monthly runs take the date from MyDate.UltimoDiaDoMes for the
            // reference month and year.
            result.DataDoLancamento = frequenciaDeDepreciacao == "Anual" ? new DateTime(result.DataDeReferencia.Year, 12, 31) : RENRAVO.Infra.TypeExtension.MyDate.UltimoDiaDoMes(result.DataDeReferencia.Month, result.DataDeReferencia.Year);
            result.Itens = new List<LancamentoDeDepreciacoesDTO.Item>();

            foreach (DepreciacaoBO depreciacao in depreciacoes)
            {
                // Records with no value or exactly zero are skipped before validation, so they
                // never need accounts; negative values pass and become items.
                if (depreciacao.ValorDaDepreciacaoDoPeriodo != null && depreciacao.ValorDaDepreciacaoDoPeriodo != 0)
                {
                    // The three checks run in this order and stop at the first missing identifier,
                    // discarding items already built; they keep the .Value reads below from
                    // throwing.
                    if (depreciacao.IdContaContabilDepreciacao == null)
                    {
                        throw new Exception("Conta contábil para débito da depreciação não informada!");
                    }
                    if (depreciacao.IdCentroDeCustoDepreciacao == null)
                    {
                        throw new Exception("Centro de custos para débito da depreciação não informado!");
                    }
                    if (depreciacao.IdUnidadeDeNegocioDaDepreciacao == null)
                    {
                        throw new Exception("Unidade de negócios para débito da depreciação não informado!");
                    }

                    LancamentoDeDepreciacoesDTO.Item item = new LancamentoDeDepreciacoesDTO.Item();
                    item.CodigoDeFrota = depreciacao.CodigoDeFrota;
                    item.Descricao = depreciacao.Descricao;
                    item.IdCentroDeCustoDepreciacao = depreciacao.IdCentroDeCustoDepreciacao.Value;
                    item.IdUnidadeDeNegocioDaDepreciacao = depreciacao.IdUnidadeDeNegocioDaDepreciacao.Value;
                    item.IdContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao.Value;
                    item.IdContaContabilImobilizado = depreciacao.IdContaContabilImobilizado;
                    item.IdEmpresa = depreciacao.IdEmpresa;
                    item.IdItem = depreciacao.IdItem;
                    item.ValorDaDepreciacao = depreciacao.ValorDaDepreciacaoDoPeriodo.Value;

                    result.Itens.Add(item);
                }
            }

            return result;
        }
    }
}
