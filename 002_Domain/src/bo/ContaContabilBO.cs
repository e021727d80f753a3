/*
 * Models one account in a hierarchical chart of ledger accounts, identified by a reduced code and
 * a dotted classification. Change notifications follow every real setter change, and the derived
 * flags raise their own notifications when a value they depend on changes. Salva drives the write
 * path in this order: assign or check the reduced code, persist the account, push its groups,
 * nature, level and classification down to every descendant, persist those descendants, optionally
 * submit, and then refresh the account cache. Child lists are rebuilt from the repository on every
 * read rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.interfaces;
using RENRAVO.Infra.TypeExtension;

namespace Domain.bo
{
    public class ContaContabilBO : BasicBO
    {
        #region field

        private int codigoReduzido;
        private int? idContaMae;
        private string natureza;
        private string grupoDeOrcamentoAgricola;
        private string tipoDeCustoVariavel;
        private string nome;
        private int sequenciaClassificacao;
        private int grau;
        private bool ativa;
        private string grupoDoDRE;
        private string classificacao;
        private string classificacaoDestino;
        /// <summary>
        /// Holds the system parameter after its first read; null means it has not been read yet on
        /// this instance.
        /// </summary>
        private bool? isCodigoReduzidoAutomatico;
        private int? idContaIrpf;
        /// <summary>
        /// The IRPF account loaded on demand by ContaIrpf, and cleared whenever IdContaIRPF
        /// changes.
        /// </summary>
        private ContaIRPFBO contaIRPF;


        #endregion

        #region public property

        public int CodigoReduzido
        {
            get { return codigoReduzido; }
            set
            {
                if(codigoReduzido == value) return;
                codigoReduzido = value;
                OnPropertyChanged("CodigoReduzido");
            }
        }

        public int? IdContaMae
        {
            get { return idContaMae; }
            set
            {
                if (idContaMae == value) return;
                idContaMae = value;
                // The two child-list properties are notified along with the parent id.
                OnPropertyChanged("ContasSubordinadas");
                OnPropertyChanged("ContasSubordinadasTodosOsGraus");
                OnPropertyChanged("IdContaMae");
            }
        }

        public string Natureza
        {
            get { return natureza; }
            set
            {
                if (natureza == value) return;
                natureza = value;
                OnPropertyChanged("Natureza");
            }
        }

        public string GrupoDeOrcamentoAgricola
        {
            get { return grupoDeOrcamentoAgricola; }
            set
            {
                if (grupoDeOrcamentoAgricola == value) return;
                grupoDeOrcamentoAgricola = value;
                // ExigeCentroDeCustos is derived from this value, so its notification is raised as
                // well.
                OnPropertyChanged("ExigeCentroDeCustos");
                OnPropertyChanged("GrupoDeOrcamentoAgricola");
            }
        }

        public string TipoDeCustoVariavel
        {
            get { return tipoDeCustoVariavel; }
            set
            {
                if (tipoDeCustoVariavel == value) return;
                tipoDeCustoVariavel = value;
                OnPropertyChanged("TipoDeCustoVariavel");
            }
        }

        public string Nome
        {
            get { return nome; }
            set
            {
                if (nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public int SequenciaClassificacao
        {
            get { return sequenciaClassificacao; }
            set
            {
                if (sequenciaClassificacao == value) return;
                sequenciaClassificacao = value;
                OnPropertyChanged("SequenciaClassificacao");
            }
        }

        public int Grau
        {
            get { return grau; }
            set
            {
                if (grau == value) return;
                grau = value;
                OnPropertyChanged("Grau");
            }
        }

        public bool Ativa
        {
            get { return ativa; }
            set
            {
                if (ativa == value) return;
                ativa = value;
                OnPropertyChanged("Ativa");
            }
        }

        public string GrupoDoDRE
        {
            get { return grupoDoDRE; }
            set
            {
                if (grupoDoDRE == value) return;
                grupoDoDRE = value;
                // Both requirement flags are derived from this group.
                OnPropertyChanged("ExigeCentroDeCustos");
                OnPropertyChanged("ExigeUnidadeDeNegocios");
                OnPropertyChanged("GrupoDoDRE");
            }
        }

        public string Classificacao
        {
            get { return classificacao; }
            set
            {
                if (classificacao == value) return;
                classificacao = value;
                // IsAtivo and IsPassivo are derived from the classification, so they are
                // re-notified here.
                OnPropertyChanged("IsAtivo");
                OnPropertyChanged("IsPassivo");
                OnPropertyChanged("Classificacao");
            }
        }

        public string ClassificacaoDestino
        {
            get { return classificacaoDestino; }
            set
            {
                if (classificacaoDestino == value) return;
                classificacaoDestino = value;
                OnPropertyChanged("ClassificacaoDestino");
            }
        }

        public int? IdContaIRPF
        {
            get { return idContaIrpf; }
            set
            {
                if (idContaIrpf == value) return;
                idContaIrpf = value;
                // Clearing the cache before raising change events means the next read of ContaIrpf
                // loads the new account.
                contaIRPF = null;
                OnPropertyChanged("ContaIrpf");
                OnPropertyChanged("IdContaIRPF");
            }
        }

        public bool ExigeCentroDeCustos
        {
            get
            {
                // The comparisons are exact and case-sensitive, so "Custos Fixos" or a trailing
                // space yields false.
                return GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" || GrupoDeOrcamentoAgricola == "CUSTOS FIXOS" ||
                       GrupoDoDRE == "DESPESAS";
            }
        }

        public bool ExigeUnidadeDeNegocios
        {
            get
            {
                // The accented literals must match character for character for the flag to be
                // true.
                return GrupoDoDRE == "CUSTOS" || GrupoDoDRE == "RECEITA BRUTA" || GrupoDoDRE == "RECEITA LÍQUIDA" ||
                       GrupoDoDRE == "DEDUÇÕES DA RECEITA BRUTA" || GrupoDoDRE == "RECEITAS NÃO OPERACIONAIS" ||
                       GrupoDoDRE == "DESPESAS NÃO OPERACIONAIS";
            }
        }

        public bool IsAtivo
        {
            // For example, "1.02.003" gives true here and false in IsPassivo, while null or ""
            // gives false in both.
            get { return !string.IsNullOrEmpty(Classificacao) && Classificacao.Left(1) == "1"; }
        }

        public bool IsPassivo
        {
            get { return !string.IsNullOrEmpty(Classificacao) && Classificacao.Left(1) == "2"; }
        }

        public bool IsCodigoReduzidoAutomatico
        {
            get
            {
                if(isCodigoReduzidoAutomatico.HasValue) return isCodigoReduzidoAutomatico.Value;
                // Read once per instance and cached; a later change to the parameter is not seen
                // by this object.
                isCodigoReduzidoAutomatico = repositorio.ParametrosDeSistema.ValorDeParametroAsBool(
                    "CONTA_CONTABIL_ID_PADRAO_CODIGO_REDUZIDO");
                return isCodigoReduzidoAutomatico.Value;
            }
        }

        public List<ContaContabilBO> ContasSubordinadas
        {
            get
            {
                try
                {
                    List<ContaContabilBO> contas = repositorio.ContasContabeis.ListaContas();
                    // Loads the full account list and keeps only direct children; accounts with no
                    // parent never match. Any exception in the load or the filter returns an empty
                    // list.
                    return contas.Where(c => c.IdContaMae.HasValue && c.IdContaMae.Value == Id).ToList();
                }
                catch
                {
                    return new List<ContaContabilBO>();
                }
            }
        }

        public List<ContaContabilBO> ContasSubordinadasTodosOsGraus
        {
            get
            {
                try
                {
                    List<ContaContabilBO> contas = repositorio.ContasContabeis.ListaContas();
                    // Only direct children at this level; each child then adds its own descendants
                    // through the same property.
                    List<ContaContabilBO> contasSubordinadas =
                        contas.Where(c => c.IdContaMae.GetValueOrDefault() == Id && c.IdContaMae.HasValue).
                            ToList();
                    List<ContaContabilBO> todasSubordinadas = new List<ContaContabilBO>();
                    // Example: if account 1 has children 2 and 3, and 2 has child 4, this loop
                    // collects [4] and the result is [2, 3, 4]. Direct children come first, then
                    // descendants in child order. A failure at a nested level empties only that
                    // branch.
                    foreach(var contasSubordinada in contasSubordinadas)
                    {
                        todasSubordinadas.AddRange(contasSubordinada.ContasSubordinadasTodosOsGraus);
                    }
                    contasSubordinadas.AddRange(todasSubordinadas);
                    return contasSubordinadas;
                }
                catch
                {
                    return new List<ContaContabilBO>();
                }
            }
        }

        public ContaIRPFBO ContaIrpf
        {
            get
            {
                if (IdContaIRPF == null) return null;
                if (contaIRPF != null) return contaIRPF;
                // The lookup runs only on the first read after the id is set, and the result is
                // reused until IdContaIRPF changes.
                contaIRPF = repositorio.ContasIRPF.ConsultaConta(IdContaIRPF.Value);
                return contaIRPF;
            }
        }
        #endregion

        #region ctor

        public ContaContabilBO()
        {
        }

        public ContaContabilBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion

        #region public methods

        public void AlteraSituacao(bool isAtiva, bool submitChanges)
        {
            Ativa = isAtiva;
            // The in-memory flag is set before the repository call, so it stays changed even if
            // persisting throws.
            repositorio.ContasContabeis.SalvaAlteracaoDeSituacao(Id, isAtiva);
            // When false, the caller must submit the pending change later.
            if(submitChanges) repositorio.SubmitChanges();
        }
        public void Salva(bool submitChanges)
        {
            // A new code is generated only for unsaved accounts (Id 0), so an existing account
            // keeps its code. In manual mode, the typed code is checked for duplicates instead.
            if (IsCodigoReduzidoAutomatico && Id == 0) CodigoReduzido = geraCodigoReduzido();
            if (!IsCodigoReduzidoAutomatico) validaCodigoReduzido();
            repositorio.ContasContabeis.Salva(this);
            // The dictionary is keyed by each degree record's Id, and AtualizaContasSubordinadas
            // looks it up by level number.
            var graus = repositorio.GrausDeContasContabeis.ListaGraus().ToDictionary(g => g.Id);
           
            // Children are updated in memory first, then the whole descendant tree is reloaded and
            // saved in one call.
            AtualizaContasSubordinadas(graus);
            repositorio.ContasContabeis.Salva(ContasSubordinadasTodosOsGraus.AsEnumerable());
            if (submitChanges) repositorio.SubmitChanges();
            // The cache refresh runs whether or not changes were submitted.
            repositorio.ContasContabeis.AtualizaCache();
        }

        public void AtualizaContasSubordinadas(IDictionary<int, GrauDeContaContabilDTO> graus)
        {
            // The highest configured level. Max throws on an empty dictionary.
            var contagemGrausValida = graus.Values.Max(g => g.Grau);
            foreach (var contaMae in ContasSubordinadas)
            {
                contaMae.GrupoDoDRE = GrupoDoDRE;
                contaMae.GrupoDeOrcamentoAgricola = GrupoDeOrcamentoAgricola;
                contaMae.Natureza = Natureza;
                // A child's level is always one more than its parent's, so a level-2 parent makes
                // all its children level 3.
                contaMae.Grau = Grau + 1;
                // The child's Grau is already changed when this throws, and children processed
                // earlier keep their updates.
                if (contaMae.Grau > contagemGrausValida) throw new Exception("Limite de graus ultrapassado!");
                // Throws if the level has no entry in the dictionary or its Digitos is null.
                var digitosDoGrau = graus[contaMae.Grau].Digitos.Value;
                // Example: parent "1.01", child level 3 with 3 digits and sequence 7 gives
                // "1.01.007".
                contaMae.Classificacao = montaClassificacao(Classificacao,
                                                                    digitosDoGrau,
                                                                    contaMae.SequenciaClassificacao);
                // Recursing after each child's classification is set lets grandchildren build on
                // the new prefix.
                contaMae.AtualizaContasSubordinadas(graus);
            }
        }
        #endregion

        #region private methods

        private void validaCodigoReduzido()
        {
            // A code of 0 skips the duplicate check.
            if (CodigoReduzido == 0) return;
            // The account itself is excluded by Id, so re-saving with an unchanged code passes.
            if (repositorio.ContasContabeis.ListaContas().Any(c => c.CodigoReduzido == CodigoReduzido && c.Id != Id))
                throw new Exception("Código reduzido já existente!");
        }

        private int geraCodigoReduzido()
        {
            // For example, if the current highest code is 41, this returns 42.
            return repositorio.ContasContabeis.ConsultaMaiorCodigoReduzido() + 1;
        }

        private string montaClassificacao(string classificacaoMae, int digitosDoGrau, int sequencia)
        {
            // A level configured with zero digits yields a null classification.
            if (digitosDoGrau == 0) return null;
            string format = new string('0', digitosDoGrau);
            // The "000" pattern pads to at least that width, so 7 becomes "007", while 1234 stays
            // "1234" and is not truncated.
            string classificacao = sequencia.ToString(format);
            if (!string.IsNullOrEmpty(classificacaoMae))
                return string.Format("{0}.{1}", classificacaoMae, classificacao);
            return classificacao;
        }

        #endregion
    }
}
