/*
 * Carries one version of a feed formula for LINQ to SQL: the header fields are mapped columns, and
 * the ingredient list lives only in memory. Setters store a value only when it differs and then
 * call OnPropertyChanged with the property's name; TimeStamp skips that check. The class sets no
 * order among the implantation, activation and inactivation dates and does not tie Versao to
 * IdProduto, so such rules belong to the code that fills it.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Versioned formula of a feed product. A formula is in force from its activation until it is
    /// inactivated.
    /// </summary>
    [Table]
    public class FormulaDeRacao : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idProduto;
        private int versao;
        private DateTime dataDaImplantacao;
        private DateTime? dataDaAtivacao;
        private DateTime? dataDaInativacao;
        private int idUsuario;
        private decimal percentagemMilhoUmido;
        private decimal percentagemMilhoSeco;
        private BindingList<ItemDeFormulaDeRacao> itens;

        /// <summary>
        /// Assigned by the database on insert, so it stays 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdProduto {
            get { return idProduto; }
            set {
                if (idProduto == value) return;
                idProduto = value;
                OnPropertyChanged("IdProduto");
            }
        }

        /// <summary>
        /// A plain int with no uniqueness or increment logic here, so two formulas of the same
        /// product can carry the same number unless the caller prevents it.
        /// </summary>
        [Column]
        public int Versao {
            get { return versao; }
            set {
                if (versao == value) return;
                versao = value;
                OnPropertyChanged("Versao");
            }
        }

        [Column]
        public DateTime DataDaImplantacao {
            get { return dataDaImplantacao; }
            set {
                if (dataDaImplantacao == value) return;
                dataDaImplantacao = value;
                OnPropertyChanged("DataDaImplantacao");
            }
        }

        /// <summary>
        /// Null means no date is recorded. The lifted comparison treats null and a date as
        /// different, so setting either way raises the notification.
        /// </summary>
        [Column]
        public DateTime? DataDaAtivacao {
            get { return dataDaAtivacao; }
            set {
                if (dataDaAtivacao == value) return;
                dataDaAtivacao = value;
                OnPropertyChanged("DataDaAtivacao");
            }
        }

        [Column]
        public DateTime? DataDaInativacao {
            get { return dataDaInativacao; }
            set {
                if (dataDaInativacao == value) return;
                dataDaInativacao = value;
                OnPropertyChanged("DataDaInativacao");
            }
        }

        [Column]
        public int IdUsuario {
            get { return idUsuario; }
            set {
                if (idUsuario == value) return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        /// <summary>
        /// Two independent decimals: nothing here keeps them between 0 and 100 or makes them add up
        /// to a total.
        /// </summary>
        [Column]
        public decimal PercentagemMilhoUmido {
            get { return percentagemMilhoUmido; }
            set {
                if (percentagemMilhoUmido == value) return;
                percentagemMilhoUmido = value;
                OnPropertyChanged("PercentagemMilhoUmido");
            }
        }

        [Column]
        public decimal PercentagemMilhoSeco {
            get { return percentagemMilhoSeco; }
            set {
                if (percentagemMilhoSeco == value) return;
                percentagemMilhoSeco = value;
                OnPropertyChanged("PercentagemMilhoSeco");
            }
        }

        /// <summary>
        /// Not a column: the ingredients, loaded and saved apart.
        /// </summary>
        public BindingList<ItemDeFormulaDeRacao> Itens {
            // Itens is raised only when a different list reference is assigned. Adding or removing
            // ingredients changes the BindingList in place, and that shows up through the list's
            // own ListChanged event, not through this property.
            get { return itens; }
            set {
                if (itens == value) return;
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
    }
}
