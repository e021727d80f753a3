/*
 * Holds the data of a talhão tied to a farm through IdFazenda and to IdAnoAgricola: a code, a
 * name, a usable area and an optional clay content, with setters that notify only on change. The
 * farm object is loaded from the repository the first time Fazenda is read. It stays cached until
 * IdFazenda changes.
 */
namespace Domain.bo
{
    using System;
    using Domain.bo;

    /// <summary>
    /// Talhão da fazenda
    /// </summary>
    public class TalhaoBO : BasicBO
    {
        /// <summary>
        /// Cache for the Fazenda getter. Null means not loaded yet, and the IdFazenda setter clears
        /// it so that the next read reloads.
        /// </summary>
        private FazendaBO fazenda;
        private int IdField;
        private byte[] TimeStampField;
        private int IdAnoAgricolaField;
        private int IdFazendaField;
        private string CodigoField;
        private string NomeField;
        private decimal AreaUtilField;
        private Nullable<int> TeorDeArgilaField;

        /// <summary>
        /// Stores the value in its own IdField instead of deferring to BasicBO, so reads return
        /// whatever was last set through this property.
        /// </summary>
        public override int Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                if ((this.IdField.Equals(value) != true))
                {
                    this.IdField = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        public override byte[] TimeStamp
        {
            get
            {
                return this.TimeStampField;
            }
            set
            {
                this.TimeStampField = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        public int IdAnoAgricola
        {
            get
            {
                return this.IdAnoAgricolaField;
            }
            set
            {
                if ((this.IdAnoAgricolaField.Equals(value) != true))
                {
                    this.IdAnoAgricolaField = value;
                    this.OnPropertyChanged("IdAnoAgricola");
                }
            }
        }

        public int IdFazenda
        {
            get
            {
                return this.IdFazendaField;
            }
            set
            {
                // Clearing the cache and raising Fazenda as well as IdFazenda lets observers
                // re-read the farm. Without the reset, the getter would keep returning the farm
                // for the old Id. For example, changing IdFazenda from 3 to 7 drops the cached
                // farm 3, and the next read of Fazenda queries 7.
                if ((this.IdFazendaField.Equals(value) != true))
                {
                    this.IdFazendaField = value;
                    this.fazenda = null;
                    this.OnPropertyChanged("Fazenda");
                    this.OnPropertyChanged("IdFazenda");
                }
            }
        }

        public string Codigo
        {
            get
            {
                return this.CodigoField;
            }
            set
            {
                if ((string.Equals(this.CodigoField, value, StringComparison.Ordinal) != true))
                {
                    this.CodigoField = value;
                    this.OnPropertyChanged("Codigo");
                }
            }
        }

        public string Nome
        {
            get
            {
                return this.NomeField;
            }
            set
            {
                if ((string.Equals(this.NomeField, value, StringComparison.Ordinal) != true))
                {
                    this.NomeField = value;
                    this.OnPropertyChanged("Nome");
                }
            }
        }

        public decimal AreaUtil
        {
            get
            {
                return this.AreaUtilField;
            }
            set
            {
                if ((this.AreaUtilField.Equals(value) != true))
                {
                    this.AreaUtilField = value;
                    this.OnPropertyChanged("AreaUtil");
                }
            }
        }

        public Nullable<int> TeorDeArgila
        {
            get
            {
                return this.TeorDeArgilaField;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and treats null and 0 as different, so
                // changing 0 to null still notifies.
                if ((Nullable.Equals(this.TeorDeArgilaField, value) != true))
                {
                    this.TeorDeArgilaField = value;
                    this.OnPropertyChanged("TeorDeArgila");
                }
            }
        }

        /// <summary>
        /// Recupera a fazenda 
        /// </summary>
        /// <value>Objeto de negócio FazendaBO</value>
        /// <exception cref="System.Exception">Fazenda não encontrada!</exception>
        public FazendaBO Fazenda
        {
            get
            {
                if (this.fazenda != null)
                {
                    return this.fazenda;
                }

                // Any exception raised during the lookup or while setting Repositorio is replaced
                // by a plain Exception with a fixed message, and the original is not kept as the
                // inner exception. If ConsultaFazenda returns null, setting Repositorio fails and
                // is reported the same way.
                try
                {
                    this.fazenda = repositorio.Fazendas.ConsultaFazenda(IdFazenda);
                    // The loaded farm receives this object's repository, so its own lookups go
                    // through the same one.
                    this.fazenda.Repositorio = repositorio;

                    return this.fazenda;
                }
                catch (Exception)
                {
                    throw new Exception("Fazenda não encontrada!");
                }
            }
        }
    }
}
