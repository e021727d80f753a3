-- Stand-in of DORNEVO's database (DORNEVO is an outside system; its MySQL server is played here by MariaDB).
-- Only the tables and columns the program's SQL names, with the types the code reads them as
-- (int casts -> INT, (long) -> BIGINT, decimal -> DECIMAL, dates parsed from their string form -> DATE).
-- Readers: OrdemDeServicoDORNEVORepository.ListaOrdens (ixverencao_os, ixverencao_orcamentos),
-- TaxaDeAdministracaoDORNEVORepository.ListaTaxas (ixverencao_taxa_de_administracao); writers: the
-- Registra* methods of OrdemDeServicoDORNEVORepository, called by RetornoClientes/FornecedoresDORNEVOService
-- (ixverencao_os_relatorio); EmpresaTesteRepository (Empresa). No rows: the tests put in the data they need.
-- Idempotent: loaded by stubs/DORNEVO/create.sh into the database it creates.

-- Orders of service. Read with "Sequencia > <watermark> order by Sequencia"; the watermark is
-- ParametrosDeIxverencaoJMKBO.Origem.NumeroDeOrdensDeServico.
CREATE TABLE IF NOT EXISTS ixverencao_os (
  Sequencia               INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CnpjDoCliente           VARCHAR(18)   NOT NULL,
  CnpjDaUnidade           VARCHAR(18)   NOT NULL,
  CnpjDoCentroDeCustos    VARCHAR(18)   NOT NULL,
  CnpjDoDepartamento      VARCHAR(18)   NOT NULL,
  CnpjDoOrgaoDoEmpenho    VARCHAR(18)   NOT NULL,
  CnpjDoOrgaoUsuario      VARCHAR(18)   NOT NULL,
  DataDeFaturamento       DATE          NOT NULL,
  NumeroDaDotacao         VARCHAR(50)   NOT NULL,
  NumeroDaNotaDeEmpenho   VARCHAR(50)   NOT NULL,
  NumeroDaOS              INT           NOT NULL,
  ValorDasPecas           DECIMAL(18,2) NOT NULL,
  ValorDosServicos        DECIMAL(18,2) NOT NULL,
  ValorTotal              DECIMAL(18,2) NOT NULL,
  SituacaoDaOS            VARCHAR(30)   NOT NULL,
  NomeOrgao               VARCHAR(150)  NOT NULL,
  NomeDepartamento        VARCHAR(150)  NOT NULL,
  NomeUnidade             VARCHAR(150)  NOT NULL,
  NomeCentroDeCusto       VARCHAR(150)  NOT NULL,
  PlacaOuIdentificacao    VARCHAR(50)   NOT NULL,
  -- optional in DORNEVO (the reader takes 0 when the column is absent)
  ValorPrejuizo           DECIMAL(18,2) NOT NULL DEFAULT 0,
  ValorPrejuizoServico    DECIMAL(18,2) NOT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Quotes (orçamentos) of the orders, matched to them by NumeroDaOS. Own watermark:
-- Origem.NumeroDeOrcamentos.
CREATE TABLE IF NOT EXISTS ixverencao_orcamentos (
  Sequencia               INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CnpjDoFornecedor        VARCHAR(18)   NOT NULL,
  NumeroDaOS              INT           NOT NULL,
  NumeroDoOrcamento       INT           NOT NULL,
  ValorPecas              DECIMAL(18,2) NOT NULL,
  ValorMaodeObra          DECIMAL(18,2) NOT NULL,
  ValorTotal              DECIMAL(18,2) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Administration fees. Read with "SequenciaRegistro > <watermark> order by SequenciaRegistro"; the
-- watermark is Origem.NumeroDeTaxasAdm.
CREATE TABLE IF NOT EXISTS ixverencao_taxa_de_administracao (
  SequenciaRegistro            INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Sequencia                    INT           NOT NULL,
  CnpjDoCliente                VARCHAR(18)   NOT NULL,
  NomeDoCentroDeCustos         VARCHAR(150)  NOT NULL,
  CnpjDoOrgaoDoEmpenho         VARCHAR(18)   NOT NULL,
  DataDeFaturamento            DATE          NOT NULL,
  MesDeReferencia              VARCHAR(7)    NOT NULL,
  NumeroDeVeiculosAtivos       INT           NOT NULL,
  NumeroDeVeiculosEmManutencao BIGINT        NOT NULL,
  NumeroDaNotaDeEmpenho        VARCHAR(50)   NULL,
  NumeroDaDotacao              VARCHAR(50)   NULL,
  ValorTotal                   DECIMAL(18,2) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- The orders' report, where the program writes back its invoices, receipts and payments
-- (one row per client and order).
CREATE TABLE IF NOT EXISTS ixverencao_os_relatorio (
  CnpjDoCliente                VARCHAR(18)   NOT NULL,
  NumeroDaOS                   INT           NOT NULL,
  NroNotaFiscal                VARCHAR(50)   NULL,
  DataEmissaoNFJMK             DATE          NULL,
  NumeroDoRPS                  INT           NULL,
  UrlNFe                       VARCHAR(500)  NULL,
  Flag                         CHAR(1)       NOT NULL DEFAULT 'N',
  DataPagamentoNotaFiscal      DATE          NULL,
  NroNotaFiscalOficinaPecas    VARCHAR(50)   NULL,
  NroNotaFiscalOficinaServicos VARCHAR(50)   NULL,
  DataPagamentoOficinaPecas    DATE          NULL,
  DataPagamentoOficinaServicos DATE          NULL,
  PRIMARY KEY (CnpjDoCliente, NumeroDaOS)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Read by EmpresaTesteRepository.Consulta (id as int, nome as string).
CREATE TABLE IF NOT EXISTS Empresa (
  id                           INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nome                         VARCHAR(150)  NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
