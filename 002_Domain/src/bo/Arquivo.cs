/*
 * Holds one stored file's metadata and optional byte content as a data-contract object, raising
 * PropertyChanged through the inherited OnPropertyChanged when a property changes. All fields are
 * private, so outside writes, including those made by Copia, go through the setters and their
 * notifications. NomeEExtensao is computed from Nome and Extensao, and the setters of both
 * announce it as well. Valida gathers every rule failure before throwing. Copia transfers all
 * fifteen stored properties from one instance to another.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
	/// <summary>
	/// Serialized with an empty XML namespace, and each member below uses a one-letter element
	/// name. Renaming a C# property leaves the wire format alone, but changing a Name value breaks
	/// round-trips with existing data.
	/// </summary>
	[DataContract( Name = "DC125", Namespace = "" )]
    public class Arquivo : BusinessObjectBase
    {
        /*===========================================================
		 *  Atributos e Propriedades
		 *=========================================================*/

        private int id;
        private byte[] timeStamp;
        private string nome;
        private int? idPasta;
        private int idTipoDeDocumento;
        private string nomeTipoDeDocumento;
        private int tamanho;
        private int idUsuario;
        private string nomeUsuario;
        private DateTime arquivadoEm;
        private string extensao;
        private string comentarios;
        private byte[] dados;
        private string origem;
        private int? idOrigem;

        [DataMember( Name = "A" )]
        public int Id
        {
            get { return id; }
            set
            {
                // Returning early on an equal value stops reassignment of the same value from
                // raising PropertyChanged. Every setter in this class except TimeStamp and Dados
                // has this guard.
                if ( id == value ) return;
                id = value;
                OnPropertyChanged( "Id" );
            }
        }

        /// <summary>
        /// EmitDefaultValue false leaves a null array out of the serialized form instead of writing
        /// an empty element.
        /// </summary>
        [DataMember( Name = "B", EmitDefaultValue = false )]
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // There is no equality check here, so every assignment raises the notification,
                // even when the same array is assigned again.
                timeStamp = value;
                OnPropertyChanged( "TimeStamp" );
            }
        }

        [DataMember( Name = "C" )]
        public string Nome
        {
            get { return nome; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "a" to "A" counts as a change
                // and notifies.
                if ( string.Equals( nome, value, StringComparison.Ordinal ) ) return;
                nome = value;
                // NomeEExtensao has no setter of its own. Listeners learn that the combined name
                // changed only through this call and the matching call in Extensao.
                OnPropertyChanged( "NomeEExtensao" );
                OnPropertyChanged( "Nome" );
            }
        }

        [DataMember( Name = "D", EmitDefaultValue = false )]
        public int? IdPasta
        {
            get { return idPasta; }
            set
            {
                // Nullable comparison treats two nulls as equal but null and 0 as different, so
                // going from 0 to null still notifies.
                if ( idPasta == value ) return;
                idPasta = value;
                OnPropertyChanged( "IdPasta" );
            }
        }

        [DataMember( Name = "E" )]
        public int IdTipoDeDocumento
        {
            get { return idTipoDeDocumento; }
            set
            {
                if ( idTipoDeDocumento == value ) return;
                idTipoDeDocumento = value;
                OnPropertyChanged( "IdTipoDeDocumento" );
            }
        }

        [DataMember( Name = "F", EmitDefaultValue = false )]
        public string NomeTipoDeDocumento
        {
            get { return nomeTipoDeDocumento; }
            set
            {
                if ( string.Equals( nomeTipoDeDocumento, value, StringComparison.Ordinal ) ) return;
                nomeTipoDeDocumento = value;
                OnPropertyChanged( "NomeTipoDeDocumento" );
            }
        }

        [DataMember( Name = "G" )]
        public int Tamanho
        {
            get { return tamanho; }
            set
            {
                if ( tamanho == value ) return;
                tamanho = value;
                OnPropertyChanged( "Tamanho" );
            }
        }

        [DataMember( Name = "H" )]
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if ( idUsuario == value ) return;
                idUsuario = value;
                OnPropertyChanged( "IdUsuario" );
            }
        }

        [DataMember( Name = "I" )]
        public string NomeUsuario
        {
            get { return nomeUsuario; }
            set
            {
                if ( string.Equals( nomeUsuario, value, StringComparison.Ordinal ) ) return;
                nomeUsuario = value;
                OnPropertyChanged( "NomeUsuario" );
            }
        }

        [DataMember( Name = "J" )]
        public DateTime ArquivadoEm
        {
            get { return arquivadoEm; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so a Local value with the
                // same ticks as the stored one counts as unchanged. SpecifyKind only relabels the
                // value as UTC without shifting the clock, so 10:00 Local is stored as 10:00 UTC.
                if ( arquivadoEm == value ) return;
                arquivadoEm = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged( "ArquivadoEm" );
            }
        }

        [DataMember( Name = "K" )]
        public string Extensao
        {
            get { return extensao; }
            set
            {
                if ( string.Equals( extensao, value, StringComparison.Ordinal ) ) return;
                extensao = value;
                OnPropertyChanged( "NomeEExtensao" );
                OnPropertyChanged( "Extensao" );
            }
        }

        [DataMember( Name = "L", EmitDefaultValue = false )]
        public string Comentarios
        {
            get { return comentarios; }
            set
            {
                if ( string.Equals( comentarios, value, StringComparison.Ordinal ) ) return;
                comentarios = value;
                OnPropertyChanged( "Comentarios" );
            }
        }

        [DataMember( Name = "M", EmitDefaultValue = false )]
        public byte[] Dados
        {
            get { return dados; }
            set
            {
                dados = value;
                OnPropertyChanged( "Dados" );
            }
        }

        [DataMember( Name = "N", EmitDefaultValue = false )]
        public string Origem
        {
            get { return origem; }
            set
            {
                if ( string.Equals( origem, value, StringComparison.Ordinal ) ) return;
                origem = value;
                OnPropertyChanged( "Origem" );
            }
        }

        [DataMember( Name = "O", EmitDefaultValue = false)]
        public int? IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if ( idOrigem == value ) return;
                idOrigem = value;
                OnPropertyChanged( "IdOrigem" );
            }
        }

        /*===========================================================
		 *  Métodos
		 *=========================================================*/
        public string NomeEExtensao
        {
            get
            {
                // An empty Nome gives null even when Extensao is set. Otherwise the two parts are
                // joined with no separator added, so Nome "relatorio" with Extensao ".pdf" gives
                // "relatorio.pdf".
                if ( string.IsNullOrEmpty( Nome ) ) return null;
                if ( string.IsNullOrEmpty( Extensao ) ) return Nome;
                return string.Format( "{0}{1}", Nome, Extensao );
            }
        }

        public void Valida()
        {
            // Each failed rule appends its own line, so the caller gets every problem in one
            // message rather than only the first.
            var problemas = new StringBuilder();
            #region Validacao

            if ( string.IsNullOrEmpty( Nome ) )
            {
                problemas.AppendLine( "Nome não informado!" );
            }

            // Zero, the int default, and any negative value both count as no document type chosen.
            if ( IdTipoDeDocumento <= 0 )
            {
                problemas.AppendLine( "Tipo de documento não informado!" );
            }

            // File content is required only for a new record (Id 0 or below). An existing record
            // passes without Dados, since its content may not have been loaded.
            if ( Id <= 0 )
                if ( Dados == null )
                {
                    problemas.AppendLine( "Selecione um arquivo!" );
                }

            #endregion
            // Nothing is thrown when all checks pass. Otherwise a plain Exception carries every
            // collected line, each ending in a newline.
            if ( problemas.Length > 0 ) throw new Exception( problemas.ToString() );

        }

        /// <summary>
        /// Copies through the destination's public setters, so destino raises PropertyChanged for
        /// each value that differs and applies its own rules, such as marking ArquivadoEm as UTC. A
        /// null origem or destino throws NullReferenceException on the first assignment.
        /// </summary>
        public static void Copia(Arquivo origem, Arquivo destino)
        {
            destino.ArquivadoEm = origem.arquivadoEm;
            destino.Comentarios = origem.Comentarios;
            // Only the array reference is copied, so both instances share the same byte array
            // afterwards, and a change to its bytes shows in both. TimeStamp at the end is shared
            // the same way.
            destino.Dados = origem.Dados;
            destino.Extensao = origem.Extensao;
            destino.Id = origem.Id;
            destino.IdPasta = origem.IdPasta;
            destino.IdTipoDeDocumento = origem.IdTipoDeDocumento;
            destino.IdUsuario = origem.IdUsuario;
            destino.Nome = origem.Nome;
            destino.NomeTipoDeDocumento = origem.NomeTipoDeDocumento;
            destino.NomeUsuario = origem.NomeUsuario;
            destino.Tamanho = origem.Tamanho;
            destino.Origem = origem.Origem;
            destino.IdOrigem = origem.IdOrigem;
            destino.TimeStamp = origem.TimeStamp;
        }

    }
}
