/*
 * Holds one integer and four strings as a change-notifying record: each setter compares the
 * incoming value with the stored one and, only when they differ, stores it and then calls the
 * inherited OnPropertyChanged with the property's name.
 */
using System;

namespace Domain.bo
{
    public class TipoDeOcorrenciaDeCobrancaBO : BusinessObjectBase
    {
        /// <summary>
        /// The fields start as 0 and null until a setter assigns them.
        /// </summary>
        int _id;
        string _codigoDoBanco;
        string _codigoDaOcorrencia;
        string _descricao;
        string _significado;

        public int Id
        {
            get { return _id; }
            set
            {
                // Equal values return early, so setting 5 when 5 is stored calls nothing.
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public string CodigoDoBanco
        {
            get { return _codigoDoBanco; }
            set
            {
                // Ordinal comparison is case-sensitive, so "abc" replacing "ABC" still notifies;
                // two nulls count as equal, while null against any string notifies.
                if (string.Equals(_codigoDoBanco, value, StringComparison.Ordinal))
                    return;

                _codigoDoBanco = value;
                OnPropertyChanged("CodigoDoBanco");
            }
        }

        public string CodigoDaOcorrencia
        {
            get { return _codigoDaOcorrencia; }
            set
            {
                if (string.Equals(_codigoDaOcorrencia, value, StringComparison.Ordinal))
                    return;

                _codigoDaOcorrencia = value;
                OnPropertyChanged("CodigoDaOcorrencia");
            }
        }

        public string Descricao
        {
            get { return _descricao; }
            set
            {
                if (string.Equals(_descricao, value, StringComparison.Ordinal))
                    return;

                _descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        public string Significado
        {
            get { return _significado; }
            set
            {
                if (string.Equals(_significado, value, StringComparison.Ordinal))
                    return;

                // The value is stored before notifying, so the getter already returns the new
                // text.
                _significado = value;
                OnPropertyChanged("Significado");
            }
        }
    }
}
