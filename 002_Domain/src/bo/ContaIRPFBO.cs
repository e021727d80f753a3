/*
 * Models one account in a hierarchical IRPF account chart, mirroring the ledger account type with
 * the same change-notification pattern. Salva assigns or checks the reduced code, saves the
 * account, cascades DRE group, nature, level and classification through every descendant, saves
 * them, and optionally submits. Level widths come from the same degree configuration that the
 * ledger accounts use. Children are rebuilt from the repository on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.interfaces;
using RENRAVO.Infra.TypeExtension;

namespace Domain.bo
{
    public class ContaIRPFBO : BasicBO
    {
        #region field

        private int codigoReduzido;
        private int? idContaMae;
        private string natureza;
        private string nome;
        private int sequenciaClassificacao;
        private int grau;
        private bool ativa;
        private string grupoDoDRE;
        private string classificacao;
        /// <summary>
        /// Null until the parameter is first read on this instance.
        /// </summary>
        private bool? isCodigoReduzidoAutomatico;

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
                OnPropertyChanged("ContasSubordinadas");
                OnPropertyChanged("ContasSubordinadasTodosOsGraus");
                // Both child-list notifications are raised together with the parent id.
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
                // No derived flag depends on this group here, so only its own notification is
                // raised.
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
                // IsAtivo and IsPassivo read the first character of the classification, so they
                // are re-notified here.
                OnPropertyChanged("IsAtivo");
                OnPropertyChanged("IsPassivo");
                OnPropertyChanged("Classificacao");
            }
        }

        public bool IsAtivo
        {
            // For example, "1.01" gives true and "2.03" gives false, while null or empty always
            // gives false.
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
                // Read from this parameter name once, then reused for the life of the instance.
                isCodigoReduzidoAutomatico = repositorio.ParametrosDeSistema.ValorDeParametroAsBool(
                    "CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO");
                return isCodigoReduzidoAutomatico.Value;
            }
        }

        public List<ContaIRPFBO> ContasSubordinadas
        {
            get
            {
                try
                {
                    List<ContaIRPFBO> contas = repositorio.ContasIRPF.ListaContas();
                    // Keeps only direct children of this account; any exception gives an empty
                    // list instead of propagating.
                    return contas.Where(c => c.IdContaMae.HasValue && c.IdContaMae.Value == Id).ToList();
                }
                catch
                {
                    return new List<ContaIRPFBO>();
                }
            }
        }

        public List<ContaIRPFBO> ContasSubordinadasTodosOsGraus
        {
            get
            {
                try
                {
                    List<ContaIRPFBO> contas = repositorio.ContasIRPF.ListaContas();
                    List<ContaIRPFBO> contasSubordinadas =
                        contas.Where(c => c.IdContaMae.GetValueOrDefault() == Id && c.IdContaMae.HasValue).
                            ToList();
                    List<ContaIRPFBO> todasSubordinadas = new List<ContaIRPFBO>();
                    foreach(var contasSubordinada in contasSubordinadas)
                    {
                        // Each child contributes its whole subtree through the same property, so
                        // the result lists direct children first and then deeper levels.
                        todasSubordinadas.AddRange(contasSubordinada.ContasSubordinadasTodosOsGraus);
                    }
                    contasSubordinadas.AddRange(todasSubordinadas);
                    return contasSubordinadas;
                }
                catch
                {
                    return new List<ContaIRPFBO>();
                }
            }
        }
        #endregion

        #region ctor

        public ContaIRPFBO()
        {
        }

        public ContaIRPFBO(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion

        #region public methods

        public void AlteraSituacao(bool isAtiva, bool submitChanges)
        {
            Ativa = isAtiva;
            repositorio.ContasIRPF.SalvaAlteracaoDeSituacao(Id, isAtiva);
            // Without submitChanges, the caller is responsible for a later SubmitChanges.
            if(submitChanges) repositorio.SubmitChanges();
        }
        public void Salva(bool submitChanges)
        {
            // Codes are generated only for unsaved accounts (Id 0); in manual mode, duplicates are
            // checked instead.
            if (IsCodigoReduzidoAutomatico && Id == 0) CodigoReduzido = geraCodigoReduzido();
            if (!IsCodigoReduzidoAutomatico) validaCodigoReduzido();
            repositorio.ContasIRPF.Salva(this);
            // Degree records are keyed by Id but later looked up by the child's level number.
            var graus = repositorio.GrausDeContasContabeis.ListaGraus().ToDictionary(g => g.Id);
           
            AtualizaContasSubordinadas(graus);
            // The descendant tree is re-read and saved after the in-memory cascade. No cache
            // refresh follows here.
            repositorio.ContasIRPF.Salva(ContasSubordinadasTodosOsGraus.AsEnumerable());
            if (submitChanges) repositorio.SubmitChanges();
        }

        public void AtualizaContasSubordinadas(IDictionary<int, GrauDeContaContabilDTO> graus)
        {
            // Max throws if no degrees are configured.
            var contagemGrausValida = graus.Values.Max(g => g.Grau);
            foreach (var contaMae in ContasSubordinadas)
            {
                contaMae.GrupoDoDRE = GrupoDoDRE;
                contaMae.Natureza = Natureza;
                // Example: a parent at level 1 puts all its children at level 2.
                contaMae.Grau = Grau + 1;
                // The child's level is already updated when the limit exception is raised.
                if (contaMae.Grau > contagemGrausValida) throw new Exception("Limite de graus ultrapassado!");
                var digitosDoGrau = graus[contaMae.Grau].Digitos.Value;
                // Example: parent "2", 2 digits and sequence 5 give "2.05".
                contaMae.Classificacao = montaClassificacao(Classificacao,
                                                                    digitosDoGrau,
                                                                    contaMae.SequenciaClassificacao);
                // Recursion runs after the child's classification is set, so deeper levels extend
                // the new prefix.
                contaMae.AtualizaContasSubordinadas(graus);
            }
        }
        #endregion

        #region private methods

        private void validaCodigoReduzido()
        {
            // Zero is treated as "no code" and is not checked.
            if (CodigoReduzido == 0) return;
            // Excluding the same Id lets an existing account be saved with its current code.
            if (repositorio.ContasIRPF.ListaContas().Any(c => c.CodigoReduzido == CodigoReduzido && c.Id != Id))
                throw new Exception("Código reduzido já existente!");
        }

        private int geraCodigoReduzido()
        {
            // One above the repository's highest code, so a maximum of 99 produces 100.
            return repositorio.ContasIRPF.ConsultaMaiorCodigoReduzido() + 1;
        }

        private string montaClassificacao(string classificacaoMae, int digitosDoGrau, int sequencia)
        {
            // Zero digits means the level produces no classification at all.
            if (digitosDoGrau == 0) return null;
            string format = new string('0', digitosDoGrau);
            string classificacao = sequencia.ToString(format);
            // Top-level accounts, with no parent classification, get the padded sequence alone.
            if (!string.IsNullOrEmpty(classificacaoMae))
                return string.Format("{0}.{1}", classificacaoMae, classificacao);
            return classificacao;
        }

        #endregion
    }
}
