/*
 * Describes a tag with a name, a list of values and a list of associations, each carrying a Tela,
 * a Rotulo and an Obrigatorio flag, all as serializable, change-notifying objects. Copia and Clona
 * produce a copy whose child lists are new lists of cloned items, so editing the copy's children
 * leaves the source's children untouched. Valida collects every missing-field message before
 * throwing one Exception. PropagaId writes the tag's Id into each child's IdTag. Valores and
 * Associacoes are iterated without null checks in all of these methods, so both must be set before
 * any of them is called.
 */
namespace Domain.bo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    
    
    /// <summary>
    /// Serialized under the short names DC086 and A to E. The nested classes use DC087 and DC088,
    /// each with its own member names starting at A, so the letters are unique only within one
    /// contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DC086", Namespace="")]
    public class TagBO : BusinessObjectBase
    {
        private int IdField;

        private byte[] TimeStampField;

        private string NomeField;

        private System.Collections.Generic.List<TagBO.ValorDeTag> ValoresField;

        private System.Collections.Generic.List<TagBO.Associacao> AssociacoesField;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="A")]
        public int Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                if ((this.IdField.Equals(value) == false))
                {
                    this.IdField = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="B")]
        public byte[] TimeStamp
        {
            get
            {
                return this.TimeStampField;
            }
            // Every assignment notifies, even of the same array, and the reference is stored as
            // given.
            set
            {
                this.TimeStampField = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="C")]
        public string Nome
        {
            get
            {
                return this.NomeField;
            }
            set
            {
                if ((string.Equals(this.NomeField, value, StringComparison.Ordinal) != true))
                {
                    this.NomeField = value;
                    this.OnPropertyChanged("Nome");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="D")]
        public System.Collections.Generic.List<TagBO.ValorDeTag> Valores
        {
            get
            {
                return this.ValoresField;
            }
            set
            {
                // Reference comparison: adding or removing values inside the list raises no
                // Valores notification.
                if ((object.ReferenceEquals(this.ValoresField, value) != true))
                {
                    this.ValoresField = value;
                    this.OnPropertyChanged("Valores");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="E")]
        public System.Collections.Generic.List<TagBO.Associacao> Associacoes
        {
            get
            {
                return this.AssociacoesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.AssociacoesField, value) != true))
                {
                    this.AssociacoesField = value;
                    this.OnPropertyChanged("Associacoes");
                }
            }
        }

        #region Cópia / Clonagem

        /// <summary>
        /// Overwrites destino through its public setters, so destino raises a notification for each
        /// field that differs. Scalars and TimeStamp are assigned directly, which leaves both
        /// objects sharing the same TimeStamp array. Valores and Associacoes are replaced by new
        /// lists of clones, and any lists destino had before are dropped. For example, a source
        /// with two values and one association leaves destino with three new child objects carrying
        /// the same Ids and IdTag values.
        /// </summary>
        public static void Copia(TagBO origem, TagBO destino)
        {
            destino.Id = origem.Id;
            destino.Nome = origem.Nome;
            destino.TimeStamp = origem.TimeStamp;

            destino.Valores = new List<ValorDeTag>();
            foreach (var item in origem.Valores)
                destino.Valores.Add(item.Clona());

            destino.Associacoes = new List<Associacao>();
            foreach (var item in origem.Associacoes)
                destino.Associacoes.Add(item.Clona());
        }

        /// <summary>
        /// Returns a fresh TagBO filled by Copia. It keeps the source's Id and TimeStamp as well as
        /// the child Ids.
        /// </summary>
        public TagBO Clona()
        {
            var clone = new TagBO();
            TagBO.Copia(this, clone);
            return clone;
        }
        #endregion Cópia / Clonagem

        #region Validação

        /// <summary>
        /// Text made only of whitespace counts as missing. Each rule adds its message once, however
        /// many items break it, so three blank values still give a single "Valor(es)" line. Empty
        /// lists pass every child check, because Any on an empty list is false.
        /// </summary>
        public void Valida()
        {
            var sb = new StringBuilder();

            if (this.Nome == null || this.Nome.Trim().Length == 0)
                sb.AppendLine("Nome não informado!");

            if (this.Valores.Any(v => v.Valor == null || v.Valor.Trim().Length == 0))
                sb.AppendLine("Valor(es) não informado(s)!");

            if (this.Associacoes.Any(v => v.Tela == null || v.Tela.Trim().Length == 0))
                sb.AppendLine("Tela(s) não informada(s)!");

            if (this.Associacoes.Any(v => v.Rotulo == null || v.Rotulo.Trim().Length == 0))
                sb.AppendLine("Rótulo(s) não informado(s)!");

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }
        #endregion Validação

        #region Propagação de IDs

        /// <summary>
        /// Sets IdTag on every value and association to this tag's current Id. Changing Id alone
        /// does not update the children; they keep the old value until this runs. Items that
        /// already hold this Id raise no notification.
        /// </summary>
        public void PropagaId()
        {
            foreach (var item in this.Valores)
                item.IdTag = this.Id;

            foreach (var item in this.Associacoes)
                item.IdTag = this.Id;
        }
        #endregion Propagação de IDs

        [System.Runtime.Serialization.DataContractAttribute(Name="DC087", Namespace="")]
        public class ValorDeTag : BusinessObjectBase
        {
            private int IdField;

            private int IdTagField;

            private string ValorField;
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="A")]
            public int Id
            {
                get
                {
                    return this.IdField;
                }
                set
                {
                    if ((this.IdField.Equals(value) == false))
                    {
                        this.IdField = value;
                        this.OnPropertyChanged("Id");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="B")]
            public int IdTag
            {
                get
                {
                    return this.IdTagField;
                }
                set
                {
                    if ((this.IdTagField.Equals(value) == false))
                    {
                        this.IdTagField = value;
                        this.OnPropertyChanged("IdTag");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="C")]
            public string Valor
            {
                get
                {
                    return this.ValorField;
                }
                set
                {
                    if ((string.Equals(this.ValorField, value, StringComparison.Ordinal) != true))
                    {
                        this.ValorField = value;
                        this.OnPropertyChanged("Valor");
                    }
                }
            }

            #region Cópia / Clonagem
            /// <summary>
            /// Copies the three fields one by one. Strings are immutable, so the copy shares
            /// nothing with the source that can change later.
            /// </summary>
            public static void Copia(ValorDeTag origem, ValorDeTag destino)
            {
                destino.Id = origem.Id;
                destino.IdTag = origem.IdTag;
                destino.Valor = origem.Valor;
            }

            public ValorDeTag Clona()
            {
                var clone = new ValorDeTag();
                ValorDeTag.Copia(this, clone);
                return clone;
            }
            #endregion Cópia / Clonagem
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Name="DC088", Namespace="")]
        public class Associacao : BusinessObjectBase
        {
            private int IdField;

            private int IdTagField;

            private string TelaField;

            private string RotuloField;

            private bool ObrigatorioField;
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="A")]
            public int Id
            {
                get
                {
                    return this.IdField;
                }
                set
                {
                    if ((this.IdField.Equals(value) == false))
                    {
                        this.IdField = value;
                        this.OnPropertyChanged("Id");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="B")]
            public int IdTag
            {
                get
                {
                    return this.IdTagField;
                }
                set
                {
                    if ((this.IdTagField.Equals(value) == false))
                    {
                        this.IdTagField = value;
                        this.OnPropertyChanged("IdTag");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="C")]
            public string Tela
            {
                get
                {
                    return this.TelaField;
                }
                set
                {
                    if ((string.Equals(this.TelaField, value, StringComparison.Ordinal) != true))
                    {
                        this.TelaField = value;
                        this.OnPropertyChanged("Tela");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="D")]
            public string Rotulo
            {
                get
                {
                    return this.RotuloField;
                }
                set
                {
                    if ((string.Equals(this.RotuloField, value, StringComparison.Ordinal) != true))
                    {
                        this.RotuloField = value;
                        this.OnPropertyChanged("Rotulo");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="E")]
            public bool Obrigatorio
            {
                get
                {
                    return this.ObrigatorioField;
                }
                set
                {
                    if ((this.ObrigatorioField.Equals(value) == false))
                    {
                        this.ObrigatorioField = value;
                        this.OnPropertyChanged("Obrigatorio");
                    }
                }
            }

            #region Cópia / Clonagem
            /// <summary>
            /// Copies every field, IdTag included, so a clone keeps the source's IdTag until
            /// PropagaId on its new owner overwrites it.
            /// </summary>
            public static void Copia(Associacao origem, Associacao destino)
            {
                destino.Id = origem.Id;
                destino.IdTag = origem.IdTag;
                destino.Tela = origem.Tela;
                destino.Rotulo = origem.Rotulo;
                destino.Obrigatorio = origem.Obrigatorio;
            }

            public Associacao Clona()
            {
                var clone = new Associacao();
                Associacao.Copia(this, clone);
                return clone;
            }
            #endregion Cópia / Clonagem
        }
    }
}
