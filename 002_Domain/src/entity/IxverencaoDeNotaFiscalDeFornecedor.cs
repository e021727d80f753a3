/*
 * Maps one settlement link row for LINQ to SQL. IdNotaFiscal names the supplier invoice, IdObjeto
 * and the string TipoDeIxverencao are stored as given, and Valor and ValorDoObjeto hold the
 * amounts. NotaFiscal has no column or association mapping, so LINQ to SQL neither loads nor saves
 * it from IdNotaFiscal. Every setter but TimeStamp returns early on an equal value and otherwise
 * calls OnPropertyChanged with the property's name.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Link between a supplier invoice and an object that settles it (an account payable, an
    /// advance...), with the amount taken from each.
    /// </summary>
    [Table]
    public class IxverencaoDeNotaFiscalDeFornecedor : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idNotaFiscal;
        private string tipoDeIxverencao;
        private DateTime data;
        private int idObjeto;
        private decimal valor;
        private DateTime? dataVencimento;
        private decimal valorDoObjeto;
        private NotaFiscalDeFornecedor notaFiscal;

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
        public int IdNotaFiscal {
            get { return idNotaFiscal; }
            set {
                if (idNotaFiscal == value) return;
                idNotaFiscal = value;
                OnPropertyChanged("IdNotaFiscal");
            }
        }

        /// <summary>
        /// The guard compares this text ordinally. The class keeps no list of allowed values and
        /// does not check the text against IdObjeto.
        /// </summary>
        [Column]
        public string TipoDeIxverencao {
            get { return tipoDeIxverencao; }
            set {
                if (tipoDeIxverencao == value) return;
                tipoDeIxverencao = value;
                OnPropertyChanged("TipoDeIxverencao");
            }
        }

        [Column]
        public DateTime Data {
            get { return data; }
            set {
                if (data == value) return;
                data = value;
                OnPropertyChanged("Data");
            }
        }

        [Column]
        public int IdObjeto {
            get { return idObjeto; }
            set {
                if (idObjeto == value) return;
                idObjeto = value;
                OnPropertyChanged("IdObjeto");
            }
        }

        /// <summary>
        /// Valor and ValorDoObjeto are separate columns with no check between them, so a Valor of
        /// 150 against a ValorDoObjeto of 100 is accepted here.
        /// </summary>
        [Column]
        public decimal Valor {
            get { return valor; }
            set {
                if (valor == value) return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

        /// <summary>
        /// Nullable, unlike Data, so a null is written as NULL.
        /// </summary>
        [Column]
        public DateTime? DataVencimento {
            get { return dataVencimento; }
            set {
                if (dataVencimento == value) return;
                dataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        [Column]
        public decimal ValorDoObjeto {
            get { return valorDoObjeto; }
            set {
                if (valorDoObjeto == value) return;
                valorDoObjeto = value;
                OnPropertyChanged("ValorDoObjeto");
            }
        }

        /// <summary>
        /// Not a column: the invoice row, filled by the repository's join.
        /// </summary>
        public NotaFiscalDeFornecedor NotaFiscal {
            // The guard compares references, so assigning a different instance of the same invoice
            // still raises NotaFiscal, and changing IdNotaFiscal does not update this property.
            get { return notaFiscal; }
            set {
                if (notaFiscal == value) return;
                notaFiscal = value;
                OnPropertyChanged("NotaFiscal");
            }
        }
    }
}
