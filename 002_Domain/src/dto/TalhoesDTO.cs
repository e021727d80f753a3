/*
 * Holds a list of TalhaoDTO entries in a BindingList for data binding. Each entry has an id, code,
 * name and usable area, plus an optional clay content that can stay null.
 */
using System.ComponentModel;
using Domain.type;

namespace Domain.dto
{
    public class TalhoesDTO
    {
        public BindingList<TalhaoDTO> Talhoes { get; set; }

        public class TalhaoDTO
        {
            public int IdTalhao { get; set; }
            public string Codigo { get; set; }
            public string Nome { get; set; }
            public decimal AreaUtil { get; set; }
            public int? TeorDeArgila { get; set; }
        }
    }
}
