/*
 * Maps one row of a LINQ to SQL table that holds a named price scenario tied to a user id and a
 * date and time, and builds a display caption from it. Each setter returns early on an unchanged
 * value and otherwise stores it and calls OnPropertyChanged with the property name. Setters whose
 * value feeds Caption also raise Caption. NomeDoUsuario has no Column attribute, so LINQ to SQL
 * does not persist it, and the caller must fill it after loading.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Domain.entity
{
    [Table]
    public class CenarioDePrecosAgricolas : BasicEntity
    {
        int id;
        /// <summary>
        /// IsDbGenerated means the database assigns the key on insert, so a new instance holds 0
        /// until it is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL use this column for optimistic concurrency checks on update.
        /// The setter has no equality check, so every assignment raises the notification.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        string nome;
        [Column]
        public string Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;

                nome = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("Nome");
            }
        }

        int idUsuario;
        [Column]
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value)
                    return;

                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        DateTime dataEHora;
        [Column]
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (DateTime.Equals(dataEHora, value))
                    return;

                dataEHora = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("DataEHora");
            }
        }

        public override string Caption
        {
            get
            {
                // A null Nome or NomeDoUsuario renders as empty text. The slash in the date format
                // becomes the current culture's date separator, giving day, month and four-digit
                // year.
                return String.Format("{0} - {1} - {2}",
                    Nome, NomeDoUsuario, DataEHora.ToString("dd/MM/yyyy"));
            }
        }

        string nomeDoUsuario;
        public string NomeDoUsuario
        {
            get { return nomeDoUsuario; }
            set
            {
                if (String.Equals(nomeDoUsuario, value, StringComparison.Ordinal))
                    return;

                nomeDoUsuario = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("NomeDoUsuario");
            }
        }
    }
}
