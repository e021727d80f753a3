/*
 * Holds a reception-cost table for a stock item as a list of humidity bands, each with a cost per
 * tonne, exposed as a data contract for serialization. Setters raise change notifications only
 * when the value changes, except TimeStamp, which notifies on every assignment. Valida checks the
 * header fields and then asks each band to validate itself. It gathers every failure message into
 * one text and throws a single Exception if any rule failed.
 */
namespace Domain.bo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    
    
    /// <summary>
    /// The serialized names are the short contract and member names given in the attributes (DC075,
    /// and A to F), not the C# names. Renaming a property therefore keeps the serialized form,
    /// while editing a Name attribute changes it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DC075", Namespace="")]
    public class TabelaDeCustosDeRecepcaoBO : BusinessObjectBase
    {
        private int IdField;

        private byte[] TimeStampField;

        private int IdItemDeEstoqueField;

        private string NomeField;

        private bool AtivaField;

        private System.Collections.Generic.List<TabelaDeCustosDeRecepcaoBO.Faixa> FaixasField;
        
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
            // There is no equality check, so any assignment raises a notification, even one that
            // passes the same array. The array reference is stored, not its contents.
            set
            {
                this.TimeStampField = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="C")]
        public int IdItemDeEstoque
        {
            get
            {
                return this.IdItemDeEstoqueField;
            }
            set
            {
                if ((this.IdItemDeEstoqueField.Equals(value) == false))
                {
                    this.IdItemDeEstoqueField = value;
                    this.OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="D")]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="E")]
        public bool Ativa
        {
            get
            {
                return this.AtivaField;
            }
            set
            {
                if ((this.AtivaField.Equals(value) == false))
                {
                    this.AtivaField = value;
                    this.OnPropertyChanged("Ativa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="F")]
        public System.Collections.Generic.List<TabelaDeCustosDeRecepcaoBO.Faixa> Faixas
        {
            get
            {
                return this.FaixasField;
            }
            set
            {
                // Compared by reference: assigning an equal but distinct list still notifies, and
                // editing the list in place does not.
                if ((object.ReferenceEquals(this.FaixasField, value) != true))
                {
                    this.FaixasField = value;
                    this.OnPropertyChanged("Faixas");
                }
            }
        }

        #region  Validação
        /// <summary>
        /// Messages accumulate instead of stopping at the first failure. For example, an empty Nome
        /// together with IdItemDeEstoque 0 yields one Exception whose message has both lines. A
        /// Nome made only of spaces counts as empty. Faixas must be non-null, because it is
        /// iterated without a check.
        /// </summary>
        public void Valida()
        {
            var sb = new StringBuilder();

            if (this.Nome == null || this.Nome.Trim().Length == 0)
                sb.AppendLine("Nome da tabela inválido!");

            if (this.IdItemDeEstoque == 0)
                sb.AppendLine("Produto inválido!");

            foreach (var faixa in this.Faixas)
            {
                try
                {
                    faixa.Valida();
                }
                catch (Exception ex)
                {
                    // Append is enough here because Faixa.Valida builds its message with
                    // AppendLine, so each band's lines already end with a line break.
                    sb.Append(ex.Message);
                }
            }

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }
        #endregion  Validação

        [System.Runtime.Serialization.DataContractAttribute(Name="DC076", Namespace="")]
        public class Faixa : BusinessObjectBase
        {
            private int IdField;

            private decimal UmidadeField;

            private decimal CustoPorToneladaField;
            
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
            public decimal Umidade
            {
                get
                {
                    return this.UmidadeField;
                }
                set
                {
                    if ((this.UmidadeField.Equals(value) == false))
                    {
                        this.UmidadeField = value;
                        this.OnPropertyChanged("Umidade");
                    }
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute(Name="C")]
            public decimal CustoPorTonelada
            {
                get
                {
                    return this.CustoPorToneladaField;
                }
                set
                {
                    if ((this.CustoPorToneladaField.Equals(value) == false))
                    {
                        this.CustoPorToneladaField = value;
                        this.OnPropertyChanged("CustoPorTonelada");
                    }
                }
            }

            #region Validação
            public void Valida()
            {
                var sb = new StringBuilder();

                // Umidade must lie in (0, 100]: 0 and negative values fail, 100 passes, and 100.01
                // fails. The value is shown with at least one integer digit and two decimals, so
                // 0.5 appears as 0.50, using the current culture's decimal separator.
                if (!(this.Umidade > 0 && this.Umidade <= 100))
                    sb.AppendLine(string.Format("Umidade {0} inválida!", this.Umidade.ToString("#0.00")));

                // A cost of zero is accepted; only negative values are rejected, and both band
                // messages can appear together.
                if (this.CustoPorTonelada < 0)
                    sb.AppendLine(string.Format("Custo por tonelada {0} inválido!", this.CustoPorTonelada.ToString("#0.00")));

                if (sb.Length > 0)
                    throw new Exception(sb.ToString());
            }
            #endregion Validação
        }
    }
}
