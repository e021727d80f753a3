/*
 * Maps one AbastecimentoDeCombustivel record to a table through LINQ to SQL attributes: members
 * marked Column are loaded and saved, the id is generated by the database and the timestamp acts
 * as the row version. Every setter apart from TimeStamp ignores a value equal to the current one
 * and otherwise stores it and raises the inherited change notification. The caption and name
 * properties and the cost-centre and debit-account ids carry no Column, so they hold only what
 * callers assign and are never persisted with the row.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table]
    public class AbastecimentoDeCombustivel : BasicEntity
    {
        /// <summary>
        /// Fields back the properties one to one; only dataReferencia is altered on the way in.
        /// </summary>
        private DateTime dataReferencia;

        private int idAbastecimento;

        private byte[] timeStamp;

        private int idAnoAgricola;

        private int idLocalDeArmazenagem;

        private int idItemDeEstoque;

        /// <summary>
        /// Nullable ids (imobilizado item, operation, operator, fazenda) let the record leave that
        /// link empty; the non-nullable ids default to 0 when unset.
        /// </summary>
        private int? idItemDeImobilizado;

        private decimal quantidade;

        private decimal custoMedio;

        private decimal valorTotal;

        private int horimetroOdometro;

        private int? idOperacao;

        private int? idOperador;

        private int? idFazenda;

        private int idUsuario;

        private DateTime dataEHora;

        /// <summary>
        /// From here down no field backs a Column property: the captions and names, and also
        /// idCentroDeCusto and idContaDebito.
        /// </summary>
        private string captionDoAnoAgricola;

        private string nomeDoLocalDeArmazenagem;

        private string nomeDoItemDeEstoque;

        private string codigoDeFrotaDoItemDeImobilizado;

        private string nomeDoItemDeImobilizado;

        private string unidadeDeTrabalho;

        private string nomeDaOperacao;

        private string nomeDoOperador;

        private string nomeDaFazenda;

        private string nomeDoUsuario;

        private int idCentroDeCusto;

        private int idContaDebito;

        private string nomeDoCentroDeCusto;

        private string nomeDaContaDebito;

        /// <summary>
        /// LINQ to SQL treats this as the key for updates and deletes and, being
        /// database-generated, leaves it out of inserts and fills it from the database afterwards.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.idAbastecimento; }
            set
            {
                if (this.idAbastecimento == value)
                {
                    return;
                }

                this.idAbastecimento = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// As the version column, LINQ to SQL includes this value in the WHERE clause of updates
        /// and deletes, so a row changed by someone else since it was read makes the change
        /// conflict.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            // No equality check here, so every assignment notifies, even of an array holding the
            // same bytes.
            set
            {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// The Column attribute sets no Name, so it maps to a column named like the property.
        /// </summary>
        [Column]
        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (this.idAnoAgricola == value)
                {
                    return;
                }

                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        /// <summary>
        /// Mapped id; the matching display text in NomeDoLocalDeArmazenagem is not loaded with it.
        /// </summary>
        [Column]
        public int IdLocalDeArmazenagem
        {
            get { return this.idLocalDeArmazenagem; }
            set
            {
                if (this.idLocalDeArmazenagem == value)
                {
                    return;
                }

                this.idLocalDeArmazenagem = value;
                this.OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        /// <summary>
        /// An unset value is 0, and as a mapped column that 0 is what gets written.
        /// </summary>
        [Column]
        public int IdItemDeEstoque
        {
            get { return this.idItemDeEstoque; }
            set
            {
                if (this.idItemDeEstoque == value)
                {
                    return;
                }

                this.idItemDeEstoque = value;
                this.OnPropertyChanged("IdItemDeEstoque");
            }
        }

        /// <summary>
        /// Null and 0 are different values here: changing null to 0 stores 0 and notifies; null
        /// over null does nothing.
        /// </summary>
        [Column]
        public int? IdItemDeImobilizado
        {
            get { return this.idItemDeImobilizado; }
            set
            {
                if (this.idItemDeImobilizado == value)
                {
                    return;
                }

                this.idItemDeImobilizado = value;
                this.OnPropertyChanged("IdItemDeImobilizado");
            }
        }

        [Column]
        public DateTime DataReferencia
        {
            get { return this.dataReferencia; }
            set
            {
                // The check runs before the relabel, and DateTime equality compares ticks only, so
                // a value with the same clock time but another kind is dropped; any different
                // value is stored marked UTC without shifting its time, e.g. 14:30 local stays
                // 14:30.
                if (this.dataReferencia == value)
                {
                    return;
                }

                this.dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataReferencia");
            }
        }

        [Column]
        public decimal Quantidade
        {
            get { return this.quantidade; }
            set
            {
                if (this.quantidade == value)
                {
                    return;
                }

                this.quantidade = value;
                this.OnPropertyChanged("Quantidade");
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: assigning 50.00 over 50.0 is taken as no change and the
        /// stored scale stays 50.0.
        /// </summary>
        [Column]
        public decimal CustoMedio
        {
            get { return this.custoMedio; }
            set
            {
                if (this.custoMedio == value)
                {
                    return;
                }

                this.custoMedio = value;
                this.OnPropertyChanged("CustoMedio");
            }
        }

        /// <summary>
        /// Nothing here derives ValorTotal from Quantidade and CustoMedio or the reverse; each is
        /// stored exactly as assigned.
        /// </summary>
        [Column]
        public decimal ValorTotal
        {
            get { return this.valorTotal; }
            set
            {
                if (this.valorTotal == value)
                {
                    return;
                }

                this.valorTotal = value;
                this.OnPropertyChanged("ValorTotal");
            }
        }

        /// <summary>
        /// Stored as an int, so a fractional reading cannot be kept.
        /// </summary>
        [Column]
        public int HorimetroOdometro
        {
            get { return this.horimetroOdometro; }
            set
            {
                if (this.horimetroOdometro == value)
                {
                    return;
                }

                this.horimetroOdometro = value;
                this.OnPropertyChanged("HorimetroOdometro");
            }
        }

        [Column]
        public int? IdOperacao
        {
            get { return this.idOperacao; }
            set
            {
                if (this.idOperacao == value)
                {
                    return;
                }

                this.idOperacao = value;
                this.OnPropertyChanged("IdOperacao");
            }
        }

        [Column]
        public int? IdOperador
        {
            get { return this.idOperador; }
            set
            {
                if (this.idOperador == value)
                {
                    return;
                }

                this.idOperador = value;
                this.OnPropertyChanged("IdOperador");
            }
        }

        [Column]
        public int? IdFazenda
        {
            get { return this.idFazenda; }
            set
            {
                if (this.idFazenda == value)
                {
                    return;
                }

                this.idFazenda = value;
                this.OnPropertyChanged("IdFazenda");
            }
        }

        [Column]
        public int IdUsuario
        {
            get { return this.idUsuario; }
            set
            {
                if (this.idUsuario == value)
                {
                    return;
                }

                this.idUsuario = value;
                this.OnPropertyChanged("IdUsuario");
            }
        }

        /// <summary>
        /// Unlike DataReferencia, this keeps the kind it arrives with; no UTC relabel.
        /// </summary>
        [Column]
        public DateTime DataEHora
        {
            get { return this.dataEHora; }
            set
            {
                if (this.dataEHora == value)
                {
                    return;
                }

                this.dataEHora = value;
                this.OnPropertyChanged("DataEHora");
            }
        }

        /// <summary>
        /// Not a Column, so it is neither read from nor written to the table; == on strings
        /// compares characters ordinally, so a case-only change notifies.
        /// </summary>
        public string CaptionDoAnoAgricola
        {
            get { return this.captionDoAnoAgricola; }
            set
            {
                if (this.captionDoAnoAgricola == value)
                {
                    return;
                }

                this.captionDoAnoAgricola = value;
                this.OnPropertyChanged("CaptionDoAnoAgricola");
            }
        }

        /// <summary>
        /// No validation: null and empty string are distinct values, so moving from null to ""
        /// stores it and notifies.
        /// </summary>
        public string NomeDoLocalDeArmazenagem
        {
            get { return this.nomeDoLocalDeArmazenagem; }
            set
            {
                if (this.nomeDoLocalDeArmazenagem == value)
                {
                    return;
                }

                this.nomeDoLocalDeArmazenagem = value;
                this.OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }

        public string NomeDoItemDeEstoque
        {
            get { return this.nomeDoItemDeEstoque; }
            set
            {
                if (this.nomeDoItemDeEstoque == value)
                {
                    return;
                }

                this.nomeDoItemDeEstoque = value;
                this.OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        public string CodigoDeFrotaDoItemDeImobilizado
        {
            get { return this.codigoDeFrotaDoItemDeImobilizado; }
            set
            {
                if (this.codigoDeFrotaDoItemDeImobilizado == value)
                {
                    return;
                }

                this.codigoDeFrotaDoItemDeImobilizado = value;
                this.OnPropertyChanged("CodigoDeFrotaDoItemDeImobilizado");
            }
        }

        public string NomeDoItemDeImobilizado
        {
            get { return this.nomeDoItemDeImobilizado; }
            set
            {
                if (this.nomeDoItemDeImobilizado == value)
                {
                    return;
                }

                this.nomeDoItemDeImobilizado = value;
                this.OnPropertyChanged("NomeDoItemDeImobilizado");
            }
        }

        /// <summary>
        /// Unmapped string; nothing here relates it to HorimetroOdometro.
        /// </summary>
        public string UnidadeDeTrabalho
        {
            get { return this.unidadeDeTrabalho; }
            set
            {
                if (this.unidadeDeTrabalho == value)
                {
                    return;
                }

                this.unidadeDeTrabalho = value;
                this.OnPropertyChanged("UnidadeDeTrabalho");
            }
        }

        public string NomeDaOperacao
        {
            get { return this.nomeDaOperacao; }
            set
            {
                if (this.nomeDaOperacao == value)
                {
                    return;
                }

                this.nomeDaOperacao = value;
                this.OnPropertyChanged("NomeDaOperacao");
            }
        }

        public string NomeDoOperador
        {
            get { return this.nomeDoOperador; }
            set
            {
                if (this.nomeDoOperador == value)
                {
                    return;
                }

                this.nomeDoOperador = value;
                this.OnPropertyChanged("NomeDoOperador");
            }
        }

        public string NomeDaFazenda
        {
            get { return this.nomeDaFazenda; }
            set
            {
                if (this.nomeDaFazenda == value)
                {
                    return;
                }

                this.nomeDaFazenda = value;
                this.OnPropertyChanged("NomeDaFazenda");
            }
        }

        public string NomeDoUsuario
        {
            get { return this.nomeDoUsuario; }
            set
            {
                if (this.nomeDoUsuario == value)
                {
                    return;
                }

                this.nomeDoUsuario = value;
                this.OnPropertyChanged("NomeDoUsuario");
            }
        }

        /// <summary>
        /// No Column: this id lives only in memory, unlike IdItemDeEstoque and the other mapped
        /// ids.
        /// </summary>
        public int IdCentroDeCusto
        {
            get { return this.idCentroDeCusto; }
            set
            {
                if (this.idCentroDeCusto == value)
                {
                    return;
                }

                this.idCentroDeCusto = value;
                this.OnPropertyChanged("IdCentroDeCusto");
            }
        }

        /// <summary>
        /// Also without Column, so never saved with the record.
        /// </summary>
        public int IdContaDebito
        {
            get { return this.idContaDebito; }
            set
            {
                if (this.idContaDebito == value)
                {
                    return;
                }

                this.idContaDebito = value;
                this.OnPropertyChanged("IdContaDebito");
            }
        }

        public string NomeDoCentroDeCusto
        {
            get { return this.nomeDoCentroDeCusto; }
            set
            {
                if (this.nomeDoCentroDeCusto == value)
                {
                    return;
                }

                this.nomeDoCentroDeCusto = value;
                this.OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }

        /// <summary>
        /// Like the other display names, a change raises notification but leaves the stored row
        /// untouched, since no Column marks it.
        /// </summary>
        public string NomeDaContaDebito
        {
            get { return this.nomeDaContaDebito; }
            set
            {
                if (this.nomeDaContaDebito == value)
                {
                    return;
                }

                this.nomeDaContaDebito = value;
                this.OnPropertyChanged("NomeDaContaDebito");
            }
        }
    }
}
