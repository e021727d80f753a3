/*
 * Creates accounts for the IRPF chart. The overloads produce a root DTO with defaults, a child DTO
 * derived from its parent account and a GrauDeContaContabil, or a BO copied field by field from a
 * DTO. montaClassificacao builds a child's classification by zero-padding its sequence to the
 * grade's digit count and appending it to the parent's classification with a dot. For example,
 * parent "1.02", 3 digits and sequence 7 give "1.02.007".
 */
using System;
using Domain.entity;
using Domain.bo;
using Domain.dto;

namespace Domain.factory
{
    public class ContaIRPFFactory
    {
        public ContaIRPFDTO Cria()
        {
            return new ContaIRPFDTO { Ativa = true, GrupoDoDRE = "NÃO SE APLICA", Natureza = "CREDORA" };
        }

        public ContaIRPFDTO Cria(ContaIRPFDTO contaMae, GrauDeContaContabil grau, int sequencia)
        {
            var conta = new ContaIRPFDTO();
            conta.Ativa = true;
            conta.GrupoDoDRE = contaMae.GrupoDoDRE;
            conta.DigitosDoGrau = grau.Digitos;
            conta.Grau = grau.Grau;
            conta.IdContaMae = contaMae.Id;
            conta.Natureza = contaMae.Natureza;
            conta.SequenciaClassificacao = sequencia;
            conta.ClassificacaoDaContaMae = contaMae.Classificacao;
            conta.NomeDaContaMae = contaMae.Nome;
            // This must run after DigitosDoGrau and SequenciaClassificacao are set, because
            // montaClassificacao reads both from conta.
            conta.Classificacao = this.montaClassificacao(conta, contaMae);
            return conta;
        }

        public ContaIRPFBO Cria(ContaIRPFDTO contaDTO)
        {
            return new ContaIRPFBO
            {
                Ativa = contaDTO.Ativa,
                Classificacao = contaDTO.Classificacao,
                CodigoReduzido = contaDTO.CodigoReduzido,
                GrupoDoDRE = contaDTO.GrupoDoDRE,
                Grau = contaDTO.Grau,
                Id = contaDTO.Id,
                IdContaMae = contaDTO.IdContaMae,
                Natureza = contaDTO.Natureza,
                Nome = contaDTO.Nome,
                SequenciaClassificacao = contaDTO.SequenciaClassificacao,
                TimeStamp = contaDTO.TimeStamp
            };
        }

        private string montaClassificacao(ContaIRPFDTO conta, ContaIRPFDTO contaMae)
        {
            // A grade with zero digits yields an empty classification, even under a parent.
            if (conta.DigitosDoGrau == 0)
                return string.Empty;
            var mascara = new String('0', conta.DigitosDoGrau);
            var classificacaoDaConta = conta.SequenciaClassificacao.ToString(mascara);
            if (!string.IsNullOrEmpty(contaMae.Classificacao))
                return String.Format("{0}.{1}", contaMae.Classificacao, classificacaoDaConta);
            return classificacaoDaConta;
        }
    }
}
