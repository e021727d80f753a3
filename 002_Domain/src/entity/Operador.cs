/*
 * Maps an operator row for LINQ to SQL, using compare-then-notify setters like the agricultural
 * operation entity. Besides the mapped columns, it exposes computed text: Caption from Nome and
 * AtivoAsString from Ativo. The setters that feed these values also notify the derived name.
 * NomeDaFazenda has no Column attribute, so it lives only in memory and the mapping neither reads
 * nor writes it.
 */
using System;
using System.Data.Linq.Mapping;
using RENRAVO;

namespace Domain.entity
{
    [Table]
    public class Operador : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private string nome;
        private int? idFazenda;
        /// <summary>
        /// Defaults to false, unlike the agricultural operation's flag, so a new operator is
        /// inactive until set.
        /// </summary>
        private bool ativo;
        private string nomeDaFazenda;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                // Notifies even when the same array is assigned again.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                if (!String.Equals(nome, value))
                {
                    nome = value;
                    OnPropertyChanged("Caption");
                    OnPropertyChanged("Nome");
                }
            }
        }

        [Column(CanBeNull=true)]
        public int? IdFazenda
        {
            get
            {
                return idFazenda;
            }
            set
            {
                if (!Nullable.Equals(idFazenda, value))
                {
                    idFazenda = value;
                    OnPropertyChanged("IdFazenda");
                }
            }
        }

        /// <summary>
        /// Kept as an int in the database; a change also notifies AtivoAsString, which is computed
        /// from this value.
        /// </summary>
        [Column(DbType = "int")]
        public bool Ativo
        {
            get
            {
                return ativo;
            }
            set
            {
                if (ativo != value)
                {
                    ativo = value;
                    OnPropertyChanged("AtivoAsString");
                    OnPropertyChanged("Ativo");
                }
            }
        }

        public string Caption
        {
            get
            {
                return Nome;
            }
        }
            
        /// <summary>
        /// Yields "Sim" when active and "Não" otherwise; it has no field of its own, so it depends
        /// on the Ativo setter for change notification.
        /// </summary>
        public string AtivoAsString
        {
            get
            {
                return Ativo ? "Sim" : "Não";
            }
        }

        /// <summary>
        /// Not mapped to a column, so any value here must be set by the caller after loading and is
        /// dropped on save.
        /// </summary>
        public string NomeDaFazenda
        {
            get
            {
                return nomeDaFazenda;
            }
            set
            {
                if (!String.Equals(nomeDaFazenda,value))
                {
                    nomeDaFazenda = value;
                    OnPropertyChanged("NomeDaFazenda");
                }
            }
        }
    }
}
