/*
 * Copies a budget into its entity or its list row, and each budget allocation into its own entity.
 * The allocation overload takes the budget id as an argument and stores twelve values, Valor01 to
 * Valor12, in matching columns. Its row version goes to Copia, as the budget header's does.
 */
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class OrcamentoAdapter : AdapterBase
    {
        public void Adapta(Orcamento orcamento, OrcamentoEntity entity)
        {
            entity.Abrangencia = orcamento.Abrangencia;
            entity.Numero = orcamento.Numero;
            entity.Versao = orcamento.Versao;
            entity.DataFinal = orcamento.DataFinal;
            entity.DataInicial = orcamento.DataInicial;
            entity.Titulo = orcamento.Titulo;
            entity.Id = orcamento.Id;
            Copia(orcamento.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The list row leaves out Abrangencia and the row version.
        /// </summary>
        public void Adapta(Orcamento orcamento, OrcamentoProxy proxy)
        {
            proxy.Id = orcamento.Id;
            proxy.Numero = orcamento.Numero;
            proxy.Versao = orcamento.Versao;
            proxy.DataFinal = orcamento.DataFinal;
            proxy.DataInicial = orcamento.DataInicial;
            proxy.Titulo = orcamento.Titulo;
        }

        public void Adapta(int idOrcamento, Orcamento.Verba verba, VerbaDeOrcamentoEntity entity)
        {
            entity.Id = verba.Id;
            entity.IdConta = verba.IdConta;
            // The budget link comes from idOrcamento, not from the allocation, so the caller
            // decides which budget each row belongs to.
            entity.IdOrcamento = idOrcamento;
            entity.Valor01 = verba.Valor01;
            entity.Valor02 = verba.Valor02;
            entity.Valor03 = verba.Valor03;
            entity.Valor04 = verba.Valor04;
            entity.Valor05 = verba.Valor05;
            entity.Valor06 = verba.Valor06;
            entity.Valor07 = verba.Valor07;
            entity.Valor08 = verba.Valor08;
            entity.Valor09 = verba.Valor09;
            entity.Valor10 = verba.Valor10;
            entity.Valor11 = verba.Valor11;
            entity.Valor12 = verba.Valor12;
            Copia(verba.TimeStamp, entity.TimeStamp);
        }
    }
}
