/*
 * Maps an OperacaoDeContratoDeServicoAgricola row for LINQ to SQL: four mapped ids and a value,
 * plus three unmapped display strings that SetTransientProperties fills from related objects.
 * Setters store and notify only on a real change, except TimeStamp, which notifies on every set.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name, the Table attribute maps this class to a table of the same name.
    /// </summary>
    [Table]
    public class OperacaoDeContratoDeServicoAgricola : BasicEntity
    {
        private int id;
        private byte[] timeStamp;
        private int idContratoDeServicoAgricola;
        private int idOperacaoAgricola;
        private int idCultura;
        private decimal valor;
        private string captionDoContratoDeServicoAgricola;
        private string nomeDaOperacao;
        private string nomeDaCultura;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id { get { return id; } set { if (id != value) { id = value; OnPropertyChanged("Id"); } } }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp { get { return timeStamp; } set { timeStamp = value; OnPropertyChanged("TimeStamp"); } }

        [Column]
        public int IdContratoDeServicoAgricola { get { return idContratoDeServicoAgricola; } set { if (idContratoDeServicoAgricola != value) { idContratoDeServicoAgricola = value; OnPropertyChanged("IdContratoDeServicoAgricola"); } } }

        [Column]
        public int IdOperacaoAgricola { get { return idOperacaoAgricola; } set { if (idOperacaoAgricola != value) { idOperacaoAgricola = value; OnPropertyChanged("IdOperacaoAgricola"); } } }
        
        [Column]
        public int IdCultura { get { return idCultura; } set { if (idCultura != value) { idCultura = value; OnPropertyChanged("IdCultura"); } } }

        /// <summary>
        /// The decimal != operator compares numeric value, so 2.0 and 2.00 count as equal and raise
        /// no notification.
        /// </summary>
        [Column]
        public decimal Valor { get { return valor; } set { if (valor != value) { valor = value; OnPropertyChanged("Valor"); } } }

        /// <summary>
        /// No Column attribute, so this and the next two strings are not loaded or saved by LINQ to
        /// SQL; they exist only in memory.
        /// </summary>
        public string CaptionDoContratoDeServicoAgricola { get { return captionDoContratoDeServicoAgricola; } set { if (captionDoContratoDeServicoAgricola != value) { captionDoContratoDeServicoAgricola = value; OnPropertyChanged("CaptionDoContratoDeServicoAgricola"); } } }

        public string NomeDaOperacao { get { return nomeDaOperacao; } set { if (nomeDaOperacao != value) { nomeDaOperacao = value; OnPropertyChanged("NomeDaOperacao"); } } }
        
        public string NomeDaCultura { get { return nomeDaCultura; } set { if (nomeDaCultura != value) { nomeDaCultura = value; OnPropertyChanged("NomeDaCultura"); } } }

        /// <summary>
        /// Fills the three display strings through their setters, so each raises a notification
        /// only if its text changes. contrato is dereferenced and must not be null, while a null
        /// operacao or cultura yields an empty string. The caption joins NomeDoFornecedor and
        /// NumeroContrato with one space, and a null NomeDoFornecedor becomes empty text in the
        /// join.
        /// </summary>
        public void SetTransientProperties(ContratoDeServicoAgricola contrato, OperacaoAgricola operacao,Cultura cultura) {
            this.CaptionDoContratoDeServicoAgricola = contrato.NomeDoFornecedor + " " + contrato.NumeroContrato;
            this.NomeDaOperacao = (operacao == null ? "" : operacao.Nome);
            this.NomeDaCultura = (cultura == null ? "" : cultura.Nome);
        }
    }
}
