/*
 * Holds one payment record on top of BasicBO, which supplies the Id, the repositorio field and
 * OnPropertyChanged used here. Scalar properties keep values behind setters that skip unchanged
 * assignments. IdFornecedor also drops the cached supplier so that Fornecedor loads it again. Two
 * read-only properties load related data from repositorio on first read and cache it in fields.
 * Salva hands the object to the repository's payment store and commits only when asked. The
 * lookups and Salva need a repositorio, which the IRepositorio constructor sets.
 */
using System;
using System.Collections.Generic;
using Domain.interfaces;

namespace Domain.bo
{
    public class PagamentoDeTituloBO : BasicBO
    {
        private int m_IdContaAPagar;
        public int IdContaAPagar
        {
            get { return m_IdContaAPagar; }
            set
            {
                if (m_IdContaAPagar == value)
                    return;

                m_IdContaAPagar = value;
                OnPropertyChanged("IdContaAPagar");
            }
        }

        private DateTime m_DataPagamento;
        public DateTime DataPagamento
        {
            get { return m_DataPagamento; }
            set
            {
                if (m_DataPagamento == value)
                    return;

                m_DataPagamento = value;
                OnPropertyChanged("DataPagamento");
            }
        }

        private DateTime m_DataVencimento;
        public DateTime DataVencimento
        {
            get { return m_DataVencimento; }
            set
            {
                if (m_DataVencimento == value)
                    return;

                m_DataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        private int? m_IdContaCorrente;
        public int? IdContaCorrente
        {
            get { return m_IdContaCorrente; }
            set
            {
                // Lifted nullable equality: null == null skips the assignment, while null against
                // a value, or the reverse, counts as a change and notifies.
                if (m_IdContaCorrente == value)
                    return;

                m_IdContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

        private string m_FormaPagamento;
        public string FormaPagamento
        {
            get { return m_FormaPagamento; }
            set
            {
                // String == compares content, so null and "" differ here.
                if (m_FormaPagamento == value)
                    return;

                m_FormaPagamento = value;
                OnPropertyChanged("FormaPagamento");
            }
        }

        private string m_NumeroDocumento;
        public string NumeroDocumento
        {
            get { return m_NumeroDocumento; }
            set
            {
                if (m_NumeroDocumento == value)
                    return;

                m_NumeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        private string m_NumeroCheque;
        public string NumeroCheque
        {
            get { return m_NumeroCheque; }
            set
            {
                if (m_NumeroCheque == value)
                    return;

                m_NumeroCheque = value;
                OnPropertyChanged("NumeroCheque");
            }
        }

        private string m_NumeroComprovante;
        public string NumeroComprovante
        {
            get { return m_NumeroComprovante; }
            set
            {
                if (m_NumeroComprovante == value)
                    return;

                m_NumeroComprovante = value;
                OnPropertyChanged("NumeroComprovante");
            }
        }

        private string m_NumeroParcela;
        public string NumeroParcela
        {
            get { return m_NumeroParcela; }
            set
            {
                if (m_NumeroParcela == value)
                    return;

                m_NumeroParcela = value;
                OnPropertyChanged("NumeroParcela");
            }
        }

        private int? m_IdMovimentacaoFinanceira;
        public int? IdMovimentacaoFinanceira
        {
            get { return m_IdMovimentacaoFinanceira; }
            set
            {
                if (m_IdMovimentacaoFinanceira == value)
                    return;

                m_IdMovimentacaoFinanceira = value;
                OnPropertyChanged("IdMovimentacaoFinanceira");
            }
        }

        private int? m_IdAdiantamento;
        public int? IdAdiantamento
        {
            get { return m_IdAdiantamento; }
            set
            {
                if (m_IdAdiantamento == value)
                    return;

                m_IdAdiantamento = value;
                OnPropertyChanged("IdAdiantamento");
            }
        }

        private int m_IdFornecedor;
        public int IdFornecedor
        {
            get { return m_IdFornecedor; }
            set
            {
                // Returns before touching the cache when the Id is unchanged, so re-assigning the
                // same supplier keeps the loaded object.
                if (m_IdFornecedor == value)
                    return;

                m_IdFornecedor = value;
                // Clearing the cache makes the Fornecedor getter query again for the new Id.
                // Announcing Fornecedor as well tells listeners that the derived value changed,
                // even though it has no setter. For example, going from 4 to 9 drops the supplier
                // loaded for 4, and the next read of Fornecedor looks up 9.
                fornecedor = null;
                OnPropertyChanged("Fornecedor");
                OnPropertyChanged("IdFornecedor");
            }
        }

        private decimal m_ValorPrincipal;
        public decimal ValorPrincipal
        {
            get { return m_ValorPrincipal; }
            set
            {
                // Decimal == ignores scale: after 5.0m, assigning 5.00m is skipped and the stored
                // value keeps one decimal place.
                if (m_ValorPrincipal == value)
                    return;

                m_ValorPrincipal = value;
                OnPropertyChanged("ValorPrincipal");
            }
        }

        private decimal m_ValorDosJuros;
        public decimal ValorDosJuros
        {
            get { return m_ValorDosJuros; }
            set
            {
                if (m_ValorDosJuros == value)
                    return;

                m_ValorDosJuros = value;
                OnPropertyChanged("ValorDosJuros");
            }
        }

        private decimal m_ValorDaMulta;
        public decimal ValorDaMulta
        {
            get { return m_ValorDaMulta; }
            set
            {
                if (m_ValorDaMulta == value)
                    return;

                m_ValorDaMulta = value;
                OnPropertyChanged("ValorDaMulta");
            }
        }

        private decimal m_ValorDeOutrosAcrescimos;
        public decimal ValorDeOutrosAcrescimos
        {
            get { return m_ValorDeOutrosAcrescimos; }
            set
            {
                if (m_ValorDeOutrosAcrescimos == value)
                    return;

                m_ValorDeOutrosAcrescimos = value;
                OnPropertyChanged("ValorDeOutrosAcrescimos");
            }
        }

        private decimal m_ValorDaVariacaoCambial;
        public decimal ValorDaVariacaoCambial
        {
            get { return m_ValorDaVariacaoCambial; }
            set
            {
                if (m_ValorDaVariacaoCambial == value)
                    return;

                m_ValorDaVariacaoCambial = value;
                OnPropertyChanged("ValorDaVariacaoCambial");
            }
        }

        private decimal m_ValorDosDescontos;
        public decimal ValorDosDescontos
        {
            get { return m_ValorDosDescontos; }
            set
            {
                if (m_ValorDosDescontos == value)
                    return;

                m_ValorDosDescontos = value;
                OnPropertyChanged("ValorDosDescontos");
            }
        }

        private decimal m_ValorPago;
        public decimal ValorPago
        {
            get { return m_ValorPago; }
            set
            {
                if (m_ValorPago == value)
                    return;

                m_ValorPago = value;
                OnPropertyChanged("ValorPago");
            }
        }

        private decimal m_ValorBaixaProvisaoJuros;
        public decimal ValorBaixaProvisaoJuros
        {
            get { return m_ValorBaixaProvisaoJuros; }
            set
            {
                if (m_ValorBaixaProvisaoJuros == value)
                    return;

                m_ValorBaixaProvisaoJuros = value;
                OnPropertyChanged("ValorBaixaProvisaoJuros");
            }
        }

        private int? m_IdNotificacao;
        public int? IdNotificacao
        {
            get { return m_IdNotificacao; }
            set
            {
                if (m_IdNotificacao == value)
                    return;

                m_IdNotificacao = value;
                OnPropertyChanged("IdNotificacao");
            }
        }

        private int? m_IdContratoDeFinanciamento;
        public int? IdContratoDeFinanciamento
        {
            get { return m_IdContratoDeFinanciamento; }
            set
            {
                if (m_IdContratoDeFinanciamento == value)
                    return;

                m_IdContratoDeFinanciamento = value;
                OnPropertyChanged("IdContratoDeFinanciamento");
            }
        }
        
        /// <summary>
        /// Null means not loaded yet; the getter fills it on first use.
        /// </summary>
        private List<int> numerosDosDocumentosDeOrigem;
        public List<int> NumerosDosDocumentosDeOrigem
        {
            get
            {
                if (numerosDosDocumentosDeOrigem != null)
                    return numerosDosDocumentosDeOrigem;

                // Without a repository the getter returns a new empty list and does not cache it.
                // A later read, once repositorio is set, still queries, and items added to the
                // empty list are not kept.
                if (repositorio == null)
                    return new List<int>();

                // Queries by the inherited Id and keeps the result. Nothing in this class clears
                // it, so later reads return the list loaded for the Id at first load. If the query
                // returns null, the next read queries again.
                numerosDosDocumentosDeOrigem = repositorio.PagamentosDeTitulos.ListaNumerosDosDocumentosDeOrigem(Id);

                return numerosDosDocumentosDeOrigem;
            }
        }

        /// <summary>
        /// Cache for the Fornecedor getter, cleared by the IdFornecedor setter whenever that Id
        /// changes.
        /// </summary>
        private ClienteFornecedorBO fornecedor;
        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                if(fornecedor != null)
                    return fornecedor;

                // Unlike NumerosDosDocumentosDeOrigem, this has no repositorio check, so reading
                // Fornecedor on an instance without a repository throws NullReferenceException
                // here.
                fornecedor = repositorio.ClientesFornecedores.ConsultaClienteFornecedor(IdFornecedor);

                // A failed lookup throws instead of returning null. Nothing is cached in that
                // case, so each later read repeats the query.
                if(fornecedor == null)
                    throw new Exception("Fornecedor não encontrado!");

                return fornecedor;
            }
        }

        /// <summary>
        /// Leaves repositorio unset. The plain properties still work, NumerosDosDocumentosDeOrigem
        /// returns an empty list, and Fornecedor and Salva fail until a repository is available.
        /// </summary>
        public PagamentoDeTituloBO()
        {
        }

        public PagamentoDeTituloBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// Passes this object to PagamentosDeTitulos.SalvaPagamento, then calls SubmitChanges only
        /// when submitChanges is true. A caller can save several payments with false and commit
        /// them all with one final call. With false, nothing here commits, so the commit is left to
        /// the caller.
        /// </summary>
        public void Salva(bool submitChanges)
        {
            repositorio.PagamentosDeTitulos.SalvaPagamento(this);

            if (submitChanges)
                repositorio.SubmitChanges();
        }
    }
}
