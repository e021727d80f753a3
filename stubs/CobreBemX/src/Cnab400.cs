// Stand-in for the commercial COM component CobreBemX: only the members 006_MitaLia calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace CobreBemX
{
    /// <summary>
    /// The CNAB 400 layout: 400-character lines, a header (type 0), one detail line (type 1) per boleto and a trailer (type 9),
    /// each ending with its sequence number (positions 395-400). Positions below are 1-based, as the layout documents them.
    /// </summary>
    internal static class Cnab400
    {
        internal const string Layout = "CNAB400";

        internal static readonly string[] Layouts = { Layout };

        private static readonly string[] CodigosDePagamento = { "06", "07", "08", "15", "17" };

        /// <summary>
        /// Remessa. Header: 1 "0", 2 "1", 3-9 "REMESSA", 10-11 "01", 12-26 "COBRANCA", 27-46 cedente, 77-79 bank, 80-94 bank name, 95-100 date (DDMMAA).
        /// Detail: 1 "1", 2-5 agência (without its digit), 6-17 conta (with its digit), 18-37 cedente, 38-62 document number, 63-74 nosso número with its digit,
        /// 109-110 occurrence "01" (entry), 111-120 document number, 121-126 due date, 127-139 value (cents), 140-142 bank,
        /// 148-149 kind of document, 150 aceite, 151-156 issue date, 219-220 payer id type (01 CPF, 02 CNPJ), 221-234 CPF/CNPJ,
        /// 235-274 payer name, 275-314 address, 315-326 district, 327-334 CEP, 335-349 city, 350-351 state.
        /// Trailer: 1 "9".
        /// </summary>
        internal static void GravaRemessa(ContaCorrenteClass conta, List<DocumentoCobranca> documentos)
        {
            ArquivoRemessa arquivo = conta.ArquivoRemessa;
            VerificaLayout(arquivo.Layout, "remessa");
            if (string.IsNullOrEmpty(arquivo.Arquivo))
                throw new Exception("Nome do arquivo de remessa não informado.");

            var linhas = new List<string>();
            var header = new Linha();
            header.Poe(1, "0").Poe(2, "1").Poe(3, "REMESSA").Poe(10, "01").Poe(12, "COBRANCA", 15)
                .Numero(27, DocumentoCobranca.Digitos(conta.CodigoCedente), 20).Poe(77, conta.Banco.Codigo)
                .Poe(80, conta.Banco.Nome, 15).Poe(95, DateTime.Today.ToString("ddMMyy", CultureInfo.InvariantCulture));
            linhas.Add(header.Sequencia(1));

            foreach (DocumentoCobranca documento in documentos)
            {
                string cnpj = DocumentoCobranca.Digitos(documento.CNPJSacado);
                string inscricao = cnpj.Length > 0 ? cnpj : DocumentoCobranca.Digitos(documento.CPFSacado);
                var detalhe = new Linha();
                detalhe.Poe(1, "1")
                    .Numero(2, DocumentoCobranca.Agencia(conta.CodigoAgencia), 4)
                    .Numero(6, DocumentoCobranca.Digitos(conta.NumeroContaCorrente), 12)
                    .Numero(18, DocumentoCobranca.Digitos(conta.CodigoCedente), 20)
                    .Poe(38, documento.NumeroDocumento, 25)
                    .Numero(63, DocumentoCobranca.Ajusta(documento.NossoNumeroSemDigito, 11) + documento.DigitoNossoNumero, 12)
                    .Poe(109, "01")
                    .Poe(111, documento.NumeroDocumento, 10)
                    .Poe(121, documento.Vencimento.ToString("ddMMyy", CultureInfo.InvariantCulture))
                    .Numero(127, documento.ValorEmCentavos.ToString(CultureInfo.InvariantCulture), 13)
                    .Poe(140, conta.Banco.Codigo)
                    .Numero(143, "", 5)
                    .Poe(148, documento.TipoDocumentoCobranca, 2)
                    .Poe(150, string.IsNullOrEmpty(documento.Aceite) ? "N" : documento.Aceite.Substring(0, 1))
                    .Poe(151, documento.Emissao.ToString("ddMMyy", CultureInfo.InvariantCulture))
                    .Poe(219, cnpj.Length > 0 ? "02" : "01")
                    .Numero(221, inscricao, 14)
                    .Poe(235, documento.NomeSacado, 40)
                    .Poe(275, documento.EnderecoSacado, 40)
                    .Poe(315, documento.BairroSacado, 12)
                    .Numero(327, DocumentoCobranca.Digitos(documento.CepSacado), 8)
                    .Poe(335, documento.CidadeSacado, 15)
                    .Poe(350, documento.EstadoSacado, 2);
                linhas.Add(detalhe.Sequencia(linhas.Count + 1));
            }

            linhas.Add(new Linha().Poe(1, "9").Sequencia(linhas.Count + 1));

            string caminho = Path.Combine(arquivo.Diretorio ?? string.Empty, arquivo.Arquivo);
            File.WriteAllText(caminho, string.Join("\r\n", linhas) + "\r\n", Encoding.ASCII);
        }

        /// <summary>
        /// Retorno. Header: 1 "0", 2 "2", 3-9 "RETORNO", 77-79 bank, 95-100 recording date (DDMMAA), 109-113 file sequence.
        /// Detail: 1 "1", 63-74 nosso número with its digit, 109-110 occurrence code, 111-116 occurrence date,
        /// 228-240 rebate, 241-253 discount, 254-266 paid value, 267-279 interest, 280-292 other additions,
        /// 296-301 credit date, 302-314 fine (values in cents). Occurrences 06, 07, 08, 15 and 17 are payments.
        /// </summary>
        internal static IEnumerable<IOcorrenciaCobranca> CarregaRetorno(ContaCorrenteClass conta)
        {
            ArquivoRetorno arquivo = conta.ArquivoRetorno;
            VerificaLayout(arquivo.Layout, "retorno");
            string caminho = Path.Combine(arquivo.Diretorio ?? string.Empty, arquivo.Arquivo ?? string.Empty);
            if (!File.Exists(caminho))
                throw new Exception("Arquivo de retorno não encontrado: " + caminho);

            var ocorrencias = new List<IOcorrenciaCobranca>();
            string[] linhas = File.ReadAllLines(caminho, Encoding.ASCII).Where(l => l.Trim().Length > 0).ToArray();
            if (linhas.Length == 0 || !linhas[0].StartsWith("02RETORNO", StringComparison.Ordinal))
                throw new Exception("Arquivo de retorno fora do layout " + Layout + ": header não encontrado.");

            string header = linhas[0].PadRight(400);
            arquivo.DataGravacao = Data(header, 95);
            arquivo.Sequencia = (int)Inteiro(header, 109, 5);

            foreach (string texto in linhas.Skip(1))
            {
                string linha = texto.PadRight(400);
                if (linha[0] != '1')
                    continue;
                string nossoNumero = Campo(linha, 63, 12);
                string codigo = Campo(linha, 109, 2);
                ocorrencias.Add(new OcorrenciaCobranca
                {
                    NossoNumero = Banco.NossoNumeroCompleto(nossoNumero.Substring(11 - conta.Banco.TamanhoNossoNumero, conta.Banco.TamanhoNossoNumero), nossoNumero.Substring(11, 1)),
                    CodigoOcorrencia = codigo,
                    Pagamento = CodigosDePagamento.Contains(codigo),
                    DataOcorrencia = Data(linha, 111),
                    ValorAbatimento = Valor(linha, 228),
                    ValorDesconto = Valor(linha, 241),
                    ValorPago = Valor(linha, 254),
                    ValorJurosPago = Valor(linha, 267),
                    ValorOutrosAcrescimos = Valor(linha, 280),
                    DataCredito = Data(linha, 296),
                    ValorMultaPaga = Valor(linha, 302)
                });
            }
            return ocorrencias;
        }

        private static void VerificaLayout(string layout, string tipo)
        {
            if (!Layouts.Contains(layout))
                throw new Exception(string.Format("Layout de arquivo de {0} não suportado: \"{1}\". Layouts disponíveis: {2}.", tipo, layout, string.Join(", ", Layouts)));
        }

        private static string Campo(string linha, int posicao, int tamanho)
        {
            return linha.Substring(posicao - 1, tamanho);
        }

        private static long Inteiro(string linha, int posicao, int tamanho)
        {
            long valor;
            string campo = Campo(linha, posicao, tamanho).Trim();
            if (campo.Length == 0)
                return 0;
            if (!long.TryParse(campo, NumberStyles.None, CultureInfo.InvariantCulture, out valor))
                throw new Exception(string.Format("Valor não numérico na posição {0} do arquivo de retorno: \"{1}\".", posicao, campo));
            return valor;
        }

        private static double Valor(string linha, int posicao)
        {
            return Inteiro(linha, posicao, 13) / 100.0;
        }

        /// <summary>DDMMAA as dd/MM/yyyy; blank or zeros give an empty text.</summary>
        private static string Data(string linha, int posicao)
        {
            string campo = Campo(linha, posicao, 6);
            DateTime data;
            if (campo.Trim().Trim('0').Length == 0)
                return string.Empty;
            if (!DateTime.TryParseExact(campo, "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                throw new Exception(string.Format("Data inválida na posição {0} do arquivo de retorno: \"{1}\".", posicao, campo));
            return data.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>One 400-character line filled by position.</summary>
        private class Linha
        {
            private readonly char[] texto = new string(' ', 400).ToCharArray();

            /// <summary>Text, left-aligned, upper case without accents, blank-padded or cut to its length.</summary>
            internal Linha Poe(int posicao, string valor, int tamanho = -1)
            {
                string limpo = SemAcentos(valor ?? string.Empty).ToUpperInvariant();
                if (tamanho < 0)
                    tamanho = limpo.Length;
                limpo = limpo.Length > tamanho ? limpo.Substring(0, tamanho) : limpo.PadRight(tamanho);
                limpo.CopyTo(0, texto, posicao - 1, tamanho);
                return this;
            }

            /// <summary>Digits, right-aligned, zero-padded (cut from the left when longer).</summary>
            internal Linha Numero(int posicao, string digitos, int tamanho)
            {
                return Poe(posicao, DocumentoCobranca.Ajusta(digitos, tamanho), tamanho);
            }

            internal string Sequencia(int sequencia)
            {
                Numero(395, sequencia.ToString(CultureInfo.InvariantCulture), 6);
                return new string(texto);
            }

            private static string SemAcentos(string valor)
            {
                var resultado = new StringBuilder();
                foreach (char c in valor.Normalize(NormalizationForm.FormD))
                    if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                        resultado.Append(c < 128 && !char.IsControl(c) ? c : ' ');
                return resultado.ToString();
            }
        }
    }
}
