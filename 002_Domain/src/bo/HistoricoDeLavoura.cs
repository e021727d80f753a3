/*
 * Carries one HistoricoDeLavoura record: summary fields plus a BindingList of Detalhe rows. The
 * summary's setters raise PropertyChanged only when the value really changes, using ordinal
 * comparison for strings and object.Equals for the nullable date. Detalhe rows are plain
 * auto-properties with no notification. No constructor is declared, so Detalhes is null until a
 * caller assigns a list.
 */
using System;
using System.ComponentModel;

namespace Domain.bo
{
    public class HistoricoDeLavoura : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain row with no change notification, so editing a row already in Detalhes raises no
        /// ListChanged; only adding, removing or replacing rows does. The date and the per-row
        /// amounts are nullable, while ValorTotal and ValorPorUnidadeDeArea default to 0. Nothing
        /// here derives one value from another.
        /// </summary>
        public class Detalhe
        {
            public bool IsGrupo { get; set; }
            public DateTime? Data { get; set; }
            public string Descricao { get; set; }
            public string Unidade { get; set; }
            public decimal? Dose { get; set; }
            public decimal? Quantidade { get; set; }
            public decimal? Area { get; set; }
            public decimal? ValorUnitario { get; set; }
            public decimal ValorTotal { get; set; }
            public decimal ValorPorUnidadeDeArea { get; set; }
            /// <summary>
            /// Serializers that honour IgnoreDataMember, such as DataContractSerializer and
            /// Json.NET, leave this property and the three below out of their output. After a round
            /// trip these come back as defaults.
            /// </summary>
            [System.Runtime.Serialization.IgnoreDataMember]
            public DateTime DataDaOperacao { get; set; }
            [System.Runtime.Serialization.IgnoreDataMember]
            public string Origem { get; set; }
            [System.Runtime.Serialization.IgnoreDataMember]
            public int? IdOrigem { get; set; }
            [System.Runtime.Serialization.IgnoreDataMember]
            public int IdItemDeEstoque { get; set; }
        }

        #region Propriedades

        public int IdLavoura
        {
            get { return m_IdLavoura; }
            set
            {
                if (m_IdLavoura == value)
                    return;
                m_IdLavoura = value;
                OnPropertyChanged("IdLavoura");
            }
        }
        int m_IdLavoura;
        
        public string AnoSafra
        {
            get { return m_AnoSafra; }
            set
            {
                if (string.Equals(m_AnoSafra, value, StringComparison.Ordinal))
                    return;
                m_AnoSafra = value;
                OnPropertyChanged("AnoSafra");
            }
        }
        string m_AnoSafra;

        public string FazendaTalhao
        {
            get { return m_FazendaTalhao; }
            set
            {
                if (string.Equals(m_FazendaTalhao, value, StringComparison.Ordinal))
                    return;
                m_FazendaTalhao = value;
                OnPropertyChanged("FazendaTalhao");
            }
        }
        string m_FazendaTalhao;

        public DateTime? DataMediaDePlantio
        {
            get { return m_DataMediaDePlantio; }
            set
            {
                // object.Equals on the boxed nullables treats null and null as equal. Unlike
                // DataDaAplicacao in FichaDeAplicacaoDeInsumos, the Kind is kept as given.
                if (Equals(m_DataMediaDePlantio, value))
                    return;
                m_DataMediaDePlantio = value;
                OnPropertyChanged("DataMediaDePlantio");
            }
        }
        DateTime? m_DataMediaDePlantio;

        public string CulturaVariedade
        {
            get { return m_CulturaVariedade; }
            set
            {
                if (string.Equals(m_CulturaVariedade, value, StringComparison.Ordinal))
                    return;
                m_CulturaVariedade = value;
                OnPropertyChanged("CulturaVariedade");
            }
        }
        string m_CulturaVariedade;

        /// <summary>
        /// Area and the two productivity figures are stored as given; nothing here computes them
        /// from the Detalhes rows.
        /// </summary>
        public decimal Area
        {
            get { return m_Area; }
            set
            {
                if (m_Area == value)
                    return;
                m_Area = value;
                OnPropertyChanged("Area");
            }
        }
        decimal m_Area;
        
        public decimal ProdutividadeEstimada
        {
            get { return m_ProdutividadeEstimada; }
            set
            {
                if (m_ProdutividadeEstimada == value)
                    return;
                m_ProdutividadeEstimada = value;
                OnPropertyChanged("ProdutividadeEstimada");
            }
        }
        decimal m_ProdutividadeEstimada;

        public decimal ProdutividadeEfetiva
        {
            get { return m_ProdutividadeEfetiva; }
            set
            {
                if (m_ProdutividadeEfetiva == value)
                    return;
                m_ProdutividadeEfetiva = value;
                OnPropertyChanged("ProdutividadeEfetiva");
            }
        }
        decimal m_ProdutividadeEfetiva;

        public BindingList<Detalhe> Detalhes
        {
            get { return m_Detalhes; }
            set
            {
                // Reference comparison only: a new list holding the same rows still raises the
                // event, and null may be assigned.
                if (m_Detalhes == value)
                    return;
                m_Detalhes = value;
                OnPropertyChanged("Detalhes");
            }
        }
        BindingList<Detalhe> m_Detalhes; 
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate before the null check, so a handler removed on another thread in
        /// between cannot cause a NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var eventHandler = PropertyChanged;
            if (eventHandler != null) 
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
