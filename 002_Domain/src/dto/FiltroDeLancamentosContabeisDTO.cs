using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using Domain.selectable;

namespace Domain.dto
{
    /// <summary>
    /// Only the [DataMember] properties are serialized. The event and the backing fields are not
    /// part of the contract.
    /// </summary>
    [DataContract]
    public class FiltroDeLancamentosContabeisDTO : INotifyPropertyChanged
    {
        private DateTime dataInicial;
        private DateTime dataFinal;
        private Boolean hasDataInicial;
        private Boolean hasDataFinal;
        private SelectableList empresas;

        [DataMember]
        public DateTime DataInicial
        {
            get { return dataInicial; }
            set
            {
                // Alguns tablets (felizmente poucos) estão com o relógio adiantado, e isso causa uma confusão na tela onde o usuário vai em
                // ANALYTIC NAVIGATION -> LANÇAMENTOS CONTÁBEIS e a data inicial não aparece como esperado pois é deslocado pelo timezone
                // algo normal em datas com DateTime.Kind = UTC
                // Para contornar este problema, força SpecifyKind para datas de filtro pegando a parte da data (Date) como igual ao da data final 
                //(O filtro só tem precisão de dia).

                //Mas ao comparar datas esta propriedade não pode estra como UTC pois quebra a comparação quando estamos a leste de greenwich
                //então verifica se nem a data nem o horário estão iguais

                if (DateTime.Equals(dataInicial, value))
                    return;

                // The early return above uses DateTime.Equals, which compares ticks and ignores
                // Kind. A value that differs only in Kind therefore raises no event and keeps the
                // old Kind.
                dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataInicial");
            }
        }

        [DataMember]
        public DateTime DataFinal
        {
            get { return dataFinal; }
            set
            {
                if (DateTime.Equals(dataFinal, value))
                    return;
                // Same rule as DataInicial: equal ticks return early; otherwise the value is
                // stored as UTC and announced.
                dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataFinal");
            }
        }

        [DataMember]
        public Boolean HasDataInicial
        {
            get { return this.hasDataInicial; }
            set
            {
                if (hasDataInicial == value)
                    return;
                this.hasDataInicial = value;
                this.OnPropertyChanged("HasDataInicial");
            }
        }

        [DataMember]
        public Boolean HasDataFinal
        {
            get { return this.hasDataFinal; }
            set
            {
                if (hasDataFinal == value)
                    return;
                this.hasDataFinal = value;
                this.OnPropertyChanged("HasDataFinal");
            }
        }

        [DataMember]
        public SelectableList Empresas
        {
            get { return this.empresas; }
            set
            {
                if (empresas == value)
                    return;
                this.empresas = value;
                this.OnPropertyChanged("Empresas");
            }
        }

        /// <summary>
        /// Empresas must not be null here. Each item goes into a new SelectableItem, so changing
        /// the selection in the copy leaves this filter's list unchanged.
        /// </summary>
        public FiltroDeLancamentosContabeisDTO Clone()
        {
            FiltroDeLancamentosContabeisDTO clone = new FiltroDeLancamentosContabeisDTO();
            clone.DataFinal = this.DataFinal;
            clone.DataInicial = this.DataInicial;
            clone.HasDataFinal = this.HasDataFinal;
            clone.HasDataInicial = this.HasDataInicial;
            clone.Empresas = new SelectableList();
            foreach (var item in this.Empresas)
            {
                clone.Empresas.Add(new SelectableItem(item.Selected, item.Id, item.Caption, item.Tag));
            }
            return clone;
        }

        /// <summary>
        /// Collects every problem first, then throws one Exception with all the messages, one per
        /// line. Only the day is compared, so a same-day range with a later start time passes.
        /// Empresas must not be null, and an empty selection fails.
        /// </summary>
        public void Valida()
        {
            var msg = new StringBuilder();
            if (HasDataInicial && HasDataFinal && this.DataInicial.Date > this.DataFinal.Date)
                msg.AppendLine("Data inicial superior à final!");

            if (this.Empresas.SelectedIds().Count == 0)
                msg.AppendLine("Nenhuma empresa selecionada!");

            if (msg.Length > 0)
                throw new Exception(msg.ToString());
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the handler first means a subscriber removed after the null check cannot
            // cause a call on null.
            var handler = PropertyChanged;

            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
