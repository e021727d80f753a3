/*
 * A CNAB 240 payment remittance is held as a plain tree of data with no behaviour. The file header
 * and the file trailer wrap a list of batches, and each batch holds its own header, its list of
 * details and its own trailer. Nothing here computes the counts or the total in the trailers.
 * Whatever code builds the object must keep those numbers in step with the lists whenever titles
 * or batches are added or removed.
 */
using System;
using System.Collections.Generic;

namespace Domain.bo
{
    /// <summary>
    /// A CNAB 240 remittance file for paying bills: the file header, the batches of titles and the
    /// file trailer, as RemessaDePagamentosFactory fills them and RemessaDePagamentosSerializer
    /// writes them.
    /// </summary>
    public class RemessaDePagamentosBO
    {
        public CabecalhoType Cabecalho { get; set; }
        /// <summary>
        /// No constructor creates this list or a batch's Detalhes, so both stay null until the
        /// builder assigns them.
        /// </summary>
        public List<LoteDeTitulosType> LotesDeTitulos { get; set; }
        public RodapeType Rodape { get; set; }

        /// <summary>
        /// File header. CodigoDoLote and TipoDeRegistro stay 0, as the file header record asks.
        /// </summary>
        public class CabecalhoType
        {
            public int CodigoDoBanco { get; set; }
            public int CodigoDoLote { get; set; }
            public int TipoDeRegistro { get; set; }
            public int VersaoDoLayout { get; set; }
            public int TipoDeInscricaoDaEmpresa { get; set; }
            public long InscricaoDaEmpresa { get; set; }
            public int CodigoDaAgencia { get; set; }
            public long NumeroDaContaCorrente { get; set; }
            public string DigitoVerificadorDaConta { get; set; }
            public string NomeDaEmpresa { get; set; }
            public string NomeDoBanco { get; set; }
            public int CodigoRemessaRetorno { get; set; }
            /// <summary>
            /// One value carries both the generation date and the time of the file header.
            /// </summary>
            public DateTime DataEHoraDaGeracao { get; set; }
            public int DensidadeDeGravacao { get; set; }
        }

        /// <summary>
        /// File trailer.
        /// </summary>
        public class RodapeType
        {
            public int CodigoDoBanco { get; set; }
            public int CodigoDoLote { get; set; }
            public int TipoDeRegistro { get; set; }
            public int QuantidadeDeLotes { get; set; }
            /// <summary>
            /// In CNAB 240 the file trailer's record count covers every record of the file,
            /// including the file header and trailer and each batch's header and trailer.
            /// </summary>
            public int QuantidadeDeRegistros { get; set; }
        }

        /// <summary>
        /// A batch of titles: its header, one detail (segment J) per title and its trailer.
        /// </summary>
        public class LoteDeTitulosType
        {
            public CabecalhoType Cabecalho { get; set; }
            public List<DetalheType> Detalhes { get; set; }
            public RodapeType Rodape { get; set; }

            /// <summary>
            /// This nested type hides the outer CabecalhoType. Inside LoteDeTitulosType that name
            /// means the batch header, so code outside must write LoteDeTitulosType.CabecalhoType
            /// to reach it.
            /// </summary>
            public class CabecalhoType
            {
                public int CodigoDoBanco { get; set; }
                public int CodigoDoLote { get; set; }
                public int TipoDeRegistro { get; set; }
                public string TipoDeOperacao { get; set; }
                public int TipoDePagamento { get; set; }
                public int FormaDePagamento { get; set; }
                public int VersaoDoLayout { get; set; }
                public int TipoDeInscricaoDaEmpresa { get; set; }
                public long InscricaoDaEmpresa { get; set; }
                public int CodigoDaAgencia { get; set; }
                public long NumeroDaContaCorrente { get; set; }
                public string DigitoVerificadorDaConta { get; set; }
                public string NomeDaEmpresa { get; set; }
                public string FinalidadeDoLote { get; set; }
                public string Historico { get; set; }
                public string EnderecoDaEmpresa { get; set; }
                public int NumeroDoLocal { get; set; }
                public string ComplementoDoEndereco { get; set; }
                public string NomeDaCidade { get; set; }
                /// <summary>
                /// The postal code is held as a number, so a leading zero survives only if the
                /// writer pads the field.
                /// </summary>
                public int Cep { get; set; }
                public string SiglaDoEstado { get; set; }
            }

            public class DetalheType
            {
                public int CodigoDoBanco { get; set; }
                public int CodigoDoLote { get; set; }
                public int TipoDeRegistro { get; set; }
                /// <summary>
                /// This is the sequence number of the record within its batch, not within the whole
                /// file.
                /// </summary>
                public int NumeroDoRegistro { get; set; }
                public string Segmento { get; set; }
                public int TipoDeMovimento { get; set; }
                /// <summary>
                /// The barcode is kept as text, so its digits, leading zeros included, stay exactly
                /// as given.
                /// </summary>
                public string CodigoDeBarras { get; set; }
                public string NomeDoFavorecido { get; set; }
                public DateTime DataDeVencimento { get; set; }
                public decimal ValorNominalDoTitulo { get; set; }
                public decimal ValorDosDescontos { get; set; }
                public decimal ValorDosAcrescimos { get; set; }
                public DateTime DataDePagamento { get; set; }
                public decimal ValorDoPagamento { get; set; }
                /// <summary>
                /// This is the paying company's own reference for the title.
                /// </summary>
                public string SeuNumero { get; set; }
            }

            /// <summary>
            /// Like the batch CabecalhoType, this hides the file-level RodapeType inside
            /// LoteDeTitulosType.
            /// </summary>
            public class RodapeType
            {
                public int CodigoDoBanco { get; set; }
                public int CodigoDoLote { get; set; }
                public int TipoDeRegistro { get; set; }
                /// <summary>
                /// The batch count includes the batch's header and trailer as well as its detail
                /// records.
                /// </summary>
                public int QuantidadeDeRegistros { get; set; }
                /// <summary>
                /// This is the sum of the payment values of the batch's details, which the building
                /// code must total.
                /// </summary>
                public decimal ValorDosPagamentos { get; set; }
            }
        }
    }
}
