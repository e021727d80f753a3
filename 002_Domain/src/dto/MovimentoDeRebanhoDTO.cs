/*
 * Describes one herd movement: a header with date, place, movement type, GTA, note and price data,
 * plus a list of Item records, one per animal moved. Header and item setters compare the new value
 * with the stored one and call the inherited OnPropertyChanged only when it differs. TimeStamp is
 * the exception and notifies on every assignment. IdsDosAnimaisMovimentados is recomputed from
 * Itens on each read, so the Itens setter announces it as well. Copia and Clona duplicate the
 * header fields through their setters, while Item has its own Copia and Clona covering all its
 * fields and a Valida that rejects items without a code or a positive weight.
 */
using System;
using System.Text;
using Domain.dto;
using Domain.bo;
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto
{
    /// <summary>
    /// Derives from BusinessObjectBase rather than DTOBase, so OnPropertyChanged here comes from
    /// that base.
    /// </summary>
    public class MovimentoDeRebanhoDTO : BusinessObjectBase
    {
        #region Campos

        private DateTime data;
        private Int32 id;
        /// <summary>
        /// Held by reference: assignments and Copia share the same array instance rather than
        /// copying its bytes.
        /// </summary>
        private byte[] timeStamp;
        private Int32 idLocal;
        private Int32 idTipoDeMovimento;
        private String numeroDocumento;
        private String nomeDoLocal;
        private String numeroDaGTA;
        private Nullable<Int32> idEmpresaGTA;
        private String nomeDaEmpresaGTA;
        private Decimal precoUnitario;
        private String unidadeDoPreco;
        private Nullable<Int32> idNotaDeFornecedor;
        private Nullable<Int32> idNotaDeSaida;
        private Nullable<Int32> numeroDaNotaDeFornecedor;
        private String numeroDaNotaDeSaida;
        private String nomeDoFornecedor;
        private String nomeDoCliente;
        /// <summary>
        /// Starts null and nothing in this class creates the list, so readers must handle null, as
        /// IdsDosAnimaisMovimentados does.
        /// </summary>
        private List<Item> itens;

        #endregion

        #region Propriedades

        public Int32 Id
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

        public Byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // There is no equality check, so every assignment, even of the very same array,
                // calls OnPropertyChanged; Copia therefore always notifies for TimeStamp on the
                // destination.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // clock time but Local kind returns early and leaves the stored Kind as it was.
                if (DateTime.Equals(data, value))
                    return;

                // SpecifyKind relabels without converting: 10:00 with Local kind is stored as
                // 10:00 Utc, not shifted by any offset. Until a value passes the check above, the
                // field keeps default(DateTime), whose Kind is Unspecified.
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        public Int32 IdLocal
        {
            get { return idLocal; }
            set
            {
                if (idLocal == value)
                    return;

                idLocal = value;
                OnPropertyChanged("IdLocal");
            }
        }

        public Int32 IdTipoDeMovimento
        {
            get { return idTipoDeMovimento; }
            set
            {
                if (idTipoDeMovimento == value)
                    return;

                idTipoDeMovimento = value;
                OnPropertyChanged("IdTipoDeMovimento");
            }
        }

        public String NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (String.Equals(numeroDocumento, value, StringComparison.Ordinal))
                    return;

                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public String NomeDoLocal
        {
            get { return nomeDoLocal; }
            set
            {
                if (String.Equals(nomeDoLocal, value, StringComparison.Ordinal))
                    return;

                nomeDoLocal = value;
                OnPropertyChanged("NomeDoLocal");
            }
        }

        public String NumeroDaGTA
        {
            get { return numeroDaGTA; }
            set
            {
                if (String.Equals(numeroDaGTA, value, StringComparison.Ordinal))
                    return;

                numeroDaGTA = value;
                OnPropertyChanged("NumeroDaGTA");
            }
        }

        public Nullable<Int32> IdEmpresaGTA
        {
            get { return idEmpresaGTA; }
            set
            {
                // Nullable.Equals treats two nulls as equal but null and 0 as different, so
                // clearing a set id, or setting 0 on a null one, both notify.
                if (Nullable.Equals(idEmpresaGTA, value))
                    return;

                idEmpresaGTA = value;
                OnPropertyChanged("IdEmpresaGTA");
            }
        }

        public String NomeDaEmpresaGTA
        {
            get { return nomeDaEmpresaGTA; }
            set
            {
                if (String.Equals(nomeDaEmpresaGTA, value, StringComparison.Ordinal))
                    return;

                nomeDaEmpresaGTA = value;
                OnPropertyChanged("NomeDaEmpresaGTA");
            }
        }

        public Decimal PrecoUnitario
        {
            get { return precoUnitario; }
            set
            {
                // Decimal equality ignores scale: going from 10.5 to 10.50 counts as equal, raises
                // nothing, and the stored value keeps its old scale.
                if (Decimal.Equals(precoUnitario, value))
                    return;

                precoUnitario = value;
                OnPropertyChanged("PrecoUnitario");
            }
        }

        public String UnidadeDoPreco
        {
            get { return unidadeDoPreco; }
            set
            {
                if (String.Equals(unidadeDoPreco, value, StringComparison.Ordinal))
                    return;

                unidadeDoPreco = value;
                OnPropertyChanged("UnidadeDoPreco");
            }
        }

        public Nullable<Int32> IdNotaDeFornecedor
        {
            get { return idNotaDeFornecedor; }
            set
            {
                if (Nullable.Equals(idNotaDeFornecedor, value))
                    return;

                idNotaDeFornecedor = value;
                OnPropertyChanged("IdNotaDeFornecedor");
            }
        }

        public Nullable<Int32> IdNotaDeSaida
        {
            get { return idNotaDeSaida; }
            set
            {
                if (Nullable.Equals(idNotaDeSaida, value))
                    return;

                idNotaDeSaida = value;
                OnPropertyChanged("IdNotaDeSaida");
            }
        }

        public Nullable<Int32> NumeroDaNotaDeFornecedor
        {
            get { return numeroDaNotaDeFornecedor; }
            set
            {
                if (Nullable.Equals(numeroDaNotaDeFornecedor, value))
                    return;

                numeroDaNotaDeFornecedor = value;
                OnPropertyChanged("NumeroDaNotaDeFornecedor");
            }
        }

        public String NumeroDaNotaDeSaida
        {
            get { return numeroDaNotaDeSaida; }
            set
            {
                if (String.Equals(numeroDaNotaDeSaida, value, StringComparison.Ordinal))
                    return;

                numeroDaNotaDeSaida = value;
                OnPropertyChanged("NumeroDaNotaDeSaida");
            }
        }

        public String NomeDoFornecedor
        {
            get { return nomeDoFornecedor; }
            set
            {
                if (String.Equals(nomeDoFornecedor, value, StringComparison.Ordinal))
                    return;

                nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        public String NomeDoCliente
        {
            get { return nomeDoCliente; }
            set
            {
                if (String.Equals(nomeDoCliente, value, StringComparison.Ordinal))
                    return;

                nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                // Only a different list instance gets past this check; adding or removing items in
                // the current list raises no notification, neither for Itens nor for the derived
                // id list.
                if (ReferenceEquals(itens, value))
                    return;

                itens = value;
                // IdsDosAnimaisMovimentados has no setter and is derived from Itens, so its change
                // is announced here whenever the list is replaced.
                OnPropertyChanged("IdsDosAnimaisMovimentados");
                OnPropertyChanged("Itens");
            }
        }

        public List<Int32> IdsDosAnimaisMovimentados
        {
            get
            {
                // Both a null and an empty Itens fall through to a new empty list, so callers
                // never receive null.
                if (Itens != null && Itens.Any())
                {
                    // Duplicates collapse: items with IdAnimal 5, 7 and 5 yield a list holding 5
                    // and 7. A new list is built on each read, so changing the result does not
                    // touch Itens.
                    return Itens.Select(m => m.IdAnimal).Distinct().ToList();
                }
                return new List<int>();
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Itens is not copied, so the destination keeps its own list. destino must be non-null.
        /// Each assignment goes through its setter
        /// and raises a notification wherever the value differs.
        /// </summary>
        public static void Copia(MovimentoDeRebanhoDTO origem, MovimentoDeRebanhoDTO destino)
        {
            // origem is read before each assignment, so a null origem throws
            // NullReferenceException here before destino is changed at all.
            destino.Data = origem.Data;
            destino.Id = origem.Id;
            destino.IdLocal = origem.IdLocal;
            destino.IdTipoDeMovimento = origem.IdTipoDeMovimento;
            destino.NumeroDocumento = origem.NumeroDocumento;
            destino.NomeDoLocal = origem.NomeDoLocal;
            destino.PrecoUnitario = origem.PrecoUnitario;
            destino.UnidadeDoPreco = origem.UnidadeDoPreco;
            destino.NumeroDaGTA = origem.NumeroDaGTA;
            destino.IdEmpresaGTA = origem.IdEmpresaGTA;
            destino.NomeDaEmpresaGTA = origem.NomeDaEmpresaGTA;
            destino.IdNotaDeFornecedor = origem.IdNotaDeFornecedor;
            destino.IdNotaDeSaida = origem.IdNotaDeSaida;
            // Copies the array reference, so origem and destino then share one TimeStamp array.
            destino.TimeStamp = origem.TimeStamp;
            destino.NumeroDaNotaDeFornecedor = origem.NumeroDaNotaDeFornecedor;
            destino.NumeroDaNotaDeSaida = origem.NumeroDaNotaDeSaida;
            destino.NomeDoFornecedor = origem.NomeDoFornecedor;
            destino.NomeDoCliente = origem.NomeDoCliente;
        }

        /// <summary>
        /// A clone made this way has Itens null, since Copia leaves it out.
        /// </summary>
        public MovimentoDeRebanhoDTO Clona()
        {
            MovimentoDeRebanhoDTO clone = new MovimentoDeRebanhoDTO();
            // The clone shares this object's TimeStamp array; the other copied fields are value
            // types or immutable strings, so nothing else is shared.
            Copia(this, clone);

            return clone;
        }

        #endregion

        #region Itens

        /// <summary>
        /// Item rows notify through their own BusinessObjectBase, separately from the header, so
        /// changing an item's field raises nothing on the movement that holds it.
        /// </summary>
        public class Item : BusinessObjectBase
        {
            #region Campos

            private Int32 idMovimento;
            private Int32 id;
            /// <summary>
            /// This is the value collected by the header's IdsDosAnimaisMovimentados; several items
            /// with the same IdAnimal appear there only once.
            /// </summary>
            private Int32 idAnimal;
            private String codigo;
            private String categoria;
            private Int32 idRaca;
            private String nomeDaRaca;
            private String procedencia;
            private Decimal peso;
            private Decimal valor;
            private Int32 idade;

            #endregion

            #region Propriedades

            public Int32 Id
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

            public Int32 IdMovimento
            {
                get { return idMovimento; }
                set
                {
                    if (idMovimento == value)
                        return;

                    idMovimento = value;
                    OnPropertyChanged("IdMovimento");
                }
            }

            public Int32 IdAnimal
            {
                get { return idAnimal; }
                set
                {
                    if (idAnimal == value)
                        return;

                    idAnimal = value;
                    OnPropertyChanged("IdAnimal");
                }
            }

            public String Codigo
            {
                get { return codigo; }
                set
                {
                    if (String.Equals(codigo, value, StringComparison.Ordinal))
                        return;

                    codigo = value;
                    OnPropertyChanged("Codigo");
                }
            }

            public String Categoria
            {
                get { return categoria; }
                set
                {
                    if (String.Equals(categoria, value, StringComparison.Ordinal))
                        return;

                    categoria = value;
                    OnPropertyChanged("Categoria");
                }
            }

            public Int32 IdRaca
            {
                get { return idRaca; }
                set
                {
                    if (idRaca == value)
                        return;

                    idRaca = value;
                    OnPropertyChanged("IdRaca");
                }
            }

            public String NomeDaRaca
            {
                get { return nomeDaRaca; }
                set
                {
                    if (String.Equals(nomeDaRaca, value, StringComparison.Ordinal))
                        return;

                    nomeDaRaca = value;
                    OnPropertyChanged("NomeDaRaca");
                }
            }

            public String Procedencia
            {
                get { return procedencia; }
                set
                {
                    if (String.Equals(procedencia, value, StringComparison.Ordinal))
                        return;

                    procedencia = value;
                    OnPropertyChanged("Procedencia");
                }
            }

            public Decimal Peso
            {
                get { return peso; }
                set
                {
                    if (Decimal.Equals(peso, value))
                        return;

                    peso = value;
                    OnPropertyChanged("Peso");
                }
            }

            public Decimal Valor
            {
                get { return valor; }
                set
                {
                    if (Decimal.Equals(valor, value))
                        return;

                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            public Int32 Idade
            {
                get { return idade; }
                set
                {
                    if (idade == value)
                        return;

                    idade = value;
                    OnPropertyChanged("Idade");
                }
            }

            #endregion

            #region Métodos

            public static void Copia(Item origem, Item destino)
            {
                // Covers all eleven Item fields, so unlike the header copy nothing is left out. A
                // null origem or destino throws NullReferenceException on this line.
                destino.Id = origem.Id;
                destino.IdMovimento = origem.IdMovimento;
                destino.IdAnimal = origem.IdAnimal;
                destino.Codigo = origem.Codigo;
                destino.Categoria = origem.Categoria;
                destino.IdRaca = origem.IdRaca;
                destino.NomeDaRaca = origem.NomeDaRaca;
                destino.Procedencia = origem.Procedencia;
                destino.Peso = origem.Peso;
                destino.Valor = origem.Valor;
                destino.Idade = origem.Idade;
            }

            public Item Clona()
            {
                // Every Item field is a value type or an immutable string, so the clone shares no
                // mutable state with the original.
                Item clone = new Item();
                Copia(this, clone);

                return clone;
            }

            public void Valida(Domain.vo.TipoDeMovimentoDeRebanhoVO tipoDeMovimento)
            {
                // Problems are gathered first so that a single exception reports all of them, one
                // per line.
                StringBuilder motivo = new StringBuilder();

                // IsNullOrEmpty lets whitespace through: a Codigo of "  " passes this check.
                if (string.IsNullOrEmpty(Codigo))
                {
                    motivo.AppendLine("Código do animal não informado!");
                }
                // Zero, which is the default for a new Item, and negative weights both fail.
                if (Peso <= 0)
                {
                    motivo.AppendLine("Peso não informado!");
                }
                // Example: an empty Codigo with Peso 0 produces a message with both lines, while a
                // set Codigo with Peso 12.5 leaves the builder empty and the method returns
                // normally.
                if (motivo.Length > 0)
                {
                    // A plain System.Exception is thrown, so callers that catch only more specific
                    // exception types will not intercept it.
                    throw new Exception(motivo.ToString());
                }
            }

            #endregion
        }

        #endregion
    }
}
