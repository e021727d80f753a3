/*
 * Tracks a billable item's original due date, status and material and service values, together
 * with the segments it is split into. Properties raise change notifications so that bound views
 * refresh. Totals are computed rather than stored, so each setter that feeds a total also raises
 * that total's name. The segment-based totals read only the first two segments.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
	public class SegmentosDeFaturavelDTO : DTOBase
	{
		int idFaturavel;
		public int IdFaturavel
		{
			get { return idFaturavel; }
			set
			{
				if (idFaturavel == value) return;
				idFaturavel = value;
				OnPropertyChanged("IdFaturavel");
			}
		}

		DateTime dataDeVencimento;
		public DateTime DataDeVencimentoOriginal
		{
			get { return dataDeVencimento; }
			set
            {
				if (DateTime.Equals(dataDeVencimento, value)) return;
				// DateTime.Equals compares ticks and ignores Kind, so a value that differs only in
				// Kind counts as equal and is not stored.
				dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				OnPropertyChanged("DataDeVencimentoOriginal");
			}
		}

		string situação;
		public string SituacaoOriginal
		{
			get { return situação; }
			set
			{
				// Ordinal comparison is case-sensitive, so a change in letter case alone counts as
				// a change.
				if (String.Equals(situação, value, StringComparison.Ordinal)) return;
				situação = value;
				OnPropertyChanged("SituacaoOriginal");
			}
		}

		decimal valorMateriais;
		public decimal ValorMateriaisOriginal
		{
			get { return valorMateriais; }
			set
			{
				if (Decimal.Equals(valorMateriais, value)) return;
				valorMateriais = value;
				// ValorTotalOriginal has no setter, so its notification is raised here whenever
				// materials change.
				OnPropertyChanged("ValorTotalOriginal");
				OnPropertyChanged("ValorMateriaisOriginal");
			}
		}

		decimal valorServicos;
		public decimal ValorServicosOriginal
		{
			get { return valorServicos; }
			set
			{
				if (Decimal.Equals(valorServicos, value)) return;
				valorServicos = value;
				OnPropertyChanged("ValorTotalOriginal");
				OnPropertyChanged("ValorServicosOriginal");
			}
		}

		public decimal ValorTotalOriginal
		{
			// For example, materials of 100 and services of 50 give 150.
			get { return ValorMateriaisOriginal + ValorServicosOriginal; }
		}

		public decimal ValorTotalMateriais
        {
			get
            {
                // With fewer than two segments, or a null list, the result is 0. Segments after
                // the second are left out: totals of 30 and 70 in the first two give 100, whatever
                // follows.
                if (Segmentos != null && Segmentos.Count >= 2)
                {
					return Segmentos[0].ValorMateriais + Segmentos[1].ValorMateriais;
                }
				return 0m;
            }
        }

		public decimal ValorTotalServicos
        {
			get
			{
                if (Segmentos != null && Segmentos.Count >= 2)
                {
					return Segmentos[0].ValorServicos + Segmentos[1].ValorServicos;
				}
				return 0m;
			}
		}

		public decimal ValorTotal
        {
			get
			{
                if (Segmentos != null && Segmentos.Count >= 2)
                {
					return Segmentos[0].ValorTotal + Segmentos[1].ValorTotal;
                }
				return 0m;
            }
        }

		List<Segmento> segmentos;
		public List<Segmento> Segmentos
        {
			get { return segmentos; }
			set
            {
				// This is a reference comparison. Adding, removing or editing items in the same
				// list raises nothing; only assigning a different list refreshes the three totals.
				if (segmentos == value) return;
				segmentos = value;
				OnPropertyChanged("ValorTotalMateriais");
				OnPropertyChanged("ValorTotalServicos");
				OnPropertyChanged("ValorTotal");
				OnPropertyChanged("Segmentos");
			}
		}

		/// <summary>
		/// One part of the split. Its ValorTotal is derived from its two values, and its due date
		/// is stamped Utc the same way as the parent's.
		/// </summary>
		public class Segmento : DTOBase
		{
			DateTime dataDeVencimento;
			public DateTime DataDeVencimento
            {
                get { return dataDeVencimento; }
                set
                {
                    if (DateTime.Equals(dataDeVencimento, value)) return;
                    dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeVencimento");
                }
            }

			string situacao;
            public string Situacao
            {
                get { return situacao; }
                set
                {
                    if (String.Equals(situacao, value, StringComparison.Ordinal)) return;
                    situacao = value;
                    OnPropertyChanged("Situacao");
                }
            }

			decimal valorMateriais;
            public decimal ValorMateriais
            {
                get { return valorMateriais; }
                set
                {
                    if (Decimal.Equals(valorMateriais, value)) return;
                    valorMateriais = value;
                    OnPropertyChanged("ValorTotal");
					OnPropertyChanged("ValorMateriais");
                }
            }

			decimal valorServicos;
            public decimal ValorServicos
            {
                get { return valorServicos; }
                set
                {
                    if (Decimal.Equals(valorServicos, value)) return;
                    valorServicos = value;
                    OnPropertyChanged("ValorTotal");
                    OnPropertyChanged("ValorServicos");
                }
            }

			public decimal ValorTotal
			{
				get { return ValorMateriais + ValorServicos; }
			}
		}
	}
}
