using System;
using System.Collections.Generic;

namespace Domain.bo
{
    /// <summary>
    /// A plain tree of year, harvest and crop of the plantings, like ArvoreDeCargas, with no change
    /// notifications. The lists stay null until assigned, and a Safra is identified only by its
    /// Nome.
    /// </summary>
    public class ArvoreDeLavouras
    {
        public List<Ano> Anos { get; set; }

        #region Nested type: Ano

        public class Ano
        {
            public int Id { get; set; }

            public String Nome { get; set; }

            public List<Safra> Safras { get; set; }
        }

        #endregion

        #region Nested type: Cultura

        public class Cultura
        {
            public int Id { get; set; }

            public String Nome { get; set; }
        }

        #endregion

        #region Nested type: Safra

        public class Safra
        {
            public String Nome { get; set; }

            public List<Cultura> Culturas { get; set; }
        }

        #endregion
    }
}
