/*
 * Holds a FaixaDePrazoDePagamentoBO: a ValorLimite and an ordered list of Prazo entries, each with
 * a parcel number, a percentage and a count of days. Valida checks the limit and each Prazo, then
 * requires the percentages to add up to exactly 100 and the days to rise strictly in list order.
 * It throws one Exception that joins all the messages. Copy and Clone duplicate the object with
 * new Prazo instances, and setters notify through the base OnPropertyChanged only when the value
 * changes, except TimeStamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// The contract and member names given here are what DataContractSerializer writes. Editing
    /// them changes the serialized format, while renaming a property alone does not.
    /// </summary>
    [DataContract(Name = "DC036")]
    public class FaixaDePrazoDePagamentoBO : BusinessObjectBase
    {
        #region Campos

        private int m_Id;
        private byte[] m_TimeStamp;
        private decimal m_ValorLimite;
        private List<Prazo> m_Prazos;
        #endregion
    	#region Getter and Setter do Pai/Mae

        [DataMember(Name = "A")]
        public int Id
        {
            get { return m_Id; }
            set
            {
                if (m_Id != value)
                {
                    m_Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        [DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return m_TimeStamp; }
            set
            {
                m_TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }


        [DataMember(Name = "C")]
        public decimal ValorLimite
        {
            get { return m_ValorLimite; }
            set
            {
                if (m_ValorLimite != value)
                {
                    m_ValorLimite = value;
                    OnPropertyChanged("ValorLimite");
                }
            }
        }


        [DataMember(Name = "D")]
        public List<Prazo> Prazos
        {
            get { return m_Prazos; }
            set
            {
                // This compares list references, so adding or removing items on the current list
                // raises no notification.
                if (m_Prazos != value)
                {
                    m_Prazos = value;
                    OnPropertyChanged("Prazos");
                }
            }
        }
        #endregion
        #region Metodos

        /// <summary>
        /// Collects all messages and throws once, except when the list is empty, which throws at
        /// once.
        /// </summary>
        public void Valida()
        {
            StringBuilder message = new StringBuilder();
            if (this.ValorLimite <= 0)
            {
                message.AppendLine("Valor limite inválido ou não informado!");
            }
            // An empty list stops validation at once, and the thrown message also includes the
            // ValorLimite line if that check failed. A null Prazos makes Any throw instead.
            if (!this.Prazos.Any())
            {
                message.AppendLine("Nenhum prazo informado!");
                throw new Exception(message.ToString());
            }
            foreach (Prazo p in this.Prazos)
            {
                try
                {
                    p.Valida();
                }
                catch (Exception e)
                {
                    // Prazo messages already end in a newline, so AppendLine adds a blank line
                    // after each one.
                    message.AppendLine(e.Message);
                }
            }
            // This is an exact decimal comparison with no tolerance: 33.33 + 33.33 + 33.34 passes,
            // while three entries of 33.33 sum to 99.99 and fail.
            var percentual = this.Prazos.Sum(p => p.Percentagem);
            if (percentual != 100)
            {
                message.AppendLine("Soma das percentagens diferente de 100%");
            }
            // dias starts at 0, so the first Prazo needs at least 1 day and each later one must
            // exceed the one before it. For example, 30, 60, 90 passes, while 30, 30 or 60, 30
            // fails. The order checked is the list order, not NumeroDaParcela.
            int dias = 0;
            foreach (Prazo p in this.Prazos)
            {
                if (p.DiasDePrazo <= dias)
                {
                    message.AppendLine("Dias de prazo incoerentes entre parcelas!");
                    // Stops at the first out-of-order pair, so this message appears at most once.
                    break;
                }
                dias = p.DiasDePrazo;
            }
            if (message.Length > 0)
            {
                throw new Exception(message.ToString());
            }
        }

        /// <summary>
        /// Builds a new list of cloned Prazo objects, so editing the copy's entries leaves origem's
        /// untouched. TimeStamp is shared by reference, and origem.Prazos must not be null.
        /// </summary>
        public static void Copy(FaixaDePrazoDePagamentoBO origem, FaixaDePrazoDePagamentoBO destino)
        {
            destino.Id = origem.Id;
            destino.TimeStamp = origem.TimeStamp;
            destino.ValorLimite = origem.ValorLimite;
            destino.Prazos = new List<Prazo>();
            foreach (Prazo p in origem.Prazos)
            {
                destino.Prazos.Add(p.Clone());
            }
        }

        public FaixaDePrazoDePagamentoBO Clone()
        {
            FaixaDePrazoDePagamentoBO bo = new FaixaDePrazoDePagamentoBO();
            FaixaDePrazoDePagamentoBO.Copy(this, bo);
            return bo;
        }
        #endregion
        #region Construtores

        public FaixaDePrazoDePagamentoBO() : base() { }
        #endregion
        /// <summary>
        /// IdFaixa is copied but never checked. NumeroDaParcela only labels messages and is not
        /// checked for order or uniqueness.
        /// </summary>
        [DataContract(Name = "DC037")]
        public class Prazo : BusinessObjectBase
        {
            #region Campos

            private int m_Id;
            private int m_IdFaixa;
            private int m_NumeroDaParcela;
            private decimal m_Percentagem;
            private int m_DiasDePrazo;
            #endregion
	        #region Getter and Setter do Pai/Mae

            [DataMember(Name = "A")]
            public int Id
            {
                get { return m_Id; }
                set
                {
                    if (m_Id != value)
                    {
                        m_Id = value;
                        OnPropertyChanged("Id");
                    }
                }
            }

            [DataMember(Name = "B")]
            public int IdFaixa
            {
                get { return m_IdFaixa; }
                set
                {
                    if (m_IdFaixa != value)
                    {
                        m_IdFaixa = value;
                        OnPropertyChanged("IdFaixa");
                    }
                }
            }

            [DataMember(Name = "C")]
            public int NumeroDaParcela
            {
                get { return m_NumeroDaParcela; }
                set
                {
                    if (m_NumeroDaParcela != value)
                    {
                        m_NumeroDaParcela = value;
                        OnPropertyChanged("NumeroDaParcela");
                    }
                }
            }

            [DataMember(Name = "D")]
            public decimal Percentagem
            {
                get { return m_Percentagem; }
                set
                {
                    if (m_Percentagem != value)
                    {
                        m_Percentagem = value;
                        OnPropertyChanged("Percentagem");
                    }
                }
            }

            [DataMember(Name = "E")]
            public int DiasDePrazo
            {
                get { return m_DiasDePrazo; }
                set
                {
                    if (m_DiasDePrazo != value)
                    {
                        m_DiasDePrazo = value;
                        OnPropertyChanged("DiasDePrazo");
                    }
                }
            }
            #endregion

            #region Metodos

            /// <summary>
            /// Copies all five fields, so the clone keeps the source's Id and IdFaixa.
            /// </summary>
            public static void Copy(Prazo origem, Prazo destino)
            {
                destino.DiasDePrazo = origem.DiasDePrazo;
                destino.Id = origem.Id;
                destino.IdFaixa = origem.IdFaixa;
                destino.NumeroDaParcela = origem.NumeroDaParcela;
                destino.Percentagem = origem.Percentagem;
            }

            public Prazo Clone()
            {
                Prazo pbo = new Prazo();
                Copy(this, pbo);
                return pbo;
            }
            #endregion
            /// <summary>
            /// Only zero counts as missing here. A negative Percentagem is caught only if it makes
            /// the total differ from 100. A negative DiasDePrazo always fails the parent's
            /// ascending-days check, because days must climb from 0.
            /// </summary>
            public void Valida()
            {
                StringBuilder message = new StringBuilder();
                if (Percentagem == 0)
                {
                    message.AppendLine(string.Format("Percentagem da parcela {0} não informada!", this.NumeroDaParcela));
                }
                if (DiasDePrazo == 0)
                {
                    message.AppendLine(string.Format("Dias de prazo da parcela {0} não informado!", this.NumeroDaParcela));
                }
                if (message.Length > 0)
                {
                    throw new Exception(message.ToString());
                }
            }
            #region Construtores

            public Prazo() : base() { }
            #endregion
        }
    }
}
