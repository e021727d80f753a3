-- SelleZa reference rows: only what the program expects to find in a new database. Loaded after db/schema.sql.
-- No licence key: there is deliberately no NUMERO_DE_USUARIOS_LICENCIADOS row (LicencaController.Valida stays in force).

BEGIN;

-- System parameters: one row per key the code names (the constants of Domain.entity.ParametroDeSistema), because the
-- parameter screen and the code only update existing rows (SalvaParametro matches by Id and throws "Parâmetro de sistema
-- não encontrado!", AtualizaParametro and the DORNEVO / tax-withholding saves write into ConsultaParametro(nome)), and
-- CompensaFaturavel and others tell the user to set a value on that screen. Valor is NULL, which every
-- ValorDeParametro* reader takes exactly as a missing row (0 / false / null), except where a present row is read
-- directly (ConsultaParametro):
--   ESTOQUE_NEGATIVO 'Não': SaldoDeEstoqueRepository trims Valor unchecked; "Não" keeps the stock validation on
--   DATA_FECHAMENTO_CONTABIL '01/01/1900': LancamentoContabilValidator throws without it; entries after it are open
--   PERIODO_BUSCA_CONTAS_FREQUENTES '180': ContaContabilRepository's own default when the row is missing (a NULL would
--     clamp to 30 days)
-- NUMERO_DE_USUARIOS_LICENCIADOS is left out on purpose: no licence key.
INSERT INTO "ParametroDeSistema" ("Nome", "Valor", "Descricao", "Protegido") VALUES
  ('ASSUNTO_DE_EMAIL_DE_ORDEM_DE_COMPRA', NULL, NULL, 0),
  ('ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES', NULL, NULL, 0),
  ('ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS', NULL, NULL, 0),
  ('BOLETOS_TIPO_DE_DOCUMENTO', NULL, NULL, 0),
  ('CLASSIFICAR_TITULOS_POR_UNIDADE_DE_NEGOCIO', NULL, NULL, 0),
  ('COEFICIENTE_DE_AJUSTE', NULL, NULL, 0),
  ('COLUNAS_FLUXO_DE_CAIXA_DIARIO', NULL, NULL, 0),
  ('COLUNAS_FLUXO_DE_CAIXA_MENSAL', NULL, NULL, 0),
  ('COLUNAS_FLUXO_DE_CAIXA_QUINZENAL', NULL, NULL, 0),
  ('COLUNAS_FLUXO_DE_CAIXA_SEMANAL', NULL, NULL, 0),
  ('CONSIDERAR_ADIANTAMENTOS_A_FORNECEDORES_NO_FLUXO', NULL, NULL, 0),
  ('CONTABILIZAR_IMPOSTOS_NFSE', NULL, NULL, 0),
  ('CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES', NULL, NULL, 0),
  ('CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS', NULL, NULL, 0),
  ('CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES', NULL, NULL, 0),
  ('CONTA_CONTABIL_BONIFICACOES_RECEBIDAS', NULL, NULL, 0),
  ('CONTA_CONTABIL_CLIENTES', NULL, NULL, 0),
  ('CONTA_CONTABIL_CMV', NULL, NULL, 0),
  ('CONTA_CONTABIL_CUSTO_COMPRA_DE_ANIMAIS', NULL, NULL, 0),
  ('CONTA_CONTABIL_DEBITO_FRETES_ARMAZENAGEM', NULL, NULL, 0),
  ('CONTA_CONTABIL_DEBITO_FRETES_ENTREGA', NULL, NULL, 0),
  ('CONTA_CONTABIL_DESCONTOS_CONCEDIDOS', NULL, NULL, 0),
  ('CONTA_CONTABIL_DESCONTOS_OBTIDOS', NULL, NULL, 0),
  ('CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL', NULL, NULL, 0),
  ('CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR', NULL, NULL, 0),
  ('CONTA_CONTABIL_DESPESAS_VARIACAO_CAMBIAL', NULL, NULL, 0),
  ('CONTA_CONTABIL_DIFERENCAS_ROMANEIOS', NULL, NULL, 0),
  ('CONTA_CONTABIL_EXPORTACAO_LIVRO_CAIXA', NULL, NULL, 0),
  ('CONTA_CONTABIL_FATURAMENTO_ANTECIPADO', NULL, NULL, 0),
  ('CONTA_CONTABIL_FATURAMENTO_ANTECIPADO_CLIENTES', NULL, NULL, 0),
  ('CONTA_CONTABIL_FORNECEDORES', NULL, NULL, 0),
  ('CONTA_CONTABIL_ICMS_A_RECUPERAR', NULL, NULL, 0),
  ('CONTA_CONTABIL_ID_PADRAO_CODIGO_REDUZIDO', NULL, NULL, 0),
  ('CONTA_CONTABIL_IPI_A_RECUPERAR', NULL, NULL, 0),
  ('CONTA_CONTABIL_LUCROS', NULL, NULL, 0),
  ('CONTA_CONTABIL_RATEIO_CUSTOS_RACOES', NULL, NULL, 0),
  ('CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL', NULL, NULL, 0),
  ('CONTA_CONTABIL_RECEITAS_VARIACAO_CAMBIAL', NULL, NULL, 0),
  ('CONTA_CONTABIL_RECEITA_ADIANTAMENTOS', NULL, NULL, 0),
  ('CONTA_CONTABIL_RETENCOES_COFINS', NULL, 'Código reduzido da conta contábil das retenções de COFINS', 0),
  ('CONTA_CONTABIL_RETENCOES_CSLL', NULL, 'Código reduzido da conta contábil das retenções de CSLL', 0),
  ('CONTA_CONTABIL_RETENCOES_INSS', NULL, 'Código reduzido da conta contábil das retenções de INSS', 0),
  ('CONTA_CONTABIL_RETENCOES_IR', NULL, 'Código reduzido da conta contábil das retenções de IR', 0),
  ('CONTA_CONTABIL_RETENCOES_ISS', NULL, 'Código reduzido da conta contábil das retenções de ISS', 0),
  ('CONTA_CONTABIL_RETENCOES_PIS', NULL, 'Código reduzido da conta contábil das retenções de PIS', 0),
  ('CONTA_CONTABIL_SERVICOS_DE_TERCEIROS', NULL, NULL, 0),
  ('CONTA_CONTABIL_TRANSFERENCIAS', NULL, NULL, 0),
  ('CONTA_DESPESAS_JUROS', NULL, NULL, 0),
  ('CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES', NULL, NULL, 0),
  ('CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS', NULL, NULL, 0),
  ('CONTA_IRPF_CODIGO_REDUZIDO_AUTOMATICO', NULL, NULL, 0),
  ('CONTA_PROVISAO_JUROS', NULL, NULL, 0),
  ('CONTROLAR_ACESSO_POR_EMPRESA', NULL, NULL, 0),
  ('CONTROLE_DE_VERSAO', NULL, NULL, 0),
  ('DATA_FECHAMENTO_CONTABIL', '01/01/1900', 'Data de encerramento da contabilidade', 0),
  ('DATA_IMPLANTACAO_SALDO_CONTABIL', NULL, NULL, 0),
  ('DESCREVER_SERVICOS_NO_BOLETO_BANCARIO', NULL, NULL, 0),
  ('DIAS_TOLERANCIA_MOVIMENTACAO_FINANCEIRA', NULL, NULL, 0),
  ('DIA_VENCIMENTO_COFINS_RETIDA', NULL, 'Dia de vencimento da COFINS retida', 0),
  ('DIA_VENCIMENTO_CSLL_RETIDA', NULL, 'Dia de vencimento da CSLL retida', 0),
  ('DIA_VENCIMENTO_INSS_RETIDO', NULL, 'Dia de vencimento do INSS retido', 0),
  ('DIA_VENCIMENTO_IR_RETIDO', NULL, 'Dia de vencimento do IR retido', 0),
  ('DIA_VENCIMENTO_ISS_RETIDO', NULL, 'Dia de vencimento do ISS retido', 0),
  ('DIA_VENCIMENTO_PIS_RETIDO', NULL, 'Dia de vencimento do PIS retido', 0),
  ('DIGITOS_DECIMAIS_DOSE_POR_TANQUE_NA_OS', NULL, NULL, 0),
  ('DORNEVO_CENTRO_DE_CUSTO_SERVICOS_PRESTADOS', NULL, NULL, 0),
  ('DORNEVO_CONTA_CONTABIL_REBATES', NULL, NULL, 0),
  ('DORNEVO_CONTA_CUSTOS_SERVICOS_PRESTADOS', NULL, NULL, 0),
  ('DORNEVO_CUSTOMIZACAO_COMPRAS', NULL, NULL, 0),
  ('DORNEVO_EMAILS_A_NOTIFICAR', NULL, 'Integração DORNEVO: e-mails a notificar', 0),
  ('DORNEVO_FATURAMENTO_POR_EMPENHO', NULL, NULL, 0),
  ('DORNEVO_IDS_CLIENTES_QUE_REEMBOLSAM_NFS', NULL, NULL, 0),
  ('DORNEVO_ID_CONTA_DE_EMAIL', NULL, 'Integração DORNEVO: conta de e-mail', 0),
  ('DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS', NULL, 'Integração DORNEVO: item de estoque das peças', 0),
  ('DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS', NULL, 'Integração DORNEVO: item de estoque dos serviços', 0),
  ('DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA', NULL, NULL, 0),
  ('DORNEVO_ID_ULTIMA_TRANSACAO_CLIENTE_RETORNADA', NULL, NULL, 0),
  ('DORNEVO_ID_ULTIMA_TRANSACAO_FORNECEDOR_RETORNADA', NULL, NULL, 0),
  ('DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO', NULL, NULL, 0),
  ('DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO', NULL, NULL, 0),
  ('DORNEVO_INTERVALO_ENTRE_LEITURAS', NULL, 'Integração DORNEVO: intervalo entre leituras (minutos)', 0),
  ('DORNEVO_INTERVALO_ENTRE_RETORNOS_CLIENTES', NULL, 'Integração DORNEVO: intervalo entre retornos de clientes (minutos)', 0),
  ('DORNEVO_INTERVALO_ENTRE_RETORNOS_FORNECEDORES', NULL, 'Integração DORNEVO: intervalo entre retornos de fornecedores (minutos)', 0),
  ('DORNEVO_LEITURA_ATIVA', NULL, 'Integração DORNEVO: leitura ativa', 0),
  ('DORNEVO_NOTIFICACAO_ATIVA', NULL, 'Integração DORNEVO: notificação ativa', 0),
  ('DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA', NULL, NULL, 0),
  ('DORNEVO_RETORNO_CLIENTES_ATIVO', NULL, 'Integração DORNEVO: retorno de clientes ativo', 0),
  ('DORNEVO_RETORNO_FORNECEDORES_ATIVO', NULL, 'Integração DORNEVO: retorno de fornecedores ativo', 0),
  ('DORNEVO_TIPO_DOCUMENTO_NF_PDF', NULL, NULL, 0),
  ('DORNEVO_TIPO_DOCUMENTO_NF_XML', NULL, NULL, 0),
  ('DORNEVO_TIPO_DOCUMENTO_RSE', NULL, NULL, 0),
  ('DORNEVO_TOLERANCIA_DIFERENCAS_VALORES_COMPRAS', NULL, NULL, 0),
  ('DORNEVO_UNIDADE_DE_NEGOCIO_REBATES', NULL, NULL, 0),
  ('DORNEVO_UNIDADE_DE_NEGOCIO_SERVICOS_PRESTADOS', NULL, NULL, 0),
  ('DURACAO_MAXIMA_DE_ATIVIDADE', NULL, NULL, 0),
  ('EFEITO_ALTERACAO_NUMERO_DE_TANQUES_NA_OS', NULL, NULL, 0),
  ('EMAIL_TEXT', NULL, NULL, 0),
  ('ENDERECO_VISUALIZACAO_NFSE', NULL, NULL, 0),
  ('ESTOQUE_NEGATIVO', 'Não', 'Permite estoque negativo (Sim/Não)', 0),
  ('FORMATO_ANO', NULL, NULL, 0),
  ('HABILITAR_ANTIGA_VERSAO_NFS_FORNECEDORES', NULL, NULL, 0),
  ('HABILITAR_NOVA_VERSAO_NFS_FORNECEDORES', NULL, NULL, 0),
  ('HABILITA_DADOS_FISCAIS_NA_NF_SAIDA', NULL, NULL, 0),
  ('HISTORICO_PAGAMENTOS_DE_TITULOS', NULL, NULL, 0),
  ('HISTORICO_RECEBIMENTOS_DE_TITULOS', NULL, NULL, 0),
  ('HORIMETRO_OBRIGATORIO_ABASTECIMENTOS', NULL, NULL, 0),
  ('HORIMETRO_OBRIGATORIO_MANUTENCOES', NULL, NULL, 0),
  ('ID_ANO_AGRICOLA_ATUAL', NULL, NULL, 0),
  ('ID_CAIXA_GERAL', NULL, NULL, 0),
  ('ID_CONTA_EMAIL_ORDENS_DE_COMPRA', NULL, NULL, 0),
  ('ID_EMPRESA_PAGADORA_DE_FRETES', NULL, NULL, 0),
  ('ID_EVENTO_PGTO_TITULO', NULL, NULL, 0),
  ('ID_EVENTO_RECEBIMENTO_TITULO', NULL, NULL, 0),
  ('ID_FORNECEDOR_PROVISAO_COFINS_RETIDA', NULL, 'Fornecedor da provisão da COFINS retida', 0),
  ('ID_FORNECEDOR_PROVISAO_CSLL_RETIDA', NULL, 'Fornecedor da provisão da CSLL retida', 0),
  ('ID_FORNECEDOR_PROVISAO_INSS_RETIDO', NULL, 'Fornecedor da provisão do INSS retido', 0),
  ('ID_FORNECEDOR_PROVISAO_IR_RETIDO', NULL, 'Fornecedor da provisão do IR retido', 0),
  ('ID_FORNECEDOR_PROVISAO_ISS_RETIDO', NULL, 'Fornecedor da provisão do ISS retido', 0),
  ('ID_FORNECEDOR_PROVISAO_PIS_RETIDO', NULL, 'Fornecedor da provisão do PIS retido', 0),
  ('ID_UNIDADE_DE_MEDIDA_DE_LAVOURA', NULL, NULL, 0),
  ('ID_UNIDADE_DE_NEGOCIO_DEFAULT', NULL, NULL, 0),
  ('INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA', NULL, NULL, 0),
  ('JUROS_CONTAS_A_RECEBER', NULL, NULL, 0),
  ('MAIOR_ANO', NULL, NULL, 0),
  ('MAPEAR_CONTAS_CONTABEIS_PARA_EXPORTACAO', NULL, NULL, 0),
  ('MENOR_ANO', NULL, NULL, 0),
  ('MULTA_CONTAS_A_RECEBER', NULL, NULL, 0),
  ('NOME_SISTEMA_CONTABILIDADE', NULL, NULL, 0),
  ('NOTIFICACAO_PGTO_ID_CONTA_DE_EMAIL', NULL, NULL, 0),
  ('NOTIFICAR_CLIENTES_SOBRE_OBRIGACOES', NULL, NULL, 0),
  ('NOTIFICAR_USUARIOS_SOBRE_OBRIGACOES', NULL, NULL, 0),
  ('NUMERO_MAXIMO_DE_PARCELAS', NULL, NULL, 0),
  ('OPERA_EM_MOEDAS_ESTRANGEIRAS', NULL, NULL, 0),
  ('ORDEM_DE_COMPRA_FORMATO_PRAZO_DE_ENTREGA', NULL, NULL, 0),
  ('ORDEM_DE_COMPRA_PRAZO_DE_ENTREGA_OBRIGATORIO', NULL, NULL, 0),
  ('ORDEM_DE_SERVICO_ANOTAR_ENTREGAS', NULL, NULL, 0),
  ('PERCENTAGEM_TOLERANCIA_RETIRADAS_ESTOQUE', NULL, NULL, 0),
  ('PERIODO_BUSCA_CONTAS_FREQUENTES', '180', NULL, 0),
  ('PERIODO_MAXIMO_FILTRO_NFS_FORNECEDORES', NULL, NULL, 0),
  ('PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS', NULL, NULL, 0),
  ('PERMITIR_PGTOS_ANTERIORES_AS_EMISSOES', NULL, NULL, 0),
  ('RACOES_CONTA_CMV_FABRICA', NULL, NULL, 0),
  ('RACOES_CONTA_ESTOQUE_GRANJA', NULL, NULL, 0),
  ('RACOES_CONTA_RECEITA_FABRICA', NULL, NULL, 0),
  ('RACOES_ID_EMPRESA', NULL, NULL, 0),
  ('RACOES_ID_GRUPO_DE_ESTOQUE_INGREDIENTES', NULL, NULL, 0),
  ('RACOES_ID_GRUPO_DE_ESTOQUE_MILHO_UMIDO', NULL, NULL, 0),
  ('RACOES_ID_GRUPO_DE_ESTOQUE_RACOES', NULL, NULL, 0),
  ('RACOES_ID_ITEM_DE_ESTOQUE_MILHO_SECO', NULL, NULL, 0),
  ('RACOES_ID_ITEM_DE_ESTOQUE_MILHO_UMIDO', NULL, NULL, 0),
  ('RACOES_ID_LOCAL_DE_ARMAZENAGEM', NULL, NULL, 0),
  ('RACOES_ID_UNIDADE_DE_NEGOCIO_FABRICA', NULL, NULL, 0),
  ('RACOES_KG_POR_BATELADA', NULL, NULL, 0),
  ('RATEIO_EM_REGIME_DE_CAIXA', NULL, NULL, 0),
  ('RECALCULO_AUTOMATICO_CUSTO_MEDIO_ESTOQUES', NULL, NULL, 0),
  ('RECIBOS_DE_SERVICOS_COM_DATA_DO_CONTRATO', NULL, NULL, 0),
  ('REMETENTE_ORDENS_DE_COMPRA', NULL, NULL, 0),
  ('TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES', NULL, NULL, 0),
  ('TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS', NULL, NULL, 0),
  ('TEXTO_RODAPE_ORDENS_DE_COMPRA', NULL, NULL, 0),
  ('TIPOS_DE_ENTRADAS', NULL, NULL, 0),
  ('TITULO_RECIBOS_DE_SERVICOS', NULL, NULL, 0),
  ('TOLERANCIA_DIFERENCA_PESO_ROMANEIOS', NULL, NULL, 0),
  ('UNIDADE_DE_AREA', NULL, NULL, 0),
  ('UNIDADE_DE_PRODUCAO', NULL, NULL, 0),
  ('UTILIZAR_PREVISOES_DE_CONTAS_A_PAGAR', NULL, NULL, 0),
  ('UTILIZA_CONTAS_CORRENTES_CORPORATIVAS', NULL, NULL, 0),
  ('VALIDA_HORA_DESCARGA', NULL, NULL, 0),
  ('VALIDA_NOTA_CONTRA_ORDEM', NULL, NULL, 0),
  ('VALOR_MINIMO_RETENCAO_PIS_COFINS_CSLL', NULL, NULL, 0),
  ('VERIFICA_ENTRADA_DE_CONTAS_NO_FUTURO', NULL, NULL, 0),
  ('VERIFICA_UNIDADE_NA_ORDEM_DE_COMPRA', NULL, NULL, 0),
  ('VERTICAL', NULL, NULL, 0);

