/*
 * Carries a flat set of values for data-contract serialization and for UI binding through
 * INotifyPropertyChanged: ids and strings, four nullable DateTime values, three nullable int Peso
 * values, and stock item, unit, link and field (lavoura) data. Every settable property follows one
 * pattern: compare the incoming value with its private backing field, return with no side effect
 * when they are equal, otherwise store it and raise PropertyChanged with the property's own name.
 * The seven properties from IdLavoura to AreaDaLavoura also raise a notification for
 * DescricaoDaLavoura, a read-only text computed from them, so bound views refresh it whenever one
 * of its inputs changes. The serializer reads and writes through these properties, so
 * deserializing runs the same setters and OnPropertyChanged calls.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Domain.proxy
{
    /// <summary>
    /// The contract and member names are short fixed strings, and these, not the C# property names,
    /// are what the serializer writes and matches on. Renaming a property is harmless to the
    /// serialized form, but changing a Name stops data written under the old Name from matching.
    /// Member names run A to V, then X to Z, then lowercase a to d.
    /// </summary>
    [DataContract( Name = "DC064", Namespace = "" )]
    public class PesagemProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// EmitDefaultValue = false leaves Guid out of the output when it is null; on reading, a
        /// missing element leaves the field at its default null, so both cases come back the same.
        /// </summary>
        [DataMember( Name = "A", EmitDefaultValue = false )]
        public string Guid
        {
            get { return guid; }
            set
            {
                // Ordinal comparison is exact and case-sensitive: "abc" replaced by "ABC" counts
                // as a change and raises the event, while null assigned over null counts as equal
                // and raises nothing.
                if ( string.Equals( guid, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                guid = value;
                OnPropertyChanged( "Guid" );
            }
        }

        /// <summary>
        /// Id has no EmitDefaultValue setting, so it is always written, including when it is 0.
        /// </summary>
        [DataMember( Name = "B" )]
        public int Id
        {
            get { return id; }
            set
            {
                if ( id == value )
                {
                    return;
                }

                id = value;
                OnPropertyChanged( "Id" );
            }
        }

        /// <summary>
        /// Members C to F also keep the default emit behavior, so a null string here is still
        /// written as an explicit null element rather than omitted.
        /// </summary>
        [DataMember( Name = "C" )]
        public string PrefixoDaBalanca
        {
            get { return prefixoDaBalanca; }
            set
            {
                if ( string.Equals( prefixoDaBalanca, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                prefixoDaBalanca = value;
                OnPropertyChanged( "PrefixoDaBalanca" );
            }
        }

        [DataMember( Name = "D" )]
        public int NumeroDoTicket
        {
            get { return numeroDoTicket; }
            set
            {
                if ( numeroDoTicket == value )
                {
                    return;
                }

                numeroDoTicket = value;
                OnPropertyChanged( "NumeroDoTicket" );
            }
        }

        [DataMember( Name = "E" )]
        public string TipoDeMovimentacao
        {
            get { return tipoDeMovimentacao; }
            set
            {
                if ( string.Equals( tipoDeMovimentacao, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                tipoDeMovimentacao = value;
                OnPropertyChanged( "TipoDeMovimentacao" );
            }
        }

        [DataMember( Name = "F" )]
        public string NomeDoMotorista
        {
            get { return nomeDoMotorista; }
            set
            {
                if ( string.Equals( nomeDoMotorista, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDoMotorista = value;
                OnPropertyChanged( "NomeDoMotorista" );
            }
        }

        /// <summary>
        /// From G onward every member sets EmitDefaultValue = false, so null strings and empty
        /// nullables are left out of the serialized form.
        /// </summary>
        [DataMember( Name = "G", EmitDefaultValue = false )]
        public string PrimeiraPlaca
        {
            get { return primeiraPlaca; }
            set
            {
                if ( string.Equals( primeiraPlaca, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                primeiraPlaca = value;
                OnPropertyChanged( "PrimeiraPlaca" );
            }
        }

        [DataMember( Name = "H", EmitDefaultValue = false )]
        public string SegundaPlaca
        {
            get { return segundaPlaca; }
            set
            {
                if ( string.Equals( segundaPlaca, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                segundaPlaca = value;
                OnPropertyChanged( "SegundaPlaca" );
            }
        }

        [DataMember( Name = "I", EmitDefaultValue = false )]
        public DateTime? DataEHoraDaEntrada
        {
            get { return dataEHoraDaEntrada; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as unequal,
                // and otherwise compares the two DateTime values. Clearing a set date therefore
                // raises the event, and clearing an already empty one does not.
                if ( Nullable.Equals( dataEHoraDaEntrada, value ) == true )
                {
                    return;
                }

                dataEHoraDaEntrada = value;
                OnPropertyChanged( "DataEHoraDaEntrada" );
            }
        }

        [DataMember( Name = "J", EmitDefaultValue = false )]
        public DateTime? DataEHoraDaSaida
        {
            get { return dataEHoraDaSaida; }
            set
            {
                if ( Nullable.Equals( dataEHoraDaSaida, value ) == true )
                {
                    return;
                }

                dataEHoraDaSaida = value;
                OnPropertyChanged( "DataEHoraDaSaida" );
            }
        }

        [DataMember( Name = "K", EmitDefaultValue = false )]
        public int? PesoNaEntrada
        {
            get { return pesoNaEntrada; }
            set
            {
                if ( Nullable.Equals( pesoNaEntrada, value ) == true )
                {
                    return;
                }

                pesoNaEntrada = value;
                OnPropertyChanged( "PesoNaEntrada" );
            }
        }

        [DataMember( Name = "L", EmitDefaultValue = false )]
        public int? PesoNaSaida
        {
            get { return pesoNaSaida; }
            set
            {
                if ( Nullable.Equals( pesoNaSaida, value ) == true )
                {
                    return;
                }

                pesoNaSaida = value;
                OnPropertyChanged( "PesoNaSaida" );
            }
        }

        /// <summary>
        /// PesoLiquido is stored like any other value; nothing in this class derives it from
        /// PesoNaEntrada and PesoNaSaida, so whoever fills the object must set it.
        /// </summary>
        [DataMember( Name = "M", EmitDefaultValue = false )]
        public int? PesoLiquido
        {
            get { return pesoLiquido; }
            set
            {
                if ( Nullable.Equals( pesoLiquido, value ) == true )
                {
                    return;
                }

                pesoLiquido = value;
                OnPropertyChanged( "PesoLiquido" );
            }
        }

        [DataMember( Name = "N", EmitDefaultValue = false )]
        public DateTime? DataEHoraDaEmissaoDoTicket
        {
            get { return dataEHoraDaEmissaoDoTicket; }
            set
            {
                if ( Nullable.Equals( dataEHoraDaEmissaoDoTicket, value ) == true )
                {
                    return;
                }

                dataEHoraDaEmissaoDoTicket = value;
                OnPropertyChanged( "DataEHoraDaEmissaoDoTicket" );
            }
        }

        [DataMember( Name = "O", EmitDefaultValue = false )]
        public DateTime? DataEHoraDoCancelamento
        {
            get { return dataEHoraDoCancelamento; }
            set
            {
                if ( Nullable.Equals( dataEHoraDoCancelamento, value ) == true )
                {
                    return;
                }

                dataEHoraDoCancelamento = value;
                OnPropertyChanged( "DataEHoraDoCancelamento" );
            }
        }

        [DataMember( Name = "P", EmitDefaultValue = false )]
        public int? IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if ( Nullable.Equals( idItemDeEstoque, value ) == true )
                {
                    return;
                }

                idItemDeEstoque = value;
                OnPropertyChanged( "IdItemDeEstoque" );
            }
        }

        [DataMember( Name = "Q", EmitDefaultValue = false )]
        public string NomeDoItemDeEstoque
        {
            get { return nomeDoItemDeEstoque; }
            set
            {
                if ( string.Equals( nomeDoItemDeEstoque, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDoItemDeEstoque = value;
                OnPropertyChanged( "NomeDoItemDeEstoque" );
            }
        }

        [DataMember( Name = "R", EmitDefaultValue = false )]
        public int? IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if ( Nullable.Equals( idUnidadeDeMedida, value ) == true )
                {
                    return;
                }

                idUnidadeDeMedida = value;
                OnPropertyChanged( "IdUnidadeDeMedida" );
            }
        }

        [DataMember( Name = "S", EmitDefaultValue = false )]
        public string AbreviaturaDaUnidadeDeMedida
        {
            get { return abreviaturaDaUnidadeDeMedida; }
            set
            {
                if ( string.Equals( abreviaturaDaUnidadeDeMedida, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                abreviaturaDaUnidadeDeMedida = value;
                OnPropertyChanged( "AbreviaturaDaUnidadeDeMedida" );
            }
        }

        [DataMember( Name = "T", EmitDefaultValue = false )]
        public string TipoDeVinculo
        {
            get { return tipoDeVinculo; }
            set
            {
                if ( string.Equals( tipoDeVinculo, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                tipoDeVinculo = value;
                OnPropertyChanged( "TipoDeVinculo" );
            }
        }

        [DataMember( Name = "U", EmitDefaultValue = false )]
        public int? IdVinculo
        {
            get { return idVinculo; }
            set
            {
                if ( Nullable.Equals( idVinculo, value ) == true )
                {
                    return;
                }

                idVinculo = value;
                OnPropertyChanged( "IdVinculo" );
            }
        }

        [DataMember( Name = "V", EmitDefaultValue = false )]
        public string DescricaoDoVinculo
        {
            get { return descricaoDoVinculo; }
            set
            {
                if ( string.Equals( descricaoDoVinculo, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                descricaoDoVinculo = value;
                OnPropertyChanged( "DescricaoDoVinculo" );
            }
        }

        /// <summary>
        /// IdLavoura decides whether DescricaoDaLavoura has any text. The field is stored before
        /// either notification is raised, so a listener that reads DescricaoDaLavoura when its
        /// event fires already sees the new value.
        /// </summary>
        [DataMember( Name = "X", EmitDefaultValue = false )]
        public int? IdLavoura
        {
            get { return idLavoura; }
            set
            {
                if ( Nullable.Equals( idLavoura, value ) == true )
                {
                    return;
                }

                idLavoura = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "IdLavoura" );
            }
        }

        [DataMember( Name = "Y", EmitDefaultValue = false )]
        public string NomeDoAnoAgricola
        {
            get { return nomeDoAnoAgricola; }
            set
            {
                if ( string.Equals( nomeDoAnoAgricola, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDoAnoAgricola = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "NomeDoAnoAgricola" );
            }
        }

        [DataMember( Name = "Z", EmitDefaultValue = false )]
        public string Safra
        {
            get { return safra; }
            set
            {
                if ( string.Equals( safra, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                safra = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "Safra" );
            }
        }

        [DataMember( Name = "a", EmitDefaultValue = false )]
        public string CodigoDoTalhao
        {
            get { return codigoDoTalhao; }
            set
            {
                if ( string.Equals( codigoDoTalhao, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                codigoDoTalhao = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "CodigoDoTalhao" );
            }
        }

        [DataMember( Name = "b", EmitDefaultValue = false )]
        public string NomeDaCultura
        {
            get { return nomeDaCultura; }
            set
            {
                if ( string.Equals( nomeDaCultura, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDaCultura = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "NomeDaCultura" );
            }
        }

        [DataMember( Name = "c", EmitDefaultValue = false )]
        public string NomeDaVariedade
        {
            get { return nomeDaVariedade; }
            set
            {
                if ( string.Equals( nomeDaVariedade, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDaVariedade = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "NomeDaVariedade" );
            }
        }

        /// <summary>
        /// Nullable.Equals uses decimal equality, which ignores scale: setting 12.50 over a stored
        /// 12.5 counts as no change and keeps 12.5. This does not affect DescricaoDaLavoura, whose
        /// format pads to two decimals either way.
        /// </summary>
        [DataMember( Name = "d", EmitDefaultValue = false )]
        public decimal? AreaDaLavoura
        {
            get { return areaDaLavoura; }
            set
            {
                if ( Nullable.Equals( areaDaLavoura, value ) == true )
                {
                    return;
                }

                areaDaLavoura = value;
                OnPropertyChanged( "DescricaoDaLavoura" );
                OnPropertyChanged( "AreaDaLavoura" );
            }
        }

        /// <summary>
        /// Has no DataMember, so it is never serialized. It is rebuilt on every read from the seven
        /// lavoura properties, whose setters raise its change notification.
        /// </summary>
        public string DescricaoDaLavoura
        {
            get
            {
                // Only IdLavoura is tested. The other inputs may still be null, and string.Format
                // renders a null argument as empty text.
                if ( IdLavoura.HasValue == true )
                {
                    // Example: NomeDoAnoAgricola "A1", Safra "S", CodigoDoTalhao "T7",
                    // NomeDaCultura "C", NomeDaVariedade "V" and AreaDaLavoura 12.5 give "A1-S -
                    // T7 - C - V - 12.50 ha". With NomeDaVariedade null the {4} slot is empty and
                    // the result is "A1-S - T7 - C - 12.50 ha". With AreaDaLavoura null the {5}
                    // slot is empty and the result ends in "C - V -  ha".
                    return string.Format
                    (
                        "{0}-{1} - {2} - {3}{4} - {5} ha",
                        NomeDoAnoAgricola,
                        Safra,
                        CodigoDoTalhao,
                        NomeDaCultura,
                        NomeDaVariedade == null ? string.Empty : " - " + NomeDaVariedade,
                        AreaDaLavoura == null ? string.Empty : AreaDaLavoura.Value.ToString( "##0.00" )
                    );
                }

                // Returned whenever IdLavoura is null, even if the other lavoura fields hold
                // values.
                return string.Empty;
            }
        }

        /// <summary>
        /// Backing fields, assigned only inside the matching setters. The data contract attributes
        /// sit on the properties, not on these fields.
        /// </summary>
        private string guid;
        private int id;
        private string prefixoDaBalanca;
        private int numeroDoTicket;
        private string tipoDeMovimentacao;
        private string nomeDoMotorista;
        private string primeiraPlaca;
        private string segundaPlaca;
        private DateTime? dataEHoraDaEntrada;
        private DateTime? dataEHoraDaSaida;
        private int? pesoNaEntrada;
        private int? pesoNaSaida;
        private int? pesoLiquido;
        private DateTime? dataEHoraDaEmissaoDoTicket;
        private DateTime? dataEHoraDoCancelamento;

        private int? idItemDeEstoque;
        private string nomeDoItemDeEstoque;
        private int? idUnidadeDeMedida;
        private string abreviaturaDaUnidadeDeMedida;
        private string tipoDeVinculo;
        private int? idVinculo;
        private string descricaoDoVinculo;

        private int? idLavoura;
        private string nomeDoAnoAgricola;
        private string safra;
        private string codigoDoTalhao;
        private string nomeDaCultura;
        private string nomeDaVariedade;
        private decimal? areaDaLavoura;

        #region Notificacao de mudanca de propriedade

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The method is public and virtual, so outside code can raise a notification for any name,
        /// including DescricaoDaLavoura. An override changes what every setter in the class does
        /// after storing a value.
        /// </summary>
        public virtual void OnPropertyChanged( string propertyName )
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot make the call hit null.
            var handler = PropertyChanged;
            if ( handler != null ) handler( this, new PropertyChangedEventArgs( propertyName ) );
        }

        #endregion Notificacao de mudanca de propriedade
    }
}
