/*
 * Holds one receipt record on top of BasicBO, which supplies the repositorio field and
 * OnPropertyChanged used here. Each scalar setter ignores a value equal to the current one;
 * otherwise it stores the value and reports the property name. IdCliente also clears the cached
 * client and announces Cliente, so the Cliente getter reloads it from
 * repositorio.ClientesFornecedores on its next read. Cliente needs the IRepositorio constructor or
 * a repositorio set elsewhere. The class has no save method, so persisting is left to callers.
 */
using System;
using Domain.interfaces;

namespace Domain.bo
{
    public class RecebimentoDeTituloBO : BasicBO
    {
        private int m_IdContaAReceber;
        public int IdContaAReceber
        {
            get { return m_IdContaAReceber; }
            set
            {
                if (m_IdContaAReceber == value)
                    return;

                m_IdContaAReceber = value;
                OnPropertyChanged("IdContaAReceber");
            }
        }

        private DateTime m_DataRecebimento;
        public DateTime DataRecebimento
        {
            get { return m_DataRecebimento; }
            set
            {
                if (m_DataRecebimento == value)
                    return;

                m_DataRecebimento = value;
                OnPropertyChanged("DataRecebimento");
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
                // Lifted nullable equality: null == null skips the assignment, while a change
                // between null and a value notifies.
                if (m_IdContaCorrente == value)
                    return;

                m_IdContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

        private string m_NumeroDocumento;
        public string NumeroDocumento
        {
            get { return m_NumeroDocumento; }
            set
            {
                // String == compares content, so null and "" are different values here.
                if (m_NumeroDocumento == value)
                    return;

                m_NumeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        private string m_NumeroDoCheque;
        public string NumeroDoCheque
        {
            get { return m_NumeroDoCheque; }
            set
            {
                if (m_NumeroDoCheque == value)
                    return;

                m_NumeroDoCheque = value;
                OnPropertyChanged("NumeroDoCheque");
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

        private int m_IdCliente;
        public int IdCliente
        {
            get { return m_IdCliente; }
            set
            {
                // Returns early for the same Id, so the loaded client stays cached.
                if (m_IdCliente == value)
                    return;

                m_IdCliente = value;
                // Dropping the cache makes Cliente query again for the new Id. Announcing Cliente
                // before IdCliente tells listeners that the derived property changed, even though
                // it has no setter. For example, changing from 7 to 12 discards the client for 7,
                // and the next read of Cliente looks up 12.
                cliente = null;
                OnPropertyChanged("Cliente");
                OnPropertyChanged("IdCliente");
            }
        }

        private decimal m_ValorPrincipal;
        public decimal ValorPrincipal
        {
            get { return m_ValorPrincipal; }
            set
            {
                // Decimal == ignores scale, so 2.50m after 2.5m is skipped and the old scale is
                // kept. The same holds for every decimal property below.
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

        private decimal m_ValorRecebido;
        public decimal ValorRecebido
        {
            get { return m_ValorRecebido; }
            set
            {
                if (m_ValorRecebido == value)
                    return;

                m_ValorRecebido = value;
                OnPropertyChanged("ValorRecebido");
            }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        private decimal m_CoeficienteDeRetencao;
        public decimal CoeficienteDeRetencao
        {
            get { return m_CoeficienteDeRetencao; }
            set
            {
                if (m_CoeficienteDeRetencao == value)
                    return;

                m_CoeficienteDeRetencao = value;
                OnPropertyChanged("CoeficienteDeRetencao");
            }
        }

        /// <summary>
        /// Cache for the Cliente getter, cleared whenever IdCliente changes.
        /// </summary>
        private ClienteFornecedorBO cliente;
        public ClienteFornecedorBO Cliente
        {
            get
            {
                if (cliente != null)
                    return cliente;

                // The client is looked up in ClientesFornecedores by IdCliente. Without a
                // repositorio this line throws NullReferenceException.
                cliente = repositorio.ClientesFornecedores.ConsultaClienteFornecedor(IdCliente);

                // A failed lookup throws rather than returning null. Nothing is cached, so each
                // later read repeats the query.
                if (cliente == null)
                    throw new Exception("Cliente não encontrado!");

                return cliente;
            }
        }

        /// <summary>
        /// Leaves repositorio unset. The plain properties work, but reading Cliente fails until a
        /// repository is available.
        /// </summary>
        public RecebimentoDeTituloBO()
        {
        }

        public RecebimentoDeTituloBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }
    }
}
