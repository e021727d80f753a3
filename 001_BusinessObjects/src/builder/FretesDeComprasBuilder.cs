/*
 * Lists purchase freights of the companies the user may access, filtered by whether they are still
 * to be settled or already settled. Each freight is then given the names of the storage locations
 * of the matching invoice lines, keyed by the freight's Id.
 */
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class FretesDeComprasBuilder : BuilderBase
    {
        private class ItemDeNota
        {
            public int IdNota { get; set; }
            public string NomeDoLocalDeArmazenagem { get; set; }
        }

        private List<int> idsDasEmpresasPermitidas
        {
            // A new repository call is made on every read of this property.
            get { return new repository.EmpresaRepository().ListaIdsDasEmpresasPermitidas(); }
        }

        public FretesDeComprasDTO ListaFretes(bool incluirFretesALiquidar, bool incluirFretesLiquidados)
        {
            var retorno = new FretesDeComprasDTO();

            retorno.Itens = montaQuery(idsDasEmpresasPermitidas, incluirFretesALiquidar, incluirFretesLiquidados).ToList();

            var queryItensDeFilaDeFaturamento = QueryItemDeNota;
            // The lookup runs the invoice-line query once; keys are invoice ids.
            var itensLookup = queryItensDeFilaDeFaturamento.ToLookup(i => i.IdNota);

            carregaNomesDosLocaisDeArmazenagem(retorno.Itens, itensLookup);

            return retorno;
        }

        private void carregaNomesDosLocaisDeArmazenagem(IEnumerable<FretesDeComprasDTO.Item> fretes, 
            ILookup<int, ItemDeNota> itensLookup)
        {
            foreach(var item in fretes)
            {
                // A lookup returns an empty sequence for an absent key, so no check is needed.
                var itens = itensLookup[item.Id];
                var locaisMostraveis = itens.
                    Where(item2 => item2.NomeDoLocalDeArmazenagem != null).
                    Select(itemDeNota => itemDeNota.NomeDoLocalDeArmazenagem).
                    Distinct().ToList();

                // When no line has a location name, the field keeps its earlier value.
                if(locaisMostraveis.Any())
                    item.NomesDosLocaisDeArmazenagem = locaisMostraveis.FromList(", ");
            }
        }
    }
}
