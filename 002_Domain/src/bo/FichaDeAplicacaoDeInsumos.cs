/*
 * Holds one input-application sheet: header fields plus a BindingList of nested Aplicacao rows,
 * each holding ids, amounts and name strings. Both levels implement INotifyPropertyChanged, and
 * almost every setter returns early when the new value equals the stored one, so bound views hear
 * only real changes. Valida on the sheet checks its own header, then calls Valida on every row and
 * catches each row's exception, folding its message into one combined error. RemoveIds likewise
 * resets the sheet's identity fields and then those of every row.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Domain.bo
{
    /// <summary>
    /// Header ids sit beside their matching name strings, such as IdFazenda and NomeDaFazenda;
    /// nothing here keeps an id and its name in step, so a caller must set both.
    /// </summary>
    public class FichaDeAplicacaoDeInsumos : INotifyPropertyChanged
    {
        /// <summary>
        /// One row of the sheet. Because it implements INotifyPropertyChanged, the BindingList
        /// holding it raises ListChanged with ItemChanged when one of its properties changes. The
        /// sheet's own PropertyChanged fires only when the whole Aplicacoes list is replaced.
        /// </summary>
        public class Aplicacao : INotifyPropertyChanged
        {
            #region Propriedades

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
            int m_Id;

            /// <summary>
            /// Unlike the other setters, this one has no equality check. Every assignment raises
            /// PropertyChanged, even null over null or the same array reference again. The array is
            /// stored as given.
            /// </summary>
            public byte[] TimeStamp
            {
                get { return m_TimeStamp; }
                set
                {
                    m_TimeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }
            byte[] m_TimeStamp;

            /// <summary>
            /// Links the row to its parent sheet; RemoveIds sets it back to 0 together with Id and
            /// TimeStamp.
            /// </summary>
            public int IdFicha
            {
                get { return m_IdFicha; }
                set
                {
                    if (m_IdFicha == value)
                        return;
                    m_IdFicha = value;
                    OnPropertyChanged("IdFicha");
                }
            }
            int m_IdFicha;

            public int IdItemDeEstoque
            {
                get { return m_IdItemDeEstoque; }
                set
                {
                    if (m_IdItemDeEstoque == value)
                        return;
                    m_IdItemDeEstoque = value;
                    OnPropertyChanged("IdItemDeEstoque");
                }
            }
            int m_IdItemDeEstoque;

            public int IdContaContabilEstoque
            {
                get { return m_IdContaContabilEstoque; }
                set
                {
                    if (m_IdContaContabilEstoque == value)
                        return;
                    m_IdContaContabilEstoque = value;
                    OnPropertyChanged("IdContaContabilEstoque");
                }
            }
            int m_IdContaContabilEstoque;

            /// <summary>
            /// The only nullable id on the row. The lifted == treats two nulls as equal, so setting
            /// null over null raises nothing, while null to 5 raises the event.
            /// </summary>
            public int? IdContaContabilCusto
            {
                get { return m_IdContaContabilCusto; }
                set
                {
                    if (m_IdContaContabilCusto == value)
                        return;
                    m_IdContaContabilCusto = value;
                    OnPropertyChanged("IdContaContabilCusto");
                }
            }
            int? m_IdContaContabilCusto;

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

            /// <summary>
            /// Dose, Area and QuantidadeTotal are stored independently, since nothing here derives
            /// QuantidadeTotal from Dose times Area, so a caller changing one must keep the others
            /// in step. Valida rejects zero or negative values for all three.
            /// </summary>
            public decimal Dose
            {
                get { return m_Dose; }
                set
                {
                    if (m_Dose == value)
                        return;
                    m_Dose = value;
                    OnPropertyChanged("Dose");
                }
            }
            decimal m_Dose;

            public decimal Area
            {
                get { return m_Area; }
                set
                {
                    if(m_Area == value)
                        return;
                    m_Area = value;
                    OnPropertyChanged("Area");
                }
            }
            decimal m_Area;

            public decimal QuantidadeTotal
            {
                get { return m_QuantidadeTotal; }
                set
                {
                    if (m_QuantidadeTotal == value)
                        return;
                    m_QuantidadeTotal = value;
                    OnPropertyChanged("QuantidadeTotal");
                }
            }
            decimal m_QuantidadeTotal;

            public decimal Valor
            {
                get { return m_Valor; }
                set
                {
                    if (m_Valor == value)
                        return;
                    m_Valor = value;
                    OnPropertyChanged("Valor");
                }
            }
            decimal m_Valor;

            public string NomeDoItemDeEstoque
            {
                get { return m_NomeDoItemDeEstoque; }
                set
                {
                    // Ordinal comparison is case-sensitive, so changing "Kg" to "kg" counts as a
                    // change and raises the event; two nulls are equal and raise nothing.
                    if (string.Equals(m_NomeDoItemDeEstoque, value,
                        StringComparison.Ordinal))
                        return;
                    m_NomeDoItemDeEstoque = value;
                    OnPropertyChanged("NomeDoItemDeEstoque");
                }
            }
            string m_NomeDoItemDeEstoque;

            public int IdUnidadeDeMedida
            {
                get { return m_IdUnidadeDeMedida; }
                set
                {
                    if (m_IdUnidadeDeMedida == value)
                        return;
                    m_IdUnidadeDeMedida = value;
                    OnPropertyChanged("IdUnidadeDeMedida");
                }
            }
            int m_IdUnidadeDeMedida;

            public string AbreviaturaDaUnidadeDeMedida
            {
                get { return m_AbreviaturaDaUnidadeDeMedida; }
                set
                {
                    if (string.Equals(m_AbreviaturaDaUnidadeDeMedida, value,
                        StringComparison.Ordinal))
                        return;
                    m_AbreviaturaDaUnidadeDeMedida = value;
                    OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
                }
            }
            string m_AbreviaturaDaUnidadeDeMedida;

            public string CodigoDoTalhao
            {
                get { return m_CodigoDoTalhao; }
                set
                {
                    if (string.Equals(m_CodigoDoTalhao, value,
                        StringComparison.Ordinal))
                        return;
                    m_CodigoDoTalhao = value;
                    OnPropertyChanged("CodigoDoTalhao");
                }
            }
            string m_CodigoDoTalhao;
            
            public string DescricaoDaLavoura
            {
                get { return m_DescricaoDaLavoura; }
                set
                {
                    if (string.Equals(m_DescricaoDaLavoura, value, 
                        StringComparison.Ordinal))
                        return;
                    m_DescricaoDaLavoura = value;
                    OnPropertyChanged("DescricaoDaLavoura");
                }
            }
            string m_DescricaoDaLavoura;

            public int IdCentroDeCusto
            {
                get { return m_IdCentroDeCusto; }
                set
                {
                    if (m_IdCentroDeCusto == value)
                        return;
                    m_IdCentroDeCusto = value;
                    OnPropertyChanged("IdCentroDeCusto");
                }
            }
            int m_IdCentroDeCusto;

            public int IdUnidadeDeNegocio
            {
                get { return m_IdUnidadeDeNegocio; }
                set
                {
                    if (m_IdUnidadeDeNegocio == value)
                        return;
                    m_IdUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
            int m_IdUnidadeDeNegocio;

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
            int m_IdEmpresa;
            
            #endregion

            #region Auxiliares

            /// <summary>
            /// Collects one line per missing field and throws a single Exception whose message
            /// holds all of them, each line ending in a newline. Only IdLavoura, IdItemDeEstoque,
            /// Dose, Area and QuantidadeTotal are checked. For example, Dose 0 with Area 0 gives a
            /// two-line message, "Dose não informada!" then "Área não informada!". An id of 0
            /// counts as missing, while a negative id passes.
            /// </summary>
            public void Valida()
            {
                var erros = new StringBuilder();
                if (IdLavoura == 0)
                    erros.AppendLine("Lavoura não informada!");
                if (IdItemDeEstoque == 0)
                    erros.AppendLine("Insumo não informado!");
                if (Dose <= 0)
                    erros.AppendLine("Dose não informada!");
                if (Area <= 0)
                    erros.AppendLine("Área não informada!");
                if (QuantidadeTotal <= 0)
                    erros.AppendLine("Quantidade total não informada!");
                if (erros.Length > 0)
                    throw new Exception(erros.ToString());
            }

            /// <summary>
            /// Clears the row's Id, TimeStamp and its IdFicha link while keeping IdItemDeEstoque,
            /// IdLavoura, the account ids and the amounts. Each assignment raises PropertyChanged
            /// only if the value differs, except TimeStamp, which always raises.
            /// </summary>
            public void RemoveIds()
            {
                Id = 0;
                TimeStamp = null;
                IdFicha = 0;
            }

            #endregion

            #region INotifyPropertyChanged

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Copies the delegate into a local before the null check, so a handler removed on
            /// another thread between the check and the call cannot cause a NullReferenceException.
            /// Being public and virtual, it lets callers raise the event for any name and lets
            /// subclasses override how it is raised.
            /// </summary>
            public virtual void OnPropertyChanged(string propertyName)
            {
                var eventHandler = PropertyChanged;
                if (eventHandler != null)
                    eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }

            #endregion
        }
        
        #region Propriedades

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
        int m_Id;

        /// <summary>
        /// A string id, compared ordinally; RemoveIds leaves it untouched, unlike Id.
        /// </summary>
        public string IdLocal
        {
            get { return m_IdLocal; }
            set
            {
                if (string.Equals(m_IdLocal, value, StringComparison.Ordinal))
                    return;
                m_IdLocal = value;
                OnPropertyChanged("IdLocal");
            }
        }
        string m_IdLocal;

        public byte[] TimeStamp
        {
            get { return m_TimeStamp; }
            set
            {
                m_TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        byte[] m_TimeStamp;

        public int IdAnoAgricola
        {
            get { return m_IdAnoAgricola; }
            set
            {
                if (m_IdAnoAgricola == value)
                    return;
                m_IdAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
        int m_IdAnoAgricola;

        public int IdFazenda
        {
            get { return m_IdFazenda; }
            set
            {
                if (m_IdFazenda == value)
                    return;
                m_IdFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }
        int m_IdFazenda;

        public int IdLocalDeArmazenagem
        {
            get { return m_IdLocalDeArmazenagem; }
            set
            {
                if (m_IdLocalDeArmazenagem == value)
                    return;
                m_IdLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }
        int m_IdLocalDeArmazenagem;
        
        public DateTime DataDaAplicacao
        {
            get { return m_DataDaAplicacao; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. The check runs on the
                // incoming value before SpecifyKind, so assigning the same clock time with another
                // Kind returns early and raises nothing.
                if (DateTime.Equals(m_DataDaAplicacao, value))
                    return;
                // SpecifyKind relabels without converting: a local 10:00 is stored as 10:00 marked
                // Utc and is not shifted by the time-zone offset. Readers see Kind Utc whatever
                // the caller passed.
                m_DataDaAplicacao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDaAplicacao");
            }
        }
        DateTime m_DataDaAplicacao;

        public string NomeDoAutor
        {
            get { return m_NomeDoAutor; }
            set
            {
                if (string.Equals(m_NomeDoAutor, value, StringComparison.Ordinal))
                    return;
                m_NomeDoAutor = value;
                OnPropertyChanged("NomeDoAutor");
            }
        }
        string m_NomeDoAutor;

        public string NomeDoAnoAgricola
        {
            get { return m_NomeDoAnoAgricola; }
            set
            {
                if (string.Equals(m_NomeDoAnoAgricola, value, StringComparison.Ordinal))
                    return;
                m_NomeDoAnoAgricola = value;
                OnPropertyChanged("NomeDoAnoAgricola");
            }
        }
        string m_NomeDoAnoAgricola;

        public string NomeDaFazenda
        {
            get { return m_NomeDaFazenda; }
            set
            {
                if (string.Equals(m_NomeDaFazenda, value, StringComparison.Ordinal))
                    return;
                m_NomeDaFazenda = value;
                OnPropertyChanged("NomeDaFazenda");
            }
        }
        string m_NomeDaFazenda;

        public string NomeDoLocalDeArmazenagem
        {
            get { return m_NomeDoLocalDeArmazenagem; }
            set
            {
                if (string.Equals(m_NomeDoLocalDeArmazenagem, value, StringComparison.Ordinal))
                    return;
                m_NomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }
        string m_NomeDoLocalDeArmazenagem;


        public DateTime? DataAtualizacao
        {
            get { return m_DataAtualizacao; }
            set
            {
                // The static object.Equals boxes both nullables, so null against null is equal and
                // skips the event. Two dates with equal ticks are equal whatever their Kind, and
                // no Kind change is applied here, unlike DataDaAplicacao.
                if (Equals(m_DataAtualizacao, value))
                    return;
                m_DataAtualizacao = value;
                OnPropertyChanged("DataAtualizacao");
            }
        }
        DateTime? m_DataAtualizacao;

        public DateTime? DataExclusao
        {
            get { return m_DataExclusao; }
            set
            {
                if (Equals(m_DataExclusao, value))
                    return;
                m_DataExclusao = value;
                OnPropertyChanged("DataExclusao");
            }
        }
        DateTime? m_DataExclusao;

        public BindingList<Aplicacao> Aplicacoes
        {
            get { return m_Aplicacoes; }
            set
            {
                // Compares references only: assigning a different list holding the same rows still
                // raises the event, and null is accepted.
                if (m_Aplicacoes == value)
                    return;
                m_Aplicacoes = value;
                OnPropertyChanged("Aplicacoes");
            }
        }
        BindingList<Aplicacao> m_Aplicacoes;
        #endregion

        #region Construtor

        /// <summary>
        /// Starts every sheet with an empty list, so Valida and RemoveIds can read Aplicacoes right
        /// after construction. Since the field starts null, the setter's check sees a change and
        /// raises PropertyChanged, though no handler can be attached yet.
        /// </summary>
        public FichaDeAplicacaoDeInsumos()
        {
            Aplicacoes = new BindingList<Aplicacao>();
        } 
        
        #endregion

        #region Auxiliares

        /// <summary>
        /// Gathers all header and row errors into one message and throws once, so the caller sees
        /// every problem together. Header ids of 0 count as missing. An empty list adds "A ficha
        /// está vazia!" and the row loop is skipped.
        /// </summary>
        public void Valida()
        {
            var erros = new StringBuilder();
            if (IdAnoAgricola == 0)
                erros.AppendLine("Ano não informado!");
            if (IdFazenda == 0)
                erros.AppendLine("Fazenda não informada!");
            if (IdLocalDeArmazenagem == 0)
                erros.AppendLine("Depósito de origem não informado!");
            if (!Aplicacoes.Any())
                erros.AppendLine("A ficha está vazia!");
            for (int i = 0; i < Aplicacoes.Count; i++ )
            {
                var aplicacao = Aplicacoes[i];
                try
                {
                    aplicacao.Valida();
                }
                catch(Exception ex)
                {
                    // Any exception from a row is caught and turned into text under a 1-based
                    // heading, and checking goes on with the next row. For a second row with Dose
                    // 0, i is 1, and the message gains "Aplicação 2 inválida:" followed by "Dose
                    // não informada!". The row's message already ends in a newline, so AppendLine
                    // leaves a blank line after it.
                    const string prefixo = "Aplicação {0} inválida:";
                    string inicio = string.Format(prefixo, i+1);
                    erros.AppendLine(inicio);
                    erros.AppendLine(ex.Message);
                }
            }
            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }

        /// <summary>
        /// Resets the sheet's Id, TimeStamp and both nullable dates, then each row the same way.
        /// IdLocal, the header ids, the names, DataDaAplicacao and the rows' data are kept.
        /// </summary>
        public void RemoveIds()
        {
            Id = 0;
            TimeStamp = null;
            DataAtualizacao = null;
            DataExclusao = null;
            foreach (var aplicacao in Aplicacoes)
            {
                aplicacao.RemoveIds();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same delegate-copy pattern as the row's OnPropertyChanged. It reports only the sheet's
        /// own properties, not changes inside a row.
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
