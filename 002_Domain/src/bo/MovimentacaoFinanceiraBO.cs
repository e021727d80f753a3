/*
 * Holds one financial movement against a checking account and a company, and raises a change
 * notification only when a property's value really changes. The account, the company and the
 * default history text are loaded on first read through the repository reference and cached, and
 * changing IdContaCorrente or IdEmpresa drops the cached object so the next read loads it again.
 * Setting Id copies the new value into the attached accounting entry and into every attached title
 * payment. Salva hands the whole object to the repository, which then sees the linked children
 * through these properties.
 */
using System;
using System.Collections.Generic;
using Domain.interfaces;

namespace Domain.bo
{
    public class MovimentacaoFinanceiraBO : BasicBO
    {
        /// <summary>
        /// Cached account, filled by the ContaCorrente getter and reset to null by the
        /// IdContaCorrente setter.
        /// </summary>
        private ContaCorrenteBO contaCorrente;
        private EmpresaBO empresa;
        private int id;
        /// <summary>
        /// Cached parameter text, read once from the system parameters by HistoricoPadrao.
        /// </summary>
        private string historicoPadrao;
        private int idContaCorrente;
        private int idEmpresa;
        private DateTime data;
        private DateTime dataVencimento;
        private decimal valor;
        private string descricao;
        private string situacao;
        private int? idConciliacaoDeSaldo;
        private string origem;
        private string natureza;
        private int idAnoAgricola;
        private string nomeFavorecido;
        private string numeroDoDocumento;
        private int idClienteFornecedor;
        private string numeroDoDocumentoBancario;
        private int? idTransferencia;
        /// <summary>
        /// Children that take this movement's Id whenever Id changes.
        /// </summary>
        private List<PagamentoDeTituloBO> pagamentosDeTitulos;
        private LancamentoContabilBO lancamentoContabil;

        public override int Id
        {
            get
            {
                return id;
            }
            set
            {
                // The guard keeps an unchanged value from raising a notification or touching the
                // children again.
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged("Id");
                // Example: changing Id from 0 to 57 sets LancamentoContabil.IdOrigem to 57 and
                // every payment's IdMovimentacaoFinanceira to 57. Children attached after Id was
                // set are not updated, so attach them first or set their ids yourself.
                if (LancamentoContabil != null)
                    LancamentoContabil.IdOrigem = id;
                // A null list is skipped, and an empty list loops zero times.
                if (PagamentosDeTitulos != null)
                    foreach (PagamentoDeTituloBO pagamentoDeTitulo in PagamentosDeTitulos)
                        pagamentoDeTitulo.IdMovimentacaoFinanceira = id;
            }
        }

