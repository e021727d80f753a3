/*
 * Maps a stored record tied to IdItemDeImobilizado through LINQ to SQL, with its Tipo,
 * DataReferencia, Notas, Descricao, ValorTotal, an optional HorimetroOdometro, IdUsuario and
 * DataEHora. Alongside those columns it carries in-memory display fields and a BindingList of
 * ItemDeManutencaoAtivoFixo lines, none of which the mapping loads or saves.
 * SetTransientProperties copies the display fields from related objects the caller supplies.
 * Setters raise a notification only on an actual change, except TimeStamp, which always notifies.
 */
using System;
using System.ComponentModel;
using Domain.entity;
using RENRAVO.Infra;

namespace Domain.entity
{
    [global::System.Data.Linq.Mapping.Table]
    public class ManutencaoAtivoFixo : BasicEntity
    {
        /// <summary>
        /// These are string constants for Tipo. The Tipo setter does not check against them, so any
        /// string, including null, is accepted and stored.
        /// </summary>
        public class TipoDeManutencaoAtivoFixo
        {
            public const string Preventiva = "Preventiva";
            public const string Corretiva = "Corretiva";
        }
        #region Propriedades
        private int id;
        /// <summary>
        /// The database generates this key on insert and LINQ to SQL writes it back through the
        /// setter; it is 0 before that.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }
        private byte[] timeStamp;
        /// <summary>
        /// This is the version column used by LINQ to SQL for conflict detection on update and
        /// delete. It notifies on every assignment.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }		
        private string tipo;
        [global::System.Data.Linq.Mapping.Column]
        public string Tipo
        {
            get { return tipo; }
            set
            {
                if (string.Equals(tipo, value, StringComparison.Ordinal)) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }
        private int idItemDeImobilizado;
        [global::System.Data.Linq.Mapping.Column]
        public int IdItemDeImobilizado
        {
            get { return idItemDeImobilizado; }
            set
            {
                if (idItemDeImobilizado == value) return;
                idItemDeImobilizado = value;
                OnPropertyChanged("IdItemDeImobilizado");
            }
        }
        private System.DateTime dataReferencia;
        [global::System.Data.Linq.Mapping.Column]
        public System.DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                // DateTime.Equals compares ticks and ignores Kind, so assigning the same clock
                // time with a different Kind is skipped and the stored Kind stays as it was.
                if (DateTime.Equals(dataReferencia, value)) return;
                // SpecifyKind relabels the value as UTC without shifting it: a local 10:00 is
                // stored as 10:00 UTC, not converted.
                dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataReferencia");
            }
        }
        private string notas;
        [global::System.Data.Linq.Mapping.Column]
        public string Notas
        {
            get { return notas; }
            set
            {
                if (string.Equals(notas, value, StringComparison.Ordinal)) return;
                notas = value;
                OnPropertyChanged("Notas");
            }
        }
        private string descricao;
        [global::System.Data.Linq.Mapping.Column]
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (string.Equals(descricao, value, StringComparison.Ordinal)) return;
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }
        private decimal valorTotal;
        [global::System.Data.Linq.Mapping.Column]
        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                if (decimal.Equals(valorTotal, value)) return;
                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }
        private int? horimetroOdometro;
        /// <summary>
        /// This is a nullable column. Nullable.Equals treats two nulls as equal and null versus 0
        /// as different, so clearing a reading of 0 to null notifies.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column]
        public int? HorimetroOdometro
        {
            get { return horimetroOdometro; }
            set
            {
                if (Nullable.Equals(horimetroOdometro, value)) return;
                horimetroOdometro = value;
                OnPropertyChanged("HorimetroOdometro");
            }
        }
        private int idUsuario;
        [global::System.Data.Linq.Mapping.Column]
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value) return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }
        private System.DateTime dataEHora;
        /// <summary>
        /// DataEHora is stored with whatever Kind it is given, without the UTC relabelling applied
        /// to DataReferencia.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column]
        public System.DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (DateTime.Equals(dataEHora, value)) return;
                dataEHora = value;
                OnPropertyChanged("DataEHora");
            }
        }
        /// <summary>
        /// From here on, the display fields carry no Column attribute and are set by
        /// SetTransientProperties, so a freshly loaded record has them at 0 or null.
        /// </summary>
        private int idCategoriaImobilizado;
        public int IdCategoriaImobilizado
        {
            get { return idCategoriaImobilizado; }
            set
            {
                if (idCategoriaImobilizado == value) return;
                idCategoriaImobilizado = value;
                OnPropertyChanged("IdCategoriaImobilizado");
            }
        }
        private string codigoDeFrota;
        public string CodigoDeFrota
        {
            get { return codigoDeFrota; }
            set
            {
                if (string.Equals(codigoDeFrota, value, StringComparison.Ordinal)) return;
                codigoDeFrota = value;
                OnPropertyChanged("CodigoDeFrota");
            }
        }
        private string descricaoDoItemDeImobilizado;
        public string DescricaoDoItemDeImobilizado
        {
            get { return descricaoDoItemDeImobilizado; }
            set
            {
                if (string.Equals(descricaoDoItemDeImobilizado, value, StringComparison.Ordinal)) return;
                descricaoDoItemDeImobilizado = value;
                OnPropertyChanged("DescricaoDoItemDeImobilizado");
            }
        }
        private string codigoDoItemDeImobilizado;
        public string CodigoDoItemDeImobilizado
        {
            get { return codigoDoItemDeImobilizado; }
            set
            {
                if (string.Equals(codigoDoItemDeImobilizado, value, StringComparison.Ordinal)) return;
                codigoDoItemDeImobilizado = value;
                OnPropertyChanged("CodigoDoItemDeImobilizado");
            }
        }
        private string nomeDoUsuario;
        public string NomeDoUsuario
        {
            get { return nomeDoUsuario; }
            set
            {
                if (string.Equals(nomeDoUsuario, value, StringComparison.Ordinal)) return;
                nomeDoUsuario = value;
                OnPropertyChanged("NomeDoUsuario");
            }
        }
        /// <summary>
        /// A new list is detected by reference, so assigning a different list with the same
        /// contents still notifies. Adding or removing lines inside the list raises no Itens
        /// notification, only the list's own ListChanged event. The list is not mapped, so a loaded
        /// record starts with null here.
        /// </summary>
        private System.ComponentModel.BindingList<ItemDeManutencaoAtivoFixo> itens;
        public System.ComponentModel.BindingList<ItemDeManutencaoAtivoFixo> Itens
        {
            get { return itens; }
            set
            {
                if (object.ReferenceEquals(itens, value)) return;
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
        #endregion
        /// <summary>
        /// Copies display fields from the item and the user, taking the category id from
        /// item.IdCategoria. item and usuario must not be null: both are dereferenced directly, and
        /// a null throws NullReferenceException. Each assignment notifies only when it changes a
        /// value, so repeated calls with the same objects raise nothing.
        /// </summary>
        public void SetTransientProperties(ItemDeImobilizado item, CategoriaDeImobilizado categoria, Usuario usuario)
        {
            IdCategoriaImobilizado = item.IdCategoria;
            CodigoDeFrota = item.CodigoDeFrota;
            DescricaoDoItemDeImobilizado = item.Descricao;
            CodigoDoItemDeImobilizado = item.Codigo;
            NomeDoUsuario = usuario.Nome;
        }
    }
}
