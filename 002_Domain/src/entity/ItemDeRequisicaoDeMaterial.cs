/*
 * Maps one item of a material requisition to a LINQ to SQL table row, linking to the requisition,
 * stock item, unit of measure and optionally a fixed asset and debit account through integer keys.
 * Every setter except TimeStamp's compares the incoming value with the stored field and returns
 * early when they are equal. Only a real change is stored and reported through OnPropertyChanged
 * with the property's name. Id and TimeStamp are overrides of BasicEntity members and are filled
 * by the database rather than by callers.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table of the same name, and each
    /// [Column] property to a column named after the property.
    /// </summary>
    [Table]
    public class ItemDeRequisicaoDeMaterial : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdRequisicaoDeMaterial;
        private int _IdItemDeEstoque;
        private int _IdUnidadeDeMedida;
        private decimal _Quantidade;
        private string _Destino;
        private int? _IdItemDeImobilizado;
        private decimal _LeituraHorimetro;
        private string _Especialidade;
        private int? _IdContaDebito;

        #region public propriedades
        
        /// <summary>
        /// IsDbGenerated means the database assigns the key on insert and LINQ to SQL writes it
        /// back here after SubmitChanges, so a new item keeps 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion makes this the row version LINQ to SQL checks on update and delete for
        /// concurrency. The setter has no equality check, so every assignment raises a
        /// notification, even the same array.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdRequisicaoDeMaterial
        {
            get { return _IdRequisicaoDeMaterial; }
            set
            {
                if (_IdRequisicaoDeMaterial == value) return;
                _IdRequisicaoDeMaterial = value;
                OnPropertyChanged("IdRequisicaoDeMaterial");
            }
        }

        [Column]
        public int IdItemDeEstoque
        {
            get { return _IdItemDeEstoque; }
            set
            {
                if (_IdItemDeEstoque == value) return;
                _IdItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        [Column]
        public int IdUnidadeDeMedida
        {
            get { return _IdUnidadeDeMedida; }
            set
            {
                if (_IdUnidadeDeMedida == value) return;
                _IdUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        [Column]
        public decimal Quantidade
        {
            get { return _Quantidade; }
            set
            {
                // Decimal equality ignores scale, so changing 1.0m to 1.00m counts as equal and
                // raises no notification.
                if (_Quantidade == value) return;
                _Quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        [Column]
        public string Destino
        {
            get { return _Destino; }
            set
            {
                // String == compares text, not references, so assigning equal text held in a
                // different string instance is skipped.
                if (_Destino == value) return;
                _Destino = value;
                OnPropertyChanged("Destino");
            }
        }

        [Column]
        public int? IdItemDeImobilizado
        {
            get { return _IdItemDeImobilizado; }
            set
            {
                // Lifted nullable equality treats null == null as true, so null to null is skipped
                // while null to 5 or 5 to null raises a notification.
                if (_IdItemDeImobilizado == value) return;
                _IdItemDeImobilizado = value;
                OnPropertyChanged("IdItemDeImobilizado");
            }
        }

        [Column]
        public decimal LeituraHorimetro
        {
            get { return _LeituraHorimetro; }
            set
            {
                if (_LeituraHorimetro == value) return;
                _LeituraHorimetro = value;
                OnPropertyChanged("LeituraHorimetro");
            }
        }

        [Column]
        public string Especialidade
        {
            get { return _Especialidade; }
            set
            {
                if (_Especialidade == value) return;
                _Especialidade = value;
                OnPropertyChanged("Especialidade");
            }
        }

        [Column]
        public int? IdContaDebito
        {
            get { return _IdContaDebito; }
            set
            {
                // Same lifted comparison as IdItemDeImobilizado: only a switch between null and a
                // number, or between two different numbers, reaches the notification.
                if (_IdContaDebito == value) return;
                _IdContaDebito = value;
                OnPropertyChanged("IdContaDebito");
            }
        }
        #endregion
    }
}
