/*
 * Carries the data for a screen of crop varieties: a bindable list of varieties, a list of crops
 * and a selected crop id. The nested VariedadeDTO and CulturaDTO classes are plain property bags
 * with no change notification, and VariedadeDTO adds one read-only display text derived from its
 * active flag.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.dto
{
    public class VariedadesDTO
    {
        /// <summary>
        /// BindingList raises ListChanged when items are added or removed, but editing an item's
        /// properties raises nothing, because VariedadeDTO has no notification code.
        /// </summary>
        public BindingList<VariedadeDTO> Variedades { get; set; }

        public List<CulturaDTO> Culturas { get; set; }

        /// <summary>
        /// No code here links this id to Culturas or to the items in Variedades.
        /// </summary>
        public int IdCultura { get; set; }

        /// <summary>
        /// As a nested class it is referred to from outside as VariedadesDTO.VariedadeDTO.
        /// </summary>
        public class VariedadeDTO
        {
            #region Atributos
            private int idVariedade;
            private int idCultura;
            private string nome;
            private bool isAtiva;
            private int ciclo;
            #endregion

            #region GetterSetter
            public int IdVariedade
            {
                get { return idVariedade; }
                set { idVariedade = value; }
            }

            public int IdCultura
            {
                get { return idCultura; }
                set { idCultura = value; }
            }

            public string Nome
            {
                get { return nome; }
                set { nome = value; }
            }

            public bool IsAtiva
            {
                get { return isAtiva; }
                set { isAtiva = value; }
            }

            /// <summary>
            /// The text is worked out from isAtiva on every read, "Sim" for true and "Não" for
            /// false; it has no setter, so it can only be displayed.
            /// </summary>
            public string IsAtivaString
            {
                get { return isAtiva ? "Sim" : "Não"; }
            }

            public int Ciclo
            {
                get { return ciclo; }
                set { ciclo = value; }
            }
            #endregion
        }

        /// <summary>
        /// Holds only a crop's id and name.
        /// </summary>
        public class CulturaDTO
        {
            #region Atributos
            private int idCultura;
            private string nome;
            #endregion

            #region GetterSetter
            public int IdCultura
            {
                get { return idCultura; }
                set { idCultura = value; }
            }

            public string Nome
            {
                get { return nome; }
                set { nome = value; }
            }
            #endregion

        }

    }


}
