/*
 * Wraps a single user's preference for agricultural activities: a date window, keyed by IdUsuario,
 * plus a flag to show only dates that have activities.
 */
namespace Domain.dto
{
    using System;

    public class PreferenciasDeAtividadesAgricolasDTO
    {

        public class PreferenciaDTO
        {
            Int32 idUsuario;

            public Int32 IdUsuario
            {
                get { return idUsuario; }
                set { idUsuario = value; }
            }
            /// <summary>
            /// The date is stored exactly as given, with no change to its Kind.
            /// </summary>
            DateTime dataInicial;

            public DateTime DataInicial
            {
                get { return dataInicial; }
                set { dataInicial = value; }
            }
            DateTime dataFinal;

            public DateTime DataFinal
            {
                get { return dataFinal; }
                set { dataFinal = value; }
            }
            Boolean somenteDatasComAtividades;

            public Boolean SomenteDatasComAtividades
            {
                get { return somenteDatasComAtividades; }
                set { somenteDatasComAtividades = value; }
            }
        }

        /// <summary>
        /// This field is null until assigned. The outer class holds no other state, so callers read
        /// and replace the whole PreferenciaDTO through this property.
        /// </summary>
        PreferenciaDTO preferencia;

        public PreferenciaDTO Preferencia
        {
            get { return preferencia; }
            set { preferencia = value; }
        }
    }
}
