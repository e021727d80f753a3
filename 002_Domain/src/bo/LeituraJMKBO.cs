/*
 * Describes one reading for a client, with three integer fields for service orders, budgets and
 * maintenance fees, plus a list of Excecao entries, all as a data contract whose members serialize
 * under single-letter names. Setters on both the reading and its entries store a value and notify
 * only when it differs, comparing strings ordinally, nullable ints by value, and lists and objects
 * by reference. The Cliente reference is excluded from serialization, so it comes back null after
 * deserialization and only IdCliente survives. Excecao raises its own PropertyChanged event and
 * derives a display number from its order and budget numbers.
 */
using System;
using System.Collections.Generic;

namespace Domain.bo
{
    /// <summary>
    /// Contract name DC018 is given with no Namespace argument, so the serializer uses its default
    /// namespace, unlike the DC073 and DC144 contracts that set it to empty.
    /// </summary>
    [global::System.Runtime.Serialization.DataContract(Name = "DC018")]

    public class LeituraJMKBO : BusinessObjectBase
    {
        #region Propriedades volateis
        /// <summary>
        /// The letters A to G are the wire names: renaming a property leaves the serialized form
        /// unchanged, but changing a letter does not.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "A")]
        public int Id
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

        [global::System.Runtime.Serialization.DataMember(Name = "B")]
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (DateTime.Equals(dataEHora, value))
                    return;
                // Equality uses ticks only, so a same-instant value of another Kind is dropped.
                // Any accepted value is relabelled Utc without converting its clock time.
                dataEHora = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataEHora");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "C")]
        public int IdCliente
        {
            get { return idCliente; }
            set
            {
                if (idCliente == value)
                    return;

                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "D")]
        public int NumeroDeOrdensDeServico
        {
            get { return numeroDeOrdensDeServico; }
            set
            {
                if (numeroDeOrdensDeServico == value)
                    return;

                numeroDeOrdensDeServico = value;
                OnPropertyChanged("NumeroDeOrdensDeServico");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "E")]
        public int NumeroDeOrcamentos
        {
            get { return numeroDeOrcamentos; }
            set
            {
                if (numeroDeOrcamentos == value)
                    return;

                numeroDeOrcamentos = value;
                OnPropertyChanged("NumeroDeOrcamentos");
            }
        }

        [global::System.Runtime.Serialization.DataMember(Name = "F")]
        public int NumeroDeTaxasDeManutencao
        {
            get { return numeroDeTaxasDeManutencao; }
            set
            {
                if (numeroDeTaxasDeManutencao == value)
                    return;

                numeroDeTaxasDeManutencao = value;
                OnPropertyChanged("NumeroDeTaxasDeManutencao");
            }
        }

        /// <summary>
        /// The list is compared by reference, so in-place edits to the current list raise nothing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "G")]
        public List<Excecao> Excecoes
        {
            get { return excecoes; }
            set
            {
                if (excecoes == value)
                    return;

                excecoes = value;
                OnPropertyChanged("Excecoes");
            }
        }

        /// <summary>
        /// Kept out of the contract: after deserialization it is null, and only IdCliente links to
        /// the client.
        /// </summary>
        [global::System.Runtime.Serialization.IgnoreDataMember]
        public ClienteFornecedorBO Cliente
        {
            get { return cliente; }
            set
            {
                if (cliente == value)
                    return;

                cliente = value;
                OnPropertyChanged("Cliente");
            }
        }
        #endregion

        #region Atributos
        private int id;
        private DateTime dataEHora;
        private int idCliente;
        private int numeroDeOrdensDeServico;
        private int numeroDeOrcamentos;
        private int numeroDeTaxasDeManutencao;
        private List<Excecao> excecoes;
        private ClienteFornecedorBO cliente;
        #endregion

