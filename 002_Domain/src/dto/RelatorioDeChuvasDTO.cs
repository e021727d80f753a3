/*
 * Holds rainfall-report groups, each with per-position values, an accumulated value and a list of
 * items, and can prune empty groups and overwrite each group's values with the truncated averages
 * of its items. Both methods work on Grupos in place, so it must be set before either is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Domain.vo;
using Domain.bo;

namespace Domain.dto
{
    public class RelatorioDeChuvasDTO : DTOBase
    {
        List<Grupo> grupos;
        public List<Grupo> Grupos
        {
            get
            {
                return grupos;
            }
            set
            {
                // Comparison is by reference, so OnPropertyChanged runs only when a different list
                // instance is assigned; adding or removing elements in place raises nothing.
                if (grupos != value)
                {
                    grupos = value;
                    OnPropertyChanged("Grupos");
                }
            }
        }

        public void RemoveGruposVazios()
        {
            // Materialized with ToList first, because removing from Grupos while Where is still
            // enumerating it would throw.
            var itensParaRemover =
                Grupos.Where(g => g.Itens.Any() == false).ToList();

            foreach (var item in itensParaRemover)
            {
                Grupos.Remove(item);
            }
        }

        public void CalculaMediasDosGrupos()
        {
            foreach (var grupo in Grupos)
            {
                // Runs over the group's own Valor length, so every item's Valor must have at least
                // that many positions and the group's Valor must be non-null.
                for (int i = 0; i < grupo.Valor.Length; i++)
                {
                    // Null entries are skipped by the nullable Average, and an item-less group
                    // gets null; the cast truncates, e.g. items 10, 15 and null average 12.5 and
                    // store 12.
                    grupo.Valor[i] =
                        (int?)grupo.Itens.Average(c => c.Valor[i]);
                }
                grupo.ValorAcumulado =
                    (int?)grupo.Itens.Average(c => c.ValorAcumulado);
            }
        }
        /// <summary>
        /// Serialized with single-letter member names; EmitDefaultValue false leaves out null
        /// members and an IdFazenda of 0.
        /// </summary>
        [DataContract(Name = "DC142", Namespace = "")]
        public class Grupo
        {
            [DataMember(Name = "A", EmitDefaultValue = false)]
            public int IdFazenda { get; set; }

            [DataMember(Name = "B", EmitDefaultValue = false)]
            public string NomeDaFazenda { get; set; }
            [DataMember(Name = "C", EmitDefaultValue = false)]
            public int?[] Valor { get; set; }
            [DataMember(Name = "D", EmitDefaultValue = false)]
            public int? ValorAcumulado { get; set; }
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public List<Item> Itens { get; set; }
        }
        [DataContract(Name = "DC143", Namespace = "")]
        public class Item
        {
            [DataMember(Name = "A", EmitDefaultValue = false)]
            public int IdPluviometro { get; set; }
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public string NomeDoPluviometro { get; set; }
            [DataMember(Name = "C", EmitDefaultValue = false)]
            public int?[] Valor { get; set; }
            [DataMember(Name = "D", EmitDefaultValue = false)]
            public int? ValorAcumulado { get; set; }
        }
    }
}
