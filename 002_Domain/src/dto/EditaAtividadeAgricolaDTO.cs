/*
 * Carries one editable record inside a wrapper whose AtividadeDto is null until assigned. Every
 * property of the nested AtividadeDTO reads and writes its own private field directly, with no
 * validation, conversion or change notification. Dates keep whatever DateTimeKind the caller
 * passes, unlike the order DTOs whose setters force UTC.
 */
using System;
namespace Domain.dto
{
    public class EditaAtividadeAgricolaDTO
    {
        public AtividadeDTO AtividadeDto { get; set; }

        public class AtividadeDTO
        {
            private int idAtividade;
            private string descricao;
            private DateTime? dataInicio;
            /// <summary>
            /// Duracao, DataInicio and DataTermino are stored independently: changing the start or
            /// the duration never recomputes DataTermino, so callers must keep them consistent.
            /// </summary>
            private int duracao;
            private DateTime? dataTermino;
            private int? idItemDeImobilizado;
            private string codigoDeFrotaDoItemDeImobilizado;
            private string nomeDoItemDeImobilizado;
            /// <summary>
            /// The fields suffixed 2 repeat the first item's id, fleet code and name for a second
            /// item; either set may be left null on its own.
            /// </summary>
            private int? idItemDeImobilizado2;
            private string codigoDeFrotaDoItemDeImobilizado2;
            private string nomeDoItemDeImobilizado2;
            private int? idOperador;
            private string nomeDoOperador;
            /// <summary>
            /// Plain bool, so it is false when never set.
            /// </summary>
            private bool recursoProprio;

            public int IdAtividade { get { return idAtividade; } set { idAtividade = value; } }
            public String Descricao { get { return descricao; } set { descricao = value; } }
            public DateTime? DataInicio { get { return dataInicio; } set { dataInicio = value; } }
            public int Duracao { get { return duracao; } set { duracao = value; } }
            public DateTime? DataTermino { get { return dataTermino; } set { dataTermino = value; } }
            public int? IdItemDeImobilizado { get { return idItemDeImobilizado; } set { idItemDeImobilizado = value; } }
            public String CodigoDeFrotaDoItemDeImobilizado { get { return codigoDeFrotaDoItemDeImobilizado; } set { codigoDeFrotaDoItemDeImobilizado = value; } }
            public String NomeDoItemDeImobilizado { get { return nomeDoItemDeImobilizado; } set { nomeDoItemDeImobilizado = value; } }
            public int? IdItemDeImobilizado2 { get { return idItemDeImobilizado2; } set { idItemDeImobilizado2 = value; } }
            public String CodigoDeFrotaDoItemDeImobilizado2 { get { return codigoDeFrotaDoItemDeImobilizado2; } set { codigoDeFrotaDoItemDeImobilizado2 = value; } }
            public String NomeDoItemDeImobilizado2 { get { return nomeDoItemDeImobilizado2; } set { nomeDoItemDeImobilizado2 = value; } }
            public int? IdOperador { get { return idOperador; } set { idOperador = value; } }
            public Boolean RecursoProprio { get { return recursoProprio; } set { recursoProprio = value; } }
            public String NomeDoOperador { get { return nomeDoOperador; } set { nomeDoOperador = value; } }
        }
    }
}
