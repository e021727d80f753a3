/*
 * Represents a half-month period by year, month and half number, where 1 covers days 1-15 and 2
 * covers the rest. A setter raises PropertyChanged only when the value actually changes, both for
 * the property itself and for each computed property that depends on it. The seven-digit text from
 * ToString is the format the string constructor parses. Through ToInteger, that same text is also
 * the key for every comparison. Dates are derived on demand from the three fields, so an unset
 * instance holds zeros until they are assigned.
 */
using RENRAVO.Infra.TypeExtension;
using System;
using System.ComponentModel;
using System.Text;

namespace Domain.type
{
    public class Quinzena : INotifyPropertyChanged
    {
        #region Eventos

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Propriedades Privadas

        /// <summary>
        /// A value of zero in all three fields marks an unset or unparsable period.
        /// </summary>
        private int _ano;
        private int _mes;
        private int _numero;

        #endregion

        #region Propriedades Públicas

        public int Ano
        {
            get { return _ano; }
            set 
            {
                // An equal assignment returns early, so bindings receive no notifications for
                // values that did not change.
                if (_ano == value)
                    return;
                _ano = value; 
                OnPropertyChanged("Descricao");
                OnPropertyChanged("DataInicial");
                OnPropertyChanged("DataFinal");
                OnPropertyChanged("Ano");
            }
        }

        public int Mes
        {
            get { return _mes; }
            set 
            {
                if (_mes == value)
                    return;
                _mes = value; 
                OnPropertyChanged("NomeDoMes");
                OnPropertyChanged("Descricao");
                OnPropertyChanged("DataInicial");
                OnPropertyChanged("DataFinal");
                OnPropertyChanged("Mes");
            }
        }

        public int Numero
        {
            get { return _numero; }
            set 
            {
                if (_numero == value)
                    return;
                _numero = value; 
                OnPropertyChanged("NomeDaQuinzena");
                OnPropertyChanged("Descricao");
                OnPropertyChanged("DataInicial");
                OnPropertyChanged("DataFinal");
                OnPropertyChanged("Numero");
            }
        }

        /// <summary>
        /// Parses the ToString digits back as an int. Because year, month and half have fixed
        /// widths, numeric order follows time order: Ano 1234, Mes 5, Numero 2 gives 1234052, which
        /// is below 1234061.
        /// </summary>
        public int ToInteger
        {
            get
            {
                return Convert.ToInt32(this.ToString());
            }
        }

        public string NomeDaQuinzena
        {
            get
            {
                if (Numero == 1)
                    return "Primeira Quinzena";
                if (Numero == 2)
                    return "Segunda Quinzena";
                // Any Numero other than 1 or 2 gives an empty name.
                return string.Empty;
            }
        }

        public string NomeDoMes
        {
            get
            {
                if (Mes == 01)
                    return "Jan";
                if (Mes == 02)
                    return "Fev";
                if (Mes == 03)
                    return "Mar";
                if (Mes == 04)
                    return "Abr";
                if (Mes == 05)
                    return "Mai";
                if (Mes == 06)
                    return "Jun";
                if (Mes == 07)
                    return "Jul";
                if (Mes == 08)
                    return "Ago";
                if (Mes == 09)
                    return "Set";
                if (Mes == 10)
                    return "Out";
                if (Mes == 11)
                    return "Nov";
                if (Mes == 12)
                    return "Dez";
                return string.Empty;
            }
        }

        public string Descricao
        {
            // An out-of-range month or half number leaves that part of the text empty.
            get { return string.Format("{0}/{1} - {2}", this.NomeDoMes, this.Ano, this.NomeDaQuinzena); }
        }

        public DateTime DataInicial
        {
            get
            {
                // Any Numero other than 1, including 0, starts on day 16.
                int dia = Numero == 1 ? 1 : 16;
                // new DateTime throws if Mes is outside 1-12 or Ano is 0, so this throws on a
                // default instance.
                return new DateTime(Ano, Mes, dia);
            }
        }

        public DateTime DataFinal
        {
            get
            {
                // The first half ends on day 15. Any other Numero ends on whatever
                // MyDate.UltimoDiaDoMes returns for this month and year.
                return Numero == 1 ? new DateTime(Ano, Mes, 15) : MyDate.UltimoDiaDoMes(Mes, Ano);
            }
        }

