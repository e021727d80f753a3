/*
 * Holds one OrdemDeServico row with ids and display names, optional dates, meter readings, summary
 * flags and bindable Lavouras and Insumos lists. Each date property relabels a non-null value as
 * UTC with the clock time unchanged and keeps null as null; every other property is stored as
 * given. Counts and totals are stored values, not derived from the child lists.
 */
using System;
using System.ComponentModel;

namespace Domain.dto
{
    public class OrdemDeServicoDTO
    {
        public String Caption { get; set; }
        public String Condicao { get; set; }
        /// <summary>
        /// Id is nullable, while IdAnoAgricola, IdFazenda and the other non-nullable ids read 0
        /// when unset.
        /// </summary>
        public int? Id { get; set; }
        public int IdAnoAgricola { get; set; }
        public String NomeDoAnoAgricola { get; set; }
        public String Safra { get; set; }
        public DateTime? DataEmissao
        {
            get { return dataEmissao; }
            // Assigning 14:00 with Kind Local stores 14:00 with Kind Utc; no time-zone conversion
            // happens, so the stored instant differs from the original by the local offset.
            set { dataEmissao = value != null ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }
        public DateTime? DataExecucaoInicial
        {
            get { return dataExecucaoInicial; }
            set { dataExecucaoInicial = value != null ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }

        public DateTime? DataExecucaoFinal
        {
            get { return dataExecucaoFinal; }
            set { dataExecucaoFinal = value != null ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }

        public int IdUsuario { get; set; }
        public String NomeDoUsuario { get; set; }
        public String Situacao { get; set; }
        public int IdFazenda { get; set; }
        public String NomeDaFazenda { get; set; }
        public int IdOperador { get; set; }
        public String NomeDoOperador { get; set; }
        public int IdOperacaoAgricola { get; set; }
        public String NomeDaOperacaoAgricola { get; set; }
        public int IdCultura { get; set; }
        public String NomeDaCultura { get; set; }
        /// <summary>
        /// QuantidadeDeLavouras and AreaTotal are set by whoever fills the row; they are not
        /// recomputed when Lavouras changes.
        /// </summary>
        public int QuantidadeDeLavouras { get; set; }
        public decimal AreaTotal { get; set; }
        
        //Indica se a linha é agrupada no sumário
        public bool IsSummary { get; set; }

        //Indica se a linha é de um agrupamento por grupo de estoques (totalizadoras intermediárias)
        public bool IsGroupSummary { get; set; }

        //Indica se a linha está expandida ou não
        public bool IsCollapsed { get; set; }
        public String Observacao { get; set; }
        public String Numero { get; set; }
        public Decimal? ValorPorHa { get; set; }
        public int? IdItemDeImobilizado { get; set; }
        public String NomeDoItemDeImobilizado { get; set; }
        public String CodigoDeFrotaDoItemDeImobilizado { get; set; }
        public int? IdItemDeImobilizado2 { get; set; }
        public String NomeDoItemDeImobilizado2 { get; set; }
        public String CodigoDeFrotaDoItemDeImobilizado2 { get; set; }
        public DateTime? DataRealizacao
        {
            get
            {
                return dataRealizacao;
            }
            set
            {
                dataRealizacao = value != null ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
            }

        }

        public DateTime? DataCancelamento
        {
            get
            {
                return dataCancelamento;
            }
            set
            {
                dataCancelamento = value != null ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
            }
        }
        /// <summary>
        /// HorimetroInicial, HorimetroFinal and HorasTrabalhadas are independent; nothing subtracts
        /// the readings to fill HorasTrabalhadas.
        /// </summary>
        public Decimal? HorimetroInicial { get; set; }
        public Decimal? HorimetroFinal { get; set; }
        public Decimal? HorasTrabalhadas { get; set; }
        /// <summary>
        /// MotivoCancelamento and DataCancelamento are separate; setting one neither requires nor
        /// clears the other.
        /// </summary>
        public String MotivoCancelamento { get; set; }
        public Int32? IdContratoDeServico { get; set; }
        public String NomeDoContratoDeServico { get; set; }
        public String Descricao { get; set; }
        public Int32? IdRequisicaoDeMaterial { get; set; }

        /// <summary>
        /// Backing fields for the UTC-relabelling setters; they start null, so the getters return
        /// null until assigned.
        /// </summary>
        private DateTime? dataEmissao;
        private DateTime? dataExecucaoInicial;
        private DateTime? dataExecucaoFinal;

        private DateTime? dataRealizacao;
        private DateTime? dataCancelamento;

        /// <summary>
        /// Both lists are null until assigned; BindingList raises ListChanged on edits, which bound
        /// views can follow.
        /// </summary>
        public BindingList<LavouraDeOrdemDeServicoDTO> Lavouras { get; set; }
        public BindingList<InsumoDeOrdemDeServicoDTO> Insumos { get; set; }
    }
}
