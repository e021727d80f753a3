/*
 * Records a financing contract's company, supplier, contract date and number, saves the contract,
 * and links payables to it. VinculaContasAPagar makes several repository calls and commits them
 * with one SubmitChanges at the end, so the contract's Id must already be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.bo
{
    public class ContratoDeFinanciamentoBO : BasicBO
    {
        int _idEmpresa;
        int _idFornecedor;
        DateTime _dataDaContratacao;
        string _numeroDoContrato;

        public int IdEmpresa
        {
            get { return this._idEmpresa; }
            set
            {
                if (this._idEmpresa == value)
                    return;
                this._idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        public int IdFornecedor
        {
            get { return this._idFornecedor; }
            set
            {
                if (this._idFornecedor == value)
                    return;
                this._idFornecedor = value;
                this.OnPropertyChanged("IdFornecedor");
            }
        }

        public DateTime DataDaContratacao
        {
            get { return this._dataDaContratacao; }
            set
            {
                if (DateTime.Equals(this._dataDaContratacao, value))
                    return;
                this._dataDaContratacao = value;
                this.OnPropertyChanged("DataDaContratacao");
            }
        }

        public string NumeroDoContrato
        {
            get { return this._numeroDoContrato; }
            set
            {
                if (String.Equals(this._numeroDoContrato, value, StringComparison.Ordinal))
                    return;
                this._numeroDoContrato = value;
                this.OnPropertyChanged("NumeroDoContrato");
            }
        }

        /// <summary>
        /// Unlike AnimalBO.Salva, this always commits right away.
        /// </summary>
        public void Salva()
        {
            this.repositorio.ContratosDeFinanciamento.SalvaContrato(this);
            this.repositorio.SubmitChanges();
        }

        public void VinculaContasAPagar(List<int> idsContasAPagar)
        {
            // The link is made before any check, and if the count check below throws, the closing
            // SubmitChanges is never reached.
            this.repositorio.ContasAPagar.VinculaContratoDeFinanciamento(idsContasAPagar,
                this.Id, false);

            var lancamentos = this.repositorio.LancamentosContabeis.Lista("ContasAPagar", idsContasAPagar);
            // Expects one accounting entry per payable id: with three ids and only two entries
            // found, it throws before saving any entry.
            if (lancamentos.Count != idsContasAPagar.Count)
                throw new Exception("Um ou mais lançamentos contábeis não foram encontrados!");

            this.repositorio.LancamentosContabeis.Salva(lancamentos);

            var pagamentos = this.repositorio.PagamentosDeTitulos.ListaPagamentosDosTitulos(idsContasAPagar);

            // Payments without a financial movement are skipped, and Distinct keeps a movement
            // shared by several payments from being fetched twice.
            var idsMovimentacao = pagamentos.Where(p => p.IdMovimentacaoFinanceira.HasValue)
                .Select(p => p.IdMovimentacaoFinanceira.Value).Distinct().ToList();

            // The movements' entries are fetched and saved the same way, but without a count
            // check.
            lancamentos = this.repositorio.LancamentosContabeis.Lista("MovimentacaoFinanceira", idsMovimentacao);

            this.repositorio.LancamentosContabeis.Salva(lancamentos);

            this.repositorio.SubmitChanges();
        }
    }
}
