/*
 * Holds one operation for editing, plus lists of UnidadeDTO and ContaDTO id-and-name pairs. Every
 * class uses explicit private backing fields behind plain get/set properties, so there is no
 * validation and no derived value. The two lists are null until a caller assigns them.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class EditaOperacaoAgricolaDTO
    {
        /// <summary>
        /// Null until assigned, because the class has no constructor.
        /// </summary>
        private OperacaoDTO operacao;
        public OperacaoDTO Operacao { get { return operacao; } set { operacao = value; } }

        private List<UnidadeDTO> unidades;
        public List<UnidadeDTO> Unidades { get { return unidades; } set { unidades = value; } }

        private List<ContaDTO> contas;
        public List<ContaDTO> Contas { get { return contas; } set { contas = value; } }

        public class UnidadeDTO
        {
            private int idUnidade;
            public int IdUnidade
            {
                get { return idUnidade; }
                set { idUnidade = value; }
            }

            private string nome;
            public string Nome
            {
                get { return nome; }
                set { nome = value; }
            }
        }

        public class OperacaoDTO
        {
            private int idOperacao;
            public int IdOperacao
            {
                get { return idOperacao; }
                set { idOperacao = value; }
            }

            private string nome;
            public string Nome
            {
                get { return nome; }
                set { nome = value; }
            }

            /// <summary>
            /// Stores an id of the same type as UnidadeDTO.IdUnidade. Nothing here checks it
            /// against the Unidades list, and an unset value reads as 0.
            /// </summary>
            private int idUnidade;
            public int IdUnidade
            {
                get { return idUnidade; }
                set { idUnidade = value; }
            }

            /// <summary>
            /// Non-nullable, so unlike the account ids in EditaCulturaDTO, an unset account reads
            /// as 0 rather than null.
            /// </summary>
            private int idContaContabil;
            public int IdContaContabil
            {
                get { return idContaContabil; }
                set { idContaContabil = value; }
            }

            /// <summary>
            /// Defaults to false, so a new OperacaoDTO is inactive until this is set.
            /// </summary>
            private bool ativa;
            public bool Ativa
            {
                get { return ativa; }
                set { ativa = value; }
            }
        }

        public class ContaDTO
        {
            private int idConta;
            public int IdConta
            {
                get { return idConta; }
                set { idConta = value; }
            }

            private string nome;
            public string Nome
            {
                get { return nome; }
                set { nome = value; }
            }
        }
    }
}
