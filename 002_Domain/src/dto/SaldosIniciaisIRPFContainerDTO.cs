/*
 * Groups a company's opening balances at a reference date into a tree of Saldo nodes, where each
 * node may hold child nodes in its own Saldos list. SaldosSemHierarquia flattens the tree
 * depth-first, each parent before its children, and SaldoDaConta searches that flat list by
 * account id. Calcula rolls child debit and credit sums up into parent nodes, so parent values
 * reflect their children only after it has run.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Domain.dto
{
	public class SaldosIniciaisIRPFContainerDTO
	{
		public int IdEmpresa { get; set; }

		public string NomeDaEmpresa { get; set; }

		DateTime dataDeReferencia;
		public DateTime DataDeReferencia
		{
			get { return dataDeReferencia; }
			set
			{
				// Only the Kind is changed, not the clock value, so a local 10:00 is stored as
				// 10:00 UTC.
				dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
			}
		}
		public List<Saldo> Saldos { get; set; }

		public List<Saldo> SaldosSemHierarquia
		{
			get
			{
				var saldos = new List<Saldo>();
				// The top-level list must not be null here, because foreach would throw; child
				// lists may be null or empty.
				foreach (var s in Saldos)
				{
					saldos.Add(s);
					if (s.Saldos != null && s.Saldos.Any())
					{
						saldos.AddRange(s.SaldosSemHierarquia());
					}
				}
				return saldos;
			}
		}

		public void Calcula()
		{
			foreach (var c in Saldos)
			{
				// Leaf nodes keep their own values. A parent first recurses into its children, so
				// each child already holds its rolled-up sum before it is added.
				if (c.Saldos != null && c.Saldos.Any())
				{
					c.Calcula();
					// Sum over nullable decimals skips nulls: children with debits 10, null and 5
					// give the parent 15, and all-null children give 0, not null.
					c.ValorDebito = c.Saldos != null && c.Saldos.Any() ? c.Saldos.Sum(s => s.ValorDebito) : null;
					c.ValorCredito = c.Saldos != null && c.Saldos.Any() ? c.Saldos.Sum(s => s.ValorCredito) : null;
				}
			}
		}

		/// <summary>
		/// Returns the first match in depth-first order, or null when no node has that account id.
		/// </summary>
		public Saldo SaldoDaConta(int idConta)
		{
			return SaldosSemHierarquia.FirstOrDefault(s => s.IdConta == idConta);
		}
		public class Saldo
		{
			public int IdConta { get; set; }

			public int Grau { get; set; }

			public int CodigoReduzido { get; set; }

			public string Classificacao { get; set; }

			public string Nome { get; set; }

			public bool ContaAtiva { get; set; }

			public decimal? ValorDebito { get; set; }

			public decimal? ValorCredito { get; set; }

			public List<Saldo> Saldos { get; set; }

			public List<Saldo> SaldosSemHierarquia()
			{
				var saldos = new List<Saldo>();
				foreach (var s in Saldos)
				{
					saldos.Add(s);
					if (s.Saldos != null && s.Saldos.Any())
					{
						saldos.AddRange(s.SaldosSemHierarquia());
					}
				}
				return saldos;
			}

			/// <summary>
			/// Does the same roll-up one level down, setting totals on this node's children; this
			/// node's own values are set by its caller.
			/// </summary>
			public void Calcula()
			{
				foreach (var c in Saldos)
				{
					if (c.Saldos != null && c.Saldos.Any())
					{
						c.Calcula();
						c.ValorDebito = c.Saldos != null && c.Saldos.Any() ? c.Saldos.Sum(s => s.ValorDebito) : null;
						c.ValorCredito = c.Saldos != null && c.Saldos.Any() ? c.Saldos.Sum(s => s.ValorCredito) : null;
					}
				}
			}
		}
	}
}
