/*
 * Maps one row of the TransacaoRealizada table through LINQ to SQL attributes. The row records a
 * transaction text together with the IP, computer name, user name, screen, origin id, description,
 * date and time, and a nullable duration. Every property keeps a private field and passes its own
 * name to the base class OnPropertyChanged. All of them except TimeStamp first skip the assignment
 * and the notification when the new value equals the stored one. Id is generated by the database,
 * and TimeStamp is the row-version column that LINQ to SQL checks for optimistic concurrency on
 * update and delete.
 */
using System.Data.Linq.Mapping;
using System;

namespace Domain.entity
{
    [Table(Name="TransacaoRealizada")]
    public class TransacaoRealizada : BasicEntity
    {
        private int id;
        /// <summary>
        /// IsDbGenerated means the database supplies the key on insert, and LINQ to SQL writes it
        /// back after SubmitChanges. A new, unsaved instance therefore holds 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get 
            {
                return this.id;
            }
            set
            {
                // This early return keeps a repeated assignment of the same id from raising a
                // change notification.
                if (this.id == value)
                    return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        /// <summary>
        /// IsVersion makes this column part of the WHERE clause on update. If another writer
        /// changed the row first, the update fails with a concurrency conflict instead of
        /// overwriting. The setter has no equality check, because byte arrays would only compare by
        /// reference, so every assignment notifies.
        /// </summary>
        [Column(IsVersion=true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private string ip;
        [Column]
        public string Ip
        {
            get { return this.ip; }
            set
            {
                if (System.String.Equals(this.ip, value, StringComparison.Ordinal))
                    return;
                this.ip = value;
                this.OnPropertyChanged("Ip");
            }
        }

        private string transacao;
        [Column]
        public string Transacao
        {
            get { return this.transacao; }
            set
            {
                if (System.String.Equals(this.transacao, value, StringComparison.Ordinal))
                    return;
                this.transacao = value;
                this.OnPropertyChanged("Transacao");
            }
        }

        private string nomeDoComputador;
        [Column]
        public string NomeDoComputador
        {
            get { return this.nomeDoComputador; }
            set
            {
                if (System.String.Equals(this.nomeDoComputador, value, StringComparison.Ordinal))
                    return;
                this.nomeDoComputador = value;
                this.OnPropertyChanged("NomeDoComputador");
            }
        }

        private string nomeDoUsuario;
        [Column]
        public string NomeDoUsuario
        {
            get { return this.nomeDoUsuario; }
            set
            {
                if (System.String.Equals(this.nomeDoUsuario, value, StringComparison.Ordinal))
                    return;
                this.nomeDoUsuario = value;
                this.OnPropertyChanged("NomeDoUsuario");
            }
        }

        private DateTime dataEHora;
        [Column]
        public DateTime DataEHora
        {
            get { return this.dataEHora; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. The same clock value with
                // a different Kind is therefore not treated as a change.
                if (System.DateTime.Equals(this.dataEHora, value))
                    return;
                this.dataEHora = value;
                this.OnPropertyChanged("DataEHora");
            }
        }
        
        private string tela;
        [Column]
        public string Tela
        {
            get { return this.tela; }
            set
            {
                if (System.String.Equals(this.tela, value, StringComparison.Ordinal))
                    return;
                this.tela = value;
                this.OnPropertyChanged("Tela");
            }
        }

        private int? idOrigem;
        [Column]
        public int? IdOrigem
        {
            get { return this.idOrigem; }
            set
            {
                // Nullable.Equals treats null and null as equal and compares values otherwise.
                // Going from null to 5 notifies; going from 5 to 5 does not.
                if (System.Nullable.Equals(this.idOrigem, value))
                    return;
                this.idOrigem = value;
                this.OnPropertyChanged("IdOrigem");
            }
        }

        private string descricao;
        [Column]
        public string Descricao
        {
            get { return this.descricao; }
            set
            {
                if (System.String.Equals(this.descricao, value, StringComparison.Ordinal))
                    return;
                this.descricao = value;
                this.OnPropertyChanged("Descricao");
            }
        }


        /// <summary>
        /// Although the name suggests a span of time, the column is typed as a nullable DateTime. A
        /// length of time stored here has to be expressed as a point in time.
        /// </summary>
        private DateTime? duracao;
        [Column]
        public DateTime? Duracao
        {
            get { return this.duracao; }
            set
            {
                if (System.Nullable.Equals(this.duracao, value))
                    return;
                this.duracao = value;
                this.OnPropertyChanged("Duracao");
            }
        }

    }
}
