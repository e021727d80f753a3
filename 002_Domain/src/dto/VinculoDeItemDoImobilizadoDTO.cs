/*
 * Holds one fixed-asset link (destination, hour-meter reading, speciality, fleet code, description
 * and work unit) for binding through the DTOBase change-notification pattern. Each setter skips
 * equal values and otherwise stores the value and calls OnPropertyChanged with its own name.
 */
using System;

namespace Domain.dto
{
    /// <summary>
    /// Unlike its neighbours, this type declares no DataContract or DataMember attributes.
    /// </summary>
    public class VinculoDeItemDoImobilizadoDTO : DTOBase
    {
        private string _destino;
        private int _idItemDeImobilizado;
        private decimal _leituraHorimetro;
        private string _especialidade;
        private string _codigoDeFrota;
        private string _descricao;
        private string _unidadeDeTrabalho;

        /// <summary>
        /// The ordinal comparison is case-sensitive, so a change of letter case alone is stored and
        /// notified.
        /// </summary>
        public string Destino { get { return _destino; } set { if (String.Equals(_destino, value, StringComparison.Ordinal)) return;  _destino = value; OnPropertyChanged("Destino"); } }

        public int IdItemDeImobilizado { get { return _idItemDeImobilizado; } set { if (_idItemDeImobilizado == value) return;  _idItemDeImobilizado = value; OnPropertyChanged("IdItemDeImobilizado"); } }

        /// <summary>
        /// Decimal.Equals ignores scale, so setting 150.0 over 150.00 returns early and keeps the
        /// stored representation.
        /// </summary>
        public decimal LeituraHorimetro { get { return _leituraHorimetro; } set { if (Decimal.Equals(_leituraHorimetro, value)) return;  _leituraHorimetro = value; OnPropertyChanged("LeituraHorimetro"); } }

        public string Especialidade { get { return _especialidade; } set { if (String.Equals(_especialidade, value, StringComparison.Ordinal)) return;  _especialidade = value; OnPropertyChanged("Especialidade"); } }

        public string CodigoDeFrota { get { return _codigoDeFrota; } set { if (String.Equals(_codigoDeFrota, value, StringComparison.Ordinal)) return;  _codigoDeFrota = value; OnPropertyChanged("CodigoDeFrota"); } }

        public string Descricao { get { return _descricao; } set { if (String.Equals(_descricao, value, StringComparison.Ordinal)) return;  _descricao = value; OnPropertyChanged("Descricao"); } }

        public string UnidadeDeTrabalho { get { return _unidadeDeTrabalho; } set { if (String.Equals(_unidadeDeTrabalho, value, StringComparison.Ordinal)) return;  _unidadeDeTrabalho = value; OnPropertyChanged("UnidadeDeTrabalho"); } }
    }
}