        #endregion

        #region Construtores

        public Quinzena()
        {
        }

        public Quinzena(int ano, int mes, int numero)
        {
            this.Ano = ano;
            this.Mes = mes;
            this.Numero = numero;
        }

        public Quinzena(string quinzenaAsString)
        {
            try
            {
                // Expects the ToString layout: a four-digit year, a two-digit month and a
                // one-digit half. Any failure, including null or input that is too short, lands in
                // the catch.
                this.Ano = Convert.ToInt32(quinzenaAsString.Substring(0, 4));
                this.Mes = Convert.ToInt32(quinzenaAsString.Substring(4, 2));
                this.Numero = Convert.ToInt32(quinzenaAsString.Substring(6, 1));
            }
            catch
            {
                // All three fields are reset, even those that were already parsed before the
                // failure.
                this.Ano = 0;
                this.Mes = 0;
                this.Numero = 0;
            }
        }

        public Quinzena(DateTime data)
        {
            try
            {
                Ano = data.Year;
                Mes = data.Month;
                // Days 16 onward fall in the second half.
                Numero = data.Day > 15 ? 2 : 1;
            }
            catch
            {
                Ano = 0;
                Mes = 0;
                Numero = 0;
            }
        }

        public override string ToString()
        {
            // Zero-padding to widths 4, 2 and 1 keeps the text reparsable by the string
            // constructor and comparable as a number.
            return string.Format("{0}{1}{2}", Ano.ToString("0000"), Mes.ToString("00"), Numero.ToString("0"));
        }

        #endregion

        #region Métodos de Classe
        /// <summary>
        /// The copy goes through the setters, so destino raises change notifications for each field
        /// that differs.
        /// </summary>
        public static void Copia(Quinzena origem, Quinzena destino)
        {
            destino.Ano = origem.Ano;
            destino.Mes = origem.Mes;
            destino.Numero = origem.Numero;
        }

        public Quinzena Clona()
        {
            // The clone starts with no PropertyChanged subscribers.
            Quinzena clone = new Quinzena();
            Quinzena.Copia(this, clone);
            return clone;
        }

        public void Valida()
        {
            // Collects every failed check and throws one Exception that lists them line by line.
            // It returns normally when all checks pass.
            var mensagens = new StringBuilder();
            // The upper bound moves with the current year, so any future year fails.
            if (this.Ano < 1900 || this.Ano > DateTime.Today.Year)
                mensagens.AppendLine("Ano incorreto!");
            if (this.Mes < 1 || this.Mes > 12)
                mensagens.AppendLine("Mês incorreto!");
            if(this.Numero < 1 || this.Numero > 2)
                mensagens.AppendLine("Número da quinzena incorreto!");
            if(mensagens.Length>0)
                throw new Exception(mensagens.ToString());
        }

        public bool IgualA(Quinzena outraQuinzena)
        {
            // A null argument is never equal.
            return outraQuinzena != null && this.ToInteger == outraQuinzena.ToInteger;
        }

        public bool MaiorQue(Quinzena outraQuinzena)
        {
            // A null argument counts as smaller, so the result is true.
            return outraQuinzena == null || this.ToInteger > outraQuinzena.ToInteger;
        }

        public bool MaiorOuIgualA(Quinzena outraQuinzena)
        {
            // With a null argument, MaiorQue already returns true.
            return this.MaiorQue(outraQuinzena) || this.IgualA(outraQuinzena);
        }

        public void AdicionaQuinzena(int numeroDeQuinzenas)
        {
            // Moves forward one half at a time, and a zero or negative count changes nothing. From
            // month 12, half 2, one step gives month 1, half 1 of the next year.
            for (int i = 1; i <= numeroDeQuinzenas; i++)
            {
                if (this.Numero < 2)
                    this.Numero = Numero + 1;
                else if (this.Mes < 12)
                {
                    this.Numero = 1;
                    this.Mes = Mes + 1;
                }
                else
                {
                    this.Numero = 1;
                    this.Mes = 1;
                    this.Ano = Ano + 1;
                }
            }
        }
        #endregion

        #region Membros de INotifyPropertyChanged

        /// <summary>
        /// The delegate is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot leave it null.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
