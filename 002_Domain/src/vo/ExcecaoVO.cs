/*
 * Turns free-text error descriptions into fixed Portuguese user messages. A table is built lazily
 * on first use, and each entry pairs a known upper-case name with its message.
 * RecuperaExcecaoCompativel upper-cases the incoming description and returns the first entry whose
 * name appears anywhere in it. When no entry matches, it returns a nameless instance that carries
 * the description itself. Equality and hashing use the name alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
    public class ExcecaoVO
    {
        /// <summary>
        /// Null until Excecoes is first read; from then on it holds the one shared table for the
        /// life of the process.
        /// </summary>
        private static System.Collections.Generic.List<ExcecaoVO> excecoes;
        public string Nome { get; set; }
        public string Mensagem { get; set; }

        /// <summary>
        /// Builds the table on the first read and returns that same list on every later read, so
        /// entries that callers add or remove are seen by later lookups. List order is the matching
        /// priority used by RecuperaExcecaoCompativel.
        /// </summary>
        public static System.Collections.Generic.List<ExcecaoVO> Excecoes
        {
            get
            {
                if (excecoes != null)
                    return excecoes;
                
                excecoes = new System.Collections.Generic.List<ExcecaoVO>();
                
                // Names are stored in upper case because the description is upper-cased before
                // matching; a name containing lower-case letters here could never be found.
                excecoes.Add(new ExcecaoVO("MOVIMENTACAOFINANCEIRA_FK01", "Conta corrente não cadastrada!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTACAOFINANCEIRA_FK02", "Conciliação de saldo inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTACAOFINANCEIRA_FK03", "Transferência entre contas inexistente!"));
                excecoes.Add(new ExcecaoVO("PAGAMENTODETITULO_FK01", "Conta a pagar inexistente!"));
                excecoes.Add(new ExcecaoVO("PAGAMENTODETITULO_FK02", "Conta corrente inexistente!"));
                excecoes.Add(new ExcecaoVO("PAGAMENTODETITULO_FK03", "Movimentação financeira inexistente!"));
                excecoes.Add(new ExcecaoVO("PAGAMENTODETITULO_FK04", "Notificação de pagamento inexistente!"));
                
                excecoes.Add(new ExcecaoVO("CONTACONTABIL_UK01", "Classificação já utilizada em outra conta!"));
                excecoes.Add(new ExcecaoVO("CONTACONTABIL_FK01", "Conta mãe inexistente!"));

                excecoes.Add(new ExcecaoVO("MOVIMENTODEREBANHO_FK01", "Local inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEREBANHO_FK02", "Tipo de movimento desconhecido!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEREBANHO_FK03", "Responsável pela GTA não consta no cadastro de empresas!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEREBANHO_FK04", "Nota fiscal de fornecedor não encontrada!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEREBANHO_FK05", "Nota fiscal de saída não encontrada!"));

                // Matching is by substring and the first hit in list order wins, so a name that is
                // part of another must come after the longer one or it will capture its
                // messages.
                excecoes.Add(new ExcecaoVO("MOVIMENTODEANIMAL_UK", "Animal consta mais de uma vez no movimento!"));
                // The entry just above has no numeric suffix, so it matches any description
                // containing MOVIMENTODEANIMAL_UK, whatever follows it.
                excecoes.Add(new ExcecaoVO("MOVIMENTODEANIMAL_FK01", "Movimento inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEANIMAL_FK02", "Animal inexistente!"));
                excecoes.Add(new ExcecaoVO("ANIMAL_UK01", "Animal já consta no rebanho!"));
                // ANIMAL_FK01 is contained in MOVIMENTODEANIMAL_FK01, which sits earlier, so a
                // description naming MOVIMENTODEANIMAL_FK01 yields "Movimento inexistente!" rather
                // than "Raça não cadastrada!".
                excecoes.Add(new ExcecaoVO("ANIMAL_FK01", "Raça não cadastrada!"));

                excecoes.Add(new ExcecaoVO("TRANSFERENCIADEANIMAIS_FK01", "Movimento de origem inexistente!"));
                excecoes.Add(new ExcecaoVO("TRANSFERENCIADEANIMAIS_FK02", "Movimento de destino inexistente!"));

                excecoes.Add(new ExcecaoVO("ROMANEIO_FK01", "Ano agrícola inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK02", "Fazenda inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK03", "Lavoura inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK04", "Item de estoque inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK05", "Cliente inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK06", "Local de origem inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK07", "Local de armazenagem inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK08", "Tabela de classificação inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK09", "Usuário inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK10", "Contrato de venda inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK11", "Transportadora inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK12", "Conta a pagar do frete inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK13", "Autorização de pagamento do frete inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK14", "Ticket de pesagem inexistente!"));
                excecoes.Add(new ExcecaoVO("ROMANEIO_FK15", "Laudo de classificação inexistente!"));

                // This name has an underscore before its number, unlike the others, and a
                // description must contain exactly that text to match it.
                excecoes.Add(new ExcecaoVO("CLASSIFICACAODEGRAOS_FK_01", "Romaneio inexistente!"));

                excecoes.Add(new ExcecaoVO("MOVIMENTODEESTOQUE_FK01", "Local de armazenagem inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEESTOQUE_FK02", "Item de estoque inexistente inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEESTOQUE_FK03", "Usuário inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEESTOQUE_FK04", "Unidade de medida inexistente!"));
                excecoes.Add(new ExcecaoVO("MOVIMENTODEESTOQUE_FK05", "Unidade de volume inexistente!"));

                excecoes.Add(new ExcecaoVO("NOTAFISCALDEFORNECEDOR_UK01", "A nota já consta no sistema!"));

                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK01", "Nota fiscal não encontrada!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK02", "Item de estoque não cadastrado!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK03", "Unidade de medida não cadastrada!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK04", "Item de ordem de compra não encontrado!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK05", "Local de armazenagem não cadastrado!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK06", "Bem não consta no inventário do imobilizado!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK07", "CFOP não cadastrado!"));
                excecoes.Add(new ExcecaoVO("ITEMDENOTAFISCALDEFORNECEDOR_FK08", "CFOP não cadastrado!"));

                excecoes.Add(new ExcecaoVO("RETENCAOEMNOTAFISCALDEFORNECEDOR_FK01", "Nota fiscal não encontrada!"));

                // NOTAFISCALDEFORNECEDOR_FK01 is a substring of ITEMDENOTAFISCALDEFORNECEDOR_FK01
                // and RETENCAOEMNOTAFISCALDEFORNECEDOR_FK01, which both sit earlier; a description
                // naming either of them therefore gets "Nota fiscal não encontrada!" and not
                // "Emitente não cadastrado!".
                excecoes.Add(new ExcecaoVO("NOTAFISCALDEFORNECEDOR_FK01", "Emitente não cadastrado!"));
                excecoes.Add(new ExcecaoVO("NOTAFISCALDEFORNECEDOR_FK04", "Destinatário não cadastrado!"));
                excecoes.Add(new ExcecaoVO("NOTAFISCALDEFORNECEDOR_FK06", "Autorização de pagamento de serviços não encontrada!"));
                excecoes.Add(new ExcecaoVO("NOTAFISCALDEFORNECEDOR_FK07", "Unidade de negócios não cadastrada!"));
                excecoes.Add(new ExcecaoVO("NOTAFISCALDEFORNECEDOR_FK08", "Ticket de pesagem não encontrado!"));

                excecoes.Add(new ExcecaoVO("CONTAAPAGAR_FK01", "Empresa não cadastrada!"));
                excecoes.Add(new ExcecaoVO("CONTAAPAGAR_FK02", "Fornecedor não cadastrado!"));
                excecoes.Add(new ExcecaoVO("CONTAAPAGAR_FK05", "Ano exercício não cadastrado!"));
                excecoes.Add(new ExcecaoVO("CONTAAPAGAR_FK06", "Unidade de negócio não cadastrada!"));

                excecoes.Add(new ExcecaoVO("LANCAMENTOIRPF_FK01", "Empresa não cadastrada!"));
                excecoes.Add(new ExcecaoVO("LANCAMENTOIRPF_FK02", "Lançamento gerencial não encontrado!"));

                excecoes.Add(new ExcecaoVO("CONTRATODEFINANCIAMENTO_FK01", "Empresa não cadastrada!"));
                excecoes.Add(new ExcecaoVO("CONTRATODEFINANCIAMENTO_FK02", "Fornecedor não cadastrado!"));
                
                return excecoes;
            }
        }

        /// <summary>
        /// Compares Nome only, so the fallback objects built by RecuperaExcecaoCompativel, which
        /// all have an empty Nome, equal each other whatever their Mensagem.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            ExcecaoVO c = obj as ExcecaoVO;
            if (ReferenceEquals(null, c))
            {
                return false;
            }
            return Nome == c.Nome;
        }

        public override int GetHashCode()
        {
            // Nome is hashed directly and must not be null.
            return Nome.GetHashCode();
        }

        public static bool operator ==(ExcecaoVO left, ExcecaoVO right)
        {
            // The static object.Equals returns true when both sides are null and false when only
            // one is; otherwise it calls the instance Equals above.
            return Equals(left, right);
        }

        public static bool operator !=(ExcecaoVO left, ExcecaoVO right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Example: "erro em romaneio_fk03" becomes "ERRO EM ROMANEIO_FK03", which contains
        /// ROMANEIO_FK03, so the method returns "Lavoura inexistente!". When nothing matches,
        /// Mensagem is the upper-cased text and not the original. descricao must not be null, since
        /// ToUpper is called on it first.
        /// </summary>
        public static ExcecaoVO RecuperaExcecaoCompativel(string descricao)
        {
            descricao = descricao.ToUpper();
            ExcecaoVO excecao = Excecoes.FirstOrDefault(e => descricao.Contains(e.Nome));
            return excecao ?? new ExcecaoVO(string.Empty, descricao);
        }

        /// <summary>
        /// Private, so instances come only from the table above and from the fallback in
        /// RecuperaExcecaoCompativel.
        /// </summary>
        private ExcecaoVO(string nome, string mensagem)
        {
            Nome = nome;
            Mensagem = mensagem;
        }
    }
}
