/*
 * Carries the data of a notification record: company, supplier, total value, payment and sending
 * dates, payment method, an optional receipt template Id, an e-mail address and a text. The class
 * has no behaviour of its own beyond change reporting. Every setter except TimeStamp ignores an
 * assignment equal to the current value; otherwise it stores the value and passes the property
 * name to OnPropertyChanged.
 */
using System;

namespace Domain.bo
{
    public class NotificacaoDePagamentoBO : BusinessObjectBase
    {
        private int m_Id;

        public int Id
        {
            get { return m_Id; }
            set
            {
                if (m_Id == value)
                    return;

                m_Id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] m_TimeStamp;

        public byte[] TimeStamp
        {
            get { return m_TimeStamp; }
            set
            {
                // No equality guard here, so every assignment calls OnPropertyChanged, even the
                // same array again.
                m_TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private int m_IdEmpresa;

        public int IdEmpresa
        {
            get { return m_IdEmpresa; }
            set
            {
                if (m_IdEmpresa == value)
                    return;

                m_IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        private int m_IdFornecedor;

        public int IdFornecedor
        {
            get { return m_IdFornecedor; }
            set
            {
                if (m_IdFornecedor == value)
                    return;

                m_IdFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        private decimal m_ValorTotal;

        public decimal ValorTotal
        {
            get { return m_ValorTotal; }
            set
            {
                // Decimal == ignores scale, so 10.0m and 10.00m are equal. Assigning 10.00m after
                // 10.0m is skipped, and the stored value keeps the old scale.
                if (m_ValorTotal == value)
                    return;

                m_ValorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        private DateTime m_DataDoPagamento;

        public DateTime DataDoPagamento
        {
            get { return m_DataDoPagamento; }
            set
            {
                // DateTime == compares ticks only and ignores Kind. The same clock time marked Utc
                // and Local therefore counts as unchanged and raises no notification.
                if (m_DataDoPagamento == value)
                    return;

                m_DataDoPagamento = value;
                OnPropertyChanged("DataDoPagamento");
            }
        }

        private DateTime m_DataDoEnvio;

        public DateTime DataDoEnvio
        {
            get { return m_DataDoEnvio; }
            set
            {
                if (m_DataDoEnvio == value)
                    return;

                m_DataDoEnvio = value;
                OnPropertyChanged("DataDoEnvio");
            }
        }

        private string m_FormaDePagamento;

        public string FormaDePagamento
        {
            get { return m_FormaDePagamento; }
            set
            {
                if (m_FormaDePagamento == value)
                    return;

                m_FormaDePagamento = value;
                OnPropertyChanged("FormaDePagamento");
            }
        }

        private int? m_IdModeloDoRecibo;

        public int? IdModeloDoRecibo
        {
            get { return m_IdModeloDoRecibo; }
            set
            {
                // Nullable comparison: null == null is true, so clearing an already empty value is
                // skipped. null against 3 is false, so setting or clearing a value notifies.
                if (m_IdModeloDoRecibo == value)
                    return;

                m_IdModeloDoRecibo = value;
                OnPropertyChanged("IdModeloDoRecibo");
            }
        }

        private string m_Email;

        public string Email
        {
            get { return m_Email; }
            set
            {
                // String == compares content, so null and "" differ and a change between them
                // notifies.
                if (m_Email == value)
                    return;

                m_Email = value;
                OnPropertyChanged("Email");
            }
        }

        private string m_Texto;

        public string Texto
        {
            get { return m_Texto; }
            set
            {
                if (m_Texto == value)
                    return;

                m_Texto = value;
                OnPropertyChanged("Texto");
            }
        }
    }
}
