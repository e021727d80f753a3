/*
 * Defines the ten kinds of transfer between accounts as shared static instances. Each carries an
 * Id, a name, the IsEntreEmpresas and ExigeContaContabil flags, and the account type names allowed
 * as origin and destination. A static constructor builds them, gathers them in a list that Tipos
 * exposes, and indexes that list by Id for Tipo(id). Equality compares Nome.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
    public class TipoDeTransferenciaEntreContasVO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public bool IsEntreEmpresas { get; set; }
        public bool ExigeContaContabil { get; set; }
        public List<string> TiposDeContasDeOrigemCompativeis { get; set; }
        public List<string> TiposDeContasDeDestinoCompativeis { get; set; }

        /// <summary>
        /// These are assigned in the static constructor rather than by initializers, so each is set
        /// before tipos and dicionarioDeTipos are built from them.
        /// </summary>
        public static TipoDeTransferenciaEntreContasVO TransferenciaMesmaEmpresa;
        public static TipoDeTransferenciaEntreContasVO TransferenciaEntreEmpresas;
        public static TipoDeTransferenciaEntreContasVO Emprestimo;
        public static TipoDeTransferenciaEntreContasVO DevolucaoDeEmprestimo;
        public static TipoDeTransferenciaEntreContasVO Retirada;
        public static TipoDeTransferenciaEntreContasVO Deposito;
        public static TipoDeTransferenciaEntreContasVO Aplicacao;
        public static TipoDeTransferenciaEntreContasVO Resgate;
        public static TipoDeTransferenciaEntreContasVO PagamentoDeCartao;
        public static TipoDeTransferenciaEntreContasVO DevolucaoDeCheques;
        private static readonly System.Collections.Generic.List<TipoDeTransferenciaEntreContasVO> tipos;
        public static System.Collections.Generic.List<TipoDeTransferenciaEntreContasVO> Tipos => tipos;
        
        private static readonly System.Collections.Generic.Dictionary<int, TipoDeTransferenciaEntreContasVO> dicionarioDeTipos;

        /// <summary>
        /// The order inside matters: every instance is created before the list that holds it, and
        /// the dictionary is built last from that list. ToDictionary would throw on a repeated Id
        /// and make type initialization fail.
        /// </summary>
        static TipoDeTransferenciaEntreContasVO()
        {
            TransferenciaMesmaEmpresa = new TipoDeTransferenciaEntreContasVO(1, "Transferência entre contas da mesma empresa", false,false, 
                new List<string>() { "BANCO CONTA MOVIMENTO", "DINHEIRO" }, 
                new List<string>(){ "BANCO CONTA MOVIMENTO", "DINHEIRO" });
            TransferenciaEntreEmpresas = new TipoDeTransferenciaEntreContasVO(2, "Transferência entre empresas", true, false, 
                new List<string>() { "BANCO CONTA MOVIMENTO", "DINHEIRO" }, 
                new List<string>(){ "BANCO CONTA MOVIMENTO", "DINHEIRO" });
            
            // Only Emprestimo and DevolucaoDeEmprestimo set ExigeContaContabil; these two and
            // TransferenciaEntreEmpresas are the only ones with IsEntreEmpresas true.
            Emprestimo = new TipoDeTransferenciaEntreContasVO(3, "Empréstimo (mútuo)", true, true, 
                new List<string>() { "BANCO CONTA MOVIMENTO", "DINHEIRO" }, 
                new List<string>(){ "BANCO CONTA MOVIMENTO", "DINHEIRO"});
            
            DevolucaoDeEmprestimo = new TipoDeTransferenciaEntreContasVO(4, "Devolução de empréstimo (mútuo)", true, true, 
                new List<string>() { "BANCO CONTA MOVIMENTO", "DINHEIRO"}, 
                new List<string>(){ "BANCO CONTA MOVIMENTO", "DINHEIRO"});
            
            Retirada = new TipoDeTransferenciaEntreContasVO(5, "Retirada (de banco para caixa)", false, false, 
                new List<string>() { "BANCO CONTA MOVIMENTO" }, 
                new List<string>(){ "DINHEIRO" });
            
            Deposito = new TipoDeTransferenciaEntreContasVO(6, "Depósito (de caixa para banco)", false, false, 
                new List<string>() { "DINHEIRO" }, 
                new List<string>(){ "BANCO CONTA MOVIMENTO" });
            
            // Account type names are plain strings kept exactly as written, with accents and upper
            // case, such as "APLICAÇÃO". Each instance gets its own list objects.
            Aplicacao = new TipoDeTransferenciaEntreContasVO(7, "Aplicação", false ,false,
                new List<string>() { "BANCO CONTA MOVIMENTO" },
                new List<string>(){"APLICAÇÃO"});
            
            Resgate = new TipoDeTransferenciaEntreContasVO(8, "Resgate", false , false,
                new List<string>(){"APLICAÇÃO"},
                new List<string>() { "BANCO CONTA MOVIMENTO" }
                );
            
            PagamentoDeCartao = new TipoDeTransferenciaEntreContasVO(9, "Pagamento de fatura de cartão de crédito", false, false, 
                new List<string>() { "BANCO CONTA MOVIMENTO", "DINHEIRO" }, 
                new List<string>(){ "PASSIVO" });
            
            // Retirada and DevolucaoDeCheques carry the same flags and the same origin and
            // destination lists, but they differ in Id and Nome, so they are not equal.
            DevolucaoDeCheques = new TipoDeTransferenciaEntreContasVO(10, "Devolução de cheque(s)", false, false, 
                new List<string>() { "BANCO CONTA MOVIMENTO" }, 
                new List<string>(){ "DINHEIRO" });
            
            // This list order, with DevolucaoDeCheques (Id 10) ahead of Aplicacao (Id 7), is the
            // order Tipos returns; it does not follow Id.
            tipos = new List<TipoDeTransferenciaEntreContasVO>()
            {
                TransferenciaMesmaEmpresa, TransferenciaEntreEmpresas, Emprestimo, DevolucaoDeEmprestimo, Retirada, Deposito, DevolucaoDeCheques,
                Aplicacao, Resgate, PagamentoDeCartao
            };
            
            dicionarioDeTipos = tipos.ToDictionary(t => t.Id);
        }

        /// <summary>
        /// The public parameterless constructor leaves every property at its default, with Nome and
        /// both lists null; only the private constructor fills them.
        /// </summary>
        public TipoDeTransferenciaEntreContasVO(){}

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            TipoDeTransferenciaEntreContasVO c = obj as TipoDeTransferenciaEntreContasVO;
            if (ReferenceEquals(null, c))
            {
                return false;
            }
            // Compares Nome only; Id and the lists play no part, so an instance from the public
            // constructor with a matching Nome equals the shared one.
            return this.Nome == c.Nome;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        public static bool operator ==(TipoDeTransferenciaEntreContasVO left, TipoDeTransferenciaEntreContasVO right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(TipoDeTransferenciaEntreContasVO left, TipoDeTransferenciaEntreContasVO right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Returns the shared instance for id; for example, 5 gives Retirada. Any id outside 1 to
        /// 10 returns null.
        /// </summary>
        public static TipoDeTransferenciaEntreContasVO Tipo(int id)
        {
            if (dicionarioDeTipos.ContainsKey(id) == false)
            {
                return null;
            }
            return dicionarioDeTipos[id];
        }

        private TipoDeTransferenciaEntreContasVO(int id, string nome, bool isEntreEmpresas, bool exigeContaContabil, List<string> tiposDeContasDeOrigemCompativeis, List<string> tiposDeContasDeDestinoCompativeis)
        {
            Id = id;
            Nome = nome;
            IsEntreEmpresas = isEntreEmpresas;
            ExigeContaContabil = exigeContaContabil;
            TiposDeContasDeOrigemCompativeis = tiposDeContasDeOrigemCompativeis;
            TiposDeContasDeDestinoCompativeis = tiposDeContasDeDestinoCompativeis;
        }
    }
}
