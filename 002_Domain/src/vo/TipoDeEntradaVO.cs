/*
 * Defines the fixed set of entry types as shared static instances, each with a numeric Id, a
 * display name and an IsDebitoAutomatico flag. They are gathered in a list that Tipos exposes and
 * indexed by Id for Tipo(id); equality and hashing use Nome.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
    public class TipoDeEntradaVO
    {
        public int Id { get; set; }
        public byte[] TimeStamp { get; set; }
        public string Nome { get; set; }
        public static TipoDeEntradaVO Compra = new TipoDeEntradaVO(1, "Compra", false);
        public static TipoDeEntradaVO DespesasReembolsaveis = new TipoDeEntradaVO(2, "Despesas reembolsáveis", true);
        public static TipoDeEntradaVO Bonificacao = new TipoDeEntradaVO(3, "Bonificação", false);
        public static TipoDeEntradaVO FaturamentoAntecipado = new TipoDeEntradaVO(4, "Faturamento antecipado", true);
        public static TipoDeEntradaVO RecebimentoDeCompraJaFaturada = new TipoDeEntradaVO(5, "Recebimento de compra já faturada", false);
        public static TipoDeEntradaVO CompraGestaoDeFrotas = new TipoDeEntradaVO(201, "Gestão de frotas - Compra", true);
        public static TipoDeEntradaVO DespesasReembolsaveisGestaoDeFrotas = new TipoDeEntradaVO(202, "Gestão de frotas - Despesas reembolsáveis", true);
        public static TipoDeEntradaVO DespesasNaoReembolsaveisGestaoDeFrotas = new TipoDeEntradaVO(203, "Gestão de frotas - Despesas não reembolsáveis", true);
        public static TipoDeEntradaVO OutrasEntradas = new TipoDeEntradaVO(999, "Outras entradas", false);

        /// <summary>
        /// Static initializers run in source order, so this list must follow the instance fields.
        /// Its order, with the fleet types first, is the order Tipos returns, which is not Id
        /// order.
        /// </summary>
        private static readonly System.Collections.Generic.List<TipoDeEntradaVO> tipos = new System.Collections.Generic.List<TipoDeEntradaVO>()
        {
            CompraGestaoDeFrotas, DespesasReembolsaveisGestaoDeFrotas, DespesasNaoReembolsaveisGestaoDeFrotas,
            Compra, FaturamentoAntecipado, RecebimentoDeCompraJaFaturada, DespesasReembolsaveis, Bonificacao, OutrasEntradas
        };

        /// <summary>
        /// ToDictionary throws on a repeated Id and would fail static initialization, so each Id
        /// must be unique.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, TipoDeEntradaVO> dicionarioDeTipos = tipos.ToDictionary(t => t.Id);

        public static System.Collections.Generic.List<TipoDeEntradaVO> Tipos
        {
            get {
                return tipos;
            }
        }

        public bool IsDebitoAutomatico { get; set; }

        /// <summary>
        /// The public constructor leaves Nome null, so such an instance must have Nome set before
        /// it is hashed.
        /// </summary>
        public TipoDeEntradaVO()
        {
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            TipoDeEntradaVO c = obj as TipoDeEntradaVO;
            if (ReferenceEquals(null, c))
            {
                return false;
            }
            // Equality uses Nome only, so an instance built with the public constructor and given
            // the same Nome equals the shared one, whatever its Id or flag.
            return this.Nome == c.Nome;
        }

        public override int GetHashCode()
        {
            return Nome.GetHashCode();
        }
        public static bool operator ==(TipoDeEntradaVO left, TipoDeEntradaVO right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(TipoDeEntradaVO left, TipoDeEntradaVO right)
        {
            return !Equals(left, right);
        }


        /// <summary>
        /// Returns the shared instance for id; for example, 202 gives
        /// DespesasReembolsaveisGestaoDeFrotas. An id that is not listed, such as 6, returns null.
        /// </summary>
        public static TipoDeEntradaVO Tipo(int id)
        {
            if (dicionarioDeTipos.ContainsKey(id) == false)
            {
                return null;
            }
            return dicionarioDeTipos[id];
        }

        private TipoDeEntradaVO(int id, string nome, bool isDebitoAutomatico)
        {
            Id = id;
            Nome = nome;
            IsDebitoAutomatico = isDebitoAutomatico;
        }
    }
}
