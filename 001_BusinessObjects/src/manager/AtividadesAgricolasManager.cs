/*
 * Builds and saves a schedule of agricultural activities: a tree of items, with nested activities,
 * laid out against a grid of dates. GetFiltro and GetInitFiltro prepare lookup lists and default
 * selections, partly from stored user preferences. GetDTO stores the chosen year and season as
 * preferences, builds the date range, rolls child dates up to their parents and gives every item
 * one column per date. It can then drop dates that have no activity. Save walks the tree
 * recursively, writing or deleting AtividadeAgricola records, and passes each saved record's Id
 * down as the parent of its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using System.Data.Linq;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using RENRAVO.Infra.TypeExtension;
using static Domain.dto.FiltroAtividadesAgricolasDTO;
using BusinessObjects.dao;
using static Domain.dto.AtividadesAgricolasDTO;
using BusinessObjects.repository;

namespace BusinessObjects.manager
{
    public static partial class AtividadesAgricolasManager
    {
        /// <summary>
        /// Fills the dropdown sources and copies the caller's current selection into a fresh
        /// FiltroDTO. Years are listed newest first, companies and farms by name. The three season
        /// values are fixed here rather than loaded.
        /// </summary>
        public static FiltroAtividadesAgricolasDTO GetFiltro(FiltroAtividadesAgricolasDTO.FiltroDTO filtro)
        {
            var filter = new FiltroAtividadesAgricolasDTO();
            filter.Anos = new List<AnoAgricolaDTO>();
            foreach (var a in new AnoAgricolaRepository().ListaAnos().OrderByDescending(c => c.AnoFormatado))
                filter.Anos.Add(new AnoAgricolaDTO { IdAnoAgricola = a.Id, Nome = a.AnoFormatado });
            filter.Empresas = new List<EmpresaDTO>();
            foreach (var e in new EmpresaRepository().ListaEmpresas().OrderBy(c => c.Nome))
                filter.Empresas.Add(new EmpresaDTO { IdEmpresa = e.Id, Nome = e.Nome });
            filter.Fazendas = new List<FazendaDTO>();
            foreach (var f in new FazendaDAO().Lista().OrderBy(c => c.Nome))
                filter.Fazendas.Add(new FazendaDTO { IdFazenda = f.Id, Nome = f.Nome, IdEmpresa = f.IdEmpresa });
            filter.Safras = new List<SafraDTO>();
            filter.Safras.Add(new SafraDTO { Safra = "VERÃO", Nome = "VERÃO" });
            filter.Safras.Add(new SafraDTO { Safra = "SAFRINHA", Nome = "SAFRINHA" });
            filter.Safras.Add(new SafraDTO { Safra = "INVERNO", Nome = "INVERNO" });
            filter.Filtro = new FiltroAtividadesAgricolasDTO.FiltroDTO();
            filter.Filtro.IdUsuario = filtro.IdUsuario;
            filter.Filtro.IdAnoAgricola = filtro.IdAnoAgricola;
            filter.Filtro.Safra = filtro.Safra;
            filter.Filtro.IdEmpresa = filtro.IdEmpresa;
            filter.Filtro.IdFazenda = filtro.IdFazenda;
            return filter;

        }

        /// <summary>
        /// Year and season come from the user's stored preferences, which GetDTO writes through
        /// updatePreferencias. If no preference exists, the year is 0 and the season is "VERÃO".
        /// The farm is the company's first farm by name, or 0 when the company id is not positive
        /// or the company has no farms.
        /// </summary>
        public static FiltroAtividadesAgricolasDTO.FiltroDTO GetInitFiltro(int idUsuario, int idEmpresa)
        {
            var filtro = new FiltroAtividadesAgricolasDTO.FiltroDTO();
            var preferenciaAnoAgricola = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(idUsuario, "ID_ANO_AGRICOLA");
            var preferenciaSafra = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(idUsuario, "SAFRA");
            filtro.IdUsuario = idUsuario;
            filtro.IdAnoAgricola = preferenciaAnoAgricola == null ? 0 : preferenciaAnoAgricola.ValorDaVariavel.ToInt();
            filtro.Safra = preferenciaSafra == null ? "VERÃO" : preferenciaSafra.ValorDaVariavel;
            filtro.IdEmpresa = idEmpresa;
            filtro.IdFazenda = filtro.IdEmpresa > 0 ? ( new FazendaDAO().Lista(idEmpresa).Any() ? new FazendaDAO().Lista(idEmpresa).OrderBy(c => c.Nome).FirstOrDefault().Id : 0 ) : 0;
            return filtro;
        }

        /// <summary>
        /// The order matters. CalculaDatas needs the items in dto.Itens. loadColunas reads both
        /// dto.Datas and the rolled-up item dates. cleanDatasSemAtividades inspects the columns
        /// that loadColunas creates.
        /// </summary>
        public static AtividadesAgricolasDTO GetDTO(FiltroAtividadesAgricolasDTO.FiltroDTO filtro)
        {
            var dto = new AtividadesAgricolasDTO();
            dto.DuracaoMaximaDeAtividade = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DURACAO_MAXIMA_DE_ATIVIDADE");
            updatePreferencias(filtro);
            loadDatas(filtro, dto);
            loadLavouras(filtro, dto);
            CalculaDatas(dto.Itens);
            loadColunas(dto, dto.Itens);
            cleanDatasSemAtividades(filtro, dto);
            return dto;
        }

        /// <summary>
        /// Post-order recursion: children are computed before their parent, so dates roll up from
        /// the deepest level. Items marked DELETE are skipped, along with their subtrees.
        /// </summary>
        public static void CalculaDatas(List<ItemDTO> itens)
        {
            foreach (var item in itens.Where(c => c.State != Domain.type.State.DELETE))
            {
                CalculaDatas(item.Itens);
                // The count includes deleted children. If every child is deleted, the Min and Max
                // below run on an empty sequence and yield null, so the parent's dates are
                // cleared.
                if (item.Itens.Count > 0)
                {
                    var menorDataInicio = ItensNaoExcluidos(item.Itens).Min(c => c.DataInicio);
                    var maiorDataInicio = ItensNaoExcluidos(item.Itens).Max(c => c.DataInicio);
                    var menorDataTermino = ItensNaoExcluidos(item.Itens).Min(c => c.DataTermino);
                    var maiorDataTermino = ItensNaoExcluidos(item.Itens).Max(c => c.DataTermino);
                    // The start is the earliest child start. Min and Max on nullable dates ignore
                    // nulls.
                    DateTime? dataInicio = menorDataInicio;
                    if (menorDataTermino < dataInicio)
                        dataInicio = menorDataInicio;
                    // The end is the latest child end, pushed later if a child starts after it.
                    // Example: children (1 Mar to 8 Mar) and (10 Mar to no end) give 1 Mar to 10
                    // Mar. If every child end is null, the comparison with null is false and the
                    // end stays null.
                    DateTime? dataTermino = maiorDataTermino;
                    if (maiorDataInicio > dataTermino)
                        dataTermino = maiorDataInicio;
                    item.DataInicio = dataInicio;
                    item.DataTermino = dataTermino;
                }
                else if (item.IsLavoura)
                {
                    item.DataInicio = null;
                    item.DataTermino = null;
                }
            }
        }

        /// <summary>
        /// Recomputes HasAtividade on columns that already exist, for example after dates change.
        /// Unlike loadColunas, it skips deleted items and their subtrees.
        /// </summary>
        public static void RefreshColunas(List<ItemDTO> itens)
        {
            foreach (var item in itens.Where(c => c.State != Domain.type.State.DELETE))
            {
                foreach (var c in item.Colunas)
                    c.HasAtividade = c.Data.Between(item.DataInicio, item.DataTermino);
                RefreshColunas(item.Itens);
            }
        }

        /// <summary>
        /// The records for the filter's farm, year and season are loaded once, and save looks up
        /// existing ids in that list. The top-level items are not saved themselves; each of their
        /// children is saved as a root activity with no parent. The result is true whenever no
        /// exception is thrown.
        /// </summary>
        public static bool Save(FiltroAtividadesAgricolasDTO.FiltroDTO filtro, List<ItemDTO> itensDto, out string errorMessage)
        {
            errorMessage = string.Empty;
            var atividades = getAtividades(filtro);
            foreach (var ha in itensDto)
            {
                foreach (var h in ha.Itens)
                {
                    h.IdAtividadeMae = null;
                    save(atividades, h);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a new list, so callers can enumerate it while the original list changes.
        /// </summary>
        public static List<ItemDTO> ItensNaoExcluidos(this List<ItemDTO> itens)
        {
            return itens.Where(c => c.State != Domain.type.State.DELETE).ToList();
        }


        /// <summary>
        /// The range is inclusive on both ends. Without preferences it runs from today to today
        /// plus 10 days, which gives 11 dates. If the end date comes before the start, the list is
        /// empty.
        /// </summary>
        private static void loadDatas(FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto, AtividadesAgricolasDTO dto)
        {
            var preferenciaDataInicial = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(filtroDto.IdUsuario, "ATIVIDADES_AGRICOLAS_DATA_INICIAL");
            var preferenciaDataFinal = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(filtroDto.IdUsuario, "ATIVIDADES_AGRICOLAS_ DATA_FINAL");
            var inicio = preferenciaDataInicial == null ? DateTime.Today : preferenciaDataInicial.ValorDaVariavel.ToDateTime();
            var termino = preferenciaDataFinal == null ? inicio.AddDays(10) : preferenciaDataFinal.ValorDaVariavel.ToDateTime();
            var data = inicio;
            dto.Datas = new List<DateTime>();
            for (; data <= termino; data = data.AddDays(1))
                dto.Datas.Add(data);
        }

        /// <summary>
        /// Builds the tree from a flat list by matching IdAtividadeMae, setting each child's depth
        /// and back-reference before recursing. Every matched child needs a non-null IdAtividade,
        /// because its Value is read.
        /// </summary>
        private static void loadAtividadesFilhas(ItemDTO itemMae, int nivel, int idAtividadeMae, List<ItemDTO> atividades)
        {
            foreach (var c in atividades.Where(c => c.IdAtividadeMae == idAtividadeMae))
            {
                c.Nivel = nivel;
                c.ItemMae = itemMae;
                itemMae.Itens.Add(c);
                loadAtividadesFilhas(c, nivel + 1, c.IdAtividade.Value, atividades);
            }
        }

        /// <summary>
        /// Every item, deleted ones included, gets exactly one column per date in dto.Datas. With
        /// 11 dates, each item gets 11 columns.
        /// </summary>
        private static void loadColunas(AtividadesAgricolasDTO dto, List<ItemDTO> itens)
        {
            foreach (var item in itens)
            {
                item.Colunas = new List<ColunaDTO>();
                foreach (var data in dto.Datas)
                    item.Colunas.Add(new ColunaDTO
                    {
                        Data = data,
                        HasAtividade = data.Between(item.DataInicio, item.DataTermino)
                    });
                loadColunas(dto, item.Itens);
            }
        }

        /// <summary>
        /// Runs only when the preference value is exactly "1". The first and last dates are
        /// captured once, and the loop steps by date rather than by index, so removing entries from
        /// dto.Datas does not disturb it.
        /// </summary>
        private static void cleanDatasSemAtividades(FiltroAtividadesAgricolasDTO.FiltroDTO filtro, AtividadesAgricolasDTO dto)
        {
            var preferencia = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(filtro.IdUsuario, "ATIVIDADES_AGRICOLAS_APENAS_DATAS_ACIONADAS");
            var apenasDatasAconadas = preferencia != null && preferencia.ValorDaVariavel == "1";
            if (!apenasDatasAconadas)
                return;
            for (DateTime data = dto.Datas.First(), ultimaData = dto.Datas.Last(); data <= ultimaData; data = data.AddDays(1))
            {
                if (!hasAtividade(data, dto.Itens))
                {
                    removeColuna(data, dto.Itens);
                    dto.Datas.Remove(data);
                }
            }
        }

        /// <summary>
        /// Depth-first search that checks an item's descendants before the item's own columns. It
        /// stops at the first column marked as having an activity.
        /// </summary>
        private static bool hasAtividade(DateTime data, List<ItemDTO> itens)
        {
            foreach (var item in itens)
            {
                if (hasAtividade(data, item.Itens))
                    return true;
                if (item.Colunas.Any(c => c.Data.Equals(data) && c.HasAtividade))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Dates in dto.Datas are distinct, so each item holds at most one column for a given date.
        /// </summary>
        private static void removeColuna(DateTime data, List<ItemDTO> itens)
        {
            foreach (var item in itens)
            {
                for (var i = 0; i < item.Colunas.Count; i++)
                    if (item.Colunas[i].Data.Equals(data))
                        item.Colunas.RemoveAt(i);
                removeColuna(data, item.Itens);
            }
        }

        /// <summary>
        /// Inner join with Lavoura, so an activity appears only when its lavoura matches the farm,
        /// agricultural year and season. Ordering by parent id and then Ordem keeps siblings in
        /// display order. ToList runs the query once.
        /// </summary>
        private static List<AtividadeAgricola> getAtividades(FiltroAtividadesAgricolasDTO.FiltroDTO filtro)
        {
            var db = WorkingUnit.GetDb();
            Table<AtividadeAgricola> atividades = db.GetTable<AtividadeAgricola>();
            Table<Lavoura> lavouras = db.GetTable<Lavoura>();
            var all = atividades
                .Join(lavouras, atividade => atividade.IdLavoura, lavoura => lavoura.Id, (atividade, lavoura) => new { atividade, lavoura })
                .Where(c => c.lavoura.IdFazenda == filtro.IdFazenda && c.lavoura.IdAnoAgricola == filtro.IdAnoAgricola && c.lavoura.Safra.Equals(filtro.Safra))
                .OrderBy(c => c.atividade.IdAtividadeMae).ThenBy(c => c.atividade.Ordem).Select(c => c.atividade);
            return all.ToList();
        }

        /// <summary>
        /// A non-deleted item with a null or 0 id becomes a new record. Otherwise its record must
        /// be present in the preloaded list.
        /// </summary>
        private static void save(List<AtividadeAgricola> atividades, ItemDTO item)
        {
            AtividadeAgricola record = null;
            if (item.State != Domain.type.State.DELETE)
            {
                if (item.IdAtividade == 0 || !item.IdAtividade.HasValue)
                    record = new AtividadeAgricola();
                else
                    record = atividades.FirstOrDefault(c => c.Id == item.IdAtividade);
                record.IdLavoura = item.IdLavoura;
                record.IdAtividadeMae = item.IdAtividadeMae;
                record.Nome = item.Descricao;
                record.Ordem = item.Ordem;
                record.DataInicio = item.DataInicio;
                record.DataTermino = item.DataTermino;
                record.Duracao = item.Duracao;
                record.RecursoProprio = item.RecursoProprio;
                record.IdOperador = item.IdOperador;
                record.IdItemDeImobilizado = item.IdItemDeImobilizado;
                record.IdItemDeImobilizado2 = item.IdItemDeImobilizado2;
                GenericDAO<AtividadeAgricola>.Save(record);
            }
                
            // Children are handled after the parent is saved, so they receive the parent's Id as
            // it stands after Save. Under a deleted parent, children get 0.
            foreach (var itemFilho in item.Itens)
            {
                itemFilho.IdAtividadeMae = record != null ? record.Id : 0;
                save(atividades, itemFilho);
            }
                
            // The delete runs after the children have been processed, so a deleted parent's
            // subtree is handled first. Items that were never stored (id null or 0) need no
            // delete.
            if (item.State == Domain.type.State.DELETE)
                if (item.IdAtividade > 0 && item.IdAtividade.HasValue)
                {
                    record = atividades.FirstOrDefault(c => c.Id == item.IdAtividade);
                    GenericDAO<AtividadeAgricola>.Delete(record);
                }
        }

        /// <summary>
        /// Stores the current year and season so that GetInitFiltro restores them on the next
        /// visit.
        /// </summary>
        private static void updatePreferencias(FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto)
        {
            var preferenciaAnoAgricola = new PreferenciaDeUsuarioFactory().Cria(filtroDto.IdUsuario, "ID_ANO_AGRICOLA", filtroDto.IdAnoAgricola);
            var preferenciaSafra = new PreferenciaDeUsuarioFactory().Cria(filtroDto.IdUsuario, "SAFRA", filtroDto.Safra);
            new PreferenciaDeUsuarioRepository().SalvaPreferencia(preferenciaAnoAgricola);
            new PreferenciaDeUsuarioRepository().SalvaPreferencia(preferenciaSafra);
        }
    }
}