-- The access profile and user the session code works with (SessionController.CreateSession takes a Usuario;
-- Autentica looks the user up by Nome and Senha = MD5 of the lower-cased password, names upper-cased by
-- AutenticaAplicacaoCliente). User ADMIN, password "admin".
INSERT INTO "Perfil" ("Id", "Nome") VALUES (1, 'ADMINISTRADOR');
INSERT INTO "Usuario" ("Id", "Nome", "Senha", "Ativo", "IdPerfil", "Email") VALUES (1, 'ADMIN', md5('admin'), 1, 1, NULL);

-- The national currency: the code takes IdMoeda = 1 as the local currency (IdMoeda == 1 / != 1 tests in the payables,
-- receivables and purchase-order code).
INSERT INTO "Moeda" ("Id", "Nome", "Simbolo") VALUES (1, 'REAL', 'R$');

-- Units of measure the grain and stock code converts through (FatorDeConversaoParaKg): kilogram, 60 kg sack, ton, unit.
INSERT INTO "UnidadeDeMedida" ("Id", "Abreviatura", "IdUnidadeBasica", "Multiplo", "FatorDeConversaoParaKg") VALUES
  (1, 'KG', NULL, 1, 1),
  (2, 'SC', 1, 60, 60),
  (3, 'T', 1, 1000, 1000),
  (4, 'UN', NULL, 1, NULL);

