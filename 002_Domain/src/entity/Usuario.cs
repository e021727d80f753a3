/*
 * Maps a user table row through LINQ to SQL: name, password, active flag, profile id and email. It
 * also carries an unmapped Perfil reference. Situacao and NomePerfil are derived, read-only
 * properties, so the setters of Ativo and Perfil notify them too. The constructor sets Ativo to
 * true, so new users start active.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class Usuario : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get 
            {
                return this.id;
            }
            set
            {
                if (this.id == value)
                    return;
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private byte[] timeStamp;
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private string nome;
        [Column]
        public string Nome
        {
            get { return this.nome; }
            set
            {
                if (System.String.Equals(this.nome, value, StringComparison.Ordinal))
                    return;
                this.nome = value;
                this.OnPropertyChanged("Nome");
            }
        }

        private string senha;
        [Column]
        public string Senha
        {
            get { return this.senha; }
            set
            {
                if (System.String.Equals(this.senha, value, StringComparison.Ordinal))
                    return;
                this.senha = value;
                this.OnPropertyChanged("Senha");
            }
        }

        private bool ativo;
        /// <summary>
        /// DbType int stores the bool as an integer column in the database.
        /// </summary>
        [Column(DbType="int")]
        public bool Ativo
        {
            get { return this.ativo; }
            set
            {
                if (this.ativo == value)
                    return;
                this.ativo = value;
                // Situacao is derived from Ativo, so it is notified before Ativo itself.
                this.OnPropertyChanged("Situacao");
                this.OnPropertyChanged("Ativo");
            }
        }

        public string Situacao
        {
            get 
            {
                // false gives "INATIVO" and true gives "ATIVO"; no other value is possible.
                if (!this.Ativo)
                    return "INATIVO";
                return "ATIVO";
            }
        }

        private int idPerfil;
        [Column]
        public int IdPerfil 
        {
            get { return this.idPerfil; }
            set
            {
                if (this.idPerfil == value)
                    return;
                this.idPerfil = value;
                this.OnPropertyChanged("IdPerfil");
            }
        }

        private string email;
        [Column]
        public string Email
        {
            get { return this.email; }
            set
            {
                if (System.String.Equals(this.email, value, StringComparison.Ordinal))
                    return;
                this.email = value;
                this.OnPropertyChanged("Email");
            }
        }

        public string NomePerfil 
        {
            // This reads through the Perfil reference. While Perfil is null, reading NomePerfil
            // throws a NullReferenceException.
            get { return this.Perfil.Nome; }
        }

        /// <summary>
        /// Perfil has no Column attribute, so LINQ to SQL does not load it. It has to be assigned
        /// before NomePerfil is read, and it is kept separate from IdPerfil.
        /// </summary>
        private Perfil perfil;
        public Perfil Perfil
        {
            get 
            {
                return this.perfil; 
            }
            set 
            {
                // The casts force a reference comparison, so any equality operator defined on
                // Perfil is bypassed. Only a different instance counts as a change.
                if ((object)this.perfil == (object)value)
                    return;
                this.perfil = value;
                this.OnPropertyChanged("NomePerfil");
                this.OnPropertyChanged("Perfil");
            }
        }

        public Usuario()
        {
            // The field defaults to false, so this assignment passes the equality check. It raises
            // the Situacao and Ativo notifications during construction.
            this.Ativo = true;
        }
    }
}
