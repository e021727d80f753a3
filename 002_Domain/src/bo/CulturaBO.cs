/*
 * Holds one record's values (a name, integer fields, an active flag, a unit-of-measure id, two
 * optional account ids, a decimal conversion factor and an integer weight) as properties that
 * report their own changes. Every setter follows one pattern: it compares the incoming value with
 * the stored field and returns at once when they are equal. Otherwise it stores the value and
 * calls the inherited OnPropertyChanged with the property's name. Listeners therefore hear only
 * real changes, and assigning the same value twice raises at most one notification.
 */
using System;

namespace Domain.bo
{
    public class CulturaBO : BasicBO
    {
        private string _nome;
        public string Nome
        {
            get { return _nome; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "Soja" to "soja" counts as a
                // change; two nulls compare equal and raise nothing.
                if (String.Equals(_nome, value, StringComparison.Ordinal))
                    return;
                _nome = value;
                // This literal has to match the property name by hand, because nothing checks it;
                // renaming the property without updating it makes listeners receive a stale name.
                OnPropertyChanged("Nome");
            }
        }

        private int _comercial;
        public int Comercial
        {
            get { return _comercial; }
            set
            {
                if (_comercial == value)
                    return;
                _comercial = value;
                OnPropertyChanged("Comercial");
            }
        }

        private int _cobertura;
        public int Cobertura
        {
            get { return _cobertura; }
            set
            {
                if (_cobertura == value)
                    return;
                _cobertura = value;
                OnPropertyChanged("Cobertura");
            }
        }

        private bool _ativo;
        public bool Ativo
        {
            get { return _ativo; }
            set
            {
                if (_ativo == value)
                    return;
                _ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        private int _idUnidadeDeMedida;
        public int IdUnidadeDeMedida
        {
            get { return _idUnidadeDeMedida; }
            set
            {
                if (_idUnidadeDeMedida == value)
                    return;
                _idUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        private int? _idContaCulturasEmFormacao;
        public int? IdContaCulturasEmFormacao
        {
            get { return _idContaCulturasEmFormacao; }
            set
            {
                // Lifted equality on int? means null to null is skipped, while null to 5 or 5 to
                // null counts as a change and notifies.
                if (_idContaCulturasEmFormacao == value)
                    return;
                _idContaCulturasEmFormacao = value;
                OnPropertyChanged("IdContaCulturasEmFormacao");
            }
        }

        private int? _idContaCmv;
        public int? IdContaCmv
        {
            get { return _idContaCmv; }
            set
            {
                if (_idContaCmv == value)
                    return;
                _idContaCmv = value;
                OnPropertyChanged("IdContaCmv");
            }
        }

        private decimal _fatorDeConversaoBushelSaca;
        public decimal FatorDeConversaoBushelSaca
        {
            get { return _fatorDeConversaoBushelSaca; }
            set
            {
                // Decimal equality ignores scale, so replacing 1.5m with 1.50m is treated as no
                // change and raises nothing.
                if (_fatorDeConversaoBushelSaca == value)
                    return;
                _fatorDeConversaoBushelSaca = value;
                OnPropertyChanged("FatorDeConversaoBushelSaca");
            }
        }

        private int _pesoEspecifico;
        public int PesoEspecifico
        {
            get { return _pesoEspecifico; }
            set
            {
                if (_pesoEspecifico == value)
                    return;
                _pesoEspecifico = value;
                OnPropertyChanged("PesoEspecifico");
            }
        }

    }
}
