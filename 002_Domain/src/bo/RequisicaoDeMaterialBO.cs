/*
 * Models a material requisition as a change-notifying business object: header fields, the
 * requested items, the service orders and plots it is tied to, and the stock movements recorded
 * against it. Each setter stores a value and calls OnPropertyChanged. Replacing a whole collection
 * also announces the computed properties derived from it, such as order numbers, plot codes,
 * remaining balance and fixed-asset maintenance items. RecalculaSaldos folds the Movimentos list
 * into each Item's withdrawn quantity and total value, which drives Item.Saldo and
 * PossuiSaldoARetirar, so movements and items must both be loaded before it is called. Valida
 * gathers every rule violation into one exception. Copy duplicates a requisition with cloned items
 * but shared orders, plots and movements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RENRAVO.Infra.TypeExtension;

namespace Domain.bo {
    /// <summary>
    /// Holds the requisition header, its four child lists and the rules applied across them. Every
    /// collection-based member dereferences its list directly, so Itens, Ordens, Movimentos and
    /// Lavouras must be assigned before those members are read.
    /// </summary>
    public class RequisicaoDeMaterialBO : BusinessObjectBase {
        /// <summary>
        /// Status texts meant for Situacao. The Situacao setter stores any string, and nothing in
        /// this class limits it to these three values.
        /// </summary>
        public const string AguardandoAprovacao = "Aguardando aprovação";
        public const string Aprovada = "Aprovada";
        public const string Encerrada = "Encerrada";

        #region Propriedades que representam colunas da tabela

        /// <summary>
        /// Each column field is written only through its property setter, so the stored value and
        /// the raised notification stay in step.
        /// </summary>
        private int id;
        /// <summary>
        /// Row version bytes kept as an opaque array; nothing in this class reads its contents.
        /// </summary>
        private byte[] timeStamp;
        private int idLocalDeArmazenagem;
        /// <summary>
        /// Nullable; Valida requires a nonzero value only when Origem is "Direta".
        /// </summary>
        private int? idCentroDeCusto;
        private int? idUnidadeDeNegocio;
        private string nomeRequisitante;
        private int? idAprovador;
        private int idAnoAgricola;
        /// <summary>
        /// Carries Kind Utc once set through DataDeEmissao; before that it holds the default
        /// DateTime with Kind Unspecified.
        /// </summary>
        private DateTime dataDeEmissao;
        private string situacao;
        private string observacao;
        /// <summary>
        /// Chooses which checks Valida applies. "Direta" needs a cost center and "Ordem de Serviço"
        /// needs at least one order; any other value triggers neither check.
        /// </summary>
        private string origem;
        #endregion

        #region Propriedades que representam campos extras

        /// <summary>
        /// Display names kept beside the ids. No code here derives them from the ids, so callers
        /// must keep each name in step with its id.
        /// </summary>
        private string nomeDoAprovador;
        private string nomeDoLocalDeArmazenagem;
        private string nomeDoCentroDeCusto;

        #endregion

        #region Propriedades que representam campos calculados

        /// <summary>
        /// Built on each read. It takes every order's IdOrdemDeServico as text, drops repeats, and
        /// passes the list with ", " to MyString.FromList. For example, orders 12, 7 and 12 give
        /// the entries "12" and "7".
        /// </summary>
        public string NumerosDasOrdens {
            get {
                List<string> numeros = Ordens.Select(o => o.IdOrdemDeServico.ToString()).Distinct().ToList();
                return MyString.FromList(numeros, ", ");
            }
        }

        /// <summary>
        /// Uses the plot codes from Lavouras, not the CodigoDoTalhao carried on each Ordem. A code
        /// shared by several plots appears once.
        /// </summary>
        public string NomeDosTalhoes {
            get {
                List<string> codigos = Lavouras.Select(l => l.CodigoDoTalhao).Distinct().ToList();
                return MyString.FromList(codigos, ", ");
            }
        }

        /// <summary>
        /// Distinct culture names taken from Ordens. A null name stays in the list as one null
        /// entry passed to FromList.
        /// </summary>
        public string NomeDasCulturas {
            get {
                List<string> nomes = Ordens.Select(o => o.NomeDaCultura).Distinct().ToList();
                return MyString.FromList(nomes, ", ");
            }
        }

        /// <summary>
        /// True when at least one item has a Saldo above zero, and false when there are no items.
        /// It reflects whatever QuantidadeRetirada the items currently hold, which RecalculaSaldos
        /// fills from Movimentos.
        /// </summary>
        public bool PossuiSaldoARetirar {
            get {
                return Itens.Where(i => i.Saldo>0).Any();
            }
        }

        #endregion

        #region Propriedades que representam colecões

        /// <summary>
        /// The child lists start as null. Nothing in this class creates them except Copy, which
        /// fills them on the destination.
        /// </summary>
        private List<Item> itens;
        private List<Ordem> ordens;
        private List<Movimento> movimentos;
        private List<Lavoura> lavouras;

        #endregion

        #region Propriedades de referêcia externa read-write

        public int Id {
            get { return id; }
            set {
                // An equal value returns early, so a no-op assignment raises no notification. The
                // other value and string setters in this file follow the same pattern.
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public byte[] TimeStamp {
            get { return timeStamp; }
            // No equality check here. Arrays would compare by reference, so every assignment
            // raises the notification, even of the same array.
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public int IdLocalDeArmazenagem {
            get { return idLocalDeArmazenagem; }
            set {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        public int? IdCentroDeCusto {
            get { return idCentroDeCusto; }
            set {
                if (idCentroDeCusto == value) return;
                idCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        public int? IdUnidadeDeNegocio {
            get { return idUnidadeDeNegocio; }
            set {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public string NomeRequisitante {
            get { return nomeRequisitante; }
            set {
                if (nomeRequisitante == value) return;
                nomeRequisitante = value;
                OnPropertyChanged("NomeRequisitante");
            }
        }

        public int? IdAprovador {
            get { return idAprovador; }
            set {
                if (idAprovador == value) return;
                idAprovador = value;
                OnPropertyChanged("IdAprovador");
            }
        }

        public int IdAnoAgricola {
            get { return idAnoAgricola; }
            set {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        public DateTime DataDeEmissao {
            get { return dataDeEmissao; }
            set {
                if (dataDeEmissao == value) return;
                // SpecifyKind only relabels the value as UTC without shifting its clock time, so
                // 10:00 Local becomes 10:00 Utc. The early return above compares ticks only, so a
                // value that differs from the stored one only in Kind is ignored.
                dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeEmissao");
            }
        }

        public string Situacao {
            get { return situacao; }
            set {
                if (situacao == value) return;
                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        public string Observacao {
            get { return observacao; }
            set {
                if (observacao == value) return;
                observacao = value;
                OnPropertyChanged("Observacao");
            }
        }

        public string Origem {
            get { return origem; }
            set {
                if (origem == value) return;
                origem = value;
                OnPropertyChanged("Origem");
            }
        }
        #endregion

        #region Propriedades de referêcia externa read-only

        public string NomeDoAprovador {
            get { return nomeDoAprovador; }
            set {
                if (nomeDoAprovador == value) return;
                nomeDoAprovador = value;
                OnPropertyChanged("NomeDoAprovador");
            }
        }

        public string NomeDoLocalDeArmazenagem {
            get { return nomeDoLocalDeArmazenagem; }
            set {
                if (nomeDoLocalDeArmazenagem == value) return;
                nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }

        public string NomeDoCentroDeCusto {
            get { return nomeDoCentroDeCusto; }
            set {
                if (nomeDoCentroDeCusto == value) return;
                nomeDoCentroDeCusto = value;
                OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }
        #endregion

        #region Propriedades de referêcia externa - coleções

        /// <summary>
        /// Replacing the list also announces PossuiSaldoARetirar and ManutencoesDeAtivoFixo, which
        /// are derived from it. Adding or removing elements in the existing list, or changing an
        /// item's Saldo, raises nothing at this level, because only a new list reference reaches
        /// this setter.
        /// </summary>
        public List<Item> Itens {
            get { return itens; }
            set {
                if (itens == value) return;
                itens = value;
                OnPropertyChanged("PossuiSaldoARetirar");
                OnPropertyChanged("ManutencoesDeAtivoFixo");
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// Announces NumerosDasOrdens and NomeDasCulturas, the two values computed from Ordens.
        /// NomeDosTalhoes depends on Lavouras instead.
        /// </summary>
        public List<Ordem> Ordens {
            get { return ordens; }
            set {
                if (ordens == value) return;
                ordens = value;
                OnPropertyChanged("NumerosDasOrdens");
                OnPropertyChanged("NomeDasCulturas");
                OnPropertyChanged("Ordens");
            }
        }

        /// <summary>
        /// No derived property is announced here. Balances change only when RecalculaSaldos writes
        /// them into the items.
        /// </summary>
        public List<Movimento> Movimentos {
            get { return movimentos; }
            set {
                if (movimentos == value) return;
                movimentos = value;
                OnPropertyChanged("Movimentos");
            }
        }

        /// <summary>
        /// Announces NomeDosTalhoes because that text is computed from these plots.
        /// </summary>
        public List<Lavoura> Lavouras {
            get { return lavouras; }
            set {
                if (lavouras == value) return;
                lavouras = value;
                OnPropertyChanged("NomeDosTalhoes");
                OnPropertyChanged("Lavouras");
            }
        }

        /// <summary>
        /// Recomputed on each read as a new list. It keeps items whose Destino exactly equals one
        /// of the two fixed-asset maintenance texts and that reference a fixed-asset item. An item
        /// with such a Destino but no IdItemDeImobilizado is left out, and the text comparison is
        /// ordinal and case-sensitive.
        /// </summary>
        public List<RequisicaoDeMaterialBO.Item> ManutencoesDeAtivoFixo {
            get {
                var query = from i in Itens
                            where (i.Destino  == "Manutenção corretiva de ativo fixo" || i.Destino  == "Manutenção preventiva de ativo fixo") && i.IdItemDeImobilizado.HasValue 
                            select i;
                return query.ToList();
            }
        }
        #endregion

        /// <summary>
        /// Copies every header field and the collections from origem onto destino through the
        /// setters, so destino raises a notification for each changed value. Items are cloned one
        /// by one. Ordens, Lavouras and Movimentos get new lists holding the same element objects,
        /// so editing an order through destino also changes it in origem. The two arguments must be
        /// different objects: Itens is replaced before it is read, so copying an object onto itself
        /// would leave it with no items.
        /// </summary>
        public static void Copy(RequisicaoDeMaterialBO origem, RequisicaoDeMaterialBO destino) {
            // Reads the field directly; destino's setter applies Kind Utc again.
            destino.DataDeEmissao = origem.dataDeEmissao;
            destino.Id = origem.Id;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdAprovador = origem.IdAprovador;
            destino.IdCentroDeCusto = origem.IdCentroDeCusto;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.IdLocalDeArmazenagem = origem.IdLocalDeArmazenagem;
            destino.NomeDoAprovador = origem.NomeDoAprovador;
            destino.NomeDoCentroDeCusto = origem.NomeDoCentroDeCusto;
            destino.NomeDoLocalDeArmazenagem = origem.NomeDoLocalDeArmazenagem;
            destino.NomeRequisitante = origem.NomeRequisitante;
            destino.Observacao = origem.Observacao;
            destino.Origem = origem.Origem;
            destino.Situacao = origem.Situacao;
            // The array reference is shared; its bytes are not copied.
            destino.TimeStamp = origem.TimeStamp;

            // A fresh list is assigned first, so the Itens notifications fire while it is still
            // empty. The clones are then added without any further Itens notification.
            destino.Itens = new List<Item>();
            foreach (Item item in origem.Itens) {
                destino.Itens.Add(item.Clone());
            }
            // ToList gives destino its own list, so adding or removing elements on one side does
            // not affect the other, even though the elements are shared.
            destino.Ordens = origem.Ordens.ToList();
            destino.Lavouras = origem.Lavouras.ToList();
            destino.Movimentos = origem.Movimentos.ToList();
        }

        /// <summary>
        /// Runs every check and collects one line per failure, then throws a single Exception
        /// carrying all the lines if any check failed; otherwise it returns normally. Itens must
        /// not be null, and Ordens must not be null when Origem is "Ordem de Serviço", or LINQ
        /// throws before any message is gathered.
        /// </summary>
        public void Valida() {
            StringBuilder erros = new StringBuilder();
            // Treats null, empty and whitespace-only names alike. IsNullOrEmpty runs first so Trim
            // is never called on null, and "  " trims to length 0 and fails.
            if (string.IsNullOrEmpty(NomeRequisitante) || NomeRequisitante.Trim().Length == 0) {
                erros.AppendLine("Nome do requisitante não informado!");
            }

            // 0 is the unset value for this non-nullable id.
            if (IdLocalDeArmazenagem == 0) {
                erros.AppendLine("Local de armazenagem não informado!");
            }

            // Both null and 0 count as missing. Other Origem values skip this check entirely.
            if (Origem == "Direta" && (!IdCentroDeCusto.HasValue || IdCentroDeCusto == 0)) {
                erros.AppendLine("Centro de custos não informado!");
            }

            // The && short-circuits, so Ordens is only touched for this origin.
            if (Origem == "Ordem de Serviço" && !Ordens.Any()) {
                erros.AppendLine("Nenhuma ordem de serviço foi informada!");
            }

            if (!Itens.Any()) {
                erros.AppendLine("Nenhum material informado!");
            }

            // Groups items by display name, so two lines with the same NomeDoItemDeEstoque count
            // as a repeat even if their ids differ. Items with null names form one group together.
            var ocorrencias =
                Itens.GroupBy(i => i.NomeDoItemDeEstoque).Select(g => new { NomeDoItemDeEstoque = g.Key, NumeroDeOcorrencias = g.Count() }).ToList();
            // Groups follow the order in which each name first appears, and the loop stops at the
            // first repeat. For items A, B, A, C, C only "Material A repetido!" is added.
            foreach (var ocorrencia in ocorrencias) {
                if (ocorrencia.NumeroDeOcorrencias != 1) {
                    erros.AppendLine(string.Format("Material {0} repetido!", ocorrencia.NomeDoItemDeEstoque));
                    break;
                }
            }

            // AppendLine ends every message with a newline, so the thrown text lists all failures
            // at once, one per line.
            if (erros.Length > 0) {
                throw new Exception(erros.ToString());
            }
        }

        /// <summary>
        /// Overwrites each item's QuantidadeRetirada and ValorTotal from Movimentos and ignores
        /// their previous values, so it can safely be run again after movements change. Movements
        /// are matched to items by Movimento.IdItem equal to Item.IdItemDeEstoque, and both lists
        /// must be non-null.
        /// </summary>
        public void RecalculaSaldos() {
            // The lookup is built once, so each item costs one key access instead of a scan of all
            // movements.
            ILookup<int, Movimento> movimentosPorItem = Movimentos.ToLookup(m => m.IdItem);
            foreach (Item item in Itens) {
                // A key with no movements gives an empty sequence, so that item's totals become 0
                // instead of failing. Two items with the same IdItemDeEstoque would both receive
                // the full total of its movements.
                IEnumerable<Movimento> movimentosDoItem = movimentosPorItem[item.IdItemDeEstoque];
                // "SAIDA" adds and any other Natureza subtracts. For example, a SAIDA of 10 and a
                // return of 3 give 10 - 3 = 7 withdrawn; with Quantidade 10, Saldo becomes 3.
                item.QuantidadeRetirada = movimentosDoItem.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : -m.Quantidade);
                // Applies the same sign rule to Valor, so ValorTotal is the net value withdrawn
                // after returns.
                item.ValorTotal = movimentosDoItem.Sum(m=> m.Natureza == "SAIDA" ? m.Valor : - m.Valor);
            }
        }

        #region Classe interna Item
        /// <summary>
        /// One requested material line. Quantidade is the amount requested, QuantidadeRetirada and
        /// ValorTotal are filled by RecalculaSaldos, and Saldo is the difference between requested
        /// and withdrawn.
        /// </summary>
        public class Item : BusinessObjectBase {
            #region Propriedades que representam colunas da tabela

            private int id;
            private byte[] timeStamp;
            private int idRequisicaoDeMaterial;
            private int idItemDeEstoque;
            private int idUnidadeDeMedida;
            private decimal quantidade;
            private string destino;
            private int? idItemDeImobilizado;
            private Decimal leituraHorimetro;
            private string especialidade;
            private int? idContaDebito;
            #endregion

            #region Propriedades que representam campos extras

            /// <summary>
            /// Not a table column: it is written by RecalculaSaldos or copied by Copy.
            /// </summary>
            private decimal quantidadeRetirada;

            #endregion

            #region Propriedades que representam campos calculados

            /// <summary>
            /// Negative when more was withdrawn than requested; for example, 5 requested and 8
            /// withdrawn gives -3. PossuiSaldoARetirar counts only values above 0.
            /// </summary>
            public decimal Saldo {
                get {
                    return Quantidade - QuantidadeRetirada;
                }
            }

            #endregion

            #region Propriedades de referêcia externa read-write

            public int Id {
                get { return id; }
                set {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            public byte[] TimeStamp {
                get { return timeStamp; }
                set {
                    timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            public int IdRequisicaoDeMaterial {
                get { return idRequisicaoDeMaterial; }
                set {
                    if (idRequisicaoDeMaterial == value) return;
                    idRequisicaoDeMaterial = value;
                    OnPropertyChanged("IdRequisicaoDeMaterial");
                }
            }

            public int IdItemDeEstoque {
                get { return idItemDeEstoque; }
                set {
                    if (idItemDeEstoque == value) return;
                    idItemDeEstoque = value;
                    OnPropertyChanged("IdItemDeEstoque");
                }
            }

            public int IdUnidadeDeMedida {
                get { return idUnidadeDeMedida; }
                set {
                    if (idUnidadeDeMedida == value) return;
                    idUnidadeDeMedida = value;
                    OnPropertyChanged("IdUnidadeDeMedida");
                }
            }

            /// <summary>
            /// Announces Saldo before Quantidade because Saldo is derived from this value; the
            /// QuantidadeRetirada setter does the same.
            /// </summary>
            public decimal Quantidade {
                get { return quantidade; }
                set {
                    if (quantidade == value) return;
                    quantidade = value;
                    OnPropertyChanged("Saldo");
                    OnPropertyChanged("Quantidade");
                }
            }

            public string Destino {
                get { return destino; }
                set {
                    if (destino == value) return;
                    destino = value;
                    OnPropertyChanged("Destino");
                }
            }

            public int? IdItemDeImobilizado {
                get { return idItemDeImobilizado; }
                set {
                    if (idItemDeImobilizado == value) return;
                    idItemDeImobilizado = value;
                    OnPropertyChanged("IdItemDeImobilizado");
                }
            }

            public decimal LeituraHorimetro {
                get { return leituraHorimetro; }
                set {
                    if (leituraHorimetro == value) return;
                    leituraHorimetro = value;
                    OnPropertyChanged("LeituraHorimetro");
                }
            }

            public string Especialidade {
                get { return especialidade; }
                set {
                    if (especialidade == value) return;
                    especialidade = value;
                    OnPropertyChanged("Especialidade");
                }
            }

            public int? IdContaDebito {
                get { return idContaDebito; }
                set {
                    if (idContaDebito == value) return;
                    idContaDebito = value;
                    OnPropertyChanged("IdContaDebito");
                }
            }

            public decimal QuantidadeRetirada {
                get { return quantidadeRetirada; }
                set {
                    if (quantidadeRetirada == value) return;
                    quantidadeRetirada = value;
                    OnPropertyChanged("Saldo");
                    OnPropertyChanged("QuantidadeRetirada");
                }
            }
            #endregion

            #region Campos extras

            /// <summary>
            /// Display and costing values kept beside the columns. ValorTotal is overwritten by
            /// RecalculaSaldos, while the rest change only through callers and Copy.
            /// </summary>
            private decimal valorTotal;
            private decimal custo;
            private string nomeDoItemDeEstoque;
            private string referencia;
            private string abreviaturaDaUnidadeDeMedida;
            private string codigoDeFrota;
            private string descricaoDeItemDeImobilizado;
            private string unidadeDeTrabalho;
            private string enderecoDeEstoque;
            private string nomeDaContaDebito; 

            #endregion

            public decimal ValorTotal {
                get { return valorTotal; }
                set {
                    if (valorTotal == value) return;
                    valorTotal = value;
                    OnPropertyChanged("ValorTotal");
                }
            }

            public decimal Custo {
                get { return custo; }
                set {
                    if (custo == value) return;
                    custo = value;
                    OnPropertyChanged("Custo");
                }
            }

            public string NomeDoItemDeEstoque {
                get { return nomeDoItemDeEstoque; }
                set {
                    if (nomeDoItemDeEstoque == value) return;
                    nomeDoItemDeEstoque = value;
                    OnPropertyChanged("NomeDoItemDeEstoque");
                }
            }

            public string Referencia {
                get { return referencia; }
                set {
                    if (referencia == value) return;
                    referencia = value;
                    OnPropertyChanged("Referencia");
                }
            }

            public string AbreviaturaDaUnidadeDeMedida {
                get { return abreviaturaDaUnidadeDeMedida; }
                set {
                    if (abreviaturaDaUnidadeDeMedida == value) return;
                    abreviaturaDaUnidadeDeMedida = value;
                    OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
                }
            }

            public string CodigoDeFrota {
                get { return codigoDeFrota; }
                set {
                    if (codigoDeFrota == value) return;
                    codigoDeFrota = value;
                    OnPropertyChanged("CodigoDeFrota");
                }
            }

            public string DescricaoDeItemDeImobilizado {
                get { return descricaoDeItemDeImobilizado; }
                set {
                    if (descricaoDeItemDeImobilizado == value) return;
                    descricaoDeItemDeImobilizado = value;
                    OnPropertyChanged("DescricaoDeItemDeImobilizado");
                }
            }

            public string UnidadeDeTrabalho {
                get { return unidadeDeTrabalho; }
                set {
                    if (unidadeDeTrabalho == value) return;
                    unidadeDeTrabalho = value;
                    OnPropertyChanged("UnidadeDeTrabalho");
                }
            }

            public string EnderecoDeEstoque {
                get { return enderecoDeEstoque; }
                set {
                    if (enderecoDeEstoque == value) return;
                    enderecoDeEstoque = value;
                    OnPropertyChanged("EnderecoDeEstoque");
                }
            }

            public string NomeDaContaDebito {
                get { return nomeDaContaDebito; }
                set {
                    if (nomeDaContaDebito == value) return;
                    nomeDaContaDebito = value;
                    OnPropertyChanged("NomeDaContaDebito");
                }
            }

            /// <summary>
            /// Copies every item property through the setters, including QuantidadeRetirada, so the
            /// copy's Saldo matches the source's. TimeStamp ends up sharing the same array
            /// reference.
            /// </summary>
            public static void Copy(Item origem, Item destino) {
                destino.AbreviaturaDaUnidadeDeMedida = origem.AbreviaturaDaUnidadeDeMedida;
                destino.CodigoDeFrota = origem.CodigoDeFrota;
                destino.Custo = origem.Custo;
                destino.DescricaoDeItemDeImobilizado = origem.DescricaoDeItemDeImobilizado;
                destino.Destino = origem.Destino;
                destino.EnderecoDeEstoque = origem.EnderecoDeEstoque;
                destino.Especialidade = origem.Especialidade;
                destino.Id = origem.Id;
                destino.IdContaDebito = origem.IdContaDebito;
                destino.IdItemDeEstoque = origem.IdItemDeEstoque;
                destino.IdItemDeImobilizado = origem.IdItemDeImobilizado;
                destino.IdRequisicaoDeMaterial = origem.IdRequisicaoDeMaterial;
                destino.IdUnidadeDeMedida = origem.IdUnidadeDeMedida;
                destino.LeituraHorimetro = origem.LeituraHorimetro;
                destino.NomeDaContaDebito = origem.NomeDaContaDebito;
                destino.NomeDoItemDeEstoque = origem.NomeDoItemDeEstoque;
                destino.Quantidade = origem.Quantidade;
                destino.QuantidadeRetirada = origem.QuantidadeRetirada;
                destino.Referencia = origem.Referencia;
                destino.TimeStamp = origem.TimeStamp;
                destino.UnidadeDeTrabalho = origem.UnidadeDeTrabalho;
                destino.ValorTotal = origem.ValorTotal;
            }

            /// <summary>
            /// Returns a new Item filled by Copy. The parent's Copy relies on this so the
            /// destination holds item objects distinct from the source's.
            /// </summary>
            public RequisicaoDeMaterialBO.Item Clone() {
                Item item = new RequisicaoDeMaterialBO.Item();
                Copy(this, item);
                return item;
            }
        } 
        #endregion

        #region Classe interna Ordem
        /// <summary>
        /// A service order linked to the requisition. IdOrdemDeServico feeds NumerosDasOrdens and
        /// NomeDaCultura feeds NomeDasCulturas. Its DateTime setters store values unchanged,
        /// without the UTC relabeling used on the parent and on Movimento.
        /// </summary>
        public class Ordem : BusinessObjectBase {
            #region Propriedades que representam colunas da tabela

            private int id;
            private byte[] timeStamp;
            private int idRequisicaoDeMaterial;
            private int idOrdemDeServico;
            private DateTime dataDeEmissao;
            private DateTime dataDeExecucaoInicial;
            private DateTime dataDeExecucaoFinal;

            #endregion

            #region Campos extras

            /// <summary>
            /// Descriptive values carried with the order. Of these, only nomeDaCultura is read by
            /// the parent's computed properties.
            /// </summary>
            private string codigoDoTalhao;
            private string nomeDaCultura;
            private string situacao;
            private int numeroDeLavouras;
            private decimal areaTotal;

            #endregion

            #region Propriedades de referêcia externa read-write

            public int Id {
                get { return id; }
                set {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            public byte[] TimeStamp {
                get { return timeStamp; }
                set {
                    timeStamp = value;
                    OnPropertyChanged("TimeStamp");
                }
            }

            public int IdRequisicaoDeMaterial {
                get { return idRequisicaoDeMaterial; }
                set {
                    if (idRequisicaoDeMaterial == value) return;
                    idRequisicaoDeMaterial = value;
                    OnPropertyChanged("IdRequisicaoDeMaterial");
                }
            }

            public int IdOrdemDeServico {
                get { return idOrdemDeServico; }
                set {
                    if (idOrdemDeServico == value) return;
                    idOrdemDeServico = value;
                    OnPropertyChanged("IdOrdemDeServico");
                }
            }

            public DateTime DataDeEmissao {
                get { return dataDeEmissao; }
                set {
                    if (dataDeEmissao == value) return;
                    dataDeEmissao = value;
                    OnPropertyChanged("DataDeEmissao");
                }
            }

            public DateTime DataDeExecucaoInicial {
                get { return dataDeExecucaoInicial; }
                set {
                    if (dataDeExecucaoInicial == value) return;
                    dataDeExecucaoInicial = value;
                    OnPropertyChanged("DataDeExecucaoInicial");
                }
            }

            public DateTime DataDeExecucaoFinal {
                get { return dataDeExecucaoFinal; }
                set {
                    if (dataDeExecucaoFinal == value) return;
                    dataDeExecucaoFinal = value;
                    OnPropertyChanged("DataDeExecucaoFinal");
                }
            }
            #endregion

            #region Propriedades de referência externa read-only

            public string CodigoDoTalhao {
                get { return codigoDoTalhao; }
                set {
                    if (codigoDoTalhao == value) return;
                    codigoDoTalhao = value;
                    OnPropertyChanged("CodigoDoTalhao");
                }
            }

            public string NomeDaCultura {
                get { return nomeDaCultura; }
                set {
                    if (nomeDaCultura == value) return;
                    nomeDaCultura = value;
                    OnPropertyChanged("NomeDaCultura");
                }
            }

            public string Situacao {
                get { return situacao; }
                set {
                    if (situacao == value) return;
                    situacao = value;
                    OnPropertyChanged("Situacao");
                }
            }

            public int NumeroDeLavouras {
                get { return numeroDeLavouras; }
                set {
                    if (numeroDeLavouras == value) return;
                    numeroDeLavouras = value;
                    OnPropertyChanged("NumeroDeLavouras");
                }
            }

            public decimal AreaTotal {
                get { return areaTotal; }
                set {
                    if (areaTotal == value) return;
                    areaTotal = value;
                    OnPropertyChanged("AreaTotal");
                }
            } 
            #endregion
        }
        #endregion

        #region Classe interna Movimento
        /// <summary>
        /// A stock movement against one material. RecalculaSaldos matches it to an item by IdItem
        /// and signs Quantidade and Valor by Natureza.
        /// </summary>
        public class Movimento : BusinessObjectBase {
            #region Propriedades que representam colunas da tabela

            private DateTime? dataReferencia;
            private DateTime dataEHora;
            private int idMovimento;
            private int idItem;
            private int idUsuario;
            private string nomeDoItem;
            private string nomeDaUnidade;
            private string nomeDoUsuario;
            private string natureza;
            private decimal quantidade;
            private decimal valor;
            private decimal custoMedio;
            private int? numeroDoTicketDePesagem;
            private decimal? pesoLiquido;

            #endregion

            #region Propriedades de referêcia externa read-write

            public int IdMovimento {
                get { return idMovimento; }
                set {
                    if (idMovimento == value) return;
                    idMovimento = value;
                    OnPropertyChanged("IdMovimento");
                }
            }

            public int IdItem {
                get { return idItem; }
                set {
                    if (idItem == value) return;
                    idItem = value;
                    OnPropertyChanged("IdItem");
                }
            }

            public int IdUsuario {
                get { return idUsuario; }
                set {
                    if (idUsuario == value) return;
                    idUsuario = value;
                    OnPropertyChanged("IdUsuario");
                }
            }

            public DateTime? DataReferencia {
                get { return dataReferencia; }
                set {
                    if (dataReferencia == value) return;
                    // Null is kept as null; any other value is relabeled Utc without shifting its
                    // clock time.
                    dataReferencia = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    OnPropertyChanged("DataReferencia");
                }
            }

            public DateTime DataEHora {
                get { return dataEHora; }
                set {
                    if (dataEHora == value) return;
                    // Relabels the value as Utc without converting it. As with the parent's date,
                    // a value that differs only in Kind is ignored by the early return.
                    dataEHora = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataEHora");
                }
            }

            public string NomeDoItem {
                get { return nomeDoItem; }
                set {
                    if (nomeDoItem == value) return;
                    nomeDoItem = value;
                    OnPropertyChanged("NomeDoItem");
                }
            }

            public string NomeDaUnidade {
                get { return nomeDaUnidade; }
                set {
                    if (nomeDaUnidade == value) return;
                    nomeDaUnidade = value;
                    OnPropertyChanged("NomeDaUnidade");
                }
            }

            public string NomeDoUsuario {
                get { return nomeDoUsuario; }
                set {
                    if (nomeDoUsuario == value) return;
                    nomeDoUsuario = value;
                    OnPropertyChanged("NomeDoUsuario");
                }
            }

            /// <summary>
            /// Also announces Operacao, because that text is derived from Natureza.
            /// </summary>
            public string Natureza {
                get { return natureza; }
                set {
                    if (natureza == value) return;
                    natureza = value;
                    OnPropertyChanged("Operacao");
                    OnPropertyChanged("Natureza");
                }
            }

            /// <summary>
            /// Only the exact text "SAIDA" maps to "RETIRADA". Any other value, including null or
            /// "saida", maps to "DEVOLUÇÃO", which matches RecalculaSaldos subtracting every
            /// movement that is not "SAIDA".
            /// </summary>
            public string Operacao {
                get {
                    if (Natureza == "SAIDA") {
                        return "RETIRADA";
                    } else {
                        return "DEVOLUÇÃO";
                    }
                }
            }

            /// <summary>
            /// The sign used in totals comes from Natureza, not from this value. A negative amount
            /// stored here would reverse the movement's effect on QuantidadeRetirada.
            /// </summary>
            public decimal Quantidade {
                get { return quantidade; }
                set {
                    if (quantidade == value) return;
                    quantidade = value;
                    OnPropertyChanged("Quantidade");
                }
            }

            /// <summary>
            /// Summed with the same sign rule as Quantidade to give the item's ValorTotal.
            /// </summary>
            public decimal Valor {
                get { return valor; }
                set {
                    if (valor == value) return;
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            public decimal CustoMedio {
                get { return custoMedio; }
                set {
                    if (custoMedio == value) return;
                    custoMedio = value;
                    OnPropertyChanged("CustoMedio");
                }
            }

            public int? NumeroDoTicketDePesagem {
                get { return numeroDoTicketDePesagem; }
                set {
                    if (numeroDoTicketDePesagem == value) return;
                    numeroDoTicketDePesagem = value;
                    OnPropertyChanged("NumeroDoTicketDePesagem");
                }
            }

            public decimal? PesoLiquido {
                get { return pesoLiquido; }
                set {
                    if (pesoLiquido == value) return;
                    pesoLiquido = value;
                    OnPropertyChanged("PesoLiquido");
                }
            }
            #endregion
        }
        #endregion

        #region Classe interna Lavoura

        /// <summary>
        /// A plot served by one of the requisition's service orders, tied to it by
        /// IdOrdemDeServico. The parent reads only CodigoDoTalhao from it, to build NomeDosTalhoes.
        /// </summary>
        public class Lavoura : BusinessObjectBase {
            #region Propriedades que representam colunas da tabela

            private int idOrdemDeServico;
            private string codigoDoTalhao;
            private decimal area;
            private int idCentroDeCusto;
            private int idUnidadeDeNegocio;

            #endregion

            #region Propriedades de referêcia externa read-write

            public int IdOrdemDeServico {
                get { return idOrdemDeServico; }
                set {
                    if(idOrdemDeServico==value) return;
                    idOrdemDeServico = value;
                    OnPropertyChanged("IdOrdemDeServico");
                }
            }

            public string CodigoDoTalhao {
                get { return codigoDoTalhao; }
                set {
                    if (codigoDoTalhao == value) return;
                    codigoDoTalhao = value;
                    OnPropertyChanged("CodigoDoTalhao");
                }
            }

            public decimal Area {
                get { return area; }
                set {
                    if (area == value) return;
                    area = value;
                    OnPropertyChanged("Area");
                }
            }

            public int IdCentroDeCusto {
                get { return idCentroDeCusto; }
                set {
                    if (idCentroDeCusto == value) return;
                    idCentroDeCusto = value;
                    OnPropertyChanged("IdCentroDeCusto");
                }
            }

            public int IdUnidadeDeNegocio {
                get { return idUnidadeDeNegocio; }
                set {
                    if (idUnidadeDeNegocio == value) return;
                    idUnidadeDeNegocio = value;
                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
            #endregion

        }
        #endregion

    }
}
