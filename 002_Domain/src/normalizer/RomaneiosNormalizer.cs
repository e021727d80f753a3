/*
 * Collects the talhões referenced by a RomaneiosDTO's items into a list of TalhaoVO, and passes
 * nine pairs of item property names through a Normalizer. Normalize builds the Talhoes list and
 * stores each Normalizer result on its DTO collection. Denormalize first rebuilds each item's
 * talhão code and name from Talhoes by id. It then hands each collection back to a Normalizer over
 * the same items, with the pair that produced it. Both methods change the DTO in place.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.vo;

namespace Domain.normalizer
{
    public static class RomaneiosNormalizer
    {
        #region Métodos de extensão.
        /// <summary>
        /// Normaliza <seealso cref="RomaneiosDTO"/>.
        /// </summary>
        /// <param name="romaneios">Objeto a ser normalizado.</param>
        public static void Normalize(this RomaneiosDTO romaneios)
        {
            // One TalhaoVO per distinct IdTalhao. For items with ids 5, 5 and null, only the first
            // item with id 5 supplies the code and name, and the item with no id adds nothing.
            var talhoes = new Dictionary<int, TalhaoVO>();

            foreach (RomaneiosDTO.Item item in romaneios.Itens)
            {
                if (item.IdTalhao.HasValue)
                {
                    if (!talhoes.ContainsKey(item.IdTalhao.Value))
                    {
                        talhoes.Add(item.IdTalhao.Value, (new TalhaoVO(item.IdTalhao.Value, item.CodigoDoTalhao, item.NomeDoTalhao)));
                    }
                }
            }

            romaneios.Talhoes = talhoes.Values.ToList();

            var normalizer = new Normalizer<RomaneiosDTO.Item>(romaneios.Itens);
            romaneios.Finalidades = normalizer.Normalize("Finalidade", "FinalidadeKey");
            romaneios.LocaisDeDestino = normalizer.Normalize("NomeDoLocalDeDestino", "NomeDoLocalDeDestinoKey");
            romaneios.Clientes = normalizer.Normalize("NomeDoCliente", "NomeDoClienteKey");
            romaneios.Contratos = normalizer.Normalize("DescricaoDoContrato", "DescricaoDoContratoKey");
            romaneios.Produtores = normalizer.Normalize("NomeDoProdutor", "NomeDoProdutorKey");
            romaneios.TiposDeOrigem = normalizer.Normalize("TipoDeOrigem", "TipoDeOrigemKey");
            romaneios.LocaisDeOrigem = normalizer.Normalize("NomeDoLocalDeOrigem", "NomeDoLocalDeOrigemKey");
            romaneios.Culturas = normalizer.Normalize("NomeDaCultura", "NomeDaCulturaKey");
            romaneios.Variedades = normalizer.Normalize("NomeDaVariedade", "NomeDaVariedadeKey");
        }

        /// <summary>
        /// Desnormaliza <seealso cref="RomaneiosDTO"/>.
        /// </summary>
        /// <param name="romaneios">Objeto a ser desnormalizado.</param>
        public static void Denormalize(this RomaneiosDTO romaneios)
        {
            // ToDictionary throws if Talhoes is null or holds two entries with the same Id. A list
            // built by Normalize always has unique ids.
            var talhoes = romaneios.Talhoes.ToDictionary(e => e.Id);

            foreach (RomaneiosDTO.Item item in romaneios.Itens)
            {
                // An item without IdTalhao, or whose id is absent from Talhoes, gets null for both
                // code and name, overwriting what it held before.
                item.CodigoDoTalhao = (item.IdTalhao.HasValue && talhoes.ContainsKey(item.IdTalhao.Value)) ? talhoes[item.IdTalhao.Value].Codigo : null;

                item.NomeDoTalhao = (item.IdTalhao.HasValue && talhoes.ContainsKey(item.IdTalhao.Value)) ? talhoes[item.IdTalhao.Value].Nome : null;
            }

            // The same nine pairs as in Normalize, each given back the collection it filled.
            var normalizer = new Normalizer<RomaneiosDTO.Item>(romaneios.Itens);
            normalizer.Denormalize(romaneios.Finalidades, "Finalidade", "FinalidadeKey");
            normalizer.Denormalize(romaneios.LocaisDeDestino, "NomeDoLocalDeDestino", "NomeDoLocalDeDestinoKey");
            normalizer.Denormalize(romaneios.Clientes, "NomeDoCliente", "NomeDoClienteKey");
            normalizer.Denormalize(romaneios.Contratos, "DescricaoDoContrato", "DescricaoDoContratoKey");
            normalizer.Denormalize(romaneios.Produtores, "NomeDoProdutor", "NomeDoProdutorKey");
            normalizer.Denormalize(romaneios.TiposDeOrigem, "TipoDeOrigem", "TipoDeOrigemKey");
            normalizer.Denormalize(romaneios.LocaisDeOrigem, "NomeDoLocalDeOrigem", "NomeDoLocalDeOrigemKey");
            normalizer.Denormalize(romaneios.Culturas, "NomeDaCultura", "NomeDaCulturaKey");
            normalizer.Denormalize(romaneios.Variedades, "NomeDaVariedade", "NomeDaVariedadeKey");
        }
        #endregion
    }
}