-- The 27 federative units (Id = IBGE state code) and their capitals (IBGE municipality codes): the addresses of
-- companies, partners and invoices need a municipality of a state.
INSERT INTO "UnidadeDaFederacao" ("Id", "Sigla", "Nome") VALUES
  (11, 'RO', 'Rondônia'), (12, 'AC', 'Acre'), (13, 'AM', 'Amazonas'), (14, 'RR', 'Roraima'), (15, 'PA', 'Pará'),
  (16, 'AP', 'Amapá'), (17, 'TO', 'Tocantins'), (21, 'MA', 'Maranhão'), (22, 'PI', 'Piauí'), (23, 'CE', 'Ceará'),
  (24, 'RN', 'Rio Grande do Norte'), (25, 'PB', 'Paraíba'), (26, 'PE', 'Pernambuco'), (27, 'AL', 'Alagoas'), (28, 'SE', 'Sergipe'),
  (29, 'BA', 'Bahia'), (31, 'MG', 'Minas Gerais'), (32, 'ES', 'Espírito Santo'), (33, 'RJ', 'Rio de Janeiro'), (35, 'SP', 'São Paulo'),
  (41, 'PR', 'Paraná'), (42, 'SC', 'Santa Catarina'), (43, 'RS', 'Rio Grande do Sul'), (50, 'MS', 'Mato Grosso do Sul'),
  (51, 'MT', 'Mato Grosso'), (52, 'GO', 'Goiás'), (53, 'DF', 'Distrito Federal');

