/*
 * Describes a weighing scale set up for one company as a data-contract object. It holds serial
 * line settings or an IP address and port, a reading pattern, the last ticket number, blocking
 * user and time, an optional auxiliary scale id and a list of authorized user ids. Setters raise
 * PropertyChanged through the inherited OnPropertyChanged only when the value differs, except
 * TimeStamp, which always notifies. Valida checks the common fields, then only the fields of the
 * chosen Comunicacao mode, against value lists from Domain.constants, and throws one exception
 * listing every failure. Along the way it may normalize Porta.
 */
using System;
using System.Text;
using Domain.constants;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Domain.bo
{
    /// <summary>
    /// The empty namespace and one-letter member names fix the wire format, so both ends must agree
    /// on these Name values to round-trip.
    /// </summary>
    [DataContract( Name = "DC065", Namespace = "" )]
    public class Balanca : BusinessObjectBase
    {
        /*===========================================================
		 *  Atributos e Propriedades
		 *=========================================================*/

        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private string nomeDaEmpresa;
        private string nome;
        private string prefixo;
        private bool ativa;
        private string porta;
        private string taxaDeTransmissao;
        private string bitsDeDados;
        private string paridade;
        private string bitsDeParada;
        private string controleDeFluxo;
        private string nomeDoComputador;
        private string comunicacao;
        private string enderecoIP;
        /// <summary>
        /// Nullable, so "no port given" stays distinct from 0. Valida rejects both for TCP-IP.
        /// </summary>
        private int? numeroDaPorta;
        private string padraoDeLeitura;
        /// <summary>
        /// A plain int, but serialized with EmitDefaultValue false, so 0 is omitted from the
        /// output. A reader that finds no element gets 0 back.
        /// </summary>
        private int numeroDoUltimoTicket;
        /// <summary>
        /// The blocking id, name and time are separate fields with no link in code. Setting one
        /// neither fills nor clears the other two.
        /// </summary>
        private int? idUsuarioBloqueador;
        private string nomeDoUsuarioBloqueador;
        private DateTime? dataEHoraDoBloqueio;
        private int? idBalancaAuxiliar;
        private List<int> idsUsuariosAutorizados;

        [DataMember( Name = "A" )]
        public int Id
        {
            get { return id; }
            set
            {
                if ( id == value ) return;
                id = value;
                OnPropertyChanged( "Id" );
            }
        }

        [DataMember( Name = "B", EmitDefaultValue = false )]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // This setter has no equality guard, so every assignment notifies, even when the
                // same array is assigned again.
                timeStamp = value;
                OnPropertyChanged( "TimeStamp" );
            }
        }

        [DataMember( Name = "C" )]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if ( idEmpresa == value ) return;
                idEmpresa = value;
                OnPropertyChanged( "IdEmpresa" );
            }
        }

        [DataMember( Name = "D", EmitDefaultValue = false )]
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if ( string.Equals( nomeDaEmpresa, value, StringComparison.Ordinal ) ) return;
                nomeDaEmpresa = value;
                OnPropertyChanged( "NomeDaEmpresa" );
            }
        }

        [DataMember( Name = "E" )]
        public string Nome
        {
            get { return nome; }
            set
            {
                if ( string.Equals( nome, value, StringComparison.Ordinal ) ) return;
                nome = value;
                OnPropertyChanged( "Nome" );
            }
        }

        [DataMember( Name = "F" )]
        public string Prefixo
        {
            get { return prefixo; }
            set
            {
                if ( string.Equals( prefixo, value, StringComparison.Ordinal ) ) return;
                prefixo = value;
                OnPropertyChanged( "Prefixo" );
            }
        }

        [DataMember( Name = "G" )]
        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if ( ativa == value ) return;
                ativa = value;
                OnPropertyChanged( "Ativa" );
            }
        }

        [DataMember( Name = "H", EmitDefaultValue = false )]
        public string Porta
        {
            get { return porta; }
            set
            {
                if ( string.Equals( porta, value, StringComparison.Ordinal ) ) return;
                porta = value;
                OnPropertyChanged( "Porta" );
            }
        }

        [DataMember( Name = "I", EmitDefaultValue = false )]
        public string TaxaDeTransmissao
        {
            get { return taxaDeTransmissao; }
            set
            {
                if ( string.Equals( taxaDeTransmissao, value, StringComparison.Ordinal ) ) return;
                taxaDeTransmissao = value;
                OnPropertyChanged( "TaxaDeTransmissao" );
            }
        }

        [DataMember( Name = "J", EmitDefaultValue = false )]
        public string BitsDeDados
        {
            get { return bitsDeDados; }
            set
            {
                if ( string.Equals( bitsDeDados, value, StringComparison.Ordinal ) ) return;
                bitsDeDados = value;
                OnPropertyChanged( "BitsDeDados" );
            }
        }

        [DataMember( Name = "K", EmitDefaultValue = false )]
        public string Paridade
        {
            get { return paridade; }
            set
            {
                if ( string.Equals( paridade, value, StringComparison.Ordinal ) ) return;
                paridade = value;
                OnPropertyChanged( "Paridade" );
            }
        }

        [DataMember( Name = "L", EmitDefaultValue = false )]
        public string BitsDeParada
        {
            get { return bitsDeParada; }
            set
            {
                if ( string.Equals( bitsDeParada, value, StringComparison.Ordinal ) ) return;
                bitsDeParada = value;
                OnPropertyChanged( "BitsDeParada" );
            }
        }

        [DataMember( Name = "M", EmitDefaultValue = false )]
        public string ControleDeFluxo
        {
            get { return controleDeFluxo; }
            set
            {
                if ( string.Equals( controleDeFluxo, value, StringComparison.Ordinal ) ) return;
                controleDeFluxo = value;
                OnPropertyChanged( "ControleDeFluxo" );
            }
        }

        [DataMember( Name = "N", EmitDefaultValue = false )]
        public string NomeDoComputador
        {
            get { return nomeDoComputador; }
            set
            {
                if ( string.Equals( nomeDoComputador, value, StringComparison.Ordinal ) ) return;
                nomeDoComputador = value;
                OnPropertyChanged( "NomeDoComputador" );
            }
        }

        [DataMember( Name = "O", EmitDefaultValue = false )]
        public string Comunicacao
        {
            get { return comunicacao; }
            set
            {
                if ( string.Equals( comunicacao, value, StringComparison.Ordinal ) ) return;
                comunicacao = value;
                OnPropertyChanged( "Comunicacao" );
            }
        }

        [DataMember( Name = "P", EmitDefaultValue = false )]
        public string EnderecoIP
        {
            get { return enderecoIP; }
            set
            {
                if ( string.Equals( enderecoIP, value, StringComparison.Ordinal ) ) return;
                enderecoIP = value;
                OnPropertyChanged( "EnderecoIP" );
            }
        }

        [DataMember( Name = "Q", EmitDefaultValue = false )]
        public int? NumeroDaPorta
        {
            get { return numeroDaPorta; }
            set
            {
                if ( numeroDaPorta == value ) return;
                numeroDaPorta = value;
                OnPropertyChanged( "NumeroDaPorta" );
            }
        }

        [DataMember( Name = "R", EmitDefaultValue = false )]
        public string PadraoDeLeitura
        {
            get { return padraoDeLeitura; }
            set
            {
                if ( string.Equals( padraoDeLeitura, value, StringComparison.Ordinal ) ) return;
                padraoDeLeitura = value;
                OnPropertyChanged( "PadraoDeLeitura" );
            }
        }

        [DataMember( Name = "S", EmitDefaultValue = false )]
        public int NumeroDoUltimoTicket
        {
            get { return numeroDoUltimoTicket; }
            set
            {
                if ( numeroDoUltimoTicket == value ) return;
                numeroDoUltimoTicket = value;
                OnPropertyChanged( "NumeroDoUltimoTicket" );
            }
        }

        [DataMember( Name = "T", EmitDefaultValue = false )]
        public int? IdUsuarioBloqueador
        {
            get { return idUsuarioBloqueador; }
            set
            {
                if ( idUsuarioBloqueador == value ) return;
                idUsuarioBloqueador = value;
                OnPropertyChanged( "IdUsuarioBloqueador" );
            }
        }

        [DataMember( Name = "U", EmitDefaultValue = false )]
        public string NomeDoUsuarioBloqueador
        {
            get { return nomeDoUsuarioBloqueador; }
            set
            {
                if ( string.Equals( nomeDoUsuarioBloqueador, value, StringComparison.Ordinal ) ) return;
                nomeDoUsuarioBloqueador = value;
                OnPropertyChanged( "NomeDoUsuarioBloqueador" );
            }
        }

        [DataMember( Name = "V", EmitDefaultValue = false )]
        public DateTime? DataEHoraDoBloqueio
        {
            get { return dataEHoraDoBloqueio; }
            set
            {
                // Stored as given, with no SpecifyKind step, so the Kind of the assigned value is
                // kept.
                if ( dataEHoraDoBloqueio == value ) return;
                dataEHoraDoBloqueio = value;
                OnPropertyChanged( "DataEHoraDoBloqueio" );
            }
        }

        [DataMember( Name = "X", EmitDefaultValue = false )]
        public int? IdBalancaAuxiliar
        {
            get { return idBalancaAuxiliar; }
            set
            {
                if ( idBalancaAuxiliar == value ) return;
                idBalancaAuxiliar = value;
                OnPropertyChanged( "IdBalancaAuxiliar" );
            }
        }

        [DataMember( Name = "Y", EmitDefaultValue = false )]
        public List<int> IdsUsuariosAutorizados
        {
            get { return idsUsuariosAutorizados; }
            set
            {
                // ReferenceEquals means a new list with the same ids still notifies. Add or Remove
                // on the current list never reaches this setter and raises nothing.
                if ( ReferenceEquals( idsUsuariosAutorizados, value ) ) return;
                idsUsuariosAutorizados = value;
                OnPropertyChanged( "IdsUsuariosAutorizados" );
            }
        }
        
        /*===========================================================
		 *  Métodos
		 *=========================================================*/
        #region Validação

        public void Valida()
        {
            var problemas = new StringBuilder();

            // Only exactly 0 is rejected; a negative company id passes this check.
            if ( IdEmpresa == 0 ) problemas.AppendLine( "Empresa não informada!" );
            // Trim makes a name made only of spaces count as missing.
            if ( Nome == null || Nome.Trim().Length == 0 ) problemas.AppendLine( "Nome não informado!" );
            // Null is tested before Contains so that an unset mode is reported here. A mode
            // outside the list then matches no case below, and its connection fields go unchecked.
            if ( Comunicacao == null || !ComunicacoesBalanca.Valores.Contains( Comunicacao ) ) problemas.AppendLine( "Comunicação inválida!" );

            // A C# switch on a string matches the literals exactly and case-sensitively. Each case
            // checks only its own fields, so serial settings left on a TCP-IP scale, or an IP left
            // on a serial one, are not examined.
            switch ( Comunicacao )
            {
                case "TCP-IP":
                    if ( !new service.ValidadorDeEnderecoIP().Valida( EnderecoIP ) ) problemas.AppendLine( "Endereço IP inválido!" );
                    // Accepts 1 through 65535, the valid TCP port range. Null or 0 fails; 9100
                    // passes and 70000 fails.
                    if ( NumeroDaPorta == null || NumeroDaPorta < 1 || NumeroDaPorta > 65535 ) problemas.AppendLine( "'Número da porta inválido!" );
                    break;

                case "Serial":
                    // Prefixo is required only in serial mode. A TCP-IP scale may leave it empty.
                    if ( Prefixo == null || Prefixo.Trim().Length == 0 ) problemas.AppendLine( "Prefixo não informado!" );

                    if ( Porta == null || Porta.Trim().Length == 0 )
                    {
                        problemas.AppendLine( "Porta de comunicação não informada!" );
                    }
                    else
                    {
                        // Valida writes back through the setter, so " com1 " becomes "COM1" and
                        // raises PropertyChanged for Porta, even if that port then fails the list
                        // check.
                        Porta = Porta.Trim().ToUpper();
                        // Porta was already trimmed and upper-cased on the line above, so the
                        // repeated Trim and ToUpper change nothing here.
                        if (!PortasSeriais.Valores.Contains( Porta.Trim().ToUpper() ))
                            problemas.AppendLine("Porta de comunicação inválida!");
                    }

                    // Each serial setting must appear in its own list from Domain.constants.
                    // Unlike Porta, these values are compared as stored, without trimming or case
                    // changes.
                    if ( !TaxasDeTransmissao.Valores.Contains( TaxaDeTransmissao ) ) problemas.AppendLine( "Taxa de transmissão (bits por segundo) inválida!" );
                    // Inside this class the simple name BitsDeDados resolves to the property, so
                    // the constants type needs its full namespace. The same holds for BitsDeParada
                    // two lines down.
                    if ( !Domain.constants.BitsDeDados.Valores.Contains( BitsDeDados ) ) problemas.AppendLine( "Bits de dados inválidos!" );
                    if ( !Paridades.Valores.Contains( Paridade ) ) problemas.AppendLine( "Paridade inválida!" );
                    if ( !Domain.constants.BitsDeParada.Valores.Contains( BitsDeParada ) ) problemas.AppendLine( "Bits de parada inválidos!" );
                    if ( !ControlesDeFluxo.Valores.Contains( ControleDeFluxo ) ) problemas.AppendLine( "Controle de fluxo inválido!" );
                    break;
            }

            // Checked for every mode, including a mode that matched no case above.
            if ( PadraoDeLeitura == null || !PadroesDeLeituraDeBalanca.Padroes.Contains( PadraoDeLeitura ) ) problemas.AppendLine( "Padrão de leitura inválido!" );

            // All collected lines become the message of one Exception. When every check passes
            // nothing is thrown, though Porta may still have been normalized.
            if ( problemas.Length > 0 ) throw new Exception( problemas.ToString() );
        }

        #endregion
    }
}
