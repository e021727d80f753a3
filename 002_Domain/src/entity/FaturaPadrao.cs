/*
 * Maps a row of the FaturaPadrao table through LINQ to SQL. In memory only, it also bundles a list
 * of DescontoEmFaturaPadrao objects and the code, classification and name of three accounting
 * accounts that no column backs. Situacao is the stored text and Status is a bool view over it:
 * reading Status tests for "Ativo", writing it rewrites Situacao, and Situacao's setter announces
 * both names so a binding to either one refreshes. The two freight ids are nullable ints, so their
 * columns can hold NULL, unlike the other ids, which default to 0. Each setter except TimeStamp
 * returns early when the value is unchanged.
 */
namespace Domain.entity
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq.Mapping;

    [Table]
    public class FaturaPadrao : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;
        private string _nome;
        private string _situacao;
        private int _idContaReceita;
        private int _idContaDescontoComercial;
        private int? _idContaReceitaFrete;
        private int? _idUnidadeDeNegocioFrete;
        /// <summary>
        /// Starts null; nothing in this class creates the list, so code that adds to Descontos has
        /// to assign a list first or it hits a null reference.
        /// </summary>
        private BindingList<DescontoEmFaturaPadrao> _descontos;
        private int _codigoReduzidoDaContaDeReceita;
        private string _classificacaoDaContaDeReceita;
        private string _nomeDaContaDeReceita;
        private int _codigoReduzidoDaContaDeReceitaComFrete;
        private string _classificacaoDaContaDeReceitaComFrete;
        private string _nomeDaContaDeReceitaComFrete;
        private int _codigoReduzidoDaContaDeDescontoComercial;
        private string _classificacaoDaContaDeDescontoComercial;
        private string _nomeDaContaDeDescontoComercial;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Row version that LINQ to SQL uses for optimistic concurrency and refreshes from the
        /// database after a successful insert or update.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome
        {
            get
            {
                return _nome;
            }
            set
            {
                if (string.Equals(_nome, value, StringComparison.Ordinal)) return;
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public string Situacao
        {
            get
            {
                return _situacao;
            }
            set
            {
                if (string.Equals(_situacao, value, StringComparison.Ordinal)) return;
                _situacao = value;
                // Status is computed from Situacao, so it is announced here too; otherwise a view
                // bound to Status would keep the old state when Situacao is set directly.
                OnPropertyChanged("Status");
                OnPropertyChanged("Situacao");
            }
        }

        [Column]
        public int IdContaReceita
        {
            get
            {
                return _idContaReceita;
            }
            set
            {
                if (_idContaReceita == value) return;
                _idContaReceita = value;
                OnPropertyChanged("IdContaReceita");
            }
        }

        [Column]
        public int IdContaDescontoComercial
        {
            get
            {
                return _idContaDescontoComercial;
            }
            set
            {
                if (_idContaDescontoComercial == value) return;
                _idContaDescontoComercial = value;
                OnPropertyChanged("IdContaDescontoComercial");
            }
        }

        [Column]
        public int? IdContaReceitaFrete
        {
            get
            {
                return _idContaReceitaFrete;
            }
            set
            {
                // int.Equals with two int? arguments resolves to object.Equals on boxed values.
                // Null and null count as equal, null and 0 do not, so assigning null to a set id
                // raises the event.
                if (int.Equals(_idContaReceitaFrete, value)) return;
                _idContaReceitaFrete = value;
                OnPropertyChanged("IdContaReceitaFrete");
            }
        }

        [Column]
        public int? IdUnidadeDeNegocioFrete
        {
            get
            {
                return _idUnidadeDeNegocioFrete;
            }
            set
            {
                if (int.Equals(_idUnidadeDeNegocioFrete, value)) return;
                _idUnidadeDeNegocioFrete = value;
                OnPropertyChanged("IdUnidadeDeNegocioFrete");
            }
        }

        /// <summary>
        /// No Column attribute, so LINQ to SQL neither loads nor saves the discounts. The setter
        /// compares references: assigning the same list is ignored. Adding or removing items inside
        /// the list raises nothing through this property, only the list's own ListChanged.
        /// </summary>
        public BindingList<DescontoEmFaturaPadrao> Descontos
        {
            get
            {
                return _descontos;
            }
            set
            {
                if (_descontos == value) return;
                _descontos = value;
                OnPropertyChanged("Descontos");
            }
        }

        /// <summary>
        /// This property and the eight below have no Column attribute; they are named for the
        /// receita, receita com frete and desconto comercial accounts, and a query on the table
        /// leaves them 0 or null.
        /// </summary>
        public int CodigoReduzidoDaContaDeReceita
        {
            get
            {
                return _codigoReduzidoDaContaDeReceita;
            }
            set
            {
                if (_codigoReduzidoDaContaDeReceita == value) return;
                _codigoReduzidoDaContaDeReceita = value;
                OnPropertyChanged("CodigoReduzidoDaContaDeReceita");
            }
        }

        public string ClassificacaoDaContaDeReceita
        {
            get
            {
                return _classificacaoDaContaDeReceita;
            }
            set
            {
                if (string.Equals(_classificacaoDaContaDeReceita, value, StringComparison.Ordinal)) return;
                _classificacaoDaContaDeReceita = value;
                OnPropertyChanged("ClassificacaoDaContaDeReceita");
            }
        }

        public string NomeDaContaDeReceita
        {
            get
            {
                return _nomeDaContaDeReceita;
            }
            set
            {
                if (string.Equals(_nomeDaContaDeReceita, value, StringComparison.Ordinal)) return;
                _nomeDaContaDeReceita = value;
                OnPropertyChanged("NomeDaContaDeReceita");
            }
        }

        public int CodigoReduzidoDaContaDeReceitaComFrete
        {
            get
            {
                return _codigoReduzidoDaContaDeReceitaComFrete;
            }
            set
            {
                if (_codigoReduzidoDaContaDeReceitaComFrete == value) return;
                _codigoReduzidoDaContaDeReceitaComFrete = value;
                OnPropertyChanged("CodigoReduzidoDaContaDeReceitaComFrete");
            }
        }

        public string ClassificacaoDaContaDeReceitaComFrete
        {
            get
            {
                return _classificacaoDaContaDeReceitaComFrete;
            }
            set
            {
                if (string.Equals(_classificacaoDaContaDeReceitaComFrete, value, StringComparison.Ordinal)) return;
                _classificacaoDaContaDeReceitaComFrete = value;
                OnPropertyChanged("ClassificacaoDaContaDeReceitaComFrete");
            }
        }

        public string NomeDaContaDeReceitaComFrete
        {
            get
            {
                return _nomeDaContaDeReceitaComFrete;
            }
            set
            {
                if (string.Equals(_nomeDaContaDeReceitaComFrete, value, StringComparison.Ordinal)) return;
                _nomeDaContaDeReceitaComFrete = value;
                OnPropertyChanged("NomeDaContaDeReceitaComFrete");
            }
        }

        public int CodigoReduzidoDaContaDeDescontoComercial
        {
            get
            {
                return _codigoReduzidoDaContaDeDescontoComercial;
            }
            set
            {
                if (_codigoReduzidoDaContaDeDescontoComercial == value) return;
                _codigoReduzidoDaContaDeDescontoComercial = value;
                OnPropertyChanged("CodigoReduzidoDaContaDeDescontoComercial");
            }
        }

        public string ClassificacaoDaContaDeDescontoComercial
        {
            get
            {
                return _classificacaoDaContaDeDescontoComercial;
            }
            set
            {
                if (string.Equals(_classificacaoDaContaDeDescontoComercial, value, StringComparison.Ordinal)) return;
                _classificacaoDaContaDeDescontoComercial = value;
                OnPropertyChanged("ClassificacaoDaContaDeDescontoComercial");
            }
        }

        public string NomeDaContaDeDescontoComercial
        {
            get
            {
                return _nomeDaContaDeDescontoComercial;
            }
            set
            {
                if (string.Equals(_nomeDaContaDeDescontoComercial, value, StringComparison.Ordinal)) return;
                _nomeDaContaDeDescontoComercial = value;
                OnPropertyChanged("NomeDaContaDeDescontoComercial");
            }
        }

        /// <summary>
        /// Not mapped; derived only from Situacao with a case-sensitive match, so "Ativo" gives
        /// true while "ativo", "Inativo", other text or null give false.
        /// </summary>
        public bool Status
        {
            get
            {
                return Situacao == "Ativo";
            }
            set
            {
                // Compares with the derived value, not with Situacao. If Situacao is "Suspenso",
                // setting Status to false returns here and leaves "Suspenso" in place, while
                // setting true writes "Ativo".
                if (Status == value) return;
                // Going through the Situacao property rather than the field makes its setter raise
                // Situacao and Status; the next line then raises Status once more.
                Situacao = value ? "Ativo" : "Inativo";
                OnPropertyChanged("Status");
            }
        }
    }
}
