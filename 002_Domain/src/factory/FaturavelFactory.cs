/*
 * Turns service orders, administration fees and rebates into new Faturavel charges, copies an
 * existing charge, and splits or merges a charge's materials and services amounts. Each Cria
 * overload builds a fresh object only from its arguments and the current date, so no state is
 * shared between calls. The three source overloads set IdEmpresa to 1 and Situacao to "Aguardando
 * encaminhamento". CriaSegmentos returns a DTO describing a two-way split, and UneSegmentos folds
 * a list of charges back into the first one by summing their amounts.
 */
using System;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using System.Collections.Generic;
using System.Linq;
using Domain.service;
using Domain.dto;
using Domain.entity;

namespace Domain.factory{
	/// <summary>
	/// Builds Faturavel charges from ixverention sources, and splits a charge into a materials part
	/// and a services part or merges such parts back into one.
	/// </summary>
	public class FaturavelFactory {
		/// <summary>
		/// Copies only the listed properties into a new instance; anything not listed, such as Id,
		/// TimeStamp, ValorMateriais, ValorServicos, NumeroDaNotaDeEmpenho or DataDeCriacao, keeps
		/// its default.
		/// </summary>
		public Faturavel Cria(Faturavel faturavel){
			var result = new Faturavel
			{
				DataDeVencimento = faturavel.DataDeVencimento,
				Descricao = faturavel.Descricao,
				IdCliente = faturavel.IdCliente,
				IdEmpresa = faturavel.IdEmpresa,
				IdItemDeNotaFiscal = faturavel.IdItemDeNotaFiscal,
				IdOrigem = faturavel.IdOrigem,
				Origem = faturavel.Origem,
				Quantidade = faturavel.Quantidade,
				Situacao = faturavel.Situacao,
				UnidadeDeMedida = faturavel.UnidadeDeMedida,
				ValorTotal = faturavel.ValorTotal,
				ValorUnitario = faturavel.ValorUnitario,
				IdSacado = faturavel.IdSacado,
				IdServico = faturavel.IdServico,
				IdUnidadeDeNegocio = faturavel.IdUnidadeDeNegocio,
				IdContaDeReceita = faturavel.IdContaDeReceita,
				IdContrato = faturavel.IdContrato,
				NumeroDoContrato = faturavel.NumeroDoContrato,
				NumeroDaNotaFiscal = faturavel.NumeroDaNotaFiscal,
				SaldoFaturamentoAntecipado = faturavel.SaldoFaturamentoAntecipado
			};

			return result;
		}

        public Faturavel Cria(OrdemDeServicoJMKBO ordemDeServico, ParametrosDeIxverencaoJMKBO.Origem origem, int idCliente, int idSacado)
        {
            // The due date counts calendar days only when MetodoDeCalculoVencimentoFaturas exactly
            // equals "Dias corridos"; any other value, including null or a different casing, goes
            // to MyDate.AdicionaDiasUteis with today and the same day count. ValorTotal is pieces
            // plus services, so 300 and 200 give 500, and both parts are kept separately.
            // DataDeCriacao drops the time of the billing date.
            var faturavel = new Faturavel
            {
                DataDeVencimento = origem.MetodoDeCalculoVencimentoFaturas == "Dias corridos" ?
                                       DateTime.Today.AddDays(origem.DiasVencimentoFaturas) :
                                       new MyDate().AdicionaDiasUteis(DateTime.Today, origem.DiasVencimentoFaturas),
                Descricao = string.Format("OS {0}", ordemDeServico.NumeroDaOS),
                IdCliente = idCliente,
                IdEmpresa = 1,
                IdOrigem = ordemDeServico.NumeroDaOS,
                Origem = "Ordem de serviço",
                Situacao = "Aguardando encaminhamento",
                ValorTotal = ordemDeServico.ValorDasPecas + ordemDeServico.ValorDosServicos,
                IdSacado = idSacado,
                ValorMateriais = ordemDeServico.ValorDasPecas,
                ValorServicos = ordemDeServico.ValorDosServicos,
                NumeroDaNotaDeEmpenho = ordemDeServico.NumeroDaNotaDeEmpenho,
                NumeroDaDotacao = ordemDeServico.NumeroDaDotacao,
                NomeDoDepartamento = ordemDeServico.NomeDepartamento,
                NomeDaUnidade = ordemDeServico.NomeUnidade,
                NomeDoCentroDeCustos = ordemDeServico.NomeCentroDeCusto,
                PlacaOuIdentificacao = ordemDeServico.PlacaOuIdentificacao,
                DataDeCriacao = ordemDeServico.DataDeFaturamento.Date
            };

            return faturavel;
        }

        public Faturavel Cria(TaxaDeAdministracaoDORNEVOEntity taxaDeAdministracao, ParametrosDeIxverencaoJMKBO.Origem origem
            , int idCliente, int idSacado)
		{
			// Only ValorTotal carries the fee; ValorMateriais and ValorServicos are not set.
			// Quantidade and the description both use the active vehicle count, and IdOrigem is
			// the fee record's Id rather than an order number.
			var faturavel = new Faturavel
			{
				DataDeVencimento = origem.MetodoDeCalculoVencimentoFaturas == "Dias corridos" ?
								   DateTime.Today.AddDays(origem.DiasVencimentoFaturas) :
								   new MyDate().AdicionaDiasUteis(DateTime.Today, origem.DiasVencimentoFaturas),
				Descricao = string.Format("Taxa de administração de {0} veículos ref. {1}"
				                    , taxaDeAdministracao.NumeroDeVeiculosAtivos, taxaDeAdministracao.MesDeReferencia),
				IdCliente = idCliente,
				IdEmpresa = 1,
				IdOrigem = taxaDeAdministracao.Id,
				Origem = "Taxa de administração",
				Situacao = "Aguardando encaminhamento",
				ValorTotal = taxaDeAdministracao.ValorTotal,
				IdSacado = idSacado,			
				NumeroDaNotaDeEmpenho = taxaDeAdministracao.NumeroDaNotaDeEmpenho,
				NumeroDaDotacao = taxaDeAdministracao.NumeroDaDotacao,
				NomeDoCentroDeCustos = taxaDeAdministracao.NomeDoCentroDeCustos,
				Quantidade = taxaDeAdministracao.NumeroDeVeiculosAtivos
			};
			
			return faturavel;
		}

