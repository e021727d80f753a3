/*
 * Maps a Servico row through LINQ to SQL with a name, an optional unit-of-measure id, an active
 * flag and a unit value, plus an abbreviation held only in memory. Setters skip unchanged values.
 * Nome and AbreviaturaDaUnidadeDeMedida also raise NomeEUnidade, and Ativo also raises
 * CaptionAtivo, because those read-only properties are built from them.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using RENRAVO.Infra;

namespace Domain.entity
{
    [Table]
    public class Servico : BasicEntity
    {

        /// <summary>
        /// The database assigns this key on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (this.id == value) return;
                id = value; OnPropertyChanged("Id");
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
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome
        {
            get
            { return this.nome; }
            set
            {
                if (this.nome == value) return;
                this.nome = value;
                OnPropertyChanged("NomeEUnidade");
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public int? IdUnidadeDeMedida
        {
            get
            { return this.identificadorDaUnidadeDeMedida; }
            set
            {
                if (this.identificadorDaUnidadeDeMedida == value) return;
                this.identificadorDaUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        /// <summary>
        /// The database column is declared as smallint while the property is a bool.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get { return this.ativo; }
            set
            {
                if (this.ativo == value) return;
                this.ativo = value;
                OnPropertyChanged("CaptionAtivo");
                OnPropertyChanged("Ativo");
            }
        }

        [Column]
        public decimal ValorUnitario
        {
            get { return this.valorUnitario; }
            set
            {
                if (this.valorUnitario == value) return;
                this.valorUnitario = value;
                OnPropertyChanged("ValorUnitario");
            }
        }
 
        //informações extras
        public string AbreviaturaDaUnidadeDeMedida
        {
            // This has no Column, so it is never loaded from the table; it has to be set in code,
            // and it changes the text of NomeEUnidade.
            get { return this.abreviaturaDaUnidadeDeMedida; }
            set
            {
                if (this.abreviaturaDaUnidadeDeMedida == value) return;
                this.abreviaturaDaUnidadeDeMedida = value;
                OnPropertyChanged("NomeEUnidade");
                OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
            }
        }

        public string CaptionAtivo
        {
            get { return this.Ativo? "Ativo":"Inativo"; }
        }

        public string NomeEUnidade
        {
            get
            {
                // Starts from Nome and appends " - " and the abbreviation only when the
                // abbreviation is non-empty. For example, "Parafuso" with "un" gives "Parafuso -
                // un", and with null or "" just "Parafuso". A null Nome with "un" gives " - un".
                string novoNome = this.Nome;
                if (!String.IsNullOrEmpty(this.AbreviaturaDaUnidadeDeMedida)) //com unidade de medida
                    novoNome += " - " + this.AbreviaturaDaUnidadeDeMedida;
               
                return novoNome;
            }
        }

        private int id;
        private byte[] timeStamp;
        private string nome;
        private int? identificadorDaUnidadeDeMedida;
        private bool ativo;
        private decimal valorUnitario;

        private string abreviaturaDaUnidadeDeMedida;
    }
}
