/*
 * Holds an account record keyed by Id and IdEmpresa, with bank details, ledger and unit
 * references, and the fields checked when PossuiCobranca is true, and reports each change through
 * OnPropertyChanged. Most setters return early when the new value equals the old one, so
 * notifications fire only on real changes; TimeStamp notifies on every set. Setting Nome or
 * NomeDaEmpresa rebuilds Descricao, and Situacao and IsAtiva keep each other in step through their
 * backing fields. CopyTo and clone duplicate the state, Valida gathers every broken rule into one
 * exception, and ProximoVencimentoComCarencia derives the next due date from DiaDeVencimento.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Text;
using System.Text.RegularExpressions;



using RENRAVO.Infra.TypeExtension;


namespace Domain.bo
{
    /// <summary>
    /// Each setter stores into its backing field and then calls OnPropertyChanged from
    /// BusinessObjectBase with the property name; string comparisons are ordinal, so a change in
    /// letter case alone counts as a change.
    /// </summary>
    public class ContaCorrenteBO : BusinessObjectBase
    {

        #region Id
        int id;
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged("Id");
            }
        }
        #endregion

        #region TimeStamp
        byte[] timeStamp;
        /// <summary>
        /// The array is stored by reference, so changes made to its contents after assignment show
        /// through this property without any notification.
        /// </summary>
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        #endregion

        #region IdEmpresa
        int idEmpresa;
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value)
                    return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }
        #endregion

        #region TipoDeConta
        string tipoDeConta;
        public string TipoDeConta
        {
            get { return tipoDeConta; }
            set
            {
                if (string.Equals(tipoDeConta, value, StringComparison.Ordinal))
                    return;
                tipoDeConta = value;
                OnPropertyChanged("TipoDeConta");
            }
        }
        #endregion

        #region Nome
        string nome;
        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                OnPropertyChanged("Nome");
                // Runs after the Nome notification, so listeners see Nome change before Descricao
                // does.
                montaDescricao();
            }
        }
        #endregion

        #region IdBanco
        int idBanco;
        public int IdBanco
        {
            get { return idBanco; }
            set
            {
                if (idBanco == value)
                    return;
                idBanco = value;
                OnPropertyChanged("IdBanco");
            }
        }
        #endregion

        #region Numero
        string numero;
        public string Numero
        {
            get { return numero; }
            set
            {
                if (string.Equals(numero, value, StringComparison.Ordinal))
                    return;
                numero = value;
                OnPropertyChanged("Numero");
            }
        }
        #endregion

        #region CodigoAgencia
        string codigoAgencia;
        public string CodigoAgencia
        {
            get { return codigoAgencia; }
            set
            {
                if (string.Equals(codigoAgencia, value, StringComparison.Ordinal))
                    return;
                codigoAgencia = value;
                OnPropertyChanged("CodigoAgencia");
            }
        }
        #endregion

        #region Situacao
        string situacao;
        public string Situacao
        {
            get { return situacao; }
            set
            {
                if (string.Equals(situacao, value, StringComparison.Ordinal))
                    return;
                situacao = value;
                OnPropertyChanged("Situacao");
                // Only the exact, case-sensitive text "ATIVA" sets the flag; null, "ativa" or any
                // other text clears it. The field is written directly, so no IsAtiva notification
                // is raised here.
                isAtiva = situacao == "ATIVA";
            }
        }
        #endregion

        #region IdContaContabil
        int? idContaContabil;
        /// <summary>
        /// Valida treats both null and 0 as not set.
        /// </summary>
        public int? IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil == value)
                    return;
                idContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }
        #endregion

        #region IdUnidadeDeNegocio
        int? idUnidadeDeNegocio;
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value)
                    return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }
        #endregion

        #region DiaDeVencimento
        int? diaDeVencimento;
        /// <summary>
        /// Null or 0 means no due day for ProximoVencimentoComCarencia; Valida requires 1 to 31
        /// only when TipoDeConta is "PASSIVO".
        /// </summary>
        public int? DiaDeVencimento
        {
            get { return diaDeVencimento; }
            set
            {
                if (diaDeVencimento == value)
                    return;
                diaDeVencimento = value;
                OnPropertyChanged("DiaDeVencimento");
            }
        }
        #endregion

        #region IsAtiva
        bool isAtiva;
        public bool IsAtiva
        {
            get { return isAtiva; }
            set
            {
                if (isAtiva == value)
                    return;
                isAtiva = value;
                OnPropertyChanged("IsAtiva");
                // Maps true to "ATIVA" and false to "INATIVA" in the field only, bypassing the
                // Situacao setter, so no Situacao notification is raised.
                situacao = isAtiva ? "ATIVA" : "INATIVA";
            }
        }
        #endregion

        #region NomeDaEmpresa
        string nomeDaEmpresa;
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if (string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal))
                    return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
                // montaDescricao reads this field, so the assignment above must come before the
                // call.
                montaDescricao();
            }
        }

        #endregion

        #region CodigoDoBanco
        string codigoDoBanco;
        public string CodigoDoBanco
        {
            get { return codigoDoBanco; }
            set
            {
                if (string.Equals(codigoDoBanco, value, StringComparison.Ordinal))
                    return;
                codigoDoBanco = value;
                OnPropertyChanged("CodigoDoBanco");
            }
        }
        #endregion

        #region NomeDoBanco
        string nomeDoBanco;
        public string NomeDoBanco
        {
            get { return nomeDoBanco; }
            set
            {
                if (string.Equals(nomeDoBanco, value, StringComparison.Ordinal))
                    return;
                nomeDoBanco = value;
                OnPropertyChanged("NomeDoBanco");
            }
        }
        #endregion

        #region NomeDaUnidadeDeNegocio
        string nomeDaUnidadeDeNegocio;
        public string NomeDaUnidadeDeNegocio
        {
            get { return nomeDaUnidadeDeNegocio; }
            set
            {
                if (string.Equals(nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal))
                    return;
                nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }
        #endregion

        #region DescricaoDaContaContabil

        string descricaoDaContaContabil;
        public string DescricaoDaContaContabil
        {
            get { return descricaoDaContaContabil; }
            set
            {
                if (string.Equals(descricaoDaContaContabil, value, StringComparison.Ordinal))
                    return;
                descricaoDaContaContabil = value;
                OnPropertyChanged("DescricaoDaContaContabil");
            }
        }
        #endregion

        #region Descricao
        string descricao;
        /// <summary>
        /// Normally derived by montaDescricao; a value written here is replaced the next time Nome
        /// or NomeDaEmpresa changes.
        /// </summary>
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (string.Equals(descricao, value, StringComparison.Ordinal))
                    return;
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }
        #endregion

        #region PossuiCobranca
        bool possuiCobranca;

        public bool PossuiCobranca
        {
            get { return possuiCobranca; }
            set
            {
                if (possuiCobranca == value)
                    return;
                possuiCobranca = value;
                OnPropertyChanged("PossuiCobranca");
            }
        }
        #endregion

        #region CodigoDoCedente
        string codigoDoCedente;
        public string CodigoDoCedente
        {
            get { return codigoDoCedente; }
            set
            {
                if (string.Equals(codigoDoCedente, value, StringComparison.Ordinal))
                    return;
                codigoDoCedente = value;
                OnPropertyChanged("CodigoDoCedente");
            }
        }
        #endregion

        #region ProximoNossoNumero
        string proximoNossoNumero;
        public string ProximoNossoNumero
        {
            get { return proximoNossoNumero; }
            set
            {
                if (string.Equals(proximoNossoNumero, value, StringComparison.Ordinal))
                    return;
                proximoNossoNumero = value;
                OnPropertyChanged("ProximoNossoNumero");
            }
        }
        #endregion

        #region CobrancaRegistrada
        bool cobrancaRegistrada;
        public bool CobrancaRegistrada
        {
            get { return cobrancaRegistrada; }
            set
            {
                if (cobrancaRegistrada == value)
                    return;
                cobrancaRegistrada = value;
                OnPropertyChanged("CobrancaRegistrada");
            }
        }
        #endregion

        #region Aceite
        bool aceite;
        public bool Aceite
        {
            get { return aceite; }
            set
            {
                if (aceite == value)
                    return;
                aceite = value;
                OnPropertyChanged("Aceite");
            }
        }
        #endregion

        #region InstrucoesCaixa
        string instrucoesCaixa;
        public string InstrucoesCaixa
        {
            get { return instrucoesCaixa; }
            set
            {
                if (string.Equals(instrucoesCaixa, value, StringComparison.Ordinal))
                    return;
                instrucoesCaixa = value;
                OnPropertyChanged("InstrucoesCaixa");
            }
        }
        #endregion

        #region NomeLogotipoBoleto
        string nomeLogotipoBoleto;
        public string NomeLogotipoBoleto
        {
            get { return nomeLogotipoBoleto; }
            set
            {
                if (string.Equals(nomeLogotipoBoleto, value, StringComparison.Ordinal))
                    return;
                nomeLogotipoBoleto = value;
                OnPropertyChanged("NomeLogotipoBoleto");
            }
        }
        #endregion

        #region AceitarRepeticaoDeSequenciaDeRetorno
        bool aceitarRepeticaoDeSequenciaDeRetorno;
        public bool AceitarRepeticaoDeSequenciaDeRetorno
        {
            get { return aceitarRepeticaoDeSequenciaDeRetorno; }
            set
            {
                if (aceitarRepeticaoDeSequenciaDeRetorno == value)
                    return;
                aceitarRepeticaoDeSequenciaDeRetorno = value;
                OnPropertyChanged("AceitarRepeticaoDeSequenciaDeRetorno");
            }
        }
        #endregion

        #region AceitarRepeticaoDeNomeDeRetorno
        bool aceitarRepeticaoDeNomeDeRetorno;
        public bool AceitarRepeticaoDeNomeDeRetorno
        {
            get { return aceitarRepeticaoDeNomeDeRetorno; }
            set
            {
                if (aceitarRepeticaoDeNomeDeRetorno == value)
                    return;
                aceitarRepeticaoDeNomeDeRetorno = value;
                OnPropertyChanged("AceitarRepeticaoDeNomeDeRetorno");
            }
        }
        #endregion

        #region IdsUsuariosAutorizados
        List<int> idsUsuariosAutorizados;
        public List<int> IdsUsuariosAutorizados
        {
            get { return idsUsuariosAutorizados; }
            set
            {
                // Compares references: adding to or removing from the same list raises no
                // notification; only assigning another instance or null does.
                if (idsUsuariosAutorizados == value)
                    return;
                idsUsuariosAutorizados = value;
                OnPropertyChanged("IdsUsuariosAutorizados");
            }
        }
        #endregion




        /// <summary>
        /// Copies through the public setters, so the target raises a notification for each value
        /// that differs. CobrancaRegistrada, both AceitarRepeticao flags and IdsUsuariosAutorizados
        /// are left untouched here. Descricao is not copied but rebuilt on the target when Nome or
        /// NomeDaEmpresa changes, and IsAtiva follows from Situacao. TimeStamp ends up as the same
        /// array in both objects.
        /// </summary>
        public void CopyTo(ContaCorrenteBO target)
        {
            target.CodigoDoBanco = CodigoDoBanco;
            target.CodigoAgencia = CodigoAgencia;
            target.DiaDeVencimento = DiaDeVencimento;
            target.Id = Id;
            target.IdBanco = IdBanco;
            target.IdContaContabil = IdContaContabil;
            target.IdEmpresa = IdEmpresa;
            target.IdUnidadeDeNegocio = IdUnidadeDeNegocio;
            target.Nome = Nome;
            target.NomeDaEmpresa = NomeDaEmpresa;
            target.NomeDoBanco = NomeDoBanco;
            target.Numero = Numero;
            target.Situacao = Situacao;
            target.TimeStamp = TimeStamp;
            target.TipoDeConta = TipoDeConta;
            target.DescricaoDaContaContabil = DescricaoDaContaContabil;
            target.NomeDaUnidadeDeNegocio = NomeDaUnidadeDeNegocio;

            target.PossuiCobranca = PossuiCobranca;
            target.CodigoDoCedente = CodigoDoCedente;
            target.ProximoNossoNumero = ProximoNossoNumero;
            target.Aceite = Aceite;
            target.InstrucoesCaixa = InstrucoesCaixa;
            target.NomeLogotipoBoleto = NomeLogotipoBoleto;
        }

        /// <summary>
        /// Builds a new instance through CopyTo and then sets the four values CopyTo skips.
        /// IdsUsuariosAutorizados is copied into a new List, so changing the clone's list leaves
        /// the source's unchanged; a null list stays null.
        /// </summary>
        public ContaCorrenteBO clone()
        {
            var c = new ContaCorrenteBO();
            CopyTo(c);
            c.CobrancaRegistrada = CobrancaRegistrada;
            c.AceitarRepeticaoDeSequenciaDeRetorno = AceitarRepeticaoDeSequenciaDeRetorno;
            c.AceitarRepeticaoDeNomeDeRetorno = AceitarRepeticaoDeNomeDeRetorno;
            c.IdsUsuariosAutorizados = IdsUsuariosAutorizados == null ? null : new List<int>(IdsUsuariosAutorizados);
            return c;
        }

        /// <summary>
        /// Checks every rule before deciding, appending one line per failure, then throws a single
        /// Exception holding all of them; it returns normally when nothing failed. TipoDeConta is
        /// compared exactly and case-sensitively, so the due-day and bank checks run only for the
        /// literal texts "PASSIVO" and "BANCO CONTA MOVIMENTO".
        /// </summary>
        public void Valida()
        {
            var sb = new StringBuilder();

            if (IdEmpresa == 0)
                sb.AppendLine("Empresa não informada!");
            // For "PASSIVO", a null day and an out-of-range day give separate messages: 0 or 32
            // fails the range check, while 31 passes even though shorter months are capped later
            // by noDiaDeVencimento.
            if (TipoDeConta == "PASSIVO" && DiaDeVencimento == null)
                sb.AppendLine("Dia de vencimento não informado!");
            if (TipoDeConta == "PASSIVO" && DiaDeVencimento != null && (DiaDeVencimento < 1 || DiaDeVencimento > 31))
                sb.AppendLine("O dia do vencimento deve estar entre 1 e 31!");
            if (TipoDeConta == "BANCO CONTA MOVIMENTO" && IdBanco == 0)
                sb.AppendLine("Banco não informado!");
            // Unlike Numero and Nome, the agency code is not trimmed, so a value of only spaces
            // passes.
            if (TipoDeConta == "BANCO CONTA MOVIMENTO" && string.IsNullOrEmpty(CodigoAgencia))
                sb.AppendLine("Código da agência não informado!");
            if (TipoDeConta == "BANCO CONTA MOVIMENTO" && (Numero == null || Numero.Trim().Length == 0))
                sb.AppendLine("Número da conta não informado!");
            if (Nome == null || Nome.Trim().Length == 0)
                sb.AppendLine("Nome da conta não informado!");
            // 0 is rejected along with null.
            if (IdContaContabil == null || IdContaContabil == 0)
                sb.AppendLine("Conta contábil não informada!");


            // The fields below are checked only when PossuiCobranca is true; otherwise any value
            // passes.
            if (PossuiCobranca && string.IsNullOrEmpty(CodigoDoCedente))
                sb.AppendLine("Código do cedente não informado!");

            if (PossuiCobranca)
            {
                if (string.IsNullOrEmpty(ProximoNossoNumero))
                    sb.AppendLine("Próximo nosso número não informado!");
                else
                {
                    // Only digits are allowed, with no sign or separators: "000123" passes, while
                    // "12-3" and "12 3" fail.
                    if (!Regex.IsMatch(ProximoNossoNumero, @"^\d+$"))
                        sb.AppendLine("Proximo nosso número inválido!");
                }
            }

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }


        /// <summary>
        /// Returns the first due date on or after dataBase, moved one month later when it falls
        /// inside the grace period. With due day 10 and dataBase on day 15, day 10 of the same
        /// month is earlier, so the suggestion becomes day 10 of the next month.
        /// </summary>
        public DateTime ProximoVencimentoComCarencia(DateTime dataBase, int diasDeCarencia)
        {
            // A null or 0 due day gives dataBase back unchanged, time of day included. Negative
            // values pass this guard and make the DateTime constructor in noDiaDeVencimento throw.
            if (DiaDeVencimento == null || DiaDeVencimento == 0)
                return dataBase;

            var sugestao = noDiaDeVencimento(dataBase);
            // noDiaDeVencimento returns midnight, so when dataBase falls on the due day but later
            // than midnight, the suggestion counts as earlier and moves to the next month.
            if (sugestao < dataBase)
            {
                // The due day is capped again against the next month, so a day capped to 28 goes
                // back to 31 when the next month has 31 days.
                sugestao = noDiaDeVencimento(sugestao.AddMonths(1));
            }

            var dias = dataBase.DiferencaEmDias(sugestao);
            // The gap comes from the DiferencaEmDias extension; a gap below the grace, such as 5
            // days against diasDeCarencia 7, moves the date one more month, while a gap equal to
            // the grace keeps it. Only one extra month is added.
            if (dias < diasDeCarencia)
            {
                return noDiaDeVencimento(sugestao.AddMonths(1));
            }

            return sugestao;
        }

        /// <summary>
        /// The date on DiaDeVencimento in the month of mes. The due day is capped at the day
        /// UltimoDiaDoMes gives for that month, so a due day of 31 can fall on a shorter month's
        /// last day.
        /// </summary>
        private DateTime noDiaDeVencimento(DateTime mes)
        {
            var ultimoDiaDoMes = mes.Month.UltimoDiaDoMes(mes.Year).Day;
            // Reads DiaDeVencimento.Value, so callers must rule out null first, as
            // ProximoVencimentoComCarencia does.
            return new DateTime(mes.Year, mes.Month, DiaDeVencimento > ultimoDiaDoMes ? ultimoDiaDoMes : DiaDeVencimento.Value);
        }



        /// <summary>
        /// Builds Descricao as NomeDaEmpresa, " - ", then Nome, treating null as empty: "Matriz"
        /// and "Caixa" give "Matriz - Caixa", and both null give " - ". Each of the three
        /// assignments goes through the Descricao setter, so listeners may see the empty and
        /// partial texts before the final one.
        /// </summary>
        private void montaDescricao()
        {
            Descricao = string.Empty;
            Descricao = Descricao + (nomeDaEmpresa ?? string.Empty) + " - ";
            Descricao = Descricao + (Nome ?? string.Empty);
        }
    }
}