INSERT INTO "Municipio" ("Nome", "CodigoIBGE", "IdEstado") VALUES
  ('PORTO VELHO', '1100205', 11), ('RIO BRANCO', '1200401', 12), ('MANAUS', '1302603', 13), ('BOA VISTA', '1400100', 14),
  ('BELÉM', '1501402', 15), ('MACAPÁ', '1600303', 16), ('PALMAS', '1721000', 17), ('SÃO LUÍS', '2111300', 21),
  ('TERESINA', '2211001', 22), ('FORTALEZA', '2304400', 23), ('NATAL', '2408102', 24), ('JOÃO PESSOA', '2507507', 25),
  ('RECIFE', '2611606', 26), ('MACEIÓ', '2704302', 27), ('ARACAJU', '2800308', 28), ('SALVADOR', '2927408', 29),
  ('BELO HORIZONTE', '3106200', 31), ('VITÓRIA', '3205309', 32), ('RIO DE JANEIRO', '3304557', 33), ('SÃO PAULO', '3550308', 35),
  ('CURITIBA', '4106902', 41), ('FLORIANÓPOLIS', '4205407', 42), ('PORTO ALEGRE', '4314902', 43), ('CAMPO GRANDE', '5002704', 50),
  ('CUIABÁ', '5103403', 51), ('GOIÂNIA', '5208707', 52), ('BRASÍLIA', '5300108', 53);

-- rows inserted with explicit ids: move the identity sequences past them
SELECT setval(pg_get_serial_sequence('"Perfil"', 'Id'), (SELECT MAX("Id") FROM "Perfil"));
SELECT setval(pg_get_serial_sequence('"Usuario"', 'Id'), (SELECT MAX("Id") FROM "Usuario"));
SELECT setval(pg_get_serial_sequence('"Moeda"', 'Id'), (SELECT MAX("Id") FROM "Moeda"));
SELECT setval(pg_get_serial_sequence('"UnidadeDeMedida"', 'Id'), (SELECT MAX("Id") FROM "UnidadeDeMedida"));
SELECT setval(pg_get_serial_sequence('"UnidadeDaFederacao"', 'Id'), (SELECT MAX("Id") FROM "UnidadeDaFederacao"));

COMMIT;
