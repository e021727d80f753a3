/*
 * Maps one row of the FichaDeAplicacaoDeInsumos table to a LINQ to SQL entity with three integer
 * keys, an application date, an author name and an optional update date. Every setter except
 * TimeStamp returns early when the value is unchanged, and otherwise stores it and raises
 * OnPropertyChanged with its own property name, so listeners hear only real changes.
 */
using System;
using System.Data.Linq.Mapping;
using RENRAVO.Infra;

namespace Domain.entity
{
    /// <summary>
    /// The explicit Name binds this class to a table whose name differs from the class name;
    /// without it LINQ to SQL would look for a table named after the class.
    /// </summary>
    [Table(Name = "FichaDeAplicacaoDeInsumos")]
    public class FichaDeAplicacaoDeInsumosEntity : BasicEntity
    {

        /// <summary>
        /// IsDbGenerated means the database supplies this key on insert, so a new entity keeps the
        /// default of zero until it is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value; OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// IsVersion makes LINQ to SQL use this row version for optimistic concurrency checks on
        /// update; the setter has no equality test, so it raises the event on every assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        [Column]
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if(idAnoAgricola == value)
                    return;

                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
        [Column]
        public int IdFazenda
        {
            get { return idFazenda; }
            set
            {
                if(idFazenda == value)
                    return;

                idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }
        [Column]
        public int IdLocalDeArmazenagem
        {
            get { return idLocalDeArmazenagem; }
            set
            {
                if(idLocalDeArmazenagem == value)
                    return;

                idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }
        [Column]
        public DateTime DataDaAplicacao
        {
            get { return dataDaAplicacao; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs from the stored one
                // only in Kind counts as unchanged, and the stored Kind is kept.
                if(DateTime.Equals(dataDaAplicacao, value))
                    return;

                // SpecifyKind relabels the value as UTC without shifting the clock time, so 10:00
                // Local is stored as 10:00 UTC.
                dataDaAplicacao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDaAplicacao");
            }
        }
        [Column]
        public string NomeDoAutor
        {
            get { return nomeDoAutor; }
            set
            {
                if(nomeDoAutor == value)
                    return;

                nomeDoAutor = value;
                OnPropertyChanged("NomeDoAutor");
            }
        }
        [Column]
        public DateTime? DataAtualizacao
        {
            get { return dataAtualizacao; }
            set
            {
                if(Nullable.Equals(dataAtualizacao, value))
                    return;

                dataAtualizacao = value;
                OnPropertyChanged("DataAtualizacao");
            }
        }


        int id;
        byte[] timeStamp;
        int idAnoAgricola;
        int idFazenda;
        int idLocalDeArmazenagem;
        DateTime dataDaAplicacao;
        string nomeDoAutor;
        DateTime? dataAtualizacao;    
    }
}
