/*
 * Builds a harvest-progress tree: crop, then business unit, then farm, then variety at levels 1 to
 * 4, with one leaf per field at level 5. MontaRelatorio sorts the fields by name, and montaArvore
 * then finds or creates each path node through obtemNode and adds a leaf with carregaLavoura.
 * calculaAgregacoes then walks the tree bottom-up. It sums areas and production into every inner
 * node and derives the percentage, productivity figures and an average date from those sums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public class RelatorioDeEvolucaoDeColheitaBuilder
    {
        public EvolucaoDeColheitaDTO MontaRelatorio(int idAnoAgricola, String safra)
        {
            // The sort decides the order in which nodes are first inserted into each dictionary.
            List<Lavoura> lavouras = new LavouraDAO().Lista(idAnoAgricola,safra).OrderBy(lavoura => lavoura.NomeDaCultura).ThenBy(lavoura => lavoura.NomeDaUnidadeDeNegocio).ThenBy(lavoura => lavoura.NomeDaFazenda).ThenBy(lavoura => lavoura.NomeDaVariedade).ToList();
            EvolucaoDeColheitaDTO relatorio = montaArvore(lavouras);
            calculaAgregacoes(relatorio);
            return relatorio;
        }

        private EvolucaoDeColheitaDTO montaArvore(List<Lavoura> lavouras)
        {
            EvolucaoDeColheitaDTO root = new EvolucaoDeColheitaDTO();
            root.Evolucoes = new Dictionary<String, EvolucaoDeColheitaDTO>();
            foreach (Lavoura lavoura in lavouras)
            {
                EvolucaoDeColheitaDTO node1 = obtemNode(root,lavoura.IdCultura,lavoura.NomeDaCultura,1);
                EvolucaoDeColheitaDTO node2 = obtemNode(node1,lavoura.IdUnidadeDeNegocio,"UNIDADE " + lavoura.NomeDaUnidadeDeNegocio, 2);
                EvolucaoDeColheitaDTO node3 = obtemNode(node2,lavoura.IdFazenda,lavoura.NomeDaFazenda, 3);
                // A field with no variety uses id 0, so all such fields under one farm share a
                // single variety node.
                EvolucaoDeColheitaDTO node4 = obtemNode(node3, lavoura.IdVariedade == null ? 0 : lavoura.IdVariedade.Value, "VARIEDADE "  + lavoura.NomeDaVariedade, 4);
                carregaLavoura(node4,lavoura);
            }
            return root;
        }

        private EvolucaoDeColheitaDTO obtemNode(EvolucaoDeColheitaDTO nodePai, int id,String descricao,int nivel)
        {
            // Each key is the whole path. The root's Chave is never set, and concatenating a null
            // string gives "", so crop 3, unit 7 and farm 12 give "3.", "3.7." and "3.7.12.". The
            // same id under different parents therefore makes different nodes.
            String chave = nodePai.Chave + id + ".";
            if (nodePai.Evolucoes.ContainsKey(chave))
            {
                return nodePai.Evolucoes[chave];
            }
            else
            {
                EvolucaoDeColheitaDTO evolucao = new EvolucaoDeColheitaDTO();
                evolucao.Chave = chave;
                evolucao.Nivel = nivel;
                evolucao.Descricao = descricao;
                evolucao.IsCollapsed = false;
                // Inner nodes get a dictionary so that calculaAgregacoes recurses into them;
                // leaves get none, which is what stops the recursion.
                evolucao.Evolucoes = new Dictionary<string, EvolucaoDeColheitaDTO>();
                nodePai.Evolucoes.Add(chave, evolucao);
                return evolucao;
            }
        }

        private void carregaLavoura(EvolucaoDeColheitaDTO nodePai,Lavoura lavoura)
        {
            EvolucaoDeColheitaDTO evolucao = new EvolucaoDeColheitaDTO();
            // Example: area 10 with 45 percent harvested gives 4.5 harvested.
            evolucao.AreaColhida = Math.Round(lavoura.Area * lavoura.PercentagemColhida/100,2);
            evolucao.AreaPlantada = lavoura.Area;
            evolucao.Nivel = 5;
            evolucao.Descricao = "TALHÃO " + lavoura.NomeDoTalhao;
            evolucao.PercentagemColhida = lavoura.PercentagemColhida;
            // When no area has been harvested, productivity is set to 0 instead of dividing by
            // zero.
            evolucao.ProdutividadeEfetiva = evolucao.AreaColhida == 0 ? 0 : Math.Round((decimal)lavoura.Producao / evolucao.AreaColhida, 2);
            evolucao.ProdutividadeEstimada = lavoura.Produtividade;
            evolucao.ProducaoEstimada = Math.Round(evolucao.AreaPlantada * evolucao.ProdutividadeEstimada,2);
            evolucao.ProducaoEfetiva = (decimal)lavoura.Producao;
            evolucao.DataMedia = lavoura.DataMedia;
            // The leaf key adds "." and the field Id to the parent key, for example "3.7.12.0."
            // becomes "3.7.12.0..55". A repeated field Id under one node would make Add throw.
            string chave = nodePai.Chave + "." + lavoura.Id;
            nodePai.Evolucoes.Add(chave, evolucao);
        }
        
        private void calculaAgregacoes(EvolucaoDeColheitaDTO evolucao)
        {
            // Leaves have no dictionary and keep the values carregaLavoura gave them.
            if (evolucao.Evolucoes == null)
            {
                return;
            }

            List<DateTime?> datasMedias = new List<DateTime?>();
            foreach (EvolucaoDeColheitaDTO child in evolucao.Evolucoes.Values)
            {
                calculaAgregacoes(child);
                // Child totals are added onto the node's own values, which start at their
                // defaults. Running the aggregation a second time would add the totals again.
                evolucao.AreaPlantada += child.AreaPlantada;
                evolucao.AreaColhida += child.AreaColhida;
                evolucao.ProducaoEstimada += child.ProducaoEstimada;
                evolucao.ProducaoEfetiva += child.ProducaoEfetiva;
                if (child.DataMedia.HasValue)
                {
                    datasMedias.Add(child.DataMedia);
                }
            }
            // The inner percentage comes from summed areas, not from averaging the children's
            // percentages. Example: 5 of 10 ha and 30 of 30 ha give 35/40 = 87.5.
            evolucao.PercentagemColhida = evolucao.AreaPlantada == 0 ? 0 : Math.Round(evolucao.AreaColhida / evolucao.AreaPlantada * 100,2);
            evolucao.ProdutividadeEstimada = evolucao.AreaPlantada == 0 ? 0 : Math.Round(evolucao.ProducaoEstimada / evolucao.AreaPlantada,2);
            evolucao.ProdutividadeEfetiva = evolucao.AreaColhida == 0 ? 0 : Math.Round(evolucao.ProducaoEfetiva / evolucao.AreaColhida,2);
            // Only children that have a date take part, in ascending order, because
            // CalculaDataMedia measures from the first element. A node where no child has a date
            // gets null.
            evolucao.DataMedia = CalculaDataMedia(datasMedias.OrderBy(data => data.Value).ToList());    
        }

        private DateTime? CalculaDataMedia(List<DateTime?> datas) 
        {
            if (datas == null || datas.Count == 0) return null;

            int distanciaEmDias = 0;
            // menorData is always datas[0], so the loop adds up the distance from the first date
            // to every other date. With a single date the loop is skipped and that date is
            // returned.
            for (int i = 0; i < datas.Count - 1; i++)
            {
                DateTime? menorData = datas[0];
                DateTime? maiorData = datas[i+1];
                distanciaEmDias += maiorData.Value.Subtract(menorData.Value).Days;
            }
            // Integer division truncates. Example: dates on days 1, 5 and 11 give distances from
            // the first summing to 14, divided by 3 is 4, so the result is day 5.
            int mediaEmDias = distanciaEmDias / datas.Count;
            // The list is already sorted, so Min is the same as datas[0].
            return datas.Min(data => data.Value).AddDays(mediaEmDias);
        }

    }
}
