/*
 * Holds a record's company id, name, business-unit id, an integer active marker and an
 * InscricaoEstadual text, each as a property that notifies only on real change. Setters skip equal
 * values, so re-assigning a value is silent. Strings compare ordinally, so case differences count
 * as changes and two nulls do not.
 */
using System;

namespace Domain.bo
{
    public class FazendaBO : BasicBO
    {
        private int _idEmpresa;
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                if (_idEmpresa == value)
                    return;
                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        private string _nome;
        public string Nome
        {
            get { return _nome; }
            set
            {
                if (String.Equals(_nome, value, StringComparison.Ordinal))
                    return;
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        private int _idUnidadeDeNegocio;
        public int IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set
            {
                if (_idUnidadeDeNegocio == value)
                    return;
                _idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// Ativa is an int rather than a bool, and the setter accepts any integer without a range
        /// check.
        /// </summary>
        private int _ativa;
        public int Ativa
        {
            get { return _ativa; }
            set
            {
                if (_ativa == value)
                    return;
                _ativa = value;
                OnPropertyChanged("Ativa");
            }
        }

        private string _inscricaoEstadual;
        public string InscricaoEstadual
        {
            get { return _inscricaoEstadual; }
            set
            {
                if (String.Equals(_inscricaoEstadual, value, StringComparison.Ordinal))
                    return;
                _inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }
    }
}