        public Faturavel Cria(OrdemDeServicoJMKBO ordemDeServico, OrdemDeServicoJMKBO.Orcamento orcamento, int idCliente, int idSacado
			, decimal percentagemDeRebateMateriais, decimal percentagemDeRebateServicos)
		{
			// Each part adds the contractual discount back to the budget value before applying its
			// percentage, then rounds to 2 places. Pieces 1000 plus discount 100 at 5% give 55.00,
			// and services 500 plus 0 at 3% give 15.00, so the total is 70.00. Because the total
			// sums the two already-rounded parts, it always equals ValorMateriais plus
			// ValorServicos. Math.Round on decimal rounds midpoints to even, so 0.125 becomes
			// 0.12. The description and IdOrigem come from orcamento, and the other fields come
			// from ordemDeServico.
			var faturavel = new Faturavel
			{
				DataDeVencimento = DateTime.Today,
				Descricao = string.Format("Rebate sobre a OS {0}", orcamento.NumeroDaOS),
				IdCliente = idCliente,
				IdEmpresa = 1,
                IdOrigem = orcamento.NumeroDaOS,
				Origem = "Rebate",
				Situacao = "Aguardando encaminhamento",
				IdSacado = idSacado,
                NumeroDaNotaDeEmpenho = ordemDeServico.NumeroDaNotaDeEmpenho,
                NumeroDaDotacao = ordemDeServico.NumeroDaDotacao,
                ValorMateriais = Math.Round((orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas) * (percentagemDeRebateMateriais / 100M), 2),
                ValorServicos = Math.Round((orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos) * (percentagemDeRebateServicos / 100M), 2),
                ValorTotal = Math.Round((orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas) * (percentagemDeRebateMateriais / 100M), 2) +
                             Math.Round((orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos) * (percentagemDeRebateServicos / 100M), 2),
                NomeDoDepartamento = ordemDeServico.NomeDepartamento,
                NomeDaUnidade = ordemDeServico.NomeUnidade, 
                NomeDoCentroDeCustos = ordemDeServico.NomeCentroDeCusto,
                PlacaOuIdentificacao = ordemDeServico.PlacaOuIdentificacao,
                DataDeCriacao = ordemDeServico.DataDeFaturamento.Date
			};

			return faturavel;
		}

        /// <summary>
        /// Always yields exactly two segments with the same due date and status: the first holds
        /// all materials with zero services, and the second holds all services with zero materials.
        /// For example, 300 and 200 give [300, 0] and [0, 200]. A segment is still added when its
        /// amount is zero. The original values and status are kept on the DTO next to the segments.
        /// </summary>
        public SegmentosDeFaturavelDTO CriaSegmentos(int idFaturavel, DateTime dataDeVencimento, string situacao,
                                                     decimal valorMateriais, decimal valorServicos)
        {
            var segmentos = new SegmentosDeFaturavelDTO();

            segmentos.Segmentos = new List<SegmentosDeFaturavelDTO.Segmento>();
            
            segmentos.IdFaturavel = idFaturavel;
            segmentos.SituacaoOriginal = situacao;
            segmentos.ValorMateriaisOriginal = valorMateriais;
            segmentos.ValorServicosOriginal = valorServicos;
            
            var segmento = new SegmentosDeFaturavelDTO.Segmento();
            
            segmento.DataDeVencimento = dataDeVencimento;
            segmento.Situacao = situacao;
            segmento.ValorMateriais = valorMateriais;
            segmento.ValorServicos = 0;
            
            segmentos.Segmentos.Add(segmento);
            
            segmento = new SegmentosDeFaturavelDTO.Segmento();
            
            segmento.DataDeVencimento = dataDeVencimento;
            segmento.Situacao = situacao;
            segmento.ValorMateriais = 0;
            segmento.ValorServicos = valorServicos;
            
            segmentos.Segmentos.Add(segmento);

            return segmentos;
        }

        public Faturavel UneSegmentos(List<Faturavel> faturaveis)
        {
            // The result is the list's first object itself, changed in place, not a copy; an empty
            // list makes First throw InvalidOperationException. Description, due date, status and
            // the other fields come from that first item only.
            var faturavel = faturaveis.First();
            
            // Id and TimeStamp are cleared so the merged object no longer carries the first item's
            // identity.
            faturavel.Id = 0;
            faturavel.TimeStamp = null;
            // Amounts are summed over every item, so [300, 0, total 300] and [0, 200, total 200]
            // merge into 300, 200 and 500.
            faturavel.ValorMateriais = faturaveis.Sum(f => f.ValorMateriais);
            faturavel.ValorServicos = faturaveis.Sum(f => f.ValorServicos);
            faturavel.ValorTotal = faturaveis.Sum(f => f.ValorTotal);
            
            return faturavel;
        }
	}
}
