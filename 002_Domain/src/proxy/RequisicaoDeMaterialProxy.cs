/*
 * Carries a flat set of values, an int Id, an emission DateTime and eight strings, for
 * data-contract transfer. Change notification comes from the bo.BusinessObjectBase base class,
 * whose OnPropertyChanged every setter calls after storing a changed value. Each setter returns
 * early when the value equals the current one, using ordinal comparison for strings and DateTime
 * equality for the date. Fields with plural names, such as NumerosDasOrdens, hold one string each;
 * this class does no splitting or joining.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.proxy
{
    /// <summary>
    /// No Namespace is given, so the serializer uses the default namespace it derives from the CLR
    /// namespace. No member sets EmitDefaultValue, so every member is always written, including
    /// null strings and a zero Id.
    /// </summary>
    [DataContract( Name = "DC023" )]
    public class RequisicaoDeMaterialProxy : bo.BusinessObjectBase
    {
        [DataMember( Name = "A" )]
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
                // OnPropertyChanged is not declared in this class; what it does comes from the
                // base class.
                OnPropertyChanged( "Id" );
            }
        }

        [DataMember( Name = "B" )]
        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so re-assigning the same
                // instant with another Kind is treated as unchanged and keeps the old Kind.
                if ( DateTime.Equals( dataDeEmissao, value ) == true )
                {
                    return;
                }

                dataDeEmissao = value;
                OnPropertyChanged( "DataDeEmissao" );
            }
        }

        [DataMember( Name = "C" )]
        public string Situacao
        {
            get { return situacao; }
            set
            {
                if ( string.Equals( situacao, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                situacao = value;
                OnPropertyChanged( "Situacao" );
            }
        }

        [DataMember( Name = "D" )]
        public string NomeDoLocalDeArmazenagem
        {
            get { return nomeDoLocalDeArmazenagem; }
            set
            {
                if ( string.Equals( nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged( "NomeDoLocalDeArmazenagem" );
            }
        }

        /// <summary>
        /// Although the name reads like a yes/no flag, this is a plain string compared ordinally.
        /// Any difference in case or whitespace counts as a change and raises the notification.
        /// </summary>
        [DataMember( Name = "E" )]
        public string PossuiSaldoARetirar
        {
            get { return possuiSaldoARetirar; }
            set
            {
                if ( string.Equals( possuiSaldoARetirar, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                possuiSaldoARetirar = value;
                OnPropertyChanged( "PossuiSaldoARetirar" );
            }
        }

        [DataMember( Name = "F" )]
        public string NomeRequisitante
        {
            get { return nomeRequisitante; }
            set
            {
                if ( string.Equals( nomeRequisitante, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeRequisitante = value;
                OnPropertyChanged( "NomeRequisitante" );
            }
        }

        [DataMember( Name = "G" )]
        public string NomeDoAprovador
        {
            get { return nomeDoAprovador; }
            set
            {
                if ( string.Equals( nomeDoAprovador, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDoAprovador = value;
                OnPropertyChanged( "NomeDoAprovador" );
            }
        }

        [DataMember( Name = "H" )]
        public string NumerosDasOrdens
        {
            get { return numerosDasOrdens; }
            set
            {
                if ( string.Equals( numerosDasOrdens, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                numerosDasOrdens = value;
                OnPropertyChanged( "NumerosDasOrdens" );
            }
        }

        [DataMember( Name = "I" )]
        public string NomeDosTalhoes
        {
            get { return nomeDosTalhoes; }
            set
            {
                if ( string.Equals( nomeDosTalhoes, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDosTalhoes = value;
                OnPropertyChanged( "NomeDosTalhoes" );
            }
        }

        [DataMember( Name = "J" )]
        public string NomeDasCulturas
        {
            get { return nomeDasCulturas; }
            set
            {
                if ( string.Equals( nomeDasCulturas, value, StringComparison.Ordinal ) == true )
                {
                    return;
                }

                nomeDasCulturas = value;
                OnPropertyChanged( "NomeDasCulturas" );
            }
        }

        /// <summary>
        /// These fields are not serialized directly. The DataMember attributes sit on the
        /// properties, so deserialization assigns through the setters and reaches the base class's
        /// OnPropertyChanged.
        /// </summary>
        private int id;
        private DateTime dataDeEmissao;
        private string situacao;
        private string nomeDoLocalDeArmazenagem;
        private string possuiSaldoARetirar;
        private string nomeRequisitante;
        private string nomeDoAprovador;
        private string numerosDasOrdens;
        private string nomeDosTalhoes;
        private string nomeDasCulturas;
    }
}
