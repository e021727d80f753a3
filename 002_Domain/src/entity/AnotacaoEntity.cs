/*
 * Maps rows of the LINQ to SQL table Anotacao with the same setter pattern as the other entities.
 * Each setter skips an equal value; otherwise it stores the value and calls OnPropertyChanged with
 * the property's name. IdMotivo and DataDeAlteracao are nullable. The other ids and DataDeCriacao
 * are value types, so on a fresh instance they hold 0 or DateTime.MinValue until assigned.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "Anotacao")]
    public class AnotacaoEntity : BasicEntity
    {
        int _Id;
        /// <summary>
        /// The key is generated by the database, so it stays 0 on a new instance until the row is
        /// inserted and the value is written back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value)
                    return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        byte[] _TimeStamp;

        /// <summary>
        /// This is the row version LINQ to SQL checks on update. There is no equality test, so
        /// every assignment raises a notification.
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
        int? _IdMotivo;

        [Column]
        public int? IdMotivo
        {
            get { return _IdMotivo; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against 0 as different.
                // Clearing IdMotivo from 0 to null therefore still notifies.
                if (Nullable.Equals(_IdMotivo, value))
                    return;
                _IdMotivo = value;
                OnPropertyChanged("IdMotivo");
            }
        }
        int _IdVinculo;

        [Column]
        public int IdVinculo
        {
            get { return _IdVinculo; }
            set
            {
                if (_IdVinculo == value)
                    return;
                _IdVinculo = value;
                OnPropertyChanged("IdVinculo");
            }
        }
        int _IdObjeto;

        [Column]
        public int IdObjeto
        {
            get { return _IdObjeto; }
            set
            {
                if (_IdObjeto == value)
                    return;
                _IdObjeto = value;
                OnPropertyChanged("IdObjeto");
            }
        }
        DateTime _DataDeCriacao;

        [Column]
        public DateTime DataDeCriacao
        {
            get { return _DataDeCriacao; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs only in Kind counts
                // as unchanged and raises nothing.
                if (DateTime.Equals(_DataDeCriacao, value))
                    return;
                _DataDeCriacao = value;
                OnPropertyChanged("DataDeCriacao");
            }
        }
        int _IdUsuario;

        [Column]
        public int IdUsuario
        {
            get { return _IdUsuario; }
            set
            {
                if (_IdUsuario == value)
                    return;
                _IdUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }
        string _Texto;

        [Column]
        public string Texto
        {
            get { return _Texto; }
            set
            {
                if (String.Equals(_Texto, value, StringComparison.Ordinal))
                    return;
                _Texto = value;
                // The string passed must match the property name. Renaming the property while
                // leaving this literal unchanged would report a stale name.
                OnPropertyChanged("Texto");
            }
        }
        DateTime? _DataDeAlteracao;

        [Column]
        public DateTime? DataDeAlteracao
        {
            get { return _DataDeAlteracao; }
            set
            {
                if (Nullable.Equals(_DataDeAlteracao, value))
                    return;
                _DataDeAlteracao = value;
                OnPropertyChanged("DataDeAlteracao");
            }
        }

        public AnotacaoEntity() : base() { }
    }
}
