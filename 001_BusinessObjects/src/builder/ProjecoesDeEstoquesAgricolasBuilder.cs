/*
 * Builds a stock projection with one row per crop, business unit and company. MontaProjecao
 * creates an empty list, and each private step changes that same list in place. Stock rows seed
 * the list. Harvest, sales-contract and sale-option rows are then matched on the triple IdCultura,
 * IdUnidadeDeNegocio and IdEmpresa, and a row is created for any triple not yet present. After
 * that the list is sorted by names, the final quantity is computed, and rows whose final quantity
 * is exactly zero are dropped. The final quantity must be computed after all four loads and before
 * the zero filter.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.view;
using BusinessObjects.dao;
using Domain.dto;

namespace BusinessObjects.builder
{
    public class ProjecoesDeEstoquesAgricolasBuilder
    {
        /// <summary>
        /// Only the harvest load is filtered by idAnoAgricola and safra; the stock, contract and
        /// option loads call Lista() with no arguments. The result is ordered by crop name, then
        /// business unit name, then company name.
        /// </summary>
        public List<ProjecaoDeEstoqueAgricolaDTO> MontaProjecao(int idAnoAgricola, string safra)
        {
            List<ProjecaoDeEstoqueAgricolaDTO> projecoes = new List<ProjecaoDeEstoqueAgricolaDTO>();
            // Stock rows are appended without any lookup. If the stock view returns two rows for
            // one triple, both rows stay, and the later loaders only update the first of them.
            carregaQuantidadeEmEstoque(projecoes);
            carregaQuantidadeAColher(projecoes,idAnoAgricola,safra);
            carregaQuantidadeEmContratosDeVenda(projecoes);
            carregaQuantidadeEmOpcoesDeVenda(projecoes);
            ordenaProjecoes(projecoes);
            calculaQuantidadeFinalProjetada(projecoes);
            excluiProjecoesZeradas(projecoes);
            return projecoes;
        }

        private void carregaQuantidadeEmEstoque(List<ProjecaoDeEstoqueAgricolaDTO> projecoes)
        {
            List<ViewEstoqueAgricola> estoque = new ViewEstoqueAgricolaDAO().Lista();
            ProjecaoDeEstoqueAgricolaDTO projecao;
            foreach (ViewEstoqueAgricola itemDeEstoque in estoque)
            {
                projecao = new ProjecaoDeEstoqueAgricolaDTO();
                projecao.IdCultura = itemDeEstoque.IdCultura;
                projecao.IdEmpresa = itemDeEstoque.IdEmpresa;
                projecao.IdUnidadeDeNegocio = itemDeEstoque.IdUnidadeDeNegocio;
                projecao.NomeDaCultura = itemDeEstoque.NomeDaCultura;
                projecao.NomeDaEmpresa = itemDeEstoque.NomeDaEmpresa;
                projecao.NomeDaUnidadeDeNegocio = itemDeEstoque.NomeDaUnidadeDeNegocio;
                projecao.QuantidadeEmEstoque = itemDeEstoque.Quantidade;
                projecoes.Add(projecao);
            }
        }

        private void carregaQuantidadeAColher(List<ProjecaoDeEstoqueAgricolaDTO> projecoes, int idAnoAgricola, string safra)
        {
            List<ViewColheitaProjetada> colheitas = new ViewColheitaProjetadaDAO().Lista(idAnoAgricola,safra);
            ProjecaoDeEstoqueAgricolaDTO projecao;
            foreach (ViewColheitaProjetada colheita in colheitas)
            {
                // This is a linear search of the list for each harvest row. When no row matches,
                // FirstOrDefault gives null and a new row is created.
                projecao = projecoes.Where(p => p.IdCultura == colheita.IdCultura && p.IdUnidadeDeNegocio == colheita.IdUnidadeDeNegocio && p.IdEmpresa==colheita.IdEmpresa).FirstOrDefault();
                if (projecao == null)
                {
                    // A row first seen here gets names and ids from the harvest row; its stock,
                    // contract and option quantities keep whatever the DTO starts them with.
                    projecao = new ProjecaoDeEstoqueAgricolaDTO();
                    projecao.IdCultura = colheita.IdCultura;
                    projecao.IdEmpresa = colheita.IdEmpresa;
                    projecao.IdUnidadeDeNegocio = colheita.IdUnidadeDeNegocio;
                    projecao.NomeDaCultura = colheita.NomeDaCultura;
                    projecao.NomeDaEmpresa = colheita.NomeDaEmpresa;
                    projecao.NomeDaUnidadeDeNegocio = colheita.NomeDaUnidadeDeNegocio;
                    projecoes.Add(projecao);
                }
                // The quantity is assigned, not added, so if several harvest rows share a triple,
                // the last one read wins.
                projecao.QuantidadeAColher = colheita.Quantidade;
            }
        }

        private void carregaQuantidadeEmContratosDeVenda(List<ProjecaoDeEstoqueAgricolaDTO> projecoes)
        {
            List<ViewSaldoAEntregarVendaDeGraos> saldos = new ViewSaldoAEntregarVendaDeGraosDAO().Lista();
            ProjecaoDeEstoqueAgricolaDTO projecao;
            foreach (ViewSaldoAEntregarVendaDeGraos saldo in saldos)
            {
                // This matches and creates rows the same way as the harvest step, keyed on the
                // same triple.
                projecao = projecoes.Where(p => p.IdCultura == saldo.IdCultura && p.IdUnidadeDeNegocio == saldo.IdUnidadeDeNegocio && p.IdEmpresa == saldo.IdEmpresa).FirstOrDefault();
                if (projecao == null)
                {
                    projecao = new ProjecaoDeEstoqueAgricolaDTO();
                    projecao.IdCultura = saldo.IdCultura;
                    projecao.IdEmpresa = saldo.IdEmpresa;
                    projecao.IdUnidadeDeNegocio = saldo.IdUnidadeDeNegocio;
                    projecao.NomeDaCultura = saldo.NomeDaCultura;
                    projecao.NomeDaEmpresa = saldo.NomeDaEmpresa;
                    projecao.NomeDaUnidadeDeNegocio = saldo.NomeDaUnidadeDeNegocio;
                    projecoes.Add(projecao);
                }
                // As with the harvest, the balance is assigned, so a repeated triple keeps the
                // last balance read.
                projecao.QuantidadeEmContratosDeVenda = saldo.SaldoAEntregar;
            }
        }

        private void carregaQuantidadeEmOpcoesDeVenda(List<ProjecaoDeEstoqueAgricolaDTO> projecoes)
        {
            List<ViewOpcoesDeVendaAExercer> opcoes = new ViewOpcoesDeVendaAExercerDAO().Lista();
            ProjecaoDeEstoqueAgricolaDTO projecao;
            foreach (ViewOpcoesDeVendaAExercer opcao in opcoes)
            {
                // This matches and creates rows the same way as the other loaders.
                projecao = projecoes.Where(p => p.IdCultura == opcao.IdCultura && p.IdUnidadeDeNegocio == opcao.IdUnidadeDeNegocio && p.IdEmpresa == opcao.IdEmpresa).FirstOrDefault();
                if (projecao == null)
                {
                    projecao = new ProjecaoDeEstoqueAgricolaDTO();
                    projecao.IdCultura = opcao.IdCultura;
                    projecao.IdEmpresa = opcao.IdEmpresa;
                    projecao.IdUnidadeDeNegocio = opcao.IdUnidadeDeNegocio;
                    projecao.NomeDaCultura = opcao.NomeDaCultura;
                    projecao.NomeDaEmpresa = opcao.NomeDaEmpresa;
                    projecao.NomeDaUnidadeDeNegocio = opcao.NomeDaUnidadeDeNegocio;
                    projecoes.Add(projecao);
                }
                projecao.QuantidadeEmOpcoesDeVenda = opcao.Quantidade;
            }
        }

        private void ordenaProjecoes(List<Domain.dto.ProjecaoDeEstoqueAgricolaDTO> projecoes)
        {
            // The sorted copy is written back into the same list instance, so the caller's
            // reference sees the new order.
            List<ProjecaoDeEstoqueAgricolaDTO> ordenados = projecoes.OrderBy(projecao => projecao.NomeDaCultura).ThenBy(projecao => projecao.NomeDaUnidadeDeNegocio).ThenBy(projecao => projecao.NomeDaEmpresa).ToList();
            projecoes.Clear();
            projecoes.AddRange(ordenados);
        }

        private void calculaQuantidadeFinalProjetada(List<ProjecaoDeEstoqueAgricolaDTO> projecoes)
        {
            foreach (ProjecaoDeEstoqueAgricolaDTO projecao in projecoes)
            {
                // Example: stock 100, harvest 50, contracts 80 and options 20 give 100 + 50 - 80 -
                // 20 = 50. A negative result is kept.
                projecao.QuantidadeFinalProjetada = projecao.QuantidadeEmEstoque + projecao.QuantidadeAColher - projecao.QuantidadeEmContratosDeVenda - projecao.QuantidadeEmOpcoesDeVenda;
            }
        }

        private void excluiProjecoesZeradas(List<ProjecaoDeEstoqueAgricolaDTO> projecoes)
        {
            // The filter works on a copy, so the list it clears and refills is not the one being
            // walked by foreach. Refilling in copy order keeps the sort. Only exact zeros are
            // removed.
            List<ProjecaoDeEstoqueAgricolaDTO> copia = new List<ProjecaoDeEstoqueAgricolaDTO>();
            copia.AddRange(projecoes);
            projecoes.Clear();
            foreach (ProjecaoDeEstoqueAgricolaDTO projecao in copia)
            {
                if (projecao.QuantidadeFinalProjetada != 0)
                {
                    projecoes.Add(projecao);
                }
            }
        }

    }
}
