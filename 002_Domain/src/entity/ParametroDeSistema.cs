/*
 * Maps one row of the ParametroDeSistema table through LINQ to SQL attributes. A row holds a Nome,
 * a string Valor, a Descricao and a Protegido flag, plus overrides of the inherited Id and
 * TimeStamp. A long run of string constants, each spelled exactly like its own identifier, gives
 * other code fixed names to use; nothing in this class links them to Nome or reads them. Each
 * setter stores the new value and then calls the inherited OnPropertyChanged with the property's
 * name. It skips that call when the value has not changed, except in TimeStamp, which notifies on
 * every assignment.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps the class to a table of the same name, and each
    /// [Column] without a Name maps to a column named after its property.
    /// </summary>
    [Table]
    public class ParametroDeSistema : BasicEntity
    {
        /// <summary>
        /// Every constant in this block is a const string whose value repeats its identifier letter
        /// for letter, e.g. MENOR_ANO holds "MENOR_ANO". Being const, the values are copied into
        /// each calling assembly at compile time, so changing a value only reaches callers that are
        /// rebuilt. The compiler does not reject two constants with the same value, so a new entry
        /// must be checked by hand against the existing ones.
        /// </summary>
        public const string CONTROLE_DE_VERSAO = "CONTROLE_DE_VERSAO";
        public const string EMAIL_TEXT = "EMAIL_TEXT";
        public const string ID_EVENTO_PGTO_TITULO = "ID_EVENTO_PGTO_TITULO";
        public const string ID_EVENTO_RECEBIMENTO_TITULO = "ID_EVENTO_RECEBIMENTO_TITULO";
        public const string MENOR_ANO = "MENOR_ANO";
        public const string MAIOR_ANO = "MAIOR_ANO";
        public const string UNIDADE_DE_AREA = "UNIDADE_DE_AREA";
        public const string COLUNAS_FLUXO_DE_CAIXA_DIARIO = "COLUNAS_FLUXO_DE_CAIXA_DIARIO";
        public const string COLUNAS_FLUXO_DE_CAIXA_SEMANAL = "COLUNAS_FLUXO_DE_CAIXA_SEMANAL";
        public const string COLUNAS_FLUXO_DE_CAIXA_QUINZENAL = "COLUNAS_FLUXO_DE_CAIXA_QUINZENAL";
        public const string COLUNAS_FLUXO_DE_CAIXA_MENSAL = "COLUNAS_FLUXO_DE_CAIXA_MENSAL";
        public const string UNIDADE_DE_PRODUCAO = "UNIDADE_DE_PRODUCAO";
        public const string COEFICIENTE_DE_AJUSTE = "COEFICIENTE_DE_AJUSTE";
        public const string DURACAO_MAXIMA_DE_ATIVIDADE = "DURACAO_MAXIMA_DE_ATIVIDADE";
        public const string CONTA_CONTABIL_ID_PADRAO_CODIGO_REDUZIDO = "CONTA_CONTABIL_ID_PADRAO_CODIGO_REDUZIDO";
        public const string CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO = "CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO";
        public const string CONTA_CONTABIL_FORNECEDORES = "CONTA_CONTABIL_FORNECEDORES";
        public const string CONTA_CONTABIL_CLIENTES = "CONTA_CONTABIL_CLIENTES";
        public const string CONTA_CONTABIL_TRANSFERENCIAS = "CONTA_CONTABIL_TRANSFERENCIAS";
        public const string NUMERO_MAXIMO_DE_PARCELAS = "NUMERO_MAXIMO_DE_PARCELAS";
        public const string REMETENTE_ORDENS_DE_COMPRA = "REMETENTE_ORDENS_DE_COMPRA";
        public const string TEXTO_RODAPE_ORDENS_DE_COMPRA = "TEXTO_RODAPE_ORDENS_DE_COMPRA";
        public const string PERCENTAGEM_TOLERANCIA_RETIRADAS_ESTOQUE = "PERCENTAGEM_TOLERANCIA_RETIRADAS_ESTOQUE";
        public const string DATA_IMPLANTACAO_SALDO_CONTABIL = "DATA_IMPLANTACAO_SALDO_CONTABIL";
        public const string TOLERANCIA_DIFERENCA_PESO_ROMANEIOS = "TOLERANCIA_DIFERENCA_PESO_ROMANEIOS";
        public const string CONTA_CONTABIL_DIFERENCAS_ROMANEIOS = "CONTA_CONTABIL_DIFERENCAS_ROMANEIOS";
        public const string ESTOQUE_NEGATIVO = "ESTOQUE_NEGATIVO";
        public const string CONTA_CONTABIL_DEBITO_FRETES_ARMAZENAGEM = "CONTA_CONTABIL_DEBITO_FRETES_ARMAZENAGEM";
        public const string CONTA_CONTABIL_DEBITO_FRETES_ENTREGA = "CONTA_CONTABIL_DEBITO_FRETES_ENTREGA";
        public const string CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES = "CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES";
        public const string ID_EMPRESA_PAGADORA_DE_FRETES = "ID_EMPRESA_PAGADORA_DE_FRETES";
        public const string ID_UNIDADE_DE_NEGOCIO_DEFAULT = "ID_UNIDADE_DE_NEGOCIO_DEFAULT";
        public const string CONTA_CONTABIL_RECEITA_ADIANTAMENTOS = "CONTA_CONTABIL_RECEITA_ADIANTAMENTOS";
        public const string DIAS_TOLERANCIA_MOVIMENTACAO_FINANCEIRA = "DIAS_TOLERANCIA_MOVIMENTACAO_FINANCEIRA";
        public const string CONTA_CONTABIL_SERVICOS_DE_TERCEIROS = "CONTA_CONTABIL_SERVICOS_DE_TERCEIROS";
        public const string VERIFICA_ENTRADA_DE_CONTAS_NO_FUTURO = "VERIFICA_ENTRADA_DE_CONTAS_NO_FUTURO";
        public const string VALIDA_HORA_DESCARGA = "VALIDA_HORA_DESCARGA";
        public const string VALIDA_NOTA_CONTRA_ORDEM = "VALIDA_NOTA_CONTRA_ORDEM";
        public const string RACOES_KG_POR_BATELADA = "RACOES_KG_POR_BATELADA";
        public const string RACOES_ID_LOCAL_DE_ARMAZENAGEM = "RACOES_ID_LOCAL_DE_ARMAZENAGEM";
        public const string RACOES_ID_EMPRESA = "RACOES_ID_EMPRESA";
        public const string ID_ANO_AGRICOLA_ATUAL = "ID_ANO_AGRICOLA_ATUAL";
        public const string RACOES_CONTA_ESTOQUE_GRANJA = "RACOES_CONTA_ESTOQUE_GRANJA";
        public const string RACOES_CONTA_RECEITA_FABRICA = "RACOES_CONTA_RECEITA_FABRICA";
        public const string RACOES_CONTA_CMV_FABRICA = "RACOES_CONTA_CMV_FABRICA";
        public const string RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA = "RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA";
        public const string RACOES_ID_GRUPO_DE_ESTOQUE_INGREDIENTES = "RACOES_ID_GRUPO_DE_ESTOQUE_INGREDIENTES";
        public const string RACOES_ID_GRUPO_DE_ESTOQUE_RACOES = "RACOES_ID_GRUPO_DE_ESTOQUE_RACOES";
        public const string RACOES_ID_GRUPO_DE_ESTOQUE_MILHO_UMIDO = "RACOES_ID_GRUPO_DE_ESTOQUE_MILHO_UMIDO";
        public const string CONTA_PROVISAO_JUROS = "CONTA_PROVISAO_JUROS";
        public const string CONTA_DESPESAS_JUROS = "CONTA_DESPESAS_JUROS";
        public const string ID_UNIDADE_DE_MEDIDA_DE_LAVOURA = "ID_UNIDADE_DE_MEDIDA_DE_LAVOURA";
        public const string NOME_SISTEMA_CONTABILIDADE = "NOME_SISTEMA_CONTABILIDADE";
        public const string ASSUNTO_DE_EMAIL_DE_ORDEM_DE_COMPRA = "ASSUNTO_DE_EMAIL_DE_ORDEM_DE_COMPRA";
        public const string VERIFICA_UNIDADE_NA_ORDEM_DE_COMPRA = "VERIFICA_UNIDADE_NA_ORDEM_DE_COMPRA";
        public const string UTILIZA_CONTAS_CORRENTES_CORPORATIVAS = "UTILIZA_CONTAS_CORRENTES_CORPORATIVAS";
        public const string NUMERO_DE_USUARIOS_LICENCIADOS = "NUMERO_DE_USUARIOS_LICENCIADOS";
        public const string RACOES_ID_ITEM_DE_ESTOQUE_MILHO_UMIDO = "RACOES_ID_ITEM_DE_ESTOQUE_MILHO_UMIDO";
        public const string RACOES_ID_ITEM_DE_ESTOQUE_MILHO_SECO = "RACOES_ID_ITEM_DE_ESTOQUE_MILHO_SECO";
        public const string CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES = "CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES";
        public const string FORMATO_ANO = "FORMATO_ANO";
        public const string CONTROLAR_ACESSO_POR_EMPRESA = "CONTROLAR_ACESSO_POR_EMPRESA";
        public const string PERIODO_BUSCA_CONTAS_FREQUENTES = "PERIODO_BUSCA_CONTAS_FREQUENTES";
        public const string ENDERECO_VISUALIZACAO_NFSE = "ENDERECO_VISUALIZACAO_NFSE";
        public const string DATA_FECHAMENTO_CONTABIL = "DATA_FECHAMENTO_CONTABIL";
        public const string ID_CONTA_EMAIL_ORDENS_DE_COMPRA = "ID_CONTA_EMAIL_ORDENS_DE_COMPRA";
        public const string PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS = "PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS";
        public const string VALOR_MINIMO_RETENCAO_PIS_COFINS_CSLL = "VALOR_MINIMO_RETENCAO_PIS_COFINS_CSLL";
        public const string CONSIDERAR_ADIANTAMENTOS_A_FORNECEDORES_NO_FLUXO = "CONSIDERAR_ADIANTAMENTOS_A_FORNECEDORES_NO_FLUXO";
        public const string NOTIFICAR_CLIENTES_SOBRE_OBRIGACOES = "NOTIFICAR_CLIENTES_SOBRE_OBRIGACOES";
        public const string CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES = "CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES";
        public const string ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES = "ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES";
        public const string TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES = "TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES";
        public const string NOTIFICAR_USUARIOS_SOBRE_OBRIGACOES = "NOTIFICAR_USUARIOS_SOBRE_OBRIGACOES";
        public const string CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS = "CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS";
        public const string ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS = "ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS";
        public const string TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS = "TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS";
        public const string CONTA_CONTABIL_FATURAMENTO_ANTECIPADO_CLIENTES = "CONTA_CONTABIL_FATURAMENTO_ANTECIPADO_CLIENTES";
        public const string CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR = "CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR";
        public const string CONTA_CONTABIL_ICMS_A_RECUPERAR = "CONTA_CONTABIL_ICMS_A_RECUPERAR";
        public const string CONTA_CONTABIL_IPI_A_RECUPERAR = "CONTA_CONTABIL_IPI_A_RECUPERAR";
        public const string MAPEAR_CONTAS_CONTABEIS_PARA_EXPORTACAO = "MAPEAR_CONTAS_CONTABEIS_PARA_EXPORTACAO";
        public const string BOLETOS_TIPO_DE_DOCUMENTO = "BOLETOS_TIPO_DE_DOCUMENTO";
        public const string CONTA_CONTABIL_DESCONTOS_CONCEDIDOS = "CONTA_CONTABIL_DESCONTOS_CONCEDIDOS";
        public const string CONTA_CONTABIL_DESCONTOS_OBTIDOS = "CONTA_CONTABIL_DESCONTOS_OBTIDOS";
        public const string CONTA_CONTABIL_CMV = "CONTA_CONTABIL_CMV";
        public const string VERTICAL = "VERTICAL";
        public const string HABILITA_DADOS_FISCAIS_NA_NF_SAIDA = "HABILITA_DADOS_FISCAIS_NA_NF_SAIDA";
        public const string RATEIO_EM_REGIME_DE_CAIXA = "RATEIO_EM_REGIME_DE_CAIXA";
        public const string CONTA_CONTABIL_EXPORTACAO_LIVRO_CAIXA = "CONTA_CONTABIL_EXPORTACAO_LIVRO_CAIXA";
        public const string CONTABILIZAR_IMPOSTOS_NFSE = "CONTABILIZAR_IMPOSTOS_NFSE";
        public const string TITULO_RECIBOS_DE_SERVICOS = "TITULO_RECIBOS_DE_SERVICOS";
        public const string DESCREVER_SERVICOS_NO_BOLETO_BANCARIO = "DESCREVER_SERVICOS_NO_BOLETO_BANCARIO";
        public const string INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA = "INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA";
        public const string CONTA_CONTABIL_LUCROS = "CONTA_CONTABIL_LUCROS";
        public const string CONTA_CONTABIL_RETENCOES_COFINS = "CONTA_CONTABIL_RETENCOES_COFINS";
        public const string CONTA_CONTABIL_RETENCOES_CSLL = "CONTA_CONTABIL_RETENCOES_CSLL";
        public const string CONTA_CONTABIL_RETENCOES_INSS = "CONTA_CONTABIL_RETENCOES_INSS";
        public const string CONTA_CONTABIL_RETENCOES_IR = "CONTA_CONTABIL_RETENCOES_IR";
        public const string CONTA_CONTABIL_RETENCOES_ISS = "CONTA_CONTABIL_RETENCOES_ISS";
        public const string CONTA_CONTABIL_RETENCOES_PIS = "CONTA_CONTABIL_RETENCOES_PIS";
        public const string DIA_VENCIMENTO_COFINS_RETIDA = "DIA_VENCIMENTO_COFINS_RETIDA";
        public const string DIA_VENCIMENTO_CSLL_RETIDA = "DIA_VENCIMENTO_CSLL_RETIDA";
        public const string DIA_VENCIMENTO_INSS_RETIDO = "DIA_VENCIMENTO_INSS_RETIDO";
        public const string DIA_VENCIMENTO_IR_RETIDO = "DIA_VENCIMENTO_IR_RETIDO";
        public const string DIA_VENCIMENTO_ISS_RETIDO = "DIA_VENCIMENTO_ISS_RETIDO";
        public const string DIA_VENCIMENTO_PIS_RETIDO = "DIA_VENCIMENTO_PIS_RETIDO";
        public const string ID_FORNECEDOR_PROVISAO_COFINS_RETIDA = "ID_FORNECEDOR_PROVISAO_COFINS_RETIDA";
        public const string ID_FORNECEDOR_PROVISAO_CSLL_RETIDA = "ID_FORNECEDOR_PROVISAO_CSLL_RETIDA";
        public const string ID_FORNECEDOR_PROVISAO_INSS_RETIDO = "ID_FORNECEDOR_PROVISAO_INSS_RETIDO";
        public const string ID_FORNECEDOR_PROVISAO_IR_RETIDO = "ID_FORNECEDOR_PROVISAO_IR_RETIDO";
        public const string ID_FORNECEDOR_PROVISAO_ISS_RETIDO = "ID_FORNECEDOR_PROVISAO_ISS_RETIDO";
        public const string ID_FORNECEDOR_PROVISAO_PIS_RETIDO = "ID_FORNECEDOR_PROVISAO_PIS_RETIDO";
        public const string CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO = "CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO";
        public const string OPERA_EM_MOEDAS_ESTRANGEIRAS = "OPERA_EM_MOEDAS_ESTRANGEIRAS";
        public const string CONTA_CONTABIL_RECEITAS_VARIACAO_CAMBIAL = "CONTA_CONTABIL_RECEITAS_VARIACAO_CAMBIAL";
        public const string CONTA_CONTABIL_DESPESAS_VARIACAO_CAMBIAL = "CONTA_CONTABIL_DESPESAS_VARIACAO_CAMBIAL";
        public const string CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL = "CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL";
        public const string CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL = "CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL";
        public const string ORDEM_DE_COMPRA_FORMATO_PRAZO_DE_ENTREGA = "ORDEM_DE_COMPRA_FORMATO_PRAZO_DE_ENTREGA";
        public const string ORDEM_DE_COMPRA_PRAZO_DE_ENTREGA_OBRIGATORIO = "ORDEM_DE_COMPRA_PRAZO_DE_ENTREGA_OBRIGATORIO";
        public const string HORIMETRO_OBRIGATORIO_MANUTENCOES = "HORIMETRO_OBRIGATORIO_MANUTENCOES";
        public const string HORIMETRO_OBRIGATORIO_ABASTECIMENTOS = "HORIMETRO_OBRIGATORIO_ABASTECIMENTOS";
        public const string MULTA_CONTAS_A_RECEBER = "MULTA_CONTAS_A_RECEBER";
        public const string JUROS_CONTAS_A_RECEBER = "JUROS_CONTAS_A_RECEBER";
        public const string HISTORICO_PAGAMENTOS_DE_TITULOS = "HISTORICO_PAGAMENTOS_DE_TITULOS";
        public const string HISTORICO_RECEBIMENTOS_DE_TITULOS = "HISTORICO_RECEBIMENTOS_DE_TITULOS";
        public const string CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS = "CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS";
        public const string ID_CAIXA_GERAL = "ID_CAIXA_GERAL";
        /// <summary>
        /// The DORNEVO_ entries keep that prefix inside their string values as well, so it is part
        /// of the text and not only of the identifier.
        /// </summary>
        public const string DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS = "DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS";
        public const string DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS = "DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS";
        public const string DORNEVO_LEITURA_ATIVA = "DORNEVO_LEITURA_ATIVA";
        public const string DORNEVO_INTERVALO_ENTRE_LEITURAS = "DORNEVO_INTERVALO_ENTRE_LEITURAS";
        public const string DORNEVO_NOTIFICACAO_ATIVA = "DORNEVO_NOTIFICACAO_ATIVA";
        public const string DORNEVO_ID_CONTA_DE_EMAIL = "DORNEVO_ID_CONTA_DE_EMAIL";
        public const string DORNEVO_EMAILS_A_NOTIFICAR = "DORNEVO_EMAILS_A_NOTIFICAR";
        public const string DORNEVO_FATURAMENTO_POR_EMPENHO = "DORNEVO_FATURAMENTO_POR_EMPENHO";
        public const string DORNEVO_CUSTOMIZACAO_COMPRAS = "DORNEVO_CUSTOMIZACAO_COMPRAS";
        public const string DORNEVO_CONTA_CONTABIL_REBATES = "DORNEVO_CONTA_CONTABIL_REBATES";
        public const string DORNEVO_UNIDADE_DE_NEGOCIO_REBATES = "DORNEVO_UNIDADE_DE_NEGOCIO_REBATES";
        public const string DORNEVO_CONTA_CUSTOS_SERVICOS_PRESTADOS = "DORNEVO_CONTA_CUSTOS_SERVICOS_PRESTADOS";
        public const string DORNEVO_UNIDADE_DE_NEGOCIO_SERVICOS_PRESTADOS = "DORNEVO_UNIDADE_DE_NEGOCIO_SERVICOS_PRESTADOS";
        public const string DORNEVO_CENTRO_DE_CUSTO_SERVICOS_PRESTADOS = "DORNEVO_CENTRO_DE_CUSTO_SERVICOS_PRESTADOS";
        public const string DORNEVO_TOLERANCIA_DIFERENCAS_VALORES_COMPRAS = "DORNEVO_TOLERANCIA_DIFERENCAS_VALORES_COMPRAS";
        public const string DORNEVO_RETORNO_FORNECEDORES_ATIVO = "DORNEVO_RETORNO_FORNECEDORES_ATIVO";
        public const string DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES = "DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES";
        public const string DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA = "DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA";
        public const string DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO = "DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO";
        public const string DORNEVO_ID_ULTIMA_TRANSACAO_FORNECEDOR_RETORNADA = "DORNEVO_ID_ULTIMA_TRANSACAO_FORNECEDOR_RETORNADA";
        public const string PERMITIR_PGTOS_ANTERIORES_AS_EMISSOES = "PERMITIR_PGTOS_ANTERIORES_AS_EMISSOES";
        public const string UTILIZAR_PREVISOES_DE_CONTAS_A_PAGAR = "UTILIZAR_PREVISOES_DE_CONTAS_A_PAGAR";
        public const string HABILITAR_NOVA_VERSAO_NFS_FORNECEDORES = "HABILITAR_NOVA_VERSAO_NFS_FORNECEDORES";
        public const string HABILITAR_ANTIGA_VERSAO_NFS_FORNECEDORES = "HABILITAR_ANTIGA_VERSAO_NFS_FORNECEDORES";
        public const string DORNEVO_RETORNO_CLIENTES_ATIVO = "DORNEVO_RETORNO_CLIENTES_ATIVO";
        public const string DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES = "DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES";
        public const string DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA = "DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA";
        public const string DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO = "DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO";
        public const string DORNEVO_ID_ULTIMA_TRANSACAO_CLIENTE_RETORNADA = "DORNEVO_ID_ULTIMA_TRANSACAO_CLIENTE_RETORNADA";
        public const string CONTA_CONTABIL_RATEIO_CUSTOS_RACOES = "CONTA_CONTABIL_RATEIO_CUSTOS_RACOES";
        public const string RECIBOS_DE_SERVICOS_COM_DATA_DO_CONTRATO = "RECIBOS_DE_SERVICOS_COM_DATA_DO_CONTRATO";
        public const string DORNEVO_TIPO_DOCUMENTO_NF_PDF = "DORNEVO_TIPO_DOCUMENTO_NF_PDF";
        public const string DORNEVO_TIPO_DOCUMENTO_NF_XML = "DORNEVO_TIPO_DOCUMENTO_NF_XML";
        public const string DORNEVO_TIPO_DOCUMENTO_RSE = "DORNEVO_TIPO_DOCUMENTO_RSE";
        public const string RECALCULO_AUTOMATICO_CUSTO_MEDIO_ESTOQUES = "RECALCULO_AUTOMATICO_CUSTO_MEDIO_ESTOQUES";
        public const string DORNEVO_IDS_CLIENTES_QUE_REEMBOLSAM_NFS = "DORNEVO_IDS_CLIENTES_QUE_REEMBOLSAM_NFS";
        public const string PERIODO_MAXIMO_FILTRO_NFS_FORNECEDORES = "PERIODO_MAXIMO_FILTRO_NFS_FORNECEDORES";
        public const string EFEITO_ALTERACAO_NUMERO_DE_TANQUES_NA_OS = "EFEITO_ALTERACAO_NUMERO_DE_TANQUES_NA_OS";
        public const string DIGITOS_DECIMAIS_DOSE_POR_TANQUE_NA_OS = "DIGITOS_DECIMAIS_DOSE_POR_TANQUE_NA_OS";
        public const string CONTA_CONTABIL_CUSTO_COMPRA_DE_ANIMAIS = "CONTA_CONTABIL_CUSTO_COMPRA_DE_ANIMAIS";
        public const string NOTIFICACAO_PGTO_ID_CONTA_DE_EMAIL = "NOTIFICACAO_PGTO_ID_CONTA_DE_EMAIL";
        public const string ORDEM_DE_SERVICO_ANOTAR_ENTREGAS = "ORDEM_DE_SERVICO_ANOTAR_ENTREGAS";
        public const string TIPOS_DE_ENTRADAS = "TIPOS_DE_ENTRADAS";
        public const string CONTA_CONTABIL_BONIFICACOES_RECEBIDAS = "CONTA_CONTABIL_BONIFICACOES_RECEBIDAS";
        public const string CONTA_CONTABIL_FATURAMENTO_ANTECIPADO = "CONTA_CONTABIL_FATURAMENTO_ANTECIPADO";

        /// <summary>
        /// Backing fields for the mapped properties. No [Column] names a Storage field, so LINQ to
        /// SQL reads and writes through the public accessors, and loading a row runs each setter
        /// along with its change notification.
        /// </summary>
        private int id;
        private byte[] timeStamp;        
        private string nome;
        private string valor;
        private string descricao;
        private bool protegido;

        /// <summary>
        /// IsDbGenerated means the database assigns the key on insert and LINQ to SQL writes it
        /// back through this setter after SubmitChanges, so a new, unsubmitted instance reads 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                // Equal values return early, so assigning 5 over a stored 5 raises no
                // notification.
                if (this.id == value)
                    return;
                
                this.id = value;
                // The field is updated before the notification runs, so a listener that reads Id
                // inside the handler already sees the new value.
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion marks the row-version column. LINQ to SQL adds it to the WHERE clause of
        /// updates and deletes, so if the row changed since it was read, SubmitChanges throws a
        /// ChangeConflictException. After a successful submit, the new version is read back into
        /// this property.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                // Unlike the other setters there is no equality check, so every assignment raises
                // the notification, including re-assigning the same array.
                this.timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// The class sets no limit on length or uniqueness here, so two rows can share a Nome
        /// unless the database forbids it.
        /// </summary>
        [Column]
        public string Nome
        {
            get { return this.nome; }
            set
            {
                // Ordinal comparison is case-sensitive and ignores culture: changing "abc" to
                // "ABC" counts as a change and notifies. Two nulls compare equal and return early,
                // while null against "" counts as a change.
                if (string.Equals(this.nome, value, StringComparison.Ordinal))
                    return;

                this.nome = value;
                OnPropertyChanged("Nome");
            }
        }

        /// <summary>
        /// Valor is kept as text; this class neither parses nor validates it, so turning it into a
        /// number, date or flag is left to whoever reads it.
        /// </summary>
        [Column]
        public string Valor
        {
            get { return this.valor; }
            set
            {
                // Same ordinal rule as Nome: "10" and "10.0" are different strings here even
                // though they would parse to the same number, so switching between them raises a
                // notification.
                if (string.Equals(this.valor, value, StringComparison.Ordinal))
                    return;

                this.valor = value;
                OnPropertyChanged("Valor");
            }
        }

        [Column]
        public string Descricao
        {
            get { return this.descricao; }
            set
            {
                // Trailing spaces count too: "x" and "x " differ under ordinal comparison and
                // trigger a notification.
                if (string.Equals(this.descricao, value, StringComparison.Ordinal))
                    return;
                
                this.descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        /// <summary>
        /// DbType="int" stores the bool in an integer column; when writing, true becomes 1 and
        /// false becomes 0.
        /// </summary>
        [Column(DbType="int")]
        public bool Protegido
        {
            get { return this.protegido; }
            set
            {
                // A new instance starts with the field at false, so assigning false to it returns
                // early with no notification.
                if (this.protegido == value)
                    return;
                
                this.protegido = value;
                OnPropertyChanged("Protegido");
            }
        }
    }
}
