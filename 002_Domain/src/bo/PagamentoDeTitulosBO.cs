/*
 * Holds one payment batch of accounts-payable titles: the payments, the titles they settle, the
 * accounting classification for each kind of extra amount, and the payees to notify. Every setter
 * returns early when the value is unchanged, and otherwise raises change notifications, including
 * for derived properties such as ValorParaPagamento, IsTitulosDeColigada and IdsCentrosDeCustos.
 * Pagamentos must already be assigned before AddPagamentos appends to it. Valida then checks the
 * batch and throws one exception listing every problem it collected. DivideEmParcelas can split
 * each payment by the ParcelamentoBO shares, and PagamentosDaParcela reads those installments
 * back. VinculaMovimentacoes, AtualizaTitulos and VinculaNotificacoes then write ids and paid
 * amounts back onto the payments and the titles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Domain.dto;
using Domain.entity;
using Domain.service;

namespace Domain.bo
{
	/// <summary>
	/// Batch root. TitulosPagos, Pagamentos, the five classifications and Favorecidos are read by
	/// several methods, so each of them must be set before the method that uses it runs.
	/// </summary>
	public class PagamentoDeTitulosBO : BusinessObjectBase
	{
		/// <summary>
		/// One payment against one title, linked through IdContaAPagar. ValorParaPagamento is
		/// computed from the stored components, and Parcelas stays null until DivideEmParcelas
		/// fills it.
		/// </summary>
		public class Pagamento : BusinessObjectBase
		{
			private int _id;
			private int _idContaAPagar;
			private DateTime _dataVencimento;
			private string _numeroDocumento;
			private decimal _valorPrincipal;
			private decimal _valorDosJuros;
			private decimal _valorDaMulta;
			private decimal _valorDeOutrosAcrescimos;
			private decimal _valorDaVariacaoCambial;
			private decimal _valorDosDescontos;
			private decimal _valorBaixaProvisaoJuros;
			private int? _idMovimentacaoFinanceira;
			private int _idFornecedor;
			private string _nomeDoFornecedor;
			private int _idAnoAgricola;
			private string _numeroParcela;
			private int? _idNotificacao;
			private List<Pagamento> _parcelas;

			public int Id
			{
				get { return _id; }
				set
				{
					if (_id == value) return;
					_id = value;
					OnPropertyChanged("Id");
				}
			}

			public int IdContaAPagar
			{
				get { return _idContaAPagar; }
				set
				{
					if (_idContaAPagar == value) return;
					_idContaAPagar = value;
					OnPropertyChanged("IdContaAPagar");
				}
			}

			public DateTime DataVencimento
			{
				get { return _dataVencimento; }
				set
				{
					if (DateTime.Equals(_dataVencimento, value)) return;
					_dataVencimento = value;
					OnPropertyChanged("DataVencimento");
				}
			}

			public string NumeroDocumento
			{
				get { return _numeroDocumento; }
				set
				{
					if (string.Equals(_numeroDocumento, value, StringComparison.Ordinal)) return;
					_numeroDocumento = value;
					OnPropertyChanged("NumeroDocumento");
				}
			}

			public decimal ValorPrincipal
			{
				get { return _valorPrincipal; }
				set
				{
					if (decimal.Equals(_valorPrincipal, value)) return;
					_valorPrincipal = value;
					// ValorParaPagamento has no setter of its own, so each component that feeds it
					// raises its change event too; without that, bound views would keep showing a
					// stale total.
					OnPropertyChanged("ValorParaPagamento");
					OnPropertyChanged("ValorPrincipal");
				}
			}

			public decimal ValorDosJuros
			{
				get { return _valorDosJuros; }
				set
				{
					if (decimal.Equals(_valorDosJuros, value)) return;
					_valorDosJuros = value;
					OnPropertyChanged("ValorParaPagamento");
					OnPropertyChanged("ValorDosJuros");
				}
			}

			public decimal ValorDaMulta
			{
				get { return _valorDaMulta; }
				set
				{
					if (decimal.Equals(_valorDaMulta, value)) return;
					_valorDaMulta = value;
					OnPropertyChanged("ValorParaPagamento");
					OnPropertyChanged("ValorDaMulta");
				}
			}

			public decimal ValorDeOutrosAcrescimos
			{
				get { return _valorDeOutrosAcrescimos; }
				set
				{
					if (decimal.Equals(_valorDeOutrosAcrescimos, value)) return;
					_valorDeOutrosAcrescimos = value;
					OnPropertyChanged("ValorParaPagamento");
					OnPropertyChanged("ValorDeOutrosAcrescimos");
				}
			}

			public decimal ValorDaVariacaoCambial
			{
				get { return _valorDaVariacaoCambial; }
				set
				{
					if (decimal.Equals(_valorDaVariacaoCambial, value)) return;
					_valorDaVariacaoCambial = value;
					OnPropertyChanged("ValorParaPagamento");
					OnPropertyChanged("ValorDaVariacaoCambial");
				}
			}

			public decimal ValorDosDescontos
			{
				get { return _valorDosDescontos; }
				set
				{
					if (decimal.Equals(_valorDosDescontos, value)) return;
					_valorDosDescontos = value;
					OnPropertyChanged("ValorParaPagamento");
					OnPropertyChanged("ValorDosDescontos");
				}
			}

			/// <summary>
			/// Not part of ValorParaPagamento, so its setter raises no total change.
			/// AtualizaTitulos subtracts it from the title's provisioned interest.
			/// </summary>
			public decimal ValorBaixaProvisaoJuros
			{
				get { return _valorBaixaProvisaoJuros; }
				set
				{
					if (decimal.Equals(_valorBaixaProvisaoJuros, value)) return;
					_valorBaixaProvisaoJuros = value;
					OnPropertyChanged("ValorBaixaProvisaoJuros");
				}
			}

			public decimal ValorParaPagamento
			{
				// Example: principal 1000, discounts 50, fine 20, interest 10, exchange variation
				// 5, other additions 15 gives 1000 - 50 + 20 + 10 + 5 + 15 = 1000.
				get { return ValorPrincipal - ValorDosDescontos + ValorDaMulta + ValorDosJuros + ValorDaVariacaoCambial + ValorDeOutrosAcrescimos; }
			}

			public int? IdMovimentacaoFinanceira
			{
				get { return _idMovimentacaoFinanceira; }
				set
				{
					if (Nullable.Equals(_idMovimentacaoFinanceira, value)) return;
					_idMovimentacaoFinanceira = value;
					OnPropertyChanged("IdMovimentacaoFinanceira");
				}
			}

			public int IdFornecedor
			{
				get { return _idFornecedor; }
				set
				{
					if (_idFornecedor == value) return;
					_idFornecedor = value;
					OnPropertyChanged("IdFornecedor");
				}
			}

			public string NomeDoFornecedor
			{
				get { return _nomeDoFornecedor; }
				set
				{
					if (string.Equals(_nomeDoFornecedor, value, StringComparison.Ordinal)) return;
					_nomeDoFornecedor = value;
					OnPropertyChanged("NomeDoFornecedor");
				}
			}

			public int IdAnoAgricola
			{
				get { return _idAnoAgricola; }
				set
				{
					if (_idAnoAgricola == value) return;
					_idAnoAgricola = value;
					OnPropertyChanged("IdAnoAgricola");
				}
			}

			public string NumeroParcela
			{
				get { return _numeroParcela; }
				set
				{
					if (string.Equals(_numeroParcela, value, StringComparison.Ordinal)) return;
					_numeroParcela = value;
					OnPropertyChanged("NumeroParcela");
				}
			}

			public int? IdNotificacao
			{
				get { return _idNotificacao; }
				set
				{
					if (Nullable.Equals(_idNotificacao, value)) return;
					_idNotificacao = value;
					OnPropertyChanged("IdNotificacao");
				}
			}

			public List<Pagamento> Parcelas
			{
				get { return _parcelas; }
				// Private, so only DivideEmParcelas can replace the list. PagamentosDaParcela
				// indexes into it and needs it to be filled first.
				private set
				{
					if (_parcelas == value) return;
					_parcelas = value;
					OnPropertyChanged("Parcelas");
				}
			}

			/// <summary>
			/// Rebuilds Parcelas from scratch on every call. Each installment gets this payment's
			/// share parcela.Valor / ValorTotal of every amount, rounded to two decimals, and the
			/// last installment then absorbs the rounding residue so the components add back up to
			/// this payment. A ValorTotal of zero makes the decimal division throw. An empty
			/// parcelamento.Parcelas makes Last() throw.
			/// </summary>
			public void DivideEmParcelas(ParcelamentoBO parcelamento)
			{
				Parcelas = new List<Pagamento>();

				foreach (var parcela in parcelamento.Parcelas)
				{
					// Example: an installment of 300 in a plan totalling 1000 gives a share of
					// 0.3.
					var percentual = parcela.Valor / parcelamento.ValorTotal;

					var pagamento = new Pagamento();
					// Installments copy the parent's due date, title, supplier and document. Only
					// NumeroParcela and the amounts differ between them.
					pagamento.DataVencimento = DataVencimento;
					pagamento.IdContaAPagar = IdContaAPagar;
					pagamento.IdFornecedor = IdFornecedor;
					pagamento.NomeDoFornecedor = NomeDoFornecedor;
					pagamento.IdAnoAgricola = IdAnoAgricola;
					pagamento.NumeroDocumento = NumeroDocumento;
					// Example: installment 2 of a 3-installment plan gives "2/3".
					pagamento.NumeroParcela = string.Format("{0}/{1}", parcela.Numero, parcelamento.NumeroDeParcelas);
					// Example: principal 100.00 split into three equal parts gives a share of
					// 0.3333…, so each installment gets 33.33 and together they reach only 99.99.
					pagamento.ValorPrincipal = decimal.Round(ValorPrincipal * percentual, 2);
					pagamento.ValorDosDescontos = decimal.Round(ValorDosDescontos * percentual, 2);
					pagamento.ValorDosJuros = decimal.Round(ValorDosJuros * percentual, 2);
					pagamento.ValorDaMulta = decimal.Round(ValorDaMulta * percentual, 2);
					pagamento.ValorDeOutrosAcrescimos = decimal.Round(ValorDeOutrosAcrescimos * percentual, 2);
					pagamento.ValorDaVariacaoCambial = decimal.Round(ValorDaVariacaoCambial * percentual, 2);
					pagamento.ValorBaixaProvisaoJuros = decimal.Round(ValorBaixaProvisaoJuros * percentual, 2);

					Parcelas.Add(pagamento);
				}

				//último parcela considera o resíduo
				Parcelas.Last().ValorPrincipal += ValorPrincipal - Parcelas.Sum(p => p.ValorPrincipal);
				// Continuing the example, 100.00 - 99.99 = 0.01 is added to the last installment,
				// which ends at 33.34. Each component gets its own correction, and every += goes
				// through the setter, so change events fire for it.
				Parcelas.Last().ValorDosDescontos += ValorDosDescontos - Parcelas.Sum(p => p.ValorDosDescontos);
				Parcelas.Last().ValorDosJuros += ValorDosJuros - Parcelas.Sum(p => p.ValorDosJuros);
				Parcelas.Last().ValorDaMulta += ValorDaMulta - Parcelas.Sum(p => p.ValorDaMulta);
				Parcelas.Last().ValorDeOutrosAcrescimos += ValorDeOutrosAcrescimos - Parcelas.Sum(p => p.ValorDeOutrosAcrescimos);
				Parcelas.Last().ValorDaVariacaoCambial += ValorDaVariacaoCambial - Parcelas.Sum(p => p.ValorDaVariacaoCambial);
				Parcelas.Last().ValorBaixaProvisaoJuros += ValorBaixaProvisaoJuros - Parcelas.Sum(p => p.ValorBaixaProvisaoJuros);
			}
		}

		/// <summary>
		/// Account, business unit and cost center chosen for one kind of extra amount, such as
		/// discount or fine. Referencia is used only as the label inside error messages.
		/// </summary>
		public class ClassificacaoContabil : BusinessObjectBase
		{
			private string _referencia;
			private int _idConta;
			private int _codigoReduzidoDaConta;
			private string _nomeDaConta;
			private bool _exigeUnidadeDeNegocio;
			private bool _exigeCentroDeCustos;
			private int? _idUnidadeDeNegocio;
			private string _nomeDaUnidadeDeNegocio;
			private int? _idCentroDeCusto;
			private string _nomeDoCentroDeCusto;

			public string Referencia
			{
				get { return _referencia; }
				set
				{
					if (string.Equals(_referencia, value, StringComparison.Ordinal)) return;
					_referencia = value;
					OnPropertyChanged("Referencia");
				}
			}

			public int IdConta
			{
				get { return _idConta; }
				set
				{
					if (_idConta == value) return;
					_idConta = value;
					OnPropertyChanged("IdConta");
				}
			}

			public int CodigoReduzidoDaConta
			{
				get { return _codigoReduzidoDaConta; }
				set
				{
					if (_codigoReduzidoDaConta == value) return;
					_codigoReduzidoDaConta = value;
					OnPropertyChanged("CodigoReduzidoDaConta");
				}
			}

			public string NomeDaConta
			{
				get { return _nomeDaConta; }
				set
				{
					if (string.Equals(_nomeDaConta, value, StringComparison.Ordinal)) return;
					_nomeDaConta = value;
					OnPropertyChanged("NomeDaConta");
				}
			}

			public bool ExigeUnidadeDeNegocio
			{
				get { return _exigeUnidadeDeNegocio; }
				set
				{
					if (_exigeUnidadeDeNegocio == value) return;
					_exigeUnidadeDeNegocio = value;
					OnPropertyChanged("ExigeUnidadeDeNegocio");
				}
			}

			public bool ExigeCentroDeCustos
			{
				get { return _exigeCentroDeCustos; }
				set
				{
					if (_exigeCentroDeCustos == value) return;
					_exigeCentroDeCustos = value;
					OnPropertyChanged("ExigeCentroDeCustos");
				}
			}

			public int? IdUnidadeDeNegocio
			{
				get { return _idUnidadeDeNegocio; }
				set
				{
					if (Nullable.Equals(_idUnidadeDeNegocio, value)) return;
					_idUnidadeDeNegocio = value;
					OnPropertyChanged("IdUnidadeDeNegocio");
				}
			}

			public string NomeDaUnidadeDeNegocio
			{
				get { return _nomeDaUnidadeDeNegocio; }
				set
				{
					if (string.Equals(_nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
					_nomeDaUnidadeDeNegocio = value;
					OnPropertyChanged("NomeDaUnidadeDeNegocio");
				}
			}

			public int? IdCentroDeCusto
			{
				get { return _idCentroDeCusto; }
				set
				{
					if (Nullable.Equals(_idCentroDeCusto, value)) return;
					_idCentroDeCusto = value;
					OnPropertyChanged("IdCentroDeCusto");
				}
			}

			public string NomeDoCentroDeCusto
			{
				get { return _nomeDoCentroDeCusto; }
				set
				{
					if (string.Equals(_nomeDoCentroDeCusto, value, StringComparison.Ordinal)) return;
					_nomeDoCentroDeCusto = value;
					OnPropertyChanged("NomeDoCentroDeCusto");
				}
			}

			/// <summary>
			/// The first three checks throw at once, because the remaining checks need a valid
			/// account. The business-unit and cost-center checks are collected and thrown together
			/// as one multi-line message. An empty contasContabeis fails at the lookup below, so
			/// Max is never reached on an empty sequence.
			/// </summary>
			public void Valida(IEnumerable<ContaContabilDTO> contasContabeis)
			{
				var erros = new StringBuilder();

				if (IdConta == 0)
					throw new Exception(string.Format("Conta para {0} não informada!", Referencia));

				var conta = contasContabeis.Where(c => c.Id == IdConta).FirstOrDefault();

				if (conta == null)
					throw new Exception(string.Format("A conta informada para {0} não consta no cadastro!", Referencia));

				// An account counts as analytic only if its grade equals the highest grade among
				// all supplied accounts. Example: with grades 1 to 5, only grade-5 accounts pass.
				var grauMaximo = contasContabeis.Select(c => c.Grau).Max();

				if (conta.Grau < grauMaximo)
					throw new Exception(string.Format("A conta informada para {0} não é analítica!", Referencia));

				// A business unit is required only when the account demands it and does not also
				// demand a cost center. When the account demands both, only the cost-center check
				// below applies. Null and 0 both count as not informed.
				if (conta.ExigeUnidadeDeNegocios && !conta.ExigeCentroDeCustos && (IdUnidadeDeNegocio == null || IdUnidadeDeNegocio == 0))
					erros.AppendLine(string.Format("Unidade de negócio para {0} não informada!", Referencia));

				// Only positive ids count as informed here, so a null or 0 unit passes this check.
				if (!conta.ExigeUnidadeDeNegocios && IdUnidadeDeNegocio != null && IdUnidadeDeNegocio > 0)
					erros.AppendLine(string.Format("Unidade de negócio desnecessária para {0}!", Referencia));

				if (conta.ExigeCentroDeCustos && (IdCentroDeCusto == null || IdCentroDeCusto == 0))
					erros.AppendLine(string.Format("Centro de custos para {0} não informado!", Referencia));

				if (!conta.ExigeCentroDeCustos && IdCentroDeCusto != null && IdCentroDeCusto > 0)
					erros.AppendLine(string.Format("Centro de custos desnecessário para {0}!", Referencia));

				if (erros.Length > 0) throw new Exception(erros.ToString());
			}
		}

		/// <summary>
		/// Payee to be notified of a payment. EmailOriginal keeps the loaded address, so
		/// FavorecidosComEmailAlterado can find the ones the user edited.
		/// </summary>
		public class Favorecido : BusinessObjectBase
		{
			private int _idFornecedor;
			private string _nome;
			private string _emailOriginal;
			private string _email;

			public int IdFornecedor
			{
				get { return _idFornecedor; }
				set
				{
					if (_idFornecedor == value) return;
					_idFornecedor = value;
					OnPropertyChanged("IdFornecedor");
				}
			}

			public string Nome
			{
				get { return _nome; }
				set
				{
					if (string.Equals(_nome, value, StringComparison.Ordinal)) return;
					_nome = value;
					OnPropertyChanged("Nome");
				}
			}

			public string EmailOriginal
			{
				get { return _emailOriginal; }
				set
				{
					if (string.Equals(_emailOriginal, value, StringComparison.Ordinal)) return;
					_emailOriginal = value;
					OnPropertyChanged("EmailOriginal");
				}
			}

			public string Email
			{
				get { return _email; }
				set
				{
					if (string.Equals(_email, value, StringComparison.Ordinal)) return;
					_email = value;
					OnPropertyChanged("Email");
				}
			}

			/// <summary>
			/// Two payees with the same supplier id are equal whatever their name or email.
			/// GetHashCode uses the same key so hash-based collections agree with this. The cast
			/// expects obj to be a Favorecido.
			/// </summary>
			public override bool Equals(object obj)
			{
				return ((Favorecido)obj).IdFornecedor == IdFornecedor;
			}

			public override int GetHashCode()
			{
				return IdFornecedor.GetHashCode();
			}

			/// <summary>
			/// Only the first failing email check is reported. The ValidadorDeEmail format check
			/// runs only for a non-empty address of at most 255 characters.
			/// </summary>
			public void Valida()
			{
				var erros = new StringBuilder();

				if (string.IsNullOrEmpty(Email))
					erros.AppendLine(string.Format("Email do favorecido {0} não informado!", Nome));
				else if (Email.Length > 255)
					erros.AppendLine(string.Format("Email do favorecido {0} maior que 255 caracteres!", Nome));
				else if (!ValidadorDeEmail.Valida(Email))
					erros.AppendLine(string.Format("Email do favorecido {0} inválido!", Nome));

				if (erros.Length > 0) throw new Exception(erros.ToString());
			}
		}

		/// <summary>
		/// Fields behind the batch properties below. _dataDePagamento is always stored with Utc
		/// kind by its setter.
		/// </summary>
		private DateTime _dataDePagamento;
		private bool _isConsolidado;
		private BindingList<Pagamento> _pagamentos;
		private List<ContaAPagar> _titulosPagos;
		private int _idContaSacada;
		private int _idEmpresa;
		private int _idEmpresaPagadora;
		private string _formaDePagamento;
		private string _numeroDoCheque;
		private string _numeroDoComprovante;
		private bool _notificarFavorecidos;
		private bool _anexarRecibo;
		private int? _idModeloDoRecibo;
		private ParcelamentoBO _parcelamento;
		private ClassificacaoContabil _classificacaoDesconto;
		private ClassificacaoContabil _classificacaoMulta;
		private ClassificacaoContabil _classificacaoJuros;
		private ClassificacaoContabil _classificacaoOutrosAcrescimos;
		private ClassificacaoContabil _classificacaoVariacaoCambial;
		private List<Favorecido> _favorecidos;
		private List<OrigemDeContaAPagarDTO> _origens;

		/// <summary>
		/// Read by VinculaMovimentacoes: when true, every payment shares the first financial
		/// movement.
		/// </summary>
		public bool IsConsolidado
		{
			get { return _isConsolidado; }
			set
			{
				if (_isConsolidado == value) return;
				_isConsolidado = value;
				OnPropertyChanged("IsConsolidado");
			}
		}

		public BindingList<Pagamento> Pagamentos
		{
			get { return _pagamentos; }
			set
			{
				if (_pagamentos == value) return;
				_pagamentos = value;
				OnPropertyChanged("Pagamentos");
			}
		}

		public List<ContaAPagar> TitulosPagos
		{
			get { return _titulosPagos; }
			set
			{
				if (_titulosPagos == value) return;
				_titulosPagos = value;
				// IdsTitulosPagos is derived from this list, so its change is raised here too.
				OnPropertyChanged("IdsTitulosPagos");
				OnPropertyChanged("TitulosPagos");
			}
		}

		public List<int> IdsTitulosPagos
		{
			// Never null: returns an empty list when there are no titles.
			get { return TitulosPagos != null && TitulosPagos.Any() ? TitulosPagos.Select(t => t.Id).ToList() : new List<int>(); }
		}

		public bool IsTitulosDeColigada
		{
			// True whenever the paying company differs from the batch company. Both id setters
			// raise its change.
			get { return IdEmpresaPagadora != IdEmpresa; }
		}

		public DateTime DataDePagamento
		{
			get { return _dataDePagamento; }
			set
			{
				if (DateTime.Equals(_dataDePagamento, value)) return;
				// SpecifyKind only relabels the value as UTC and does not shift the clock time.
				// DateTime.Equals compares ticks and ignores Kind, so the same instant with
				// another Kind returns early above.
				_dataDePagamento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				OnPropertyChanged("DataDePagamento");
			}
		}

		public int IdContaSacada
		{
			get { return _idContaSacada; }
			set
			{
				if (_idContaSacada == value) return;
				_idContaSacada = value;
				OnPropertyChanged("IdContaSacada");
			}
		}

		public int IdEmpresa
		{
			get { return _idEmpresa; }
			set
			{
				if (_idEmpresa == value) return;
				_idEmpresa = value;
				OnPropertyChanged("IsTitulosDeColigada");
				OnPropertyChanged("IdEmpresa");
			}
		}

		public int IdEmpresaPagadora
		{
			get { return _idEmpresaPagadora; }
			set
			{
				if (_idEmpresaPagadora == value) return;
				_idEmpresaPagadora = value;
				OnPropertyChanged("IsTitulosDeColigada");
				OnPropertyChanged("IdEmpresaPagadora");
			}
		}

		public string FormaDePagamento
		{
			get { return _formaDePagamento; }
			set
			{
				if (string.Equals(_formaDePagamento, value, StringComparison.Ordinal)) return;
				_formaDePagamento = value;
				OnPropertyChanged("FormaDePagamento");
			}
		}

		public string NumeroDoCheque
		{
			get { return _numeroDoCheque; }
			set
			{
				if (string.Equals(_numeroDoCheque, value, StringComparison.Ordinal)) return;
				_numeroDoCheque = value;
				OnPropertyChanged("NumeroDoCheque");
			}
		}

		public string NumeroDoComprovante
		{
			get { return _numeroDoComprovante; }
			set
			{
				if (string.Equals(_numeroDoComprovante, value, StringComparison.Ordinal)) return;
				_numeroDoComprovante = value;
				OnPropertyChanged("NumeroDoComprovante");
			}
		}

		public bool NotificarFavorecidos
		{
			get { return _notificarFavorecidos; }
			set
			{
				if (_notificarFavorecidos == value) return;
				_notificarFavorecidos = value;
				OnPropertyChanged("NotificarFavorecidos");
			}
		}

		public bool AnexarRecibo
		{
			get { return _anexarRecibo; }
			set
			{
				if (_anexarRecibo == value) return;
				_anexarRecibo = value;
				OnPropertyChanged("AnexarRecibo");
			}
		}

		public int? IdModeloDoRecibo
		{
			get { return _idModeloDoRecibo; }
			set
			{
				if (Nullable.Equals(_idModeloDoRecibo, value)) return;
				_idModeloDoRecibo = value;
				OnPropertyChanged("IdModeloDoRecibo");
			}
		}

		public ParcelamentoBO Parcelamento
		{
			get { return _parcelamento; }
			set
			{
				if (_parcelamento == value) return;
				_parcelamento = value;
				OnPropertyChanged("Parcelamento");
			}
		}

		public ClassificacaoContabil ClassificacaoDesconto
		{
			get { return _classificacaoDesconto; }
			set
			{
				if (_classificacaoDesconto == value) return;
				_classificacaoDesconto = value;
				// Each classification setter also raises IdsCentrosDeCustos, since that list is
				// built from all five classifications.
				OnPropertyChanged("IdsCentrosDeCustos");
				OnPropertyChanged("ClassificacaoDesconto");
			}
		}

		public ClassificacaoContabil ClassificacaoMulta
		{
			get { return _classificacaoMulta; }
			set
			{
				if (_classificacaoMulta == value) return;
				_classificacaoMulta = value;
				OnPropertyChanged("IdsCentrosDeCustos");
				OnPropertyChanged("ClassificacaoMulta");
			}
		}

		public ClassificacaoContabil ClassificacaoJuros
		{
			get { return _classificacaoJuros; }
			set
			{
				if (_classificacaoJuros == value) return;
				_classificacaoJuros = value;
				OnPropertyChanged("IdsCentrosDeCustos");
				OnPropertyChanged("ClassificacaoJuros");
			}
		}

		public ClassificacaoContabil ClassificacaoOutrosAcrescimos
		{
			get { return _classificacaoOutrosAcrescimos; }
			set
			{
				if (_classificacaoOutrosAcrescimos == value) return;
				_classificacaoOutrosAcrescimos = value;
				OnPropertyChanged("IdsCentrosDeCustos");
				OnPropertyChanged("ClassificacaoOutrosAcrescimos");
			}
		}

		public ClassificacaoContabil ClassificacaoVariacaoCambial
		{
			get { return _classificacaoVariacaoCambial; }
			set
			{
				if (_classificacaoVariacaoCambial == value) return;
				_classificacaoVariacaoCambial = value;
				OnPropertyChanged("IdsCentrosDeCustos");
				OnPropertyChanged("ClassificacaoVariacaoCambial");
			}
		}

		/// <summary>
		/// Reads all five classifications, so every one of them must be assigned before this getter
		/// is used. Example: discount and interest on cost center 7 and fine on cost center 9 give
		/// the distinct ids 7 and 9.
		/// </summary>
		public List<int> IdsCentrosDeCustos
		{
			get
			{
				var ids = new List<int>();
				if (ClassificacaoDesconto.IdCentroDeCusto != null) ids.Add(ClassificacaoDesconto.IdCentroDeCusto.Value);
				if (ClassificacaoMulta.IdCentroDeCusto != null) ids.Add(ClassificacaoMulta.IdCentroDeCusto.Value);
				if (ClassificacaoJuros.IdCentroDeCusto != null) ids.Add(ClassificacaoJuros.IdCentroDeCusto.Value);
				if (ClassificacaoOutrosAcrescimos.IdCentroDeCusto != null) ids.Add(ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value);
				if (ClassificacaoVariacaoCambial.IdCentroDeCusto != null) ids.Add(ClassificacaoVariacaoCambial.IdCentroDeCusto.Value);
				if (ids.Any()) ids = ids.Select(c => c).Distinct().ToList();
				return ids;
			}
		}

		public List<Favorecido> Favorecidos
		{
			get { return _favorecidos; }
			set
			{
				if (_favorecidos == value) return;
				_favorecidos = value;
				OnPropertyChanged("FavorecidosComEmailAlterado");
				OnPropertyChanged("Favorecidos");
			}
		}

		public List<Favorecido> FavorecidosComEmailAlterado
		{
			// Null when Favorecidos is null. String != compares values, so a payee whose Email and
			// EmailOriginal are both null is not listed.
			get { return Favorecidos != null ? Favorecidos.Where(f => f.Email != f.EmailOriginal).ToList() : null; }
		}

		/// <summary>
		/// Excluded from DataContract serialization, so it is not carried when the object is
		/// serialized that way.
		/// </summary>
		[IgnoreDataMember]
		public List<OrigemDeContaAPagarDTO> Origens
		{
			get { return _origens; }
			set
			{
				if (_origens == value) return;
				_origens = value;
				OnPropertyChanged("Origens");
			}
		}

		/// <summary>
		/// Collects every problem and throws a single exception at the end. Each classification is
		/// validated only when its component sums to non-zero across all payments, and payees are
		/// validated only when NotificarFavorecidos is set. Exceptions from the Single lookup, from
		/// Max on an empty TitulosPagos, or from a null Favorecidos escape directly instead of
		/// being collected.
		/// </summary>
		public void Valida(IEnumerable<ContaContabilDTO> contasContabeis, bool permitirPagamentoAnteriorAEmissao)
		{
			var erros = new StringBuilder();

			// DateTime.MinValue marks a payment date that was never set.
			if (DataDePagamento == DateTime.MinValue) erros.AppendLine("Data de pagamento inválida!");

			if (!permitirPagamentoAnteriorAEmissao && DataDePagamento > DateTime.MinValue)
			{
				// The date is compared with the latest emission among the paid titles. Example:
				// titles emitted on the 10th and the 15th reject a payment date of the 12th.
				var dataMaiorDaEmissao = TitulosPagos.Max(t => t.DataEmissao);
				if (DataDePagamento < dataMaiorDaEmissao) erros.AppendLine("Data de pagamento anterior à data de emissão!");
			}

			var pagamentosNegativos = Pagamentos.Where(p => p.ValorParaPagamento < 0);
			if (pagamentosNegativos.Any()) erros.AppendLine("Pagamento(s) com valor negativo!");

			foreach (var pagamento in Pagamentos)
			{
				// Each payment must match exactly one title; no match or a duplicate id makes
				// Single throw.
				var titulo = TitulosPagos.Where(t => t.Id == pagamento.IdContaAPagar).Single();

				// The remaining balance is ValorPrincipal - ValorPrincipalPago. Example: 1000 -
				// 400 leaves 600, so a payment principal of 700 is rejected.
				if (pagamento.ValorPrincipal > titulo.ValorPrincipal - titulo.ValorPrincipalPago)
				{
					erros.AppendLine("Valor principal superior ao saldo a pagar!");
					// Stops at the first excess, so this message appears once however many
					// payments exceed.
					break;
				}
			}

			if (IdContaSacada == 0) erros.AppendLine("Conta sacada não informada!");

			if (AnexarRecibo) if (IdModeloDoRecibo == null) erros.AppendLine("Modelo do recibo não informado!");

			// The sum is signed, so amounts such as +10 and -10 cancel out and skip this
			// validation.
			if (Pagamentos.Sum(c => c.ValorDosDescontos) != 0)
				try
				{
					ClassificacaoDesconto.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.AppendLine(ex.Message);
				}

			if (Pagamentos.Sum(c => c.ValorDaMulta) != 0)
				try
				{
					ClassificacaoMulta.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}

			if (Pagamentos.Sum(c => c.ValorDosJuros) != 0)
				try
				{
					ClassificacaoJuros.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}

			if (Pagamentos.Sum(c => c.ValorDeOutrosAcrescimos) != 0)
				try
				{
					ClassificacaoOutrosAcrescimos.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}

			if (Pagamentos.Sum(c => c.ValorDaVariacaoCambial) != 0)
				try
				{
					ClassificacaoVariacaoCambial.Valida(contasContabeis);
				}
				catch (Exception ex)
				{
					erros.Append(ex.Message);
				}

			// Requires Favorecidos to be non-null whenever notifications are requested.
			if (NotificarFavorecidos)
				foreach (var favorecido in Favorecidos)
					try
					{
						favorecido.Valida();
					}
					catch (Exception ex)
					{
						erros.Append(ex.Message);
					}

			if (erros.Length > 0) throw new Exception(erros.ToString());
		}

		/// <summary>
		/// In consolidated mode the first movement is linked to every payment. Otherwise movement i
		/// goes to payment i, so the movements must be in the same order as Pagamentos and at least
		/// as many.
		/// </summary>
		public void VinculaMovimentacoes(IEnumerable<MovimentacaoFinanceira> movimentacoes)
		{
			if (IsConsolidado)
			{
				var movimentacao = movimentacoes.First();

				foreach (var pagamento in Pagamentos)
					pagamento.IdMovimentacaoFinanceira = movimentacao.Id;
			}
			else
				for (var i = 0; i < Pagamentos.Count; i++)
				{
					var pagamento = Pagamentos[i];
					pagamento.IdMovimentacaoFinanceira = movimentacoes.ElementAt(i).Id;
				}
		}

		/// <summary>
		/// Applies each payment to its title. The components are added to the title totals, the
		/// interest provision is reduced, Valor is recomputed, and the paid totals and last payment
		/// date are updated. Each call adds again, so calling it twice counts the payments twice.
		/// Duplicate title ids make ToDictionary throw.
		/// </summary>
		public void AtualizaTitulos()
		{
			var titulos = TitulosPagos.ToDictionary(t => t.Id);

			foreach (var pagamento in Pagamentos)
			{
				if (!titulos.ContainsKey(pagamento.IdContaAPagar)) throw new Exception(string.Format("Título {0} não encontrado!", pagamento.IdContaAPagar));

				var titulo = titulos[pagamento.IdContaAPagar];

				titulo.ValorDaMulta += pagamento.ValorDaMulta;
				titulo.ValorDeOutrosAcrescimos += pagamento.ValorDeOutrosAcrescimos;
				titulo.ValorDosDescontos += pagamento.ValorDosDescontos;
				titulo.ValorDosJurosPagos += pagamento.ValorDosJuros;
				// The provision written off is subtracted here, while the interest actually paid
				// was added on the line above.
				titulo.ValorDosJurosProvisionados -= pagamento.ValorBaixaProvisaoJuros;

				//pode ser que a variação cambial tenha sido lançada no título pelo contas a pagar
				if (titulo.ValorDaVariacaoCambial == 0 && pagamento.ValorDaVariacaoCambial != 0)
					titulo.ValorDaVariacaoCambial = pagamento.ValorDaVariacaoCambial;

				// Example: principal 1000, discounts 50, provisioned interest 0, paid interest 10,
				// fine 20 and nothing else gives 1000 - 50 + 0 + 10 + 20 = 980.
				titulo.Valor = titulo.ValorPrincipal - titulo.ValorDosDescontos + titulo.ValorDosJurosProvisionados + titulo.ValorDosJurosPagos + titulo.ValorDaMulta +
				               titulo.ValorDeOutrosAcrescimos + titulo.ValorDaVariacaoCambial;

				// ValorPago grows by the net amount, which already has discounts subtracted. The
				// component totals below grow separately.
				titulo.ValorPago += pagamento.ValorParaPagamento;
				titulo.ValorPrincipalPago += pagamento.ValorPrincipal;
				titulo.ValorDaMultaPaga += pagamento.ValorDaMulta;
				titulo.ValorDeOutrosAcrescimosPagos += pagamento.ValorDeOutrosAcrescimos;
				titulo.ValorDaVariacaoCambialPaga += pagamento.ValorDaVariacaoCambial;
				titulo.ValorDosDescontosAplicados += pagamento.ValorDosDescontos;
				// Every title paid in this batch gets the same batch date as its last payment
				// date.
				titulo.DataDoUltimoPagamento = DataDePagamento;
			}
		}

		/// <summary>
		/// Expects at most one notification per supplier, since a duplicate IdFornecedor makes
		/// ToDictionary throw. Payments whose supplier has no notification keep their current
		/// IdNotificacao.
		/// </summary>
		public void VinculaNotificacoes(IEnumerable<NotificacaoDePagamentoBO> notificacoes)
		{
			if (notificacoes == null || !notificacoes.Any()) return;

			var porFornecedor = notificacoes.ToDictionary(n => n.IdFornecedor);

			foreach (var pagamento in Pagamentos)
				if (porFornecedor.ContainsKey(pagamento.IdFornecedor))
				{
					var notificacao = porFornecedor[pagamento.IdFornecedor];
					pagamento.IdNotificacao = notificacao.Id;
				}
		}

		/// <summary>
		/// Appends to the existing Pagamentos list, so that list must be assigned first. Each Add
		/// raises the BindingList change event.
		/// </summary>
		public void AddPagamentos(IEnumerable<Pagamento> pagamentos)
		{
			foreach (var pagamento in pagamentos)
				Pagamentos.Add(pagamento);
		}

		/// <summary>
		/// Every payment is split by the same Parcelamento, and each one gets its own Parcelas
		/// list.
		/// </summary>
		public void DivideEmParcelas()
		{
			foreach (var pagamento in Pagamentos)
				pagamento.DivideEmParcelas(Parcelamento);
		}

		/// <summary>
		/// numeroDaParcela is 1-based: 2 reads index 1 of each payment's Parcelas, in Pagamentos
		/// order. DivideEmParcelas must run first, and a number outside the plan throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public List<Pagamento> PagamentosDaParcela(int numeroDaParcela)
		{
			var parcelas = new List<Pagamento>();

			foreach (var pagamento in Pagamentos)
				parcelas.Add(pagamento.Parcelas[numeroDaParcela - 1]);

			return parcelas;
		}
	}
}
