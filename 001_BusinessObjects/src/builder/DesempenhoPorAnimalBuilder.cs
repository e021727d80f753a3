/*
 * Builds a per-animal performance report for a date range from consolidated animal movements, then
 * attaches each animal's average feed consumption and its per-head share of costs.
 * ListaDesempenhoPorAnimal must load the items first, because both later steps walk over Itens and
 * the cost query reads IdsCentrosDeCustos from the DTO after the items are set. Consumption and
 * costs are each summed per cost center in the database. The sums are then matched to items by
 * IdCentroDeCusto through dictionaries. Items whose cost center has no matching sum keep their
 * default values.
 */
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;
using Domain.view;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.builder
{
    public class DesempenhoPorAnimalBuilder : BuilderBase
    {
        public DesempenhoPorAnimalDTO ListaDesempenhoPorAnimal(DateTime dataInicial, DateTime dataFinal)
        {
            DesempenhoPorAnimalDTO dpa = new DesempenhoPorAnimalDTO();
            var queryItens = recuperaItens(dataInicial, dataFinal);
            carregaItens(dpa, queryItens);
            var queryConsumos = recuperaConsumos(dataInicial, dataFinal);
            carregaConsumos(dpa, queryConsumos);
            // IdsCentrosDeCustos is read only after carregaItens has filled Itens, so this call
            // must stay below it.
            var queryCustos = recuperaCustos( dpa.IdsCentrosDeCustos ,dataInicial, dataFinal);
            carregaCustos(dpa, queryCustos);
            return dpa;
        }
        private IQueryable<DesempenhoPorAnimalDTO.Item> recuperaItens(DateTime dataInicial, DateTime dataFinal)
        {
            // Keeps animals that entered on or after dataInicial and either have no exit date or
            // left by dataFinal. An animal that entered before dataInicial is left out even if it
            // was present during the range. The query is deferred until carregaItens calls ToList.
            var queryItens = Db.GetTable<ViewMovimentoConsolidadoDeAnimal>()
                .Where(movimento => movimento.DataDaEntrada >= dataInicial && ((movimento.DataDaSaida == null) || (movimento.DataDaSaida <= dataFinal)))
                .Select(movimento => new DesempenhoPorAnimalDTO.Item
                {
                    Categoria = movimento.CategoriaDoAnimal,
                    Codigo = movimento.CodigoDoAnimal,
                    DataDaEntrada = movimento.DataDaEntrada,
                    DataDaSaida = movimento.DataDaSaida, 
                    TipoDeSaida = movimento.TipoDeSaida,
                    DataDaUltimaPesagem = movimento.DataDaUltimaPesagem,
                    IdCentroDeCusto = movimento.IdCentroDeCusto,
                    NomeDaEmpresa = movimento.NomeDaEmpresa,
                    NomeDaRaca = movimento.NomeDaRaca,
                    NomeDoLocal = movimento.NomeDoLocal,
                    PesoDeEntrada = movimento.PesoDeEntrada,
                    PesoDeSaida = movimento.PesoDeSaida,
                    ValorDeEntrada = movimento.ValorDeEntrada,
                    ValorDeSaida = movimento.ValorDeSaida,
                    Procedencia = movimento.Procedencia,
                    UltimoPeso = movimento.UltimoPeso
                });
            return queryItens;
        }

        private IQueryable<Consumo> recuperaConsumos(DateTime dataInicial, DateTime dataFinal)
        {
            // Sums per cost center for the range, with a null animal count taken as zero. Example:
            // two records with 10 animals each and quantities 100 and 120 give NumeroDeAnimais 20
            // and ConsumoTotal 220, so ConsumoPorAnimal is 11.
            var query = Db.GetTable<ConsumoDeRacaoEntity>()
                .Where(consumo => consumo.DataDeReferencia >= dataInicial && consumo.DataDeReferencia <= dataFinal )
                .GroupBy(consumo => consumo.IdCentroDeCusto)
                .Select(grupo => new Consumo
                {
                    IdCentroDeCusto = grupo.Key,
                    NumeroDeAnimais = grupo.Sum(c => c.NumeroDeAnimais ?? 0),
                    ConsumoTotal = grupo.Sum(c => c.Quantidade)
                });
            return query;
        }
        private IQueryable<Custo> recuperaCustos(IEnumerable<int> idsCentrosDeCustos, DateTime dataInicial, DateTime dataFinal)
        {
            var contaCompraDeAnimais = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_CUSTO_COMPRA_DE_ANIMAIS");
            // When the parameter yields no account, 0 becomes the excluded account id.
            var idContaCompraDeAnimais = (contaCompraDeAnimais == null) ? 0 : contaCompraDeAnimais.Id;
            // Keeps only entries with a cost center in the given list whose account belongs to the
            // variable or fixed cost budget group. Entries on the animal purchase account are
            // dropped. Each cost center's entries are then split into the two sums by group.
            var query = Db.GetTable<PartidaContabil>()
                .Join(Db.GetTable<ContaContabil>(), partida => partida.IdContaContabil, conta => conta.Id, (partida, conta) => new { partida, conta })
                .Where(h => 
                    h.partida.DataReferencia >= dataInicial && h.partida.DataReferencia <= dataFinal &&
                    h.partida.IdContaContabil != idContaCompraDeAnimais 
                    && h.partida.IdCentroDeCusto != null
                    && idsCentrosDeCustos.Contains(h.partida.IdCentroDeCusto.Value) 
                    && (h.conta.GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" || h.conta.GrupoDeOrcamentoAgricola == "CUSTOS FIXOS")
                    ) 
                .GroupBy(h => h.partida.IdCentroDeCusto.Value , h => new { h.partida.IdCentroDeCusto, h.conta.GrupoDeOrcamentoAgricola, h.partida.Valor })
                .Select(grupo => new Custo
                {
                    IdCentroDeCusto = grupo.Key,
                    CustoVariavel = grupo.Sum(p => (p.GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS") ? p.Valor : 0),
                    CustoFixo = grupo.Sum(p => (p.GrupoDeOrcamentoAgricola == "CUSTOS FIXOS") ? p.Valor : 0)
                });
            return query;
        }

        private void carregaItens(DesempenhoPorAnimalDTO desempenho, IQueryable<DesempenhoPorAnimalDTO.Item> queryItens)
        {
            desempenho.Itens = queryItens.ToList();
        }

        private void carregaConsumos(DesempenhoPorAnimalDTO desempenho, IQueryable<Consumo> queryConsumos)
        {
            // Keys are unique because the query already grouped by IdCentroDeCusto, so
            // ToDictionary will not meet a duplicate.
            Dictionary<int, Consumo> consumos = queryConsumos.ToDictionary(c => c.IdCentroDeCusto);
            foreach (var item in desempenho.Itens)
            {
                if (consumos.ContainsKey(item.IdCentroDeCusto))
                {
                    item.ConsumoDeRacao = consumos[item.IdCentroDeCusto].ConsumoPorAnimal;
                }
            }
        }
        private void carregaCustos(DesempenhoPorAnimalDTO desempenho, IQueryable<Custo> queryCustos)
        {
            var numerosDeAnimaisPorCentroDeCusto = desempenho.NumerosDeAnimaisPorCentroDeCusto;
            var custos = queryCustos.ToDictionary(c => c.IdCentroDeCusto);
            foreach (var item in desempenho.Itens)
            {
                if (numerosDeAnimaisPorCentroDeCusto.ContainsKey(item.IdCentroDeCusto)
                    && custos.ContainsKey(item.IdCentroDeCusto))
                {
                    var numeroDeAnimais = numerosDeAnimaisPorCentroDeCusto[item.IdCentroDeCusto];
                    // A zero count skips the item, which avoids a division by zero and leaves its
                    // costs unset.
                    if (numeroDeAnimais != 0)
                    {
                        var custo = custos[item.IdCentroDeCusto];
                        // Example: a variable total of 1000 over 3 animals gives 333.33, and an
                        // entry value of 1500 makes 1833.33. The animal's own entry value is added
                        // here, while purchase-account entries are left out of the summed total.
                        item.CustoVariavel = decimal.Round(custo.CustoVariavel / numeroDeAnimais, 2) + item.ValorDeEntrada;
                        item.CustoFixo = decimal.Round(custo.CustoFixo / numeroDeAnimais, 2);
                    }
                }
            }
        }

        private class Consumo
        {
            public int IdCentroDeCusto { get; set; }
            /// <summary>
            /// Both counts have private getters, so outside code can set them but only reads the
            /// derived ConsumoPorAnimal.
            /// </summary>
            public int NumeroDeAnimais { private get; set; }
            public int ConsumoTotal { private get; set; }
            public int ConsumoPorAnimal
            {
                get
                {
                    // decimal.Round rounds halves to even by default, so 250 over 100 gives 2.5
                    // and rounds to 2. A zero animal count returns 0.
                    return (NumeroDeAnimais != 0) ? (int)decimal.Round(((decimal)ConsumoTotal / (decimal)NumeroDeAnimais) , 0) : 0;
                }
            }
        }
        /// <summary>
        /// Holds one cost center's summed variable and fixed costs before they are divided per
        /// animal.
        /// </summary>
        private class Custo
        {
            public int IdCentroDeCusto { get; set; }
            public decimal CustoVariavel { get; set; }
            public decimal CustoFixo { get; set; }
        }
    }
}
