/*
 * Holds one BeneficiamentoBO record: a matéria-prima entry (ids, display names, lot and quantity)
 * plus a list of nested Produto entries, each with its own stock item, location, lot and
 * quantities. Every property setter stores the value and calls the base OnPropertyChanged,
 * skipping the call when the value is unchanged, except TimeStamp, which always notifies. Valida
 * checks the header, then calls Produto.Valida on each entry with its 1-based position, and throws
 * one Exception whose message joins every problem found. Copy and Clone duplicate a record with
 * fresh Produto instances. ZeraIds clears Id and TimeStamp on the header and on every product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
    public class BeneficiamentoBO : BusinessObjectBase
    {
        #region Campos e getters/setters

        /// <summary>
        /// Backing field for Data. The setter stores every value here with its kind set to
        /// DateTimeKind.Utc.
        /// </summary>
        private DateTime data;
        private int m_Id;
        private byte[] m_TimeStamp;
        private int m_IdMateriaPrima;
        private string m_NomeDaMateriaPrima;
        private int m_IdUnidadeDeMedidaDaMateriaPrima;
        private string m_AbreviaturaDaUnidadeDeMedidaDaMateriaPrima;
        private bool m_ControlaEstoqueDeMateriaPrimaPorLote;
        private int m_IdLocalDeArmazenagemDaMateriaPrima;
        private string m_NomeDoLocalDeArmazenagemDaMateriaPrima;
        private string m_NumeroDoLoteDeMateriaPrima;
        private decimal m_QuantidadeDeMateriaPrima;
        private List<Produto> m_Produtos;
        /// <summary>
        /// Exposed as MateriaPrima. Neither this field nor localDeArmazenagem is read by Valida,
        /// Copy or Clone.
        /// </summary>
        private ItemDeEstoqueBO m_ItemDeEstoque;
        private LocalDeArmazenagemBO localDeArmazenagem;

        public int Id
        {
            get { return this.m_Id; }
            set
            {
                // The equality check means assigning the value already held raises no change
                // notification. The other value-type and string setters in this class follow the
                // same rule.
                if (this.m_Id != value)
                {
                    this.m_Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        public byte[] TimeStamp
        {
            get { return this.m_TimeStamp; }
            // There is no equality check here, so every assignment raises the notification, even
            // null over null or the same array again.
            set
            {
                this.m_TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        public DateTime Data
        {
            get { return this.data; }
            set
            {
                // DateTime inequality compares ticks and ignores Kind, so reassigning the same
                // clock value with a different kind is skipped.
                if (this.data != value)
                {
                    // SpecifyKind relabels the value without converting it, so a local 10:00 is
                    // stored as 10:00 UTC rather than being shifted by the time zone offset.
                    this.data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    this.OnPropertyChanged("Data");
                }
            }
        }

        public int IdMateriaPrima
        {
            get { return this.m_IdMateriaPrima; }
            set
            {
                if (this.m_IdMateriaPrima != value)
                {
                    this.m_IdMateriaPrima = value;
                    this.OnPropertyChanged("IdMateriaPrima");
                }
            }
        }

        public string NomeDaMateriaPrima
        {
            get { return this.m_NomeDaMateriaPrima; }
            set
            {
                if (this.m_NomeDaMateriaPrima != value)
                {
                    this.m_NomeDaMateriaPrima = value;
                    this.OnPropertyChanged("NomeDaMateriaPrima");
                }
            }
        }

        public int IdUnidadeDeMedidaDaMateriaPrima
        {
            get { return this.m_IdUnidadeDeMedidaDaMateriaPrima; }
            set
            {
                if (this.m_IdUnidadeDeMedidaDaMateriaPrima != value)
                {
                    this.m_IdUnidadeDeMedidaDaMateriaPrima = value;
                    this.OnPropertyChanged("IdUnidadeDeMedidaDaMateriaPrima");
                }
            }
        }

        public string AbreviaturaDaUnidadeDeMedidaDaMateriaPrima
        {
            get { return this.m_AbreviaturaDaUnidadeDeMedidaDaMateriaPrima; }
            set
            {
                if (this.m_AbreviaturaDaUnidadeDeMedidaDaMateriaPrima != value)
                {
                    this.m_AbreviaturaDaUnidadeDeMedidaDaMateriaPrima = value;
                    this.OnPropertyChanged("AbreviaturaDaUnidadeDeMedidaDaMateriaPrima");
                }
            }
        }

        public bool ControlaEstoqueDeMateriaPrimaPorLote
        {
            get { return this.m_ControlaEstoqueDeMateriaPrimaPorLote; }
            set
            {
                if (this.m_ControlaEstoqueDeMateriaPrimaPorLote != value)
                {
                    this.m_ControlaEstoqueDeMateriaPrimaPorLote = value;
                    this.OnPropertyChanged("ControlaEstoqueDeMateriaPrimaPorLote");
                }
            }
        }

        public int IdLocalDeArmazenagemDaMateriaPrima
        {
            get { return this.m_IdLocalDeArmazenagemDaMateriaPrima; }
            set
            {
                if (this.m_IdLocalDeArmazenagemDaMateriaPrima != value)
                {
                    this.m_IdLocalDeArmazenagemDaMateriaPrima = value;
                    this.OnPropertyChanged("IdLocalDeArmazenagemDaMateriaPrima");
                }
            }
        }

        public string NomeDoLocalDeArmazenagemDaMateriaPrima
        {
            get { return this.m_NomeDoLocalDeArmazenagemDaMateriaPrima; }
            set
            {
                if (this.m_NomeDoLocalDeArmazenagemDaMateriaPrima != value)
                {
                    this.m_NomeDoLocalDeArmazenagemDaMateriaPrima = value;
                    this.OnPropertyChanged("NomeDoLocalDeArmazenagemDaMateriaPrima");
                }
            }
        }

        public string NumeroDoLoteDeMateriaPrima
        {
            get { return this.m_NumeroDoLoteDeMateriaPrima; }
            set
            {
                if (this.m_NumeroDoLoteDeMateriaPrima != value)
                {
                    this.m_NumeroDoLoteDeMateriaPrima = value;
                    this.OnPropertyChanged("NumeroDoLoteDeMateriaPrima");
                }
            }
        }

        public decimal QuantidadeDeMateriaPrima
        {
            get { return this.m_QuantidadeDeMateriaPrima; }
            set
            {
                if (this.m_QuantidadeDeMateriaPrima != value)
                {
                    this.m_QuantidadeDeMateriaPrima = value;
                    this.OnPropertyChanged("QuantidadeDeMateriaPrima");
                }
            }
        }

        public List<Produto> Produtos
        {
            get { return this.m_Produtos; }
            set
            {
                // This compares list references, so adding or removing items on the current list
                // raises no notification. Only assigning a different list instance does.
                if (this.m_Produtos != value)
                {
                    this.m_Produtos = value;
                    this.OnPropertyChanged("Produtos");
                }
            }
        }

        /// <summary>
        /// IgnoreDataMember tells data-contract serialization to skip this object reference.
        /// </summary>
        [IgnoreDataMember]
        public ItemDeEstoqueBO MateriaPrima
        {
            get { return this.m_ItemDeEstoque; }
            set
            {
                if (this.m_ItemDeEstoque != value)
                {
                    this.m_ItemDeEstoque = value;
                    this.OnPropertyChanged("MateriaPrima");
                }
            }
        }

        [IgnoreDataMember]
        public LocalDeArmazenagemBO LocalDeArmazenagemDaMateriaPrima
        {
            get { return this.localDeArmazenagem; }
            set
            {
                if (this.localDeArmazenagem != value)
                {
                    this.localDeArmazenagem = value;
                    this.OnPropertyChanged("LocalDeArmazenagemDaMateriaPrima");
                }
            }
        }
        #endregion
        #region Métodos
        /// <summary>
        /// Gathers the result of every check before throwing, so the caller receives all problems
        /// in one message. It returns normally only when no check fails.
        /// </summary>
        public void Valida()
        {
            StringBuilder message = new StringBuilder();
            // A Data that was never assigned equals DateTime.MinValue, so this catches an unset
            // date.
            if (this.Data <= DateTime.MinValue)
            {
                message.AppendLine("Data inválida!");
            }
            // Zero is the int default and is treated as not chosen.
            if (this.IdMateriaPrima == 0)
            {
                message.AppendLine("Matéria prima não informada!");
            }
            if (this.IdLocalDeArmazenagemDaMateriaPrima == 0)
            {
                message.AppendLine("Local de armazenagem da matéria prima não informado!");
            }
            // Rejects both zero and negatives; for example, -1.5 produces the same message as 0.
            if (this.QuantidadeDeMateriaPrima <= 0)
            {
                message.AppendLine("Quantidade de matéria prima não informada!");
            }
            // Any throws if Produtos is null. An empty list only adds this message, and the loop
            // below does nothing.
            if (!this.Produtos.Any())
            {
                message.AppendLine("Nenhum produto informado!");
            }
            for (int i = 0; i < this.Produtos.Count; i++)
            {
                // Each product's exception is caught so that later products are still checked. The
                // product's message already ends in a newline from its own AppendLine calls, so
                // Append keeps one problem per line.
                try
                {
                    // i + 1 turns the zero-based index into the number shown to the user, so the
                    // first list entry is reported as produto 1.
                    this.Produtos[i].Valida(i + 1);
                }
                catch (Exception e)
                {
                    message.Append(e.Message);
                }
            }
            if (message.Length > 0)
            {
                // A plain Exception carrying every line. Callers must catch Exception and read
                // Message to show the whole list.
                throw new Exception(message.ToString());
            }
        }

        /// <summary>
        /// Overwrites destino through its setters, so each changed value raises destino's
        /// notifications. Properties not assigned here keep destino's current values, including
        /// AbreviaturaDaUnidadeDeMedidaDaMateriaPrima, MateriaPrima and
        /// LocalDeArmazenagemDaMateriaPrima.
        /// </summary>
        public static void Copy(BeneficiamentoBO origem, BeneficiamentoBO destino)
        {
            destino.ControlaEstoqueDeMateriaPrimaPorLote = origem.ControlaEstoqueDeMateriaPrimaPorLote;
            // Reads the field directly. The Data setter then marks it UTC again, which leaves an
            // already-UTC value as it was.
            destino.Data = origem.data;
            destino.Id = origem.Id;
            // The byte array is assigned by reference, so both records hold the same array
            // instance.
            destino.TimeStamp = origem.TimeStamp;
            destino.IdLocalDeArmazenagemDaMateriaPrima = origem.IdLocalDeArmazenagemDaMateriaPrima;
            destino.IdMateriaPrima = origem.IdMateriaPrima;
            destino.IdUnidadeDeMedidaDaMateriaPrima = origem.IdUnidadeDeMedidaDaMateriaPrima;
            destino.NomeDaMateriaPrima = origem.NomeDaMateriaPrima;
            destino.NomeDoLocalDeArmazenagemDaMateriaPrima = origem.NomeDoLocalDeArmazenagemDaMateriaPrima;
            destino.NumeroDoLoteDeMateriaPrima = origem.NumeroDoLoteDeMateriaPrima;
            destino.QuantidadeDeMateriaPrima = origem.QuantidadeDeMateriaPrima;
            // A new list replaces destino's, so destino never shares the list or any Produto
            // instance with origem. origem.Produtos must not be null, or the foreach throws.
            destino.Produtos = new List<Produto>();
            foreach (Produto p in origem.Produtos)
            {
                destino.Produtos.Add(p.Clone());
            }
        }

        /// <summary>
        /// Starts from a fresh object, so any property Copy does not assign keeps its default in
        /// the clone; for example, MateriaPrima is null.
        /// </summary>
        public BeneficiamentoBO Clone()
        {
            BeneficiamentoBO bo = new BeneficiamentoBO();
            Copy(this, bo);
            return bo;
        }

        /// <summary>
        /// Only the record's own Id and TimeStamp and each product's Id and TimeStamp are reset.
        /// References to other records, such as IdMateriaPrima, IdItemDeEstoque and the location
        /// ids, stay as they are. This throws if Produtos is null.
        /// </summary>
        public void ZeraIds()
        {
            this.Id = 0;
            this.TimeStamp = null;
            foreach (Produto p in this.Produtos)
            {
                p.Id = 0;
                p.TimeStamp = null;
            }
        }
        #endregion
        #region Construtores
            
        /// <summary>
        /// Leaves every field at its default, including a null Produtos list. Callers must assign
        /// Produtos before calling Valida, Copy or ZeraIds.
        /// </summary>
        public BeneficiamentoBO() : base() {}
        #endregion
        /// <summary>
        /// One output entry of the outer record. It uses the same setter pattern and
        /// Valida/Copy/Clone shape, but its Valida takes the entry's list position for its
        /// messages.
        /// </summary>
        public class Produto: BusinessObjectBase
        {
            #region Campos e getters/setters
            private int m_Id;
            private byte[] m_TimeStamp;
            private int m_IdLocalDeArmazenagem;
            private int m_IdItemDeEstoque;
            private string m_NumeroDoLote;
            /// <summary>
            /// Rendimento and QuantidadeEmUnidadesBasicas are carried through Copy but are neither
            /// checked by Valida nor computed in this class.
            /// </summary>
            private decimal m_Rendimento;
            private decimal m_Quantidade;
            private decimal m_QuantidadeEmUnidadesBasicas;
            private ItemDeEstoqueBO m_ItemDeEstoque;
            private LocalDeArmazenagemBO m_LocalDeArmazenagem;

            public int Id
            {
                get { return this.m_Id; }
                set
                {
                    if (this.m_Id != value)
                    {
                        this.m_Id = value;
                        this.OnPropertyChanged("Id");
                    }
                }
            }

            public byte[] TimeStamp
            {
                get { return this.m_TimeStamp; }
                set
                {
                    this.m_TimeStamp = value;
                    this.OnPropertyChanged("TimeStamp");
                }
            }

            public int IdLocalDeArmazenagem
            {
                get { return this.m_IdLocalDeArmazenagem; }
                set
                {
                    if (this.m_IdLocalDeArmazenagem != value)
                    {
                        this.m_IdLocalDeArmazenagem = value;
                        this.OnPropertyChanged("IdLocalDeArmazenagem");
                    }
                }
            }

            public int IdItemDeEstoque
            {
                get { return this.m_IdItemDeEstoque; }
                set
                {
                    if (this.m_IdItemDeEstoque != value)
                    {
                        this.m_IdItemDeEstoque = value;
                        this.OnPropertyChanged("IdItemDeEstoque");
                    }
                }
            }

            public string NumeroDoLote
            {
                get { return this.m_NumeroDoLote; }
                set
                {
                    if (this.m_NumeroDoLote != value)
                    {
                        this.m_NumeroDoLote = value;
                        this.OnPropertyChanged("NumeroDoLote");
                    }
                }
            }

            public decimal Rendimento
            {
                get { return this.m_Rendimento; }
                set
                {
                    if (this.m_Rendimento != value)
                    {
                        this.m_Rendimento = value;
                        this.OnPropertyChanged("Rendimento");
                    }
                }
            }

            public decimal Quantidade
            {
                get { return this.m_Quantidade; }
                set
                {
                    if (this.m_Quantidade != value)
                    {
                        this.m_Quantidade = value;
                        this.OnPropertyChanged("Quantidade");
                    }
                }
            }

            public decimal QuantidadeEmUnidadesBasicas
            {
                get { return this.m_QuantidadeEmUnidadesBasicas; }
                set
                {
                    if (this.m_QuantidadeEmUnidadesBasicas != value)
                    {
                        this.m_QuantidadeEmUnidadesBasicas = value;
                        this.OnPropertyChanged("QuantidadeEmUnidadesBasicas");
                    }
                }
            }

            [IgnoreDataMember]
            public ItemDeEstoqueBO ItemDeEstoque
            {
                get { return this.m_ItemDeEstoque; }
                set
                {
                    if (this.m_ItemDeEstoque != value)
                    {
                        this.m_ItemDeEstoque = value;
                        this.OnPropertyChanged("ItemDeEstoque");
                    }
                }
            }

            [IgnoreDataMember]
            public LocalDeArmazenagemBO LocalDeArmazenagem
            {
                get { return this.m_LocalDeArmazenagem; }
                set
                {
                    if (this.m_LocalDeArmazenagem != value)
                    {
                        this.m_LocalDeArmazenagem = value;
                        this.OnPropertyChanged("LocalDeArmazenagem");
                    }
                }
            }
            #endregion
            #region Métodos
            /// <summary>
            /// indice only labels the messages and is not compared with anything, so the caller
            /// decides the numbering.
            /// </summary>
            public void Valida(int indice)
            {
                StringBuilder message = new StringBuilder();
                if (this.IdItemDeEstoque == 0)
                {
                    message.AppendLine(string.Format("Item de estoque do produto {0} não informado!", indice));
                }
                if (this.IdLocalDeArmazenagem == 0)
                {
                    message.AppendLine(string.Format("Local de armazenagem do produto {0} não informado!", indice));
                }
                // Both lot checks need ItemDeEstoque to be loaded; when it is null, any
                // NumeroDoLote passes. For example, an item with ControlarEstoquePorLote true and
                // an empty NumeroDoLote produces the missing-lot line.
                if (this.ItemDeEstoque != null && this.ItemDeEstoque.ControlarEstoquePorLote && string.IsNullOrEmpty(this.NumeroDoLote))
                {
                    message.AppendLine(string.Format("Lote do produto {0} não informado!", indice));
                }
                // This is the reverse rule: an item without lot control must have a null or empty
                // NumeroDoLote, so a value such as "L1" here is reported.
                if (this.ItemDeEstoque != null && !this.ItemDeEstoque.ControlarEstoquePorLote && !string.IsNullOrEmpty(this.NumeroDoLote))
                {
                    message.AppendLine(string.Format("O produto {0} não é armazenado em lotes!", indice));
                }
                // Zero and negative quantities both fail.
                if (this.Quantidade <= 0)
                {
                    message.AppendLine(string.Format("Quantidade do produto {0} não informada!", indice));
                }
                if (message.Length > 0)
                {
                    throw new Exception(message.ToString());
                }
            }

            /// <summary>
            /// ItemDeEstoque, LocalDeArmazenagem and the TimeStamp array are assigned by reference,
            /// so a cloned product shares those objects with its source.
            /// </summary>
            public static void Copy(Produto origem, Produto destino)
            {
                destino.Id = origem.Id;
                destino.IdItemDeEstoque = origem.IdItemDeEstoque;
                destino.IdLocalDeArmazenagem = origem.IdLocalDeArmazenagem;
                destino.ItemDeEstoque = origem.ItemDeEstoque;
                destino.LocalDeArmazenagem = origem.LocalDeArmazenagem;
                destino.NumeroDoLote = origem.NumeroDoLote;
                destino.Quantidade = origem.Quantidade;
                destino.QuantidadeEmUnidadesBasicas = origem.QuantidadeEmUnidadesBasicas;
                destino.Rendimento = origem.Rendimento;
                destino.TimeStamp = origem.TimeStamp;
            }

            /// <summary>
            /// Called by the outer Copy for each entry. The clone keeps the source's Id and
            /// TimeStamp until ZeraIds clears them.
            /// </summary>
            public Produto Clone()
            {
                Produto p = new Produto();
                Copy(this, p);
                return p;
            }
            #endregion
            #region Construtores

            public Produto() : base() { }
            #endregion
        }
    }
}
