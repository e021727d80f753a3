/*
 * Carries a list of invoice delivery details. Each Detalhe serializes its dates, numbers and
 * amounts under short data-contract names, keeps the two unit-of-measure ids out of serialization,
 * and derives a net value and a unit price from its amounts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto {
	public class DetalhamentoDeEntregasDTO{

        public List<Detalhe> Detalhes { get; set; }

		[DataContract(Name = "DC123")]
		public class Detalhe {
			[DataMember(Name = "A")]
			public DateTime? DataDaNotaFiscal { get; set; }

			[DataMember(Name = "B")]
			public Int32 NumeroDaNotaFiscal { get; set; }

			[DataMember(Name = "C", EmitDefaultValue=false)]
			public Int32? IdLocalDeArmazenagem { get; set; }

			[DataMember(Name = "D")]
			public Decimal Quantidade { get; set; }

			[DataMember(Name = "E")]
			public Decimal Valor { get; set; }

			[DataMember(Name = "F")]
			public Decimal ValorDesconto { get; set; }

			[IgnoreDataMember]
			public Int32? IdUnidadeDeMedidaDaNota { get; set; }

			[IgnoreDataMember]
			public Int32 IdUnidadeDeMedidaDaOrdem { get; set; }

			/// <summary>
			/// Gross value minus discount, e.g. Valor 100 and ValorDesconto 10 give 90.
			/// </summary>
			public Decimal ValorLiquido {
				get {
					return (Valor - ValorDesconto);
				}
			}

			public Decimal ValorUnitario {
				get {
					// A zero quantity returns 0 instead of dividing; otherwise net value over
					// quantity is rounded to two places, e.g. 90 / 7 gives 12.86.
					if (Quantidade != 0) {
                        return decimal.Round(ValorLiquido / Quantidade, 2);
                    }

					return 0;
				}
			}
		}
	}
}