        /// <summary>
        /// Contract DC019. The class implements INotifyPropertyChanged directly with its own
        /// OnPropertyChanged below, as it has no base class providing one.
        /// </summary>
        [global::System.Runtime.Serialization.DataContract(Name = "DC019")]
        public class Excecao : global::System.ComponentModel.INotifyPropertyChanged
        {
            #region Atributos
            private int id;
            private int idLeitura;
            private string objeto;
            private int idObjeto;
            private int numero;
            private string descricao;
            private int? numeroDaOS;
            private int? numeroDoOrcamento;
            #endregion

            #region Propriedades Volateis
            /// <summary>
            /// Excecao members reuse the letters A to H inside their own contract DC019,
            /// independent of the outer DC018 names.
            /// </summary>
            [global::System.Runtime.Serialization.DataMember(Name = "A")]
            public int Id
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

            [global::System.Runtime.Serialization.DataMember(Name = "B")]
            public int IdLeitura
            {
                get { return idLeitura; }
                set
                {
                    if (idLeitura == value)
                        return;

                    idLeitura = value;
                    OnPropertyChanged("IdLeitura");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "C")]
            public string Objeto
            {
                get { return objeto; }
                set
                {
                    if (string.Equals(objeto, value, StringComparison.Ordinal))
                        return;

                    objeto = value;
                    OnPropertyChanged("Objeto");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "D")]
            public int IdObjeto
            {
                get { return idObjeto; }
                set
                {
                    if (idObjeto == value)
                        return;

                    idObjeto = value;
                    OnPropertyChanged("IdObjeto");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "E")]
            public int Numero
            {
                get { return numero; }
                set
                {
                    if (numero == value)
                        return;

                    numero = value;
                    OnPropertyChanged("Numero");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "F")]
            public string Descricao
            {
                get { return descricao; }
                set
                {
                    if (string.Equals(descricao, value, StringComparison.Ordinal))
                        return;

                    descricao = value;
                    OnPropertyChanged("Descricao");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "G")]
            public int? NumeroDaOS
            {
                get { return numeroDaOS; }
                set
                {
                    if (Nullable<int>.Equals(numeroDaOS, value))
                        return;

                    numeroDaOS = value;
                    // NumeroDoObjeto is computed from this value, so its change is announced too,
                    // before NumeroDaOS itself.
                    OnPropertyChanged("NumeroDoObjeto");
                    OnPropertyChanged("NumeroDaOS");
                }
            }

            [global::System.Runtime.Serialization.DataMember(Name = "H")]
            public int? NumeroDoOrcamento
            {
                get { return numeroDoOrcamento; }
                set
                {
                    if (Nullable<int>.Equals(numeroDoOrcamento, value))
                        return;

                    numeroDoOrcamento = value;
                    // This uses the same dual notification as NumeroDaOS, because the combined
                    // display number also depends on the budget number.
                    OnPropertyChanged("NumeroDoObjeto");
                    OnPropertyChanged("NumeroDoOrcamento");
                }
            }

            /// <summary>
            /// Read-only value built on each read using the current culture's group separator. No
            /// OS number gives an empty string, even when a budget number exists. An OS number
            /// alone gives 1,234 under en-US, and both numbers give 1,234/56.
            /// </summary>
            public string NumeroDoObjeto
            {
                get
                {
                    if (NumeroDaOS == null)
                        return string.Empty;

                    if (NumeroDoOrcamento == null)
                        return NumeroDaOS.Value.ToString("#,##0");

                    return string.Format("{0}/{1}", NumeroDaOS.Value.ToString("#,##0"), NumeroDoOrcamento.Value.ToString("#,##0"));
                }
            }
            #endregion

           

            #region INotifyPropertyChanged Members
            /// <summary>
            /// Stays null until a handler subscribes.
            /// </summary>
            public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Being virtual, it can be overridden in a subclass. With no subscriber it returns
            /// without doing anything.
            /// </summary>
            public virtual void OnPropertyChanged(global::System.String propertyName)
            {
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }
    }
}
