/*
 * Serializable holder for an imported return file: file-level fields (account, sequence, name,
 * recording date, import time, user, message) plus one Detalhe per record. The file recording date
 * and each record's occurrence and credit dates stay as unparsed text, while DataDaImportacao is a
 * real DateTime.
 */
namespace Domain.dto
{
    using System.Collections.Generic;
    using System;

    [Serializable]
    public class ArquivoDeRetornoDeCobrancaDTO
    {
        public string Mensagem { get; set; }

        public int Id { get; set; }

        public int IdContaCorrente { get; set; }

        public int Sequencia { get; set; }

        public string Nome { get; set; }

        public string DataDaGravacao { get; set; }

        public DateTime DataDaImportacao { get; set; }

        public int IdUsuario { get; set; }

        /// <summary>
        /// One entry per record in the file. Nothing here creates the list, so it stays null until
        /// a caller assigns one.
        /// </summary>
        public List<Detalhe> Detalhes { get; set; }

        [Serializable]
        public class Detalhe
        {
            public string NossoNumero { get; set; }

            public string DataDaOcorrencia { get; set; }

            public string DataDoCredito { get; set; }

            public bool IsPagamento { get; set; }

            public decimal ValorAbatimento { get; set; }

            public decimal ValorDesconto { get; set; }

            public decimal ValorMulta { get; set; }

            public decimal ValorJuros { get; set; }

            public decimal ValorOutrosAcrescimos { get; set; }

            public decimal ValorRecebido { get; set; }

            public string CodigoDaOcorrencia { get; set; }

            /// <summary>
            /// Nullable, so a record can carry no type id at all, as distinct from id 0.
            /// </summary>
            public int? IdTipo { get; set; }

            public string DescricaoDaOcorrencia { get; set; }

            public string Mensagem { get; set; }
        }
    }
}
