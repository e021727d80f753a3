/*
 * Holds a saved cash-flow filter as a LINQ to SQL entity with nine mapped columns, plus a
 * user-name string and an item list. Those two carry no Column attribute, so that mapping neither
 * reads nor writes them. Every setter except TimeStamp returns early when the new value equals the
 * stored one; otherwise it stores the value and calls OnPropertyChanged with the property's name,
 * so a notification follows only a real change.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System;

namespace Domain.entity {
    [Table]
    public class FiltroDeFluxoDeCaixa : BasicEntity {
        private int id;
        private byte[] timeStamp;
        private string nome;
        private int idUsuario;
        private DateTime dataAlteracao;
        private bool considerarOrdensDeCompra;
        private bool considerarServicosAFaturar;
        private bool considerarContasAPagarVencidas;
        private bool considerarContasAReceberVencidas;
        private string nomeDoUsuario;
        private List<ItemDeFiltroDeFluxoDeCaixa> itens;

        /// <summary>
        /// The database assigns the key on insert, and LINQ to SQL then writes it back through this
        /// setter.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// LINQ to SQL uses this version column for optimistic concurrency on updates. The setter
        /// has no equality check, so every assignment raises a notification, even one that passes
        /// the same array.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome {
            get { return nome; }
            set {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public int IdUsuario {
            get { return idUsuario; }
            set {
                if (idUsuario == value)
                    return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        [Column]
        public DateTime DataAlteracao {
            get { return dataAlteracao; }
            set {
                // DateTime.Equals compares ticks only, so a value with the same ticks but another
                // Kind returns early. Any other value is relabelled as UTC without shifting the
                // clock: 10:00 Local is stored as 10:00 Utc.
                if (DateTime.Equals(dataAlteracao, value))
                    return;
                dataAlteracao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataAlteracao");
            }
        }

        /// <summary>
        /// Mapped to a smallint column, and LINQ to SQL converts the bool to and from that numeric
        /// type. The three flags below use the same mapping.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool ConsiderarOrdensDeCompra {
            get { return considerarOrdensDeCompra; }
            set {
                if (considerarOrdensDeCompra == value)
                    return;
                considerarOrdensDeCompra = value;
                OnPropertyChanged("ConsiderarOrdensDeCompra");
            }
        }

        [Column(DbType = "smallint")]
        public bool ConsiderarServicosAFaturar {
            get { return considerarServicosAFaturar; }
            set {
                if (considerarServicosAFaturar == value)
                    return;
                considerarServicosAFaturar = value;
                OnPropertyChanged("ConsiderarServicosAFaturar");
            }
        }

        [Column(DbType = "smallint")]
        public bool ConsiderarContasAPagarVencidas {
            get { return considerarContasAPagarVencidas; }
            set {
                if (considerarContasAPagarVencidas == value)
                    return;
                considerarContasAPagarVencidas = value;
                OnPropertyChanged("ConsiderarContasAPagarVencidas");
            }
        }

        [Column(DbType = "smallint")]
        public bool ConsiderarContasAReceberVencidas {
            get { return considerarContasAReceberVencidas; }
            set {
                if (considerarContasAReceberVencidas == value)
                    return;
                considerarContasAReceberVencidas = value;
                OnPropertyChanged("ConsiderarContasAReceberVencidas");
            }
        }

        /// <summary>
        /// Has no Column attribute, so LINQ to SQL never loads or saves this value; it holds only
        /// what code assigns to it.
        /// </summary>
        public string NomeDoUsuario {
            get { return nomeDoUsuario; }
            set {
                if (String.Equals(nomeDoUsuario, value, StringComparison.Ordinal))
                    return;
                nomeDoUsuario = value;
                OnPropertyChanged("NomeDoUsuario");
            }
        }

        /// <summary>
        /// Also unmapped. The change check is by reference: assigning a different list with the
        /// same items raises a notification, while adding to or removing from the current list
        /// raises none.
        /// </summary>
        public List<ItemDeFiltroDeFluxoDeCaixa> Itens {
            get { return itens; }
            set {
                if (ReferenceEquals(itens, value))
                    return;
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
    }
}
