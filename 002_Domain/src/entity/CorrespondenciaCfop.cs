/*
 * Maps, for LINQ to SQL, a row that links a CFOP code, plus an activity text and an origin text,
 * to a corresponding CFOP code. Each property keeps its value in a private field, and its setter
 * calls OnPropertyChanged with the property name only when the new value differs, so listeners
 * hear only of real changes. TimeStamp is the exception and notifies on every assignment.
 */
using System;
using System.Linq.Expressions;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table with the same name as the class.
    /// </summary>
    [System.Data.Linq.Mapping.Table()]
    public class CorrespondenciaCfop : BasicEntity
    {
        int _Id;
        byte[] _TimeStamp;
        int _Cfop;
        string _Atividade;
        string _Procedencia;
        int _CfopCorrespondente;

        /// <summary>
        /// Primary-key column; the override implements the Id member declared by BasicEntity.
        /// </summary>
        [System.Data.Linq.Mapping.Column(IsPrimaryKey=true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this._Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// As the version column, LINQ to SQL compares this value on update and delete for
        /// optimistic concurrency. The setter has no equality check, so even assigning the same
        /// array again raises the notification.
        /// </summary>
        [System.Data.Linq.Mapping.Column(IsVersion=true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                this._TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        [System.Data.Linq.Mapping.Column()]
        public int Cfop
        {
            get
            {
                return this._Cfop;
            }
            set
            {
                if ((this._Cfop != value))
                {
                    this._Cfop = value;
                    OnPropertyChanged("Cfop");
                }
            }
        }
        [System.Data.Linq.Mapping.Column()]
        public string Atividade
        {
            get
            {
                return this._Atividade;
            }
            set
            {
                // The static string.Equals accepts null on either side, so replacing null with
                // null raises nothing, while changing null to an empty string does raise.
                if ((string.Equals(this._Atividade, value) == false))
                {
                    this._Atividade = value;
                    OnPropertyChanged("Atividade");
                }
            }
        }
        [System.Data.Linq.Mapping.Column()]
        public string Procedencia
        {
            get
            {
                return this._Procedencia;
            }
            set
            {
                if ((string.Equals(this._Procedencia, value) == false))
                {
                    this._Procedencia = value;
                    OnPropertyChanged("Procedencia");
                }
            }
        }
        [System.Data.Linq.Mapping.Column()]
        public int CfopCorrespondente
        {
            get
            {
                return this._CfopCorrespondente;
            }
            set
            {
                if ((this._CfopCorrespondente != value))
                {
                    this._CfopCorrespondente = value;
                    OnPropertyChanged("CfopCorrespondente");
                }
            }
        }
    }
}
