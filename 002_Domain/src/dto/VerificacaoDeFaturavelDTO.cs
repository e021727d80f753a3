/*
 * Holds the result of a check on a billable record: optional parts and services values, three
 * flags saying whether a PDF invoice, an XML invoice or an external service request is needed, a
 * justification text and the related NotaFiscal rows. The outer setters skip equal values and
 * otherwise call OnPropertyChanged with the property name. NotaFiscal is a plain class with no
 * notifications; its only logic marks DataDeEntrada as Utc.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.type;

namespace Domain.dto {
	public class VerificacaoDeFaturavelDTO : DTOBase {

		#region Properties

		/// <summary>
		/// Null means no value was set; the setters use Nullable.Equals, so null to null is not a
		/// change.
		/// </summary>
		Decimal? valorPecas;
		Decimal? valorServicos;
		Boolean exigeNotaFiscalEmPdf;
		Boolean exigeNotaFiscalEmXml;
		Boolean exigeRequisicaoDeServicoExterno;
		String textoJustificativas;
		List<NotaFiscal> notasFiscais;

		public Decimal? ValorPecas {
			get { return valorPecas; }
			set {
				if ( Nullable.Equals( valorPecas, value ) ) return;
				valorPecas = value;
				OnPropertyChanged( "ValorPecas" );
			}
		}
		public Decimal? ValorServicos {
			get { return valorServicos; }
			set {
				if ( Nullable.Equals( valorServicos, value ) ) return;
				valorServicos = value;
				OnPropertyChanged( "ValorServicos" );
			}
		}
		public Boolean ExigeNotaFiscalEmPdf {
			get { return exigeNotaFiscalEmPdf; }
			set {
				if ( exigeNotaFiscalEmPdf == value ) return;
				exigeNotaFiscalEmPdf = value;
				OnPropertyChanged( "ExigeNotaFiscalEmPdf" );
			}
		}
		public Boolean ExigeNotaFiscalEmXml {
			get { return exigeNotaFiscalEmXml; }
			set {
				if ( exigeNotaFiscalEmXml == value ) return;
				exigeNotaFiscalEmXml = value;
				OnPropertyChanged( "ExigeNotaFiscalEmXml" );
			}
		}
		public Boolean ExigeRequisicaoDeServicoExterno {
			get { return exigeRequisicaoDeServicoExterno; }
			set {
				if ( exigeRequisicaoDeServicoExterno == value ) return;
				exigeRequisicaoDeServicoExterno = value;
				OnPropertyChanged( "ExigeRequisicaoDeServicoExterno" );
			}
		}
		public String TextoJustificativas {
			get { return textoJustificativas; }
			set {
				if ( String.Equals( textoJustificativas, value ) ) return;
				textoJustificativas = value;
				OnPropertyChanged( "TextoJustificativas" );
			}
		}
		public List<NotaFiscal> NotasFiscais {
			get { return notasFiscais; }
			set {
				// Reference comparison only: changing the contents of the current list raises no
				// notification.
				if ( notasFiscais == value ) return;
				notasFiscais = value;
				OnPropertyChanged( "NotasFiscais" );
			}
		}
		#endregion


		#region classes

		public class NotaFiscal {
			#region Properties
			public Int32 IdNota { get; set; }
			public Int32 NumeroDaNota { get; set; }
			private DateTime dataDeEntrada;
			public DateTime DataDeEntrada { 
				get { return dataDeEntrada; }
				// SpecifyKind relabels without converting: an entry date given as 08:00 Local is
				// stored as 08:00 marked Utc.
				set { dataDeEntrada = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
			}
			public String NomeDoFornecedor { get; set; }
			public String CnpjDoFornecedor { get; set; }
			public Decimal ValorPecas { get; set; }
			public Decimal ValorServicos { get; set; }
			/// <summary>
			/// Each file id is nullable, so a note can lack any of the three files independently of
			/// its Exige flags.
			/// </summary>
			public Int32? IdArquivoPdf { get; set; }
			public Int32? IdArquivoXml { get; set; }
			public Int32? IdArquivoRSE { get; set; }
			public Boolean ExigeNotaFiscalEmPdf { get; set; }
			public Boolean ExigeNotaFiscalEmXml { get; set; }
			public Boolean ExigeRequisicaoDeServicoExterno { get; set; }
			public Int32 JustificativasPdf { get; set; }
			public Int32 JustificativasXml { get; set; }
			public Int32 JustificativasRse { get; set; }
			#endregion
		}
		#endregion
	}
}
