/*
 * Creates accounting-plan accounts: a default new account, a child account under a parent, and a
 * ContaContabilBO copied field by field from a DTO. For a child account, montaClassificacao builds
 * the classification by appending the zero-padded sequence to the parent's classification.
 */
using System;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace Domain.factory
{
    public class ContaContabilFactory
    {
        public ContaContabilDTO Cria()
        {
            return new ContaContabilDTO
            {
                Ativa = true,
                GrupoDoDRE = "NÃO SE APLICA",
                GrupoDeOrcamentoAgricola = "NENHUM",
                Natureza = "CREDORA",
                TipoDeCustoVariavel = "NENHUM"
            };
        }
        /// <summary>
        /// The child takes the parent's DRE group, budget group, natureza and variable-cost type.
        /// Classificacao is computed after the initializer because montaClassificacao reads
        /// DigitosDoGrau and SequenciaClassificacao from the new account.
        /// </summary>
        public ContaContabilDTO Cria(ContaContabilDTO contaMae, GrauDeContaContabil grau, int sequencia)
        {
            var conta = new ContaContabilDTO
            {
                Ativa = true,
                GrupoDoDRE = contaMae.GrupoDoDRE,
                DigitosDoGrau = grau.Digitos,
                Grau = grau.Grau,
                GrupoDeOrcamentoAgricola = contaMae.GrupoDeOrcamentoAgricola,
                IdContaMae = contaMae.Id,
                Natureza = contaMae.Natureza,
                SequenciaClassificacao = sequencia,
                ClassificacaoDaContaMae = contaMae.Classificacao,
                NomeDaContaMae = contaMae.Nome
            };
            conta.Classificacao = montaClassificacao(conta, contaMae);
            conta.TipoDeCustoVariavel = contaMae.TipoDeCustoVariavel;
            return conta;
        }

        public ContaContabilBO Cria(ContaContabilDTO contaDTO)
        {
            return new ContaContabilBO
            {
                Ativa = contaDTO.Ativa,
                Classificacao = contaDTO.Classificacao,
                ClassificacaoDestino = contaDTO.ClassificacaoDestino,
                CodigoReduzido = contaDTO.CodigoReduzido,
                GrupoDoDRE = contaDTO.GrupoDoDRE,
                Grau = contaDTO.Grau,
                GrupoDeOrcamentoAgricola = contaDTO.GrupoDeOrcamentoAgricola,
                Id = contaDTO.Id,
                IdContaMae = contaDTO.IdContaMae,
                IdContaIRPF = contaDTO.IdContaIRPF,
                Natureza = contaDTO.Natureza,
                Nome = contaDTO.Nome,
                SequenciaClassificacao = contaDTO.SequenciaClassificacao,
                TipoDeCustoVariavel = contaDTO.TipoDeCustoVariavel,
                TimeStamp = contaDTO.TimeStamp
            };
        }

        /// <summary>
        /// Pads the sequence with zeros to DigitosDoGrau digits. With parent "1.02", 3 digits and
        /// sequence 7, the result is "1.02.007". Zero digits give an empty string, and an empty
        /// parent classification gives just "007". A sequence with more digits than the format,
        /// such as 1234, is not cut, because the "000" custom format still prints "1234".
        /// </summary>
        string montaClassificacao(ContaContabilDTO conta, ContaContabilDTO contaMae)
        {
            if (conta.DigitosDoGrau == 0)
                return string.Empty;

            string stringDeAlinhamento = new string('0', conta.DigitosDoGrau);
            string pedacoDaClassificacao = conta.SequenciaClassificacao.ToString(stringDeAlinhamento);
            if (!string.IsNullOrEmpty(contaMae.Classificacao))
                return String.Format("{0}.{1}", contaMae.Classificacao, pedacoDaClassificacao);
            return pedacoDaClassificacao;

        }
    }
}
