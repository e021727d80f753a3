/*
 * Holds a year range (AnoInicial and AnoFinal) with display text, status and a checked flag, and
 * calls OnPropertyChanged from BusinessObjectBase when a property changes. Valida checks the years
 * against a format string and reports every failure in one exception. Clone and Copy move all
 * eight properties onto another instance through the setters, so the target raises its own
 * notifications.
 */
using System;
using System.Text;

namespace Domain.bo
{
    public class AnoAgricolaBO : BusinessObjectBase
    {
        #region Atributos privados

        private int _id;
        private byte[] _timeStamp;
        private int _anoInicial;
        private int _anoFinal;
        private bool _ativo;
        private string _anoFormatado;
        private string _situacao;
        private bool _isChecked;

        #endregion

        #region Propriedades publicas

        public int Id
        {
            get { return _id; }
            set
            {
                // Returning early on an equal value means OnPropertyChanged fires only on a real
                // change; the same guard is used in every setter here except TimeStamp.
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                // There is no equality check here, so assigning the same array again still raises
                // the notification.
                _timeStamp = value; OnPropertyChanged("TimeStamp");
            }
        }

        public int AnoInicial
        {
            get { return _anoInicial; }
            set
            {
                if (_anoInicial == value)
                    return;
                _anoInicial = value;
                OnPropertyChanged("AnoInicial");
            }
        }

        public int AnoFinal
        {
            get { return _anoFinal; }
            set
            {
                if (_anoFinal == value)
                    return;
                _anoFinal = value;
                OnPropertyChanged("AnoFinal");
            }
        }

        public bool Ativo
        {
            get { return _ativo; }
            set
            {
                if (_ativo == value)
                    return;
                _ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        public string AnoFormatado
        {
            get { return _anoFormatado; }
            set
            {
                // This is the static object.Equals, which compares string contents and accepts
                // null on either side.
                if (Equals(_anoFormatado, value))
                    return;
                _anoFormatado = value;
                OnPropertyChanged("AnoFormatado");
            }
        }

        public string Situacao
        {
            get { return _situacao; }
            set
            {
                if (Equals(_situacao, value))
                    return;
                _situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Messages are collected in a buffer and thrown together as one Exception, so the caller
        /// sees every problem at once. AnoFinal is checked only when the format is exactly
        /// "aaaa/aaaa"; any other format ignores it.
        /// </summary>
        public void Valida(string formatoDoAno)
        {
            StringBuilder buffer = new StringBuilder();

            if (this.AnoInicial == 0)
                buffer.AppendLine("Ano não informado!");

            // A zero AnoInicial is also below 1000, so it produces this message and the one above:
            // 0 gives two lines, while 999 gives only this one.
            if (this.AnoInicial < 1000 || this.AnoInicial > 9999)
                buffer.AppendLine("O ano deve possuir 4 dígitos!");

            if(formatoDoAno == "aaaa/aaaa" && this.AnoFinal == 0)
                buffer.AppendLine("Ano final não informado!");

            if (formatoDoAno == "aaaa/aaaa")
            {
                if ((this.AnoFinal < 1000 || this.AnoFinal > 9999))
                    buffer.AppendLine("O ano final deve possuir 4 dígitos!");
            }

            // Success returns nothing; the absence of an exception is the only sign that the
            // values passed.
            if (buffer.Length > 0)
                throw new Exception(buffer.ToString());
        }

        #endregion

        #region Copy

        public AnoAgricolaBO Clone()
        {
            AnoAgricolaBO ano = new AnoAgricolaBO();

            Copy(this, ano);

            return ano;
        }

        public static void Copy(AnoAgricolaBO ano1, AnoAgricolaBO ano2)
        {
            ano2.Id = ano1.Id;
            // Only the array reference is assigned, so both objects share the same byte array
            // afterwards.
            ano2.TimeStamp = ano1.TimeStamp;
            ano2.AnoInicial = ano1.AnoInicial;
            ano2.AnoFinal = ano1.AnoFinal;
            ano2.AnoFormatado = ano1.AnoFormatado;
            ano2.Ativo = ano1.Ativo;
            ano2.Situacao = ano1.Situacao;
            ano2.IsChecked = ano1.IsChecked;
        }

        #endregion
    }
}
