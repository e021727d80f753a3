/*
 * Holds one record of a performed transaction as plain properties: an integer Id, several strings,
 * a DateTime, a nullable int IdOrigem and a nullable DateTime Duracao. Every setter follows one
 * pattern. It compares the incoming value with the backing field, stores it, and calls the base
 * class OnPropertyChanged with the property's own name. It does this only when the two differ, so
 * reassigning an equal value raises nothing.
 */
using System;

namespace Domain.bo
{
    public class TransacaoRealizadaBO : BusinessObjectBase
    {
        int _Id;
        public int Id
        {
            get { return _Id; }
            set
            {
                // Skipping equal values means that setting Id to 5 twice calls OnPropertyChanged
                // only once.
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        string _Ip;
        public string Ip
        {
            get { return _Ip; }
            set
            {
                // String != compares text, not references, so two separate instances holding the
                // same characters count as equal and raise nothing, while null versus an empty
                // string counts as a change.
                if (_Ip != value)
                {
                    _Ip = value;
                    OnPropertyChanged("Ip");
                }
            }
        }

        string _Transacao;
        public string Transacao
        {
            get { return _Transacao; }
            set
            {
                if (_Transacao != value)
                {
                    _Transacao = value;
                    OnPropertyChanged("Transacao");
                }
            }
        }

        string _NomeDoComputador;
        public string NomeDoComputador
        {
            get { return _NomeDoComputador; }
            set
            {
                if (_NomeDoComputador != value)
                {
                    _NomeDoComputador = value;
                    OnPropertyChanged("NomeDoComputador");
                }
            }
        }

        string _NomeDoUsuario;
        public string NomeDoUsuario
        {
            get { return _NomeDoUsuario; }
            set
            {
                if (_NomeDoUsuario != value)
                {
                    _NomeDoUsuario = value;
                    OnPropertyChanged("NomeDoUsuario");
                }
            }
        }

        DateTime _DataEHora;
        public DateTime DataEHora
        {
            get { return _DataEHora; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so the same clock value marked
                // Local or Utc counts as equal and raises nothing.
                if (_DataEHora != value)
                {
                    _DataEHora = value;
                    OnPropertyChanged("DataEHora");
                }
            }
        }

        string _Tela;
        public string Tela
        {
            get { return _Tela; }
            set
            {
                if (_Tela != value)
                {
                    _Tela = value;
                    OnPropertyChanged("Tela");
                }
            }
        }

        int? _IdOrigem;
        public int? IdOrigem
        {
            get { return _IdOrigem; }
            set
            {
                // The lifted != on int? treats null and null as equal, and null versus any number,
                // including 0, as different.
                if (_IdOrigem != value)
                {
                    _IdOrigem = value;
                    OnPropertyChanged("IdOrigem");
                }
            }
        }

        string _Descricao;
        public string Descricao
        {
            get { return _Descricao; }
            set
            {
                if (_Descricao != value)
                {
                    _Descricao = value;
                    OnPropertyChanged("Descricao");
                }
            }
        }

        DateTime? _Duracao;
        public DateTime? Duracao
        {
            get { return _Duracao; }
            set
            {
                // Duracao is compared the same lifted way: null to null is no change, while null
                // to a date is a change.
                if (_Duracao != value)
                {
                    _Duracao = value;
                    OnPropertyChanged("Duracao");
                }
            }
        }
    }
}
