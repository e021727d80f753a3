/*
 * Holds a header of IdEmpresa, IdAnoAgricola, IdCentroDeCustos, an optional IdUnidadeDeNegocio and
 * a reference date. It also holds a list of Origem entries, each an account id with a decimal
 * amount, and a list of Destino entries, each a type, target id, optional unit id and percentage.
 * All three classes are data contracts with short serialized names, and every setter raises a
 * notification only on a real change. Nothing here computes amounts; the classes only carry the
 * data and report changes to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// DC090, DC091, DC092 and the letter member names set the serialized form, so renaming any of
    /// them breaks exchange with peers that use the current names.
    /// </summary>
    [DataContract(Name = "DC090")]
    public class RateioBO : BusinessObjectBase
    {
        private int _idEmpresa;
        private int _idAnoAgricola;
        private int _idCentroDeCustos;
        /// <summary>
        /// A null value means none was given, and the lifted == in the setter ignores a
        /// null-to-null assignment.
        /// </summary>
        private int? _idUnidadeDeNegocio;
        private DateTime _dataDeReferencia;

        private List<Origem> _origens;
        private List<Destino> _destinos;

        [DataMember(Name = "A")]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                if (_idEmpresa == value)
                    return;

                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [DataMember(Name = "B")]
        public int IdAnoAgricola
        {
            get { return _idAnoAgricola; }
            set
            {
                if (_idAnoAgricola == value)
                    return;

                _idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        [DataMember(Name = "C")]
        public int IdCentroDeCustos
        {
            get { return _idCentroDeCustos; }
            set
            {
                if (_idCentroDeCustos == value)
                    return;

                _idCentroDeCustos = value;
                OnPropertyChanged("IdCentroDeCustos");
            }
        }

        [DataMember(Name = "D")]
        public int? IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set
            {
                if (_idUnidadeDeNegocio == value)
                    return;

                _idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [DataMember(Name = "E")]
        public DateTime DataDeReferencia
        {
            get { return _dataDeReferencia; }
            set
            {
                // DateTime equality ignores Kind, so a value with the same ticks but another Kind
                // returns here and is not relabeled.
                if (_dataDeReferencia == value)
                    return;

                // SpecifyKind only relabels the value as UTC and does not shift it: 10:00 local
                // stays 10:00, now marked Utc.
                _dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferencia");
            }
        }

        [DataMember(Name = "F")]
        public List<Origem> Origens
        {
            get { return _origens; }
            set
            {
                // The setter compares by reference, so Add or Remove on the current list raises no
                // notification; the field also has no initializer here.
                if (_origens == value)
                    return;

                _origens = value;
                OnPropertyChanged("Origens");
            }
        }

        [DataMember(Name = "G")]
        public List<Destino> Destinos
        {
            get { return _destinos; }
            set
            {
                if (_destinos == value)
                    return;

                _destinos = value;
                OnPropertyChanged("Destinos");
            }
        }

        [DataContract(Name = "DC091")]
        public class Origem : INotifyPropertyChanged
        {
            private int _idContaContabil;
            private decimal _valorARatear;

            [DataMember(Name = "A")]
            public int IdContaContabil
            {
                get { return _idContaContabil; }
                set
                {
                    if (_idContaContabil == value)
                        return;

                    _idContaContabil = value;
                    OnPropertyChanged("IdContaContabil");
                }
            }

            [DataMember(Name = "B")]
            public decimal ValorARatear
            {
                get { return _valorARatear; }
                set
                {
                    if (_valorARatear == value)
                        return;

                    _valorARatear = value;
                    OnPropertyChanged("ValorARatear");
                }
            }

            /// <summary>
            /// The event is not a data member, so subscribers are not serialized and a deserialized
            /// Origem starts with none.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The method is virtual, so an override that does not call this base stops
            /// PropertyChanged from being raised.
            /// </summary>
            public virtual void OnPropertyChanged(string propertyName)
            {
                // Copying the delegate to a local first means that a handler removed on another
                // thread between the null check and the call cannot cause a
                // NullReferenceException.
                var handler = PropertyChanged;

                if (handler == null)
                    return;

                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataContract(Name = "DC092")]
        public class Destino : BusinessObjectBase
        {
            /// <summary>
            /// Stored as a plain int; this class gives its values no meaning and does not check
            /// them against IdDestino.
            /// </summary>
            private int _tipoDeDestino;
            private int _idDestino;
            private int? _idUnidadeDeNegocio;
            private decimal _percentagem;

            [DataMember(Name = "A")]
            public int TipoDeDestino
            {
                get { return _tipoDeDestino; }
                set
                {
                    if (_tipoDeDestino == value)
                        return;

                    _tipoDeDestino = value;
                    OnPropertyChanged("TipoDeDestino");
                }
            }

            [DataMember(Name = "B")]
            public int IdDestino
            {
                get { return _idDestino; }
                set
                {
                    if (_idDestino == value)
                        return;

                    _idDestino = value;
                    OnPropertyChanged("IdDestino");
                }
            }

            [DataMember(Name = "C")]
            public int? IdUnidadeDeNegocio
            {
                get { return _idUnidadeDeNegocio; }
                set
                {
                    if (_idUnidadeDeNegocio == value)
                        return;

                    _idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }

            [DataMember(Name = "D")]
            public decimal Percentagem
            {
                get { return _percentagem; }
                set
                {
                    // Any decimal is accepted here, with no range limit and no check across the
                    // Destinos entries.
                    if (_percentagem == value)
                        return;

                    _percentagem = value;
                    OnPropertyChanged("Percentagem");
                }
            }
        }
    }
}
