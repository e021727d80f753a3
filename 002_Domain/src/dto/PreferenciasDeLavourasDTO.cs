/*
 * Holds a user's lavoura display preferences (area unit, productivity unit and an adjustment
 * coefficient) together with the lists of unit codes on offer. HA, ALQ, KG and SC are the unit
 * code constants.
 */
using System.Collections.Generic;
using Domain.type;

namespace Domain.dto
{
    public class PreferenciasDeLavourasDTO
    {
        public class PreferenciaDTO
        {
            public string Area { get; set; }
            public string Produtividade { get; set; }
            public decimal CoeficienteDeAjuste { get; set; }        
        }

        public PreferenciaDTO Preferencia { get; set; }

        public const string HA = "ha";
        public const string ALQ = "alq";

        public const string KG = "kg";
        public const string SC = "sc";

        public List<string> Areas { get; set; }
        public List<string> Produtividade { get; set; }

    }
}
