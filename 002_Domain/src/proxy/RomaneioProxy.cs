/*
 * Holds one romaneio as an object that can be bound and serialized. Each stored property raises
 * PropertyChanged only when its value actually changes, and three read-only properties turn stored
 * fields into display text. Setters compare the old and new values first (ordinal for strings,
 * Nullable.Equals for int?, value equality otherwise), so assigning the same value again raises
 * nothing. Setters of fields that feed a computed property also raise that property's name, which
 * keeps CaptionDoLocalDeOrigem and the two soybean texts current in a bound view. Serialization
 * uses short data contract names instead of property names, and the computed properties are not
 * serialized.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Domain.proxy
{
    /// <summary>
    /// The serialized shape is made of the contract name "DC040", an empty namespace and
    /// single-letter member names. Renaming a C# property leaves the wire format unchanged, but
    /// editing any Name value changes it, and whatever reads or writes this data must use the same
    /// names. Upper- and lower-case letters are distinct names, so "a" to "c" below do not clash
    /// with "A" to "C".
    /// </summary>
    [DataContract(Name = "DC040", Namespace = "")]
    public class RomaneioProxy : INotifyPropertyChanged
    {
        private int id;
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            set
            {
                // Skipping equal values means that assigning the same Id again neither refreshes a
                // bound view nor runs any handler.
                if (this.id == value)
                    return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private string finalidade;
        [DataMember(Name = "B")]
        public string Finalidade
        {
            get { return this.finalidade; }
            set
            {
                // The comparison is ordinal, so "abc" and "ABC" count as a change, and so do null
                // and an empty string.
                if (string.Equals(this.finalidade, value, StringComparison.Ordinal))
                    return;
                this.finalidade = value;
                this.OnPropertyChanged("Finalidade");
            }
        }

        private int? numeroRomaneioOrigem;
        /// <summary>
        /// With EmitDefaultValue false, a null number is left out of the serialized data, and
        /// reading data without it leaves the property null.
        /// </summary>
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public int? NumeroRomaneioOrigem
        {
            get { return this.numeroRomaneioOrigem; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus 0 as different, so
                // clearing a number that was set does raise the event.
                if (System.Nullable.Equals<int>(this.numeroRomaneioOrigem, value))
                    return;
                this.numeroRomaneioOrigem = value;
                this.OnPropertyChanged("NumeroRomaneioOrigem");
            }
        }

        private int? numeroRomaneioDestino;
        [DataMember(Name = "D", EmitDefaultValue = false)]
        public int? NumeroRomaneioDestino
        {
            get { return this.numeroRomaneioDestino; }
            set
            {
                if (System.Nullable.Equals<int>(this.numeroRomaneioDestino, value))
                    return;
                this.numeroRomaneioDestino = value;
                this.OnPropertyChanged("NumeroRomaneioDestino");
            }
        }

        private int? numeroNotaFiscalOrigem;
        [DataMember(Name = "E", EmitDefaultValue = false)]
        public int? NumeroNotaFiscalOrigem
        {
            get { return this.numeroNotaFiscalOrigem; }
            set
            {
                if (System.Nullable.Equals<int>(this.numeroNotaFiscalOrigem, value))
                    return;
                this.numeroNotaFiscalOrigem = value;
                this.OnPropertyChanged("NumeroNotaFiscalOrigem");
            }
        }

        private int? numeroNotaFiscalDestino;
        [DataMember(Name = "F", EmitDefaultValue = false)]
        public int? NumeroNotaFiscalDestino
        {
            get { return this.numeroNotaFiscalDestino; }
            set
            {
                if (System.Nullable.Equals<int>(this.numeroNotaFiscalDestino, value))
                    return;
                this.numeroNotaFiscalDestino = value;
                this.OnPropertyChanged("NumeroNotaFiscalDestino");
            }
        }

        private DateTime dataDaSaida;
        /// <summary>
        /// Dates have no EmitDefaultValue setting, so they are always written, even at
        /// DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "G")]
        public DateTime DataDaSaida
        {
            get { return this.dataDaSaida; }
            set
            {
                // DateTime.Equals compares ticks only, so changing the Kind alone while the ticks
                // stay the same raises nothing.
                if (DateTime.Equals(this.dataDaSaida, value))
                    return;
                this.dataDaSaida = value;
                this.OnPropertyChanged("DataDaSaida");
            }
        }

        private DateTime dataDaEntrada;
        [DataMember(Name = "H")]
        public DateTime DataDaEntrada
        {
            get { return this.dataDaEntrada; }
            set
            {
                if (DateTime.Equals(this.dataDaEntrada, value))
                    return;
                this.dataDaEntrada = value;
                this.OnPropertyChanged("DataDaEntrada");
            }
        }

        private string nomeDoLocalDeDestino;
        [DataMember(Name = "I", EmitDefaultValue = false)]
        public string NomeDoLocalDeDestino
        {
            get { return this.nomeDoLocalDeDestino; }
            set
            {
                if (string.Equals(this.nomeDoLocalDeDestino, value, StringComparison.Ordinal))
                    return;
                this.nomeDoLocalDeDestino = value;
                this.OnPropertyChanged("NomeDoLocalDeDestino");
            }
        }

        private string placaDoVeiculo1;
        [DataMember(Name = "J", EmitDefaultValue = false)]
        public string PlacaDoVeiculo1
        {
            get { return this.placaDoVeiculo1; }
            set
            {
                if (string.Equals(this.placaDoVeiculo1, value, StringComparison.Ordinal))
                    return;
                this.placaDoVeiculo1 = value;
                this.OnPropertyChanged("PlacaDoVeiculo1");
            }
        }

        private int pesoLiquidoOrigem;
        /// <summary>
        /// Weights are plain int and always serialized, so 0 is written like any other value.
        /// </summary>
        [DataMember(Name = "K")]
        public int PesoLiquidoOrigem
        {
            get { return this.pesoLiquidoOrigem; }
            set
            {
                if (this.pesoLiquidoOrigem == value)
                    return;
                this.pesoLiquidoOrigem = value;
                this.OnPropertyChanged("PesoLiquidoOrigem");
            }
        }

        private int pesoLiquidoDestino;
        [DataMember(Name = "L")]
        public int PesoLiquidoDestino
        {
            get { return this.pesoLiquidoDestino; }
            set
            {
                if (this.pesoLiquidoDestino == value)
                    return;
                this.pesoLiquidoDestino = value;
                this.OnPropertyChanged("PesoLiquidoDestino");
            }
        }

        private int pesoLiquidoFinalOrigem;
        [DataMember(Name = "M")]
        public int PesoLiquidoFinalOrigem
        {
            get { return this.pesoLiquidoFinalOrigem; }
            set
            {
                if (this.pesoLiquidoFinalOrigem == value)
                    return;
                this.pesoLiquidoFinalOrigem = value;
                this.OnPropertyChanged("PesoLiquidoFinalOrigem");
            }
        }

        private int pesoLiquidoFinalDestino;
        [DataMember(Name = "N")]
        public int PesoLiquidoFinalDestino
        {
            get { return this.pesoLiquidoFinalDestino; }
            set
            {
                if (this.pesoLiquidoFinalDestino == value)
                    return;
                this.pesoLiquidoFinalDestino = value;
                this.OnPropertyChanged("PesoLiquidoFinalDestino");
            }
        }

        private string nomeDoCliente;
        [DataMember(Name = "O", EmitDefaultValue = false)]
        public string NomeDoCliente
        {
            get { return this.nomeDoCliente; }
            set
            {
                if (string.Equals(this.nomeDoCliente, value, StringComparison.Ordinal))
                    return;
                this.nomeDoCliente = value;
                this.OnPropertyChanged("NomeDoCliente");
            }
        }

        private decimal diferencaPesosLiquidosFinais;
        [DataMember(Name = "P")]
        public decimal DiferencaPesosLiquidosFinais
        {
            get { return this.diferencaPesosLiquidosFinais; }
            set
            {
                // decimal.Equals compares numeric value, so assigning 5.0 over 5.00 counts as
                // unchanged and the old scale is kept.
                if (decimal.Equals(this.diferencaPesosLiquidosFinais, value))
                    return;
                this.diferencaPesosLiquidosFinais = value;
                this.OnPropertyChanged("DiferencaPesosLiquidosFinais");
            }
        }

        private string captionDoContrato;
        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public string CaptionDoContrato
        {
            get { return this.captionDoContrato; }
            set
            {
                if (string.Equals(this.captionDoContrato, value, StringComparison.Ordinal))
                    return;
                this.captionDoContrato = value;
                this.OnPropertyChanged("CaptionDoContrato");
            }
        }

        private string nomeDoProdutor;
        [DataMember(Name = "R", EmitDefaultValue = false)]
        public string NomeDoProdutor
        {
            get { return this.nomeDoProdutor; }
            set
            {
                if (string.Equals(this.nomeDoProdutor, value, StringComparison.Ordinal))
                    return;
                this.nomeDoProdutor = value;
                this.OnPropertyChanged("NomeDoProdutor");
            }
        }

        private int? idFatura;
        [DataMember(Name = "S", EmitDefaultValue = false)]
        public int? IdFatura
        {
            get { return this.idFatura; }
            set
            {
                if (System.Nullable.Equals<int>(this.idFatura, value))
                    return;
                this.idFatura = value;
                this.OnPropertyChanged("IdFatura");
            }
        }

        private int? idDeterminacaoDeUmidade;
        [DataMember(Name = "T", EmitDefaultValue = false)]
        public int? IdDeterminacaoDeUmidade
        {
            get { return this.idDeterminacaoDeUmidade; }
            set
            {
                if (System.Nullable.Equals<int>(this.idDeterminacaoDeUmidade, value))
                    return;
                this.idDeterminacaoDeUmidade = value;
                this.OnPropertyChanged("IdDeterminacaoDeUmidade");
            }
        }

        private string tipoDeOrigem;
        [DataMember(Name = "U", EmitDefaultValue = false)]
        public string TipoDeOrigem
        {
            get { return this.tipoDeOrigem; }
            set
            {
                if (string.Equals(this.tipoDeOrigem, value, StringComparison.Ordinal))
                    return;
                this.tipoDeOrigem = value;
                // TipoDeOrigem decides whether the caption is just the location name, so the
                // computed caption is announced before the property itself.
                this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                this.OnPropertyChanged("TipoDeOrigem");
            }
        }

        private string nomeDoLocalDeOrigem;
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public string NomeDoLocalDeOrigem
        {
            get { return this.nomeDoLocalDeOrigem; }
            set
            {
                if (string.Equals(this.nomeDoLocalDeOrigem, value, StringComparison.Ordinal))
                    return;
                this.nomeDoLocalDeOrigem = value;
                // For an "ARMAZÉM" origin this name is the whole caption, so the caption is
                // refreshed as well.
                this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                this.OnPropertyChanged("NomeDoLocalDeOrigem");
            }
        }

        private string codigoDoTalhao;
        [DataMember(Name = "W", EmitDefaultValue = false)]
        public string CodigoDoTalhao
        {
            get { return this.codigoDoTalhao; }
            set
            {
                if (string.Equals(this.codigoDoTalhao, value, StringComparison.Ordinal))
                    return;
                this.codigoDoTalhao = value;
                // The talhão code is both printed in the caption and stripped out of the talhão
                // name, so the caption must be refreshed too.
                this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                this.OnPropertyChanged("CodigoDoTalhao");
            }
        }

        private string nomeDoTalhao;

        [DataMember(Name = "X", EmitDefaultValue = false)]
        public string NomeDoTalhao
        {
            get { return this.nomeDoTalhao; }
            set
            {
                if (string.Equals(this.nomeDoTalhao, value, StringComparison.Ordinal))
                    return;
                this.nomeDoTalhao = value;
                this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                this.OnPropertyChanged("NomeDoTalhao");
            }
        }

        private string nomeDaCultura;
        [DataMember(Name = "Y", EmitDefaultValue = false)]
        public string NomeDaCultura
        {
            get { return this.nomeDaCultura; }
            set
            {
                if (string.Equals(this.nomeDaCultura, value, StringComparison.Ordinal))
                    return;
                this.nomeDaCultura = value;
                // Crop and variety are the trailing parts of the caption, so changing either
                // refreshes it.
                this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                this.OnPropertyChanged("NomeDaCultura");
            }
        }

        private string nomeDaVariedade;
        [DataMember(Name = "Z", EmitDefaultValue = false)]
        public string NomeDaVariedade
        {
            get { return this.nomeDaVariedade; }
            set
            {
                if (string.Equals(this.nomeDaVariedade, value, StringComparison.Ordinal))
                    return;
                this.nomeDaVariedade = value;
                // Variety is appended only when it is non-empty, yet the caption is announced on
                // every change.
                this.OnPropertyChanged("CaptionDoLocalDeOrigem");
                this.OnPropertyChanged("NomeDaVariedade");
            }
        }

        /// <summary>
        /// Display label for the origin, built on each read and not serialized. For an "ARMAZÉM"
        /// origin it is NomeDoLocalDeOrigem; otherwise it is the code and the cleaned talhão name,
        /// then the crop, then the variety when present. Example: code " t01 ", name "T01 - Norte",
        /// crop "Soja" and no variety give "T01 NORTE - Soja".
        /// </summary>
        public string CaptionDoLocalDeOrigem
        {
            get
            {
                // Both parts are trimmed and upper-cased with the current culture, so the code is
                // found inside the name regardless of its original case.
                string codigoDoTalhao = string.IsNullOrEmpty(this.CodigoDoTalhao) ? string.Empty : this.CodigoDoTalhao.Trim().ToUpper();
                string nomeDoTalhao = string.IsNullOrEmpty(this.NomeDoTalhao) ? string.Empty : this.NomeDoTalhao.Trim().ToUpper();
                if (string.IsNullOrEmpty(nomeDoTalhao) == false)
                {
                    if (string.IsNullOrEmpty(codigoDoTalhao) == false)
                    {
                        // Replace removes every occurrence of the code, including inside longer
                        // words: with code "T1", the name "T1 T10" ends up as "0" after cleaning.
                        nomeDoTalhao = nomeDoTalhao.Replace(codigoDoTalhao, string.Empty);
                    }
                    // Every hyphen is dropped, not only the separator, and the trim removes the
                    // leftover gap: "T01 - NORTE" without "T01" is " - NORTE", then "  NORTE",
                    // then "NORTE".
                    nomeDoTalhao = nomeDoTalhao.Replace("-", string.Empty);
                    nomeDoTalhao = nomeDoTalhao.Trim();
                }

                // When nothing is left of the name, the caption is the code alone. If the code is
                // empty too, the caption is an empty string, which still gets " - " and the crop
                // appended below.
                string caption = string.IsNullOrEmpty(nomeDoTalhao) ? codigoDoTalhao : string.Format("{0} {1}", codigoDoTalhao, nomeDoTalhao);

                // This is an exact ordinal match on the accented upper-case text, so any other
                // spelling or case falls through to the talhão caption. On this path the caption
                // computed above is discarded.
                if (this.TipoDeOrigem == "ARMAZÉM")
                {
                    return this.NomeDoLocalDeOrigem;
                }

                // A null crop adds nothing but keeps the separator, so the result looks like "T01
                // NORTE - ".
                return caption + " - " + this.NomeDaCultura + (string.IsNullOrEmpty(this.NomeDaVariedade) ? string.Empty : " - " + this.NomeDaVariedade);
            }
        }

        /// <summary>
        /// Yes/no text for the declaration flag, recomputed on each read and refreshed through that
        /// flag's setter.
        /// </summary>
        public string TextoDeclarouSojaIntacta
        {
            get
            {
                if (this.DeclarouSojaIntacta == false)
                {
                    return "Não";
                }
                return "Sim";
            }
        }

        public string TextoTesteSojaIntactaPositivo
        {
            get
            {
                // While the declaration flag is set, the test result text is null whatever
                // TesteSojaIntactaPositivo holds. Only when the flag is clear does it show
                // "Negativo" or "Positivo".
                if (this.DeclarouSojaIntacta)
                {
                    return null;
                }
                if (this.TesteSojaIntactaPositivo == false)
                {
                    return "Negativo";
                }
                return "Positivo";
            }
        }

        private bool declarouSojaIntacta;
        [DataMember(Name = "a")]
        public bool DeclarouSojaIntacta
        {
            get { return this.declarouSojaIntacta; }
            set
            {
                if (this.declarouSojaIntacta == value)
                {
                    return;
                }
                this.declarouSojaIntacta = value;
                // Both text properties read this flag, so both are announced ahead of the flag
                // itself.
                this.OnPropertyChanged("TextoDeclarouSojaIntacta");
                this.OnPropertyChanged("TextoTesteSojaIntactaPositivo");
                this.OnPropertyChanged("DeclarouSojaIntacta");
            }
        }

        private string numeroTesteSojaIntacta;
        /// <summary>
        /// Unlike most strings here, this member does not set EmitDefaultValue to false, so a null
        /// test number is written out explicitly.
        /// </summary>
        [DataMember(Name = "b")]
        public string NumeroTesteSojaIntacta
        {
            get { return this.numeroTesteSojaIntacta; }
            set
            {
                if (string.Equals(this.numeroTesteSojaIntacta, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.numeroTesteSojaIntacta = value;
                this.OnPropertyChanged("NumeroTesteSojaIntacta");
            }
        }

        private bool testeSojaIntactaPositivo;
        [DataMember(Name = "c")]
        public bool TesteSojaIntactaPositivo
        {
            get { return this.testeSojaIntactaPositivo; }
            set
            {
                if (this.testeSojaIntactaPositivo == value)
                {
                    return;
                }
                this.testeSojaIntactaPositivo = value;
                // The test text depends on this flag only while no declaration is set, but it is
                // announced on every change.
                this.OnPropertyChanged("TextoTesteSojaIntactaPositivo");
                this.OnPropertyChanged("TesteSojaIntactaPositivo");
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised with the name of each property whose visible value changed, computed ones
        /// included.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Being public and virtual, this lets a subclass hook every notification and lets outside
        /// code raise one by name. The handler is copied to a local first, so a subscriber removed
        /// on another thread between the null check and the call cannot cause a
        /// NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
