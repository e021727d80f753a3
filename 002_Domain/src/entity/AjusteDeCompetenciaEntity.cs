/*
 * Maps one row of the AjusteDeCompetencia table to an object through LINQ to SQL attributes. A row
 * holds a company, an accounting account, an optional business unit, an amount, an original and an
 * adjusted reference date, a document number, an optional accounting entry and notes. Each setter
 * stores the value and calls OnPropertyChanged with the property name, but returns early when the
 * new value equals the stored one, so listeners hear only about real changes. Id and TimeStamp
 * override members of BasicEntity, which is how shared code reaches the key and the row version.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "AjusteDeCompetencia")]
    public class AjusteDeCompetenciaEntity : BasicEntity
    {
        private int _Id;
        /// <summary>
        /// The database generates the key on insert, and LINQ to SQL writes the generated value
        /// back into Id after SubmitChanges, so a new entity holds 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;

                _Id = value;
                // The string must match the property name exactly; renaming the property without
                // updating it would raise a notification for a name no binding listens to.
                OnPropertyChanged("Id");
            }
        }
        
        private byte[] _TimeStamp;
        /// <summary>
        /// IsVersion marks the row-version column that LINQ to SQL compares on update and delete to
        /// detect concurrent edits, and a mismatch raises ChangeConflictException.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            // No equality guard here, so every assignment raises the notification, even when the
            // same array is assigned again.
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int _IdEmpresa;
        [Column]
        public int IdEmpresa
        {
            get { return _IdEmpresa; }
            set
            {
                if (_IdEmpresa == value) return;

                _IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }
        
        private int _IdContaContabil;
        [Column]
        public int IdContaContabil
        {
            get { return _IdContaContabil; }
            set
            {
                if (_IdContaContabil == value) return;

                _IdContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }
        
        /// <summary>
        /// Null means no business unit; the nullable comparison treats null against null as
        /// unchanged and skips the notification.
        /// </summary>
        private int? _IdUnidadeDeNegocio;
        [Column]
        public int? IdUnidadeDeNegocio
        {
            get { return _IdUnidadeDeNegocio; }
            set
            {
                if (_IdUnidadeDeNegocio == value) return;

                _IdUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }
        
        private decimal _Valor;
        [Column]
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                if (_Valor == value) return;

                _Valor = value;
                OnPropertyChanged("Valor");
            }
        }
        
        private System.DateTime _DataDeReferenciaOriginal;
        [Column]
        public System.DateTime DataDeReferenciaOriginal
        {
            get { return _DataDeReferenciaOriginal; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as unchanged and raises nothing.
                if (_DataDeReferenciaOriginal == value) return;

                _DataDeReferenciaOriginal = value;
                OnPropertyChanged("DataDeReferenciaOriginal");
            }
        }
        
        private System.DateTime _DataDeReferenciaAjustada;
        [Column]
        public System.DateTime DataDeReferenciaAjustada
        {
            get { return _DataDeReferenciaAjustada; }
            set
            {
                if (_DataDeReferenciaAjustada == value) return;

                _DataDeReferenciaAjustada = value;
                OnPropertyChanged("DataDeReferenciaAjustada");
            }
        }
        
        private string _NumeroDocumento;
        [Column]
        public string NumeroDocumento
        {
            get { return _NumeroDocumento; }
            set
            {
                // Static string.Equals is ordinal, case-sensitive and null-safe, so a change of
                // letter case alone still notifies, while null over null does not.
                if (string.Equals(_NumeroDocumento, value)) return;

                _NumeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }
        
        private int? _IdLancamento;
        [Column]
        public int? IdLancamento
        {
            get { return _IdLancamento; }
            set
            {
                if (_IdLancamento == value) return;

                _IdLancamento = value;
                OnPropertyChanged("IdLancamento");
            }
        }
        
        private string _Observacoes;
        [Column]
        public string Observacoes
        {
            get { return _Observacoes; }
            set
            {
                if (string.Equals(_Observacoes, value)) return;

                _Observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }
    }
}
