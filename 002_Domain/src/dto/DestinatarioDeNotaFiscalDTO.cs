/*
 * Holds eleven string values of a DestinatarioDeNotaFiscal: name, address parts, municipality,
 * state, Cep and the CnpjCpf and InscricaoEstadual numbers. Each is a property that reports its
 * own changes. Every setter follows one pattern: compare ordinally with the stored value, return
 * early when they match, otherwise store the value and call the inherited OnPropertyChanged with
 * the property's own name. No value is checked, trimmed or formatted, so digits, punctuation and
 * null are stored exactly as given.
 */
using System;

namespace Domain.dto {
    public class DestinatarioDeNotaFiscalDTO : DTOBase{
        private string _cnpjCpf;
        private string _nome;
        private string _logradouro;
        private string _Numero;
        private string _complemento;
        private string _bairro;
        private string _codigoDoMunicipio;
        private string _nomeDoMunicipio;
        private string _siglaDoEstado;        
        private string _cep;
        private string _InscricaoEstadual;

        /// <summary>
        /// Ordinal comparison is case- and culture-sensitive, so "abc" replacing "ABC" counts as a
        /// change and notifies, while null replacing null is equal and notifies nothing.
        /// </summary>
        public string CnpjCpf{ get { return _cnpjCpf; } set { if (string.Equals(_cnpjCpf, value, StringComparison.Ordinal)) return; _cnpjCpf = value; OnPropertyChanged("CnpjCpf");}}

        public string Nome{ get { return _nome; } set { if (string.Equals(_nome, value, StringComparison.Ordinal)) return; _nome = value; OnPropertyChanged("Nome");}}

        public string Logradouro{ get { return _logradouro; } set { if (string.Equals(_logradouro, value, StringComparison.Ordinal)) return; _logradouro = value; OnPropertyChanged("Logradouro");}}

        /// <summary>
        /// The backing field's capital letter has no effect, but the string passed to
        /// OnPropertyChanged must stay equal to the property name "Numero" if the property is
        /// renamed.
        /// </summary>
        public string Numero{ get { return _Numero; } set { if (string.Equals(_Numero, value, StringComparison.Ordinal)) return; _Numero = value; OnPropertyChanged("Numero");}}

        public string Complemento{ get { return _complemento; } set { if (string.Equals(_complemento, value, StringComparison.Ordinal)) return; _complemento = value; OnPropertyChanged("Complemento");}}

        public string Bairro{ get { return _bairro; } set { if (string.Equals(_bairro, value, StringComparison.Ordinal)) return; _bairro = value; OnPropertyChanged("Bairro");}}

        public string CodigoDoMunicipio{ get { return _codigoDoMunicipio; } set { if (string.Equals(_codigoDoMunicipio, value, StringComparison.Ordinal)) return; _codigoDoMunicipio = value; OnPropertyChanged("CodigoDoMunicipio");}}

        public string NomeDoMunicipio{ get { return _nomeDoMunicipio; } set { if (string.Equals(_nomeDoMunicipio, value, StringComparison.Ordinal)) return; _nomeDoMunicipio = value; OnPropertyChanged("NomeDoMunicipio");}}

        public string SiglaDoEstado{ get { return _siglaDoEstado; } set { if (string.Equals(_siglaDoEstado, value, StringComparison.Ordinal)) return; _siglaDoEstado = value; OnPropertyChanged("SiglaDoEstado");}}
        
        public string Cep{ get { return _cep; } set { if (string.Equals(_cep, value, StringComparison.Ordinal)) return; _cep = value; OnPropertyChanged("Cep");}}

        public string InscricaoEstadual{ get { return _InscricaoEstadual; } set { if (string.Equals(_InscricaoEstadual, value, StringComparison.Ordinal)) return; _InscricaoEstadual = value; OnPropertyChanged("InscricaoEstadual");}}
    }
}
