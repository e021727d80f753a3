/*
 * Builds budgets in which each DRE group becomes a header row (Verba) followed by one row per
 * ledger account of that group. MontaOrcamento makes a new budget covering every company, business
 * unit and cost centre it is given. MontaOrcamentos turns stored budgets back into full objects.
 * It groups the relation and value rows by budget id, rebuilds each budget's rows, copies the
 * saved monthly values onto them and recalculates. CarregaValoresDoDRE replaces the rows and fills
 * the months from accounting movements. The order matters: CarregaContas must create the rows
 * before carregaVerbas or carregaValoresDoDRE run, because those two only fill rows that already
 * exist.
 */
namespace Domain.factory {
    using Domain.bo;
    using Domain.constants;
    using Domain.dto;
    using Domain.entity;
    using Domain.type;
    using RENRAVO.Infra.TypeExtension;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class OrcamentoFactory {
        public Orcamento MontaOrcamento(DateTime dataInicial, DateTime dataFinal, IEnumerable<EmpresaBO> empresas,
                                        IEnumerable<UnidadeDeNegocioBO> unidadesDeNegocio,
                                        IEnumerable<CentroDeCustoDTO> centrosDeCustos,
                                        IEnumerable<ContaContabilDTO> contas) {
            var orcamento  = new Orcamento();
            // This scope string is what CarregaContas tests to choose the business-unit group set,
            // so a new budget always gets those groups.
            orcamento.Abrangencia     = "Por unidade de negócio";
            orcamento.DataInicial     = dataInicial;
            orcamento.DataFinal       = dataFinal;
            orcamento.IdsEmpresas     = empresas.Select(e => e.Id).ToList();
            orcamento.NomesDasEmpresas = "Todas";
            orcamento.IdsUnidadesDeNegocio = unidadesDeNegocio.Select(u => u.Id).ToList();
            orcamento.NomesDasUnidadesDeNegocio = "Todas";
            orcamento.IdsCentrosDeCustos = centrosDeCustos.Select(c => c.Id).ToList();
            orcamento.NomesDosCentrosDeCustos = "Todos";
            // The list must exist before CarregaContas, because that method only appends to
            // orcamento.Verbas.
            orcamento.Verbas = new ExtendedBindingList<Orcamento.Verba>();
            CarregaContas(orcamento, contas);
            return orcamento;
        }

        public List<Orcamento> MontaOrcamentos(IQueryable<Orcamento> queryOrcamentos, IQueryable<RelacaoOrcamentoEmpresaEntity> queryEmpresasRelacionadas,
                                               IQueryable<RelacaoOrcamentoUnidadeDeNegocioEntity> queryUnidadesRelacionadas,
                                               IQueryable<RelacaoOrcamentoCentroDeCustoEntity> queryCentrosRelacionados,
                                               IEnumerable<EmpresaBO> empresas, IQueryable<UnidadeDeNegocio> queryUnidades,
                                               IQueryable<CentroDeCusto> queryCentros, IEnumerable<ContaContabilBO> contas,
                                               IEnumerable<VerbaDeOrcamentoEntity> queryVerbas
                                               ) {
            // Each query is run once here and turned into a list or a lookup keyed by IdOrcamento.
            // The loop below then reads each budget's relations from memory. A budget with no rows
            // in a lookup gets an empty sequence, not an error.
            var orcamentos                 = queryOrcamentos.ToList();
            var empresasRelacionadas       = queryEmpresasRelacionadas.ToLookup(e => e.IdOrcamento);
            var unidadesRelacionadas       = queryUnidadesRelacionadas.ToLookup(e => e.IdOrcamento);
            var centrosRelacionados        = queryCentrosRelacionados.ToLookup(e => e.IdOrcamento);
            var verbasRelacionadas           = queryVerbas.ToLookup(v => v.IdOrcamento);
            var unidades                   = queryUnidades.ToList();
            var centros                    = queryCentros.ToList();
            foreach (var orcamento in orcamentos) {
                carregaEmpresasRelacionadas(orcamento, empresasRelacionadas[orcamento.Id], empresas);
                carregaUnidadesRelacionadas(orcamento, unidadesRelacionadas[orcamento.Id], unidades);
                carregaCentrosRelacionados(orcamento, centrosRelacionados[orcamento.Id], centros);
                // Rows are rebuilt from the current chart of accounts for every budget. Stored
                // values then attach only to accounts that still appear in it.
                orcamento.Verbas = new ExtendedBindingList<Orcamento.Verba>();
                CarregaContas(orcamento, contas);
                carregaVerbas(orcamento, verbasRelacionadas[orcamento.Id]);
                // Runs after the rows and values are in place, so the totals see the loaded
                // numbers.
                orcamento.CalculaOrcamento();
            }
            return orcamentos;
        }

        public void CarregaContas(Orcamento orcamento, IEnumerable<ContaContabilBO> contas) {
            // Groups the accounts by DRE group. A group with no accounts still gets its header
            // row, followed by nothing.
            var lookupContas = contas.ToLookup(c => c.GrupoDoDRE);
            var grupos = orcamento.Abrangencia == "Por unidade de negócio" ? GruposDoDRE.GruposCompativeisComUnidadesDeNegocio : GruposDoDRE.GruposCompativeisComCentrosDeCustos;
            foreach (var grupo in grupos) {
                var verba = new Orcamento.Verba();
                verba.DescricaoDaConta = grupo;
                // The header row sets only the description, so its IdConta is left unset.
                // carregaVerbas and carregaValoresDoDRE skip rows whose IdConta is 0.
                orcamento.Verbas.Add(verba);
                foreach (var conta in lookupContas[grupo]) {
                    verba = new Orcamento.Verba();
                    verba.Grupo               = grupo;
                    verba.IdConta             = conta.Id;
                    verba.IsContaAtiva        = conta.Ativa;
                    // Eight spaces before the account name indent it under its group header, for
                    // example "        Name (code)".
                    verba.DescricaoDaConta    = String.Format("{0}{1} ({2})", 8.Repeat(" "), conta.Nome, conta.CodigoReduzido );
                    orcamento.Verbas.Add(verba);
                }
            }
        }

        /// <summary>
        /// Same row layout as the ContaContabilBO overload, built from the DTO form of the
        /// accounts.
        /// </summary>
        public void CarregaContas(Orcamento orcamento, IEnumerable<ContaContabilDTO> contas) {
            var lookupContas = contas.ToLookup(c => c.GrupoDoDRE);
            var grupos = orcamento.Abrangencia == "Por unidade de negócio" ? GruposDoDRE.GruposCompativeisComUnidadesDeNegocio : GruposDoDRE.GruposCompativeisComCentrosDeCustos;
            foreach (var grupo in grupos) {
                var verba = new Orcamento.Verba();
                verba.DescricaoDaConta = grupo;
                orcamento.Verbas.Add(verba);
                foreach (var conta in lookupContas[grupo]) {
                    verba = new Orcamento.Verba();
                    verba.Grupo = grupo;
                    verba.IdConta = conta.Id;
                    verba.IsContaAtiva = conta.Ativa;
                    verba.DescricaoDaConta = String.Format("{0}{1} ({2})", 8.Repeat(" "), conta.Nome, conta.CodigoReduzido);
                    orcamento.Verbas.Add(verba);
                }
            }
        }

        public void CarregaValoresDoDRE(Orcamento orcamento, IEnumerable<ContaContabilDTO> contas, IEnumerable<MovimentoContabilPorContaEMesDTO> movimentos) {
            // Clears the existing rows first; otherwise CarregaContas would append a second copy
            // of every group and account.
            orcamento.RemoveVerbas();
            CarregaContas(orcamento, contas);
            carregaValoresDoDRE(orcamento, movimentos);
            orcamento.CalculaOrcamento();
        }

        private void carregaEmpresasRelacionadas(Orcamento orcamento, IEnumerable<RelacaoOrcamentoEmpresaEntity> empresasRelacionadas, IEnumerable<EmpresaBO> empresas) {
            orcamento.IdsEmpresas = empresasRelacionadas.Select(r => r.IdEmpresa).ToList();
            // Compares only the counts, so selecting, for example, 5 companies out of 5 gives
            // "Todas". With 2 of 5, the names of the matching companies are joined with ", ".
            if (orcamento.IdsEmpresas.Count() == empresas.Count()) {
                orcamento.NomesDasEmpresas = "Todas";
                return;
            }
            var nomes = empresas.Where(e => orcamento.IdsEmpresas.Contains(e.Id)).Select(e => e.Nome).ToList();
            orcamento.NomesDasEmpresas = nomes.FromList(", ");
        }

        private void carregaUnidadesRelacionadas(Orcamento orcamento, IEnumerable<RelacaoOrcamentoUnidadeDeNegocioEntity> unidadesRelacionadas, IEnumerable<UnidadeDeNegocio> unidades) {
            orcamento.IdsUnidadesDeNegocio = unidadesRelacionadas.Select(r => r.IdUnidade).ToList();
            // Same count rule as for companies: all units selected gives "Todas", otherwise the
            // names of the matching units.
            if (orcamento.IdsUnidadesDeNegocio.Count() == unidades.Count()) {
                orcamento.NomesDasUnidadesDeNegocio = "Todas";
                return;
            }
            var nomes = unidades.Where(u => orcamento.IdsUnidadesDeNegocio.Contains(u.Id)).Select(u => u.Nome).ToList();
            orcamento.NomesDasUnidadesDeNegocio = nomes.FromList(", ");
        }

        private void carregaCentrosRelacionados(Orcamento orcamento, IEnumerable<RelacaoOrcamentoCentroDeCustoEntity> centrosRelacionados, IEnumerable<CentroDeCusto> centros) {
            orcamento.IdsCentrosDeCustos = centrosRelacionados.Select(r => r.IdCentro).ToList();
            orcamento.IdsCentrosDeCustos = centrosRelacionados.Select(r => r.IdCentro).ToList();
            if (orcamento.IdsCentrosDeCustos.Count() == centros.Count()) {
                orcamento.NomesDosCentrosDeCustos = "Todos";
                return;
            }
            var nomes = centros.Where(c => orcamento.IdsCentrosDeCustos.Contains(c.Id)).Select(c => c.Nome).ToList();
            orcamento.NomesDosCentrosDeCustos = nomes.FromList(", ");
        }

        private void carregaVerbas(Orcamento orcamento, IEnumerable<VerbaDeOrcamentoEntity> entities) {
            // ToDictionary throws an ArgumentException if one budget has two stored rows with the
            // same IdConta.
            var entitiesDic = entities.ToDictionary(v => v.IdConta);
            foreach (var verba in orcamento.Verbas) {
                // Header rows (IdConta 0) and accounts with no stored row keep their default
                // values. Id and TimeStamp are copied along with the twelve months.
                if (verba.IdConta != 0 && entitiesDic.ContainsKey(verba.IdConta)) {
                    var entity     = entitiesDic[verba.IdConta];
                    verba.Id       = entity.Id;
                    verba.TimeStamp = entity.TimeStamp;
                    verba.Valor01  = entity.Valor01;
                    verba.Valor02  = entity.Valor02;
                    verba.Valor03  = entity.Valor03;
                    verba.Valor04  = entity.Valor04;
                    verba.Valor05  = entity.Valor05;
                    verba.Valor06  = entity.Valor06;
                    verba.Valor07  = entity.Valor07;
                    verba.Valor08  = entity.Valor08;
                    verba.Valor09  = entity.Valor09;
                    verba.Valor10  = entity.Valor10;
                    verba.Valor11  = entity.Valor11;
                    verba.Valor12  = entity.Valor12;
                }
            }
        }

        private void carregaValoresDoDRE(Orcamento orcamento, IEnumerable<MovimentoContabilPorContaEMesDTO> movimentos) {
            // Movements are keyed by their Hash. recuperaValor rebuilds that same key from an
            // account and a month, and duplicate hashes make ToDictionary throw.
            var movimentosDic = movimentos.ToDictionary(m => m.Hash);
            var colunas       = orcamento.Colunas;
            foreach (var verba in orcamento.Verbas) {
                if(verba.IdConta != 0) {
                    // Each of the twelve values reads the month of the matching column, and months
                    // past Colunas.Count are set to 0. For example, with 3 columns, Valor01 to
                    // Valor03 come from the months colunas[0].Mes to colunas[2].Mes, and Valor04
                    // to Valor12 become 0.
                    verba.Valor01 = orcamento.Colunas.Count >=  1 ? recuperaValor(movimentosDic, verba.IdConta, colunas[0].Mes) : 0;
                    verba.Valor02 = orcamento.Colunas.Count >=  2 ? recuperaValor(movimentosDic, verba.IdConta, colunas[1].Mes) : 0;
                    verba.Valor03 = orcamento.Colunas.Count >=  3 ? recuperaValor(movimentosDic, verba.IdConta, colunas[2].Mes) : 0;
                    verba.Valor04 = orcamento.Colunas.Count >=  4 ? recuperaValor(movimentosDic, verba.IdConta, colunas[3].Mes) : 0;
                    verba.Valor05 = orcamento.Colunas.Count >=  5 ? recuperaValor(movimentosDic, verba.IdConta, colunas[4].Mes) : 0;
                    verba.Valor06 = orcamento.Colunas.Count >=  6 ? recuperaValor(movimentosDic, verba.IdConta, colunas[5].Mes) : 0;
                    verba.Valor07 = orcamento.Colunas.Count >=  7 ? recuperaValor(movimentosDic, verba.IdConta, colunas[6].Mes) : 0;
                    verba.Valor08 = orcamento.Colunas.Count >=  8 ? recuperaValor(movimentosDic, verba.IdConta, colunas[7].Mes) : 0;
                    verba.Valor09 = orcamento.Colunas.Count >=  9 ? recuperaValor(movimentosDic, verba.IdConta, colunas[8].Mes) : 0;
                    verba.Valor10 = orcamento.Colunas.Count >= 10 ? recuperaValor(movimentosDic, verba.IdConta, colunas[9].Mes) : 0;
                    verba.Valor11 = orcamento.Colunas.Count >= 11 ? recuperaValor(movimentosDic, verba.IdConta, colunas[10].Mes) : 0;
                    verba.Valor12 = orcamento.Colunas.Count >= 12 ? recuperaValor(movimentosDic, verba.IdConta, colunas[11].Mes) : 0;
                }
            }
        }

        private decimal recuperaValor(Dictionary<String, MovimentoContabilPorContaEMesDTO> movimentosDic, int idConta, int mes) {
            // A throwaway DTO with only IdConta and Mes set is used to get the same Hash the
            // dictionary was keyed with. An account and month with no movement returns 0.
            var key = new MovimentoContabilPorContaEMesDTO { IdConta = idConta, Mes = mes }.Hash;
            if (!movimentosDic.ContainsKey(key)) {
                return 0;
            }
            return movimentosDic[key].Valor;
        }
    }
}
