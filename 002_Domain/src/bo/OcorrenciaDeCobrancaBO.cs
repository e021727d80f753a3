/*
 * Holds one record of values on BusinessObjectBase, with no derived properties and no methods. It
 * stores ids, a file name and a position, three required dates and one optional date, text fields,
 * a flag and an optional amount. Each setter compares the new value with the stored one and
 * returns on a match. Otherwise it stores the value and calls OnPropertyChanged with its own name
 * only. Unlike the other business objects here, dates keep the Kind they are given; no setter
 * relabels them.
 */
namespace Domain.bo
{
    using System;
    using System.CodeDom.Compiler;

    public class OcorrenciaDeCobrancaBO : BusinessObjectBase
    {
        #region Field Definitions
        private Int32 _id;

        private Int32 _idArquivo;

        private Int32 _sequenciaDoArquivo;

        private string _nomeDoArquivo;

        /// <summary>
        /// Until set, each of the three non-nullable dates holds DateTime.MinValue with Kind
        /// Unspecified. After that, each keeps whatever Kind the caller passes.
        /// </summary>
        private System.DateTime _dataDaGravacao;

        private System.DateTime _dataDaImportacao;

        private System.DateTime _dataDaOcorrencia;

        private string _numeroDaContaCorrente;

        private string _nossoNumero;

        private bool _isPagamento;

        private string _codigo;

        /// <summary>
        /// Nullable ids, such as this one and IdContaAReceber, can be cleared back to null; null
        /// followed by null is no change.
        /// </summary>
        private int? _idTipo;

        private string _descricao;

        private int? _idContaAReceber;

        private string _nomeDoCliente;

        private System.DateTime? _dataDeVencimento;

        private decimal? _valor;

        private string _mensagem;

        private string _situacaoDeRegistro;
        #endregion

        #region Data Definitions
        public Int32 Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public Int32 IdArquivo
        {
            get { return _idArquivo; }
            set
            {
                if (_idArquivo == value)
                {
                    return;
                }

                _idArquivo = value;
                OnPropertyChanged("IdArquivo");
            }
        }

        public Int32 SequenciaDoArquivo
        {
            get { return _sequenciaDoArquivo; }
            set
            {
                if (_sequenciaDoArquivo == value)
                {
                    return;
                }

                _sequenciaDoArquivo = value;
                OnPropertyChanged("SequenciaDoArquivo");
            }
        }

        public string NomeDoArquivo
        {
            get { return _nomeDoArquivo; }
            set
            {
                if (string.Equals(_nomeDoArquivo, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDoArquivo = value;
                OnPropertyChanged("NomeDoArquivo");
            }
        }

        public System.DateTime DataDaGravacao
        {
            get { return _dataDaGravacao; }
            set
            {
                // Only ticks are compared. A value with the same clock time but a different Kind
                // is skipped, so the earlier Kind stays stored.
                if (System.DateTime.Equals(_dataDaGravacao, value))
                {
                    return;
                }

                // Stored as given, without SpecifyKind, so a Local value stays Local and an
                // Unspecified one stays Unspecified.
                _dataDaGravacao = value;
                OnPropertyChanged("DataDaGravacao");
            }
        }

        public System.DateTime DataDaImportacao
        {
            get { return _dataDaImportacao; }
            set
            {
                if (System.DateTime.Equals(_dataDaImportacao, value))
                {
                    return;
                }

                _dataDaImportacao = value;
                OnPropertyChanged("DataDaImportacao");
            }
        }

        public System.DateTime DataDaOcorrencia
        {
            get { return _dataDaOcorrencia; }
            set
            {
                if (System.DateTime.Equals(_dataDaOcorrencia, value))
                {
                    return;
                }

                _dataDaOcorrencia = value;
                OnPropertyChanged("DataDaOcorrencia");
            }
        }

        public string NumeroDaContaCorrente
        {
            get { return _numeroDaContaCorrente; }
            set
            {
                // Ordinal comparison counts every character. "0123" and "123" are different, as
                // are values that differ only in trailing spaces or case.
                if (string.Equals(_numeroDaContaCorrente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _numeroDaContaCorrente = value;
                OnPropertyChanged("NumeroDaContaCorrente");
            }
        }

        public string NossoNumero
        {
            get { return _nossoNumero; }
            set
            {
                if (string.Equals(_nossoNumero, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nossoNumero = value;
                OnPropertyChanged("NossoNumero");
            }
        }

        public bool IsPagamento
        {
            get { return _isPagamento; }
            set
            {
                if (_isPagamento == value)
                {
                    return;
                }

                _isPagamento = value;
                OnPropertyChanged("IsPagamento");
            }
        }

        public string Codigo
        {
            get { return _codigo; }
            set
            {
                if (string.Equals(_codigo, value, StringComparison.Ordinal))
                {
                    return;
                }

                _codigo = value;
                OnPropertyChanged("Codigo");
            }
        }

        public int? IdTipo
        {
            get { return _idTipo; }
            set
            {
                // With a nullable argument this is object.Equals on boxed values: two nulls match,
                // and a null never equals a number.
                if (int.Equals(_idTipo, value))
                {
                    return;
                }

                _idTipo = value;
                OnPropertyChanged("IdTipo");
            }
        }

        public string Descricao
        {
            get { return _descricao; }
            set
            {
                if (string.Equals(_descricao, value, StringComparison.Ordinal))
                {
                    return;
                }

                _descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        public int? IdContaAReceber
        {
            get { return _idContaAReceber; }
            set
            {
                if (int.Equals(_idContaAReceber, value))
                {
                    return;
                }

                _idContaAReceber = value;
                OnPropertyChanged("IdContaAReceber");
            }
        }

        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }
            set
            {
                if (string.Equals(_nomeDoCliente, value, StringComparison.Ordinal))
                {
                    return;
                }

                _nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        public System.DateTime? DataDeVencimento
        {
            get { return _dataDeVencimento; }
            set
            {
                // Both sides are boxed for object.Equals. Null followed by null is no change, and
                // two dates compare by ticks with Kind ignored.
                if (System.DateTime.Equals(_dataDeVencimento, value))
                {
                    return;
                }

                _dataDeVencimento = value;
                OnPropertyChanged("DataDeVencimento");
            }
        }

        public decimal? Valor
        {
            get { return _valor; }
            set
            {
                // Boxed decimals compare by numeric value, not scale. With 1.0 stored, assigning
                // 1.00 counts as equal, so the stored 1.0 keeps its single decimal place and no
                // event fires.
                if (decimal.Equals(_valor, value))
                {
                    return;
                }

                _valor = value;
                OnPropertyChanged("Valor");
            }
        }

        public string Mensagem
        {
            get { return _mensagem; }
            set
            {
                if (string.Equals(_mensagem, value, StringComparison.Ordinal))
                {
                    return;
                }

                _mensagem = value;
                OnPropertyChanged("Mensagem");
            }
        }

        public string SituacaoDeRegistro
        {
            get { return _situacaoDeRegistro; }
            set
            {
                if (string.Equals(_situacaoDeRegistro, value, StringComparison.Ordinal))
                {
                    return;
                }

                // As in every other setter here, the value is stored and announced only after the
                // ordinal check fails. An unchanged value raises no event.
                _situacaoDeRegistro = value;
                OnPropertyChanged("SituacaoDeRegistro");
            }
        }
        #endregion
    }
}