        public int IdContaCorrente
        {
            get { return idContaCorrente; }
            set
            {
                if (idContaCorrente == value)
                    return;
                idContaCorrente = value;
                contaCorrente = null;
                // ContaCorrente is announced together with the id so bound views read the account
                // again; the cached object in contaCorrente is cleared here.
                OnPropertyChanged("ContaCorrente");
                OnPropertyChanged("IdContaCorrente");
            }
        }

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value)
                    return;
                idEmpresa = value;
                empresa = null;
                // Empresa is announced along with the id, and the cached company is cleared so it
                // is reloaded on the next read.
                OnPropertyChanged("Empresa");
                OnPropertyChanged("IdEmpresa");
            }
        }

        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs just in Kind counts
                // as unchanged and is not stored.
                if (DateTime.Equals(data, value))
                    return;
                data = value;
                OnPropertyChanged("Data");
            }
        }

        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                if (DateTime.Equals(dataVencimento, value))
                    return;
                dataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        public decimal Valor
        {
            get { return valor; }
            set
            {
                // decimal.Equals ignores scale, so 1.0m replaced by 1.00m raises no notification
                // and keeps the old scale.
                if (decimal.Equals(valor, value))
                    return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

        public string Descricao
        {
            get { return descricao; }
            set
            {
                // Ordinal compare is case-sensitive, and null and the empty string count as
                // different values.
                if (string.Equals(descricao, value, StringComparison.Ordinal))
                    return;
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        public string Situacao
        {
            get { return situacao; }
            set
            {
                if (string.Equals(situacao, value, StringComparison.Ordinal))
                    return;
                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        public int? IdConciliacaoDeSaldo
        {
            get { return idConciliacaoDeSaldo; }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a number as a
                // change.
                if (Nullable.Equals(idConciliacaoDeSaldo, value))
                    return;
                idConciliacaoDeSaldo = value;
                OnPropertyChanged("IdConciliacaoDeSaldo");
            }
        }

        public string Origem
        {
            get { return origem; }
            set
            {
                if (string.Equals(origem, value, StringComparison.Ordinal))
                    return;
                origem = value;
                OnPropertyChanged("Origem");
            }
        }

        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (string.Equals(natureza, value, StringComparison.Ordinal))
                    return;
                natureza = value;
                OnPropertyChanged("Natureza");
            }
        }

        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value)
                    return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        public string NomeFavorecido
        {
            get { return nomeFavorecido; }
            set
            {
                if (string.Equals(nomeFavorecido, value, StringComparison.Ordinal))
                    return;
                nomeFavorecido = value;
                OnPropertyChanged("NomeFavorecido");
            }
        }

        public string NumeroDoDocumento
        {
            get { return numeroDoDocumento; }
            set
            {
                if (string.Equals(numeroDoDocumento, value, StringComparison.Ordinal))
                    return;
                numeroDoDocumento = value;
                OnPropertyChanged("NumeroDoDocumento");
            }
        }

        public int IdClienteFornecedor
        {
            get { return idClienteFornecedor; }
            set
            {
                if (idClienteFornecedor == value)
                    return;
                idClienteFornecedor = value;
                OnPropertyChanged("IdClienteFornecedor");
            }
        }

        public string NumeroDoDocumentoBancario
        {
            get { return numeroDoDocumentoBancario; }
            set
            {
                if (string.Equals(numeroDoDocumentoBancario, value, StringComparison.Ordinal))
                    return;
                numeroDoDocumentoBancario = value;
                OnPropertyChanged("NumeroDoDocumentoBancario");
            }
        }

        public int? IdTransferencia
        {
            get { return idTransferencia; }
            set
            {
                if (Nullable.Equals(idTransferencia, value))
                    return;
                idTransferencia = value;
                OnPropertyChanged("IdTransferencia");
            }
        }

        public string HistoricoPadrao
        {
            get
            {
                // Only a non-null value is cached, so if the parameter comes back null the lookup
                // runs again on every read.
                if (historicoPadrao != null)
                    return historicoPadrao;
                historicoPadrao = repositorio.ParametrosDeSistema.ValorDeParametro("HISTORICO_PAGAMENTOS_DE_TITULOS");
                return historicoPadrao;
            }
        }

        public ContaCorrenteBO ContaCorrente
        {
            get
            {
                if (contaCorrente != null)
                    return contaCorrente;
                // The lookup uses the current IdContaCorrente; an id left at 0 is queried as 0.
                contaCorrente = repositorio.ContasCorrentes.ConsultaConta(IdContaCorrente);
                // Nothing is cached before the throw, so a later read retries the lookup.
                if (contaCorrente == null)
                    throw new Exception("Conta corrente não encontrada!");
                return contaCorrente;
            }
        }

        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null)
                    return empresa;
                empresa = repositorio.Empresas.ConsultaEmpresa(IdEmpresa);
                // A missing company throws and leaves the cache empty, so the next read queries
                // again.
                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");
                return empresa;
            }
        }

        public List<PagamentoDeTituloBO> PagamentosDeTitulos
        {
            get { return pagamentosDeTitulos; }
            set
            {
                // Reference comparison: adding items to the same list instance raises no
                // notification, and a newly assigned list does not get Id copied into its
                // payments.
                if (pagamentosDeTitulos == value)
                    return;
                pagamentosDeTitulos = value;
                OnPropertyChanged("PagamentosDeTitulos");
            }
        }

        public LancamentoContabilBO LancamentoContabil
        {
            get { return lancamentoContabil; }
            set
            {
                // A newly assigned entry does not receive the current Id; only a later Id change
                // sets its IdOrigem.
                if (lancamentoContabil == value)
                    return;
                lancamentoContabil = value;
                OnPropertyChanged("LancamentoContabil");
            }
        }

        #region métodos

        /// <summary>
        /// Leaves repositorio as BasicBO provides it, yet HistoricoPadrao, ContaCorrente, Empresa
        /// and Salva all read it.
        /// </summary>
        public MovimentacaoFinanceiraBO()
        {
        }

        public MovimentacaoFinanceiraBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// With submitChanges false SubmitChanges is not called here, so the caller must call it
        /// later for the save to be submitted.
        /// </summary>
        public void Salva(bool submitChanges)
        {
            repositorio.MovimentacoesFinanceiras.SalvaMovimentacao(this);
            if (submitChanges)
                repositorio.SubmitChanges();
        }
        #endregion
    }
}
