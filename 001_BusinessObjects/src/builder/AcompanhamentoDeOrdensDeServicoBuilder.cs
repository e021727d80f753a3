/*
 * Builds the service-order tracking report and its filter. MontaFiltroDefault fills the filter's
 * choice lists and defaults to the latest crop year and the "VERÃO" season. MontaRelatorio reads
 * the area unit, has montaDetalhes fill the detail rows, then rebuilds that list so that a group
 * row comes before each run of rows sharing a condition, and ends with one TOTAL row.
 * atribuiCondicao sets the condition text that the grouping keys on, so detail rows need it set
 * before grouping runs.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.SqlClient;
using System.Linq;

using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.selectable;

using BusinessObjects.dao;
using BusinessObjects.manager;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class AcompanhamentoDeOrdensDeServicoBuilder
    {
        public FiltroDeAcompanhamentoDeOrdemDeServicoDTO MontaFiltroDefault()
        {
            FiltroDeAcompanhamentoDeOrdemDeServicoDTO filtro = new FiltroDeAcompanhamentoDeOrdemDeServicoDTO();

            filtro.AnosAgricolas        = new SelectableListFactory().Cria(new AnoAgricolaRepository().ListaAnos());
            filtro.Safras               = new SelectableList();
            filtro.Safras.Add(new SelectableItem() { Caption = "VERÃO"    });
            filtro.Safras.Add(new SelectableItem() { Caption = "SAFRINHA" });
            filtro.Safras.Add(new SelectableItem() { Caption = "INVERNO"  });

            //valores padrão
            filtro.IdAnoAgricola        = new AnoAgricolaRepository().ConsultaUltimoAno().Id;
            // The default season text matches the caption of the first season choice above.
            filtro.Safra                = "VERÃO";
            filtro.Fazendas             = new FazendasManager().GetSelectableList();            
            filtro.Operadores           = new OperadoresManager().GetSelectableList();
            var operacoes               = new OperacaoAgricolaDAO().Lista();
            filtro.Operacoes            = SelectableList.CastFrom<OperacaoAgricola>(operacoes);
            filtro.Culturas             = CulturasManager.GetSelectableList();
            
            return filtro;
        }

        public AcompanhamentoDeOrdemDeServicoDTO MontaRelatorio(FiltroDeAcompanhamentoDeOrdemDeServicoDTO filtro)
        {
            AcompanhamentoDeOrdemDeServicoDTO relatorio = new AcompanhamentoDeOrdemDeServicoDTO();
            
            // The unit is read from the system parameter each time a report is built.
            relatorio.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");

            // The order matters: grouping needs the detail rows with their conditions, and the
            // total adds up the group rows that grouping creates.
            montaDetalhes(relatorio,filtro);
            montaSumariosDeGrupo(relatorio);
            montaSumarioGeral(relatorio);

            return relatorio;
        }

        private void atribuiCondicao(OrdemDeServicoDTO detail)
        {
            // A closed order keeps this condition whatever its final date.
            if (detail.Situacao == "Encerrada")
            {
                detail.Condicao = "ENCERRADAS";
                return;
            }
            // Needs DataExecucaoFinal to have a value, since Value on an empty nullable throws.
            // Positive means overdue: a final date of yesterday gives 1 and "VENCIDAS A 1 DIA",
            // tomorrow gives -1 and "VENCIMENTO FUTURO".
            var diasVencida = (DateTime.Today.Subtract(detail.DataExecucaoFinal.Value)).Days;
            if      (diasVencida <0)        detail.Condicao = "VENCIMENTO FUTURO";
            else if (diasVencida ==0)       detail.Condicao = "VENCIMENTO HOJE";
            else if (diasVencida ==1) detail.Condicao = "VENCIDAS A " + Convert.ToString(diasVencida) + " DIA";
            else                      detail.Condicao = "VENCIDAS A " + Convert.ToString(diasVencida) + " DIAS";
        }

        private void montaSumariosDeGrupo(AcompanhamentoDeOrdemDeServicoDTO relatorio)
        {
            var detalhes = relatorio.Details;
            // The old rows are re-added below, with group rows placed among them.
            relatorio.Details = new BindingList<OrdemDeServicoDTO>();
            var grupo = new OrdemDeServicoDTO();
            foreach (var detail in detalhes)
            {
                // Groups follow consecutive runs, not distinct values: conditions A, A, B give
                // group A, row, row, group B, row. A condition that comes back later starts a
                // second group. A null Condicao on a detail would throw here.
                if (!detail.Condicao.Equals(grupo.Condicao))
                {
                    grupo = new OrdemDeServicoDTO();
                    grupo.IsGroupSummary = true;
                    grupo.IsCollapsed = true;
                    grupo.Caption = detail.Condicao;
                    grupo.Condicao = detail.Condicao; 
                    grupo.AreaTotal = 0;
                    grupo.QuantidadeDeLavouras = 0;
                    relatorio.Details.Add(grupo);
                }
                // The group row is already in the list, so the totals added after it still show in
                // the report.
                grupo.AreaTotal += detail.AreaTotal;
                grupo.QuantidadeDeLavouras += detail.QuantidadeDeLavouras;
                relatorio.Details.Add(detail);
            }
        }

        private void montaSumarioGeral(AcompanhamentoDeOrdemDeServicoDTO relatorio)
        {
            // The TOTAL row goes in first and gets its sums afterwards.
            var sumario = new OrdemDeServicoDTO() { Caption = "TOTAL", IsSummary = true, AreaTotal = 0, QuantidadeDeLavouras = 0 };
            relatorio.Details.Add(sumario);

            // Only group rows are summed, and each detail is counted once through its group.
            // Adding the detail rows as well would double the total.
            sumario.AreaTotal           = relatorio.Details.Where(detail => detail.IsGroupSummary).Select(detail => detail.AreaTotal).Sum();
            sumario.QuantidadeDeLavouras = relatorio.Details.Where(detail => detail.IsGroupSummary).Select(detail => detail.QuantidadeDeLavouras).Sum();

        }
    }
}
