/*
 * Carries a list of Partida records as one object and raises a base-class change notification when
 * the whole list is replaced. Each Partida is a plain record of one posting: its ids, date,
 * descriptive texts, nature and amount.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
    public class DiarioContabilDTO : DTOBase
    {
        #region Propriedades

        List<Partida> partidas;
        /// <summary>
        /// The != test compares list references. Assigning the same instance raises nothing, and
        /// adding or removing items inside the list never raises Partidas.
        /// </summary>
        public List<Partida> Partidas
        {
            get { return this.partidas; }
            set
            {
                if (this.partidas != value)
                {
                    this.partidas = value;
                    this.OnPropertyChanged("Partidas");
                }
            }
        }

        #endregion

        #region Declaração de classes

        /// <summary>
        /// Plain auto-properties with no change notification. Only IdUnidadeDeNegocio is nullable,
        /// so the other ids default to 0 when unset.
        /// </summary>
        public class Partida
        {
            public DateTime DataReferencia { get; set; }
            public int IdLancamento { get; set; }
            public int IdEmpresa { get; set; }
            public int IdAnoAgricola { get; set; }
            public int IdContaContabil { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public string NomeDoCentroDeCusto { get; set; }
            public string NomeDoClienteFornecedor { get; set; }
            public string NomeDoRepresentante { get; set; }
            public string Historico { get; set; }
            public string ComplementoDoHistorico { get; set; }
            public string NumeroDoDocumento { get; set; }
            public string Origem { get; set; }
            public string NumeroDoContrato { get; set; }
            public string NomeDoProjeto { get; set; }
            public string Natureza { get; set; }
            public decimal Valor { get; set; }
        }

        #endregion
    }
}
