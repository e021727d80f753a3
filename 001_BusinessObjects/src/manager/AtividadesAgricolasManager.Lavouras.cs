/*
 * Builds the tree of agricultural activities shown per field for the filter's farm, year and
 * season. The fields and the activities are read separately: each activity is turned into a
 * display item once, with operator and fixed-asset names looked up in tables loaded in full. The
 * field loop then hangs the root activities under their field and hands each one to
 * loadAtividadesFilhas with the whole mapped list. Activities whose field is not among the
 * filtered fields are mapped but never attached.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;
using static Domain.dto.AtividadesAgricolasDTO;

namespace BusinessObjects.manager
{
    public static partial class AtividadesAgricolasManager
    {
        /// <summary>
        /// One outer item per field of the farm, year and season of the filter, ordered by plot;
        /// under each field hang its stored activities, roots first and each child under its
        /// parent, in their saved order.
        /// </summary>
        private static void loadLavouras(FiltroAtividadesAgricolasDTO.FiltroDTO filtro, AtividadesAgricolasDTO dto)
        {
            // The data context is used only for the operator and fixed-asset lookup tables; fields
            // and activities come through their own readers.
            var db = WorkingUnit.GetDb();
            // The result list is replaced, not appended to, so any items from an earlier load are
            // dropped.
            dto.Itens = new List<ItemDTO>();

            // The DAO filters by year and farm; the season match and the ordering by plot code
            // then plot name run in memory on the returned list.
            var lavouras = new LavouraDAO().Lista(filtro.IdAnoAgricola, filtro.IdFazenda)
                .Where(lavoura => lavoura.Safra == filtro.Safra)
                .OrderBy(lavoura => lavoura.CodigoDoTalhao).ThenBy(lavoura => lavoura.NomeDoTalhao)
                .ToList();

            // Both lookup tables are read whole once, so the per-activity matching below costs no
            // extra queries, only linear scans.
            var operadores = db.GetTable<Operador>().ToList();
            var imobilizados = db.GetTable<ItemDeImobilizado>().ToList();

            var atividades = getAtividades(filtro).Select(atividade =>
            {
                // A missing operator or asset leaves the id on the item and its name null; for
                // example an IdOperador with no matching row gives NomeDoOperador null.
                var operador = operadores.FirstOrDefault(o => o.Id == atividade.IdOperador);
                var imobilizado = imobilizados.FirstOrDefault(i => i.Id == atividade.IdItemDeImobilizado);
                var imobilizado2 = imobilizados.FirstOrDefault(i => i.Id == atividade.IdItemDeImobilizado2);
                return new ItemDTO
                {
                    IdLavoura = atividade.IdLavoura,
                    IdAtividade = atividade.Id,
                    IdAtividadeMae = atividade.IdAtividadeMae,
                    Descricao = atividade.Nome,
                    Ordem = atividade.Ordem,
                    DataInicio = atividade.DataInicio,
                    DataTermino = atividade.DataTermino,
                    Duracao = atividade.Duracao,
                    RecursoProprio = atividade.RecursoProprio,
                    IdOperador = atividade.IdOperador,
                    NomeDoOperador = operador == null ? null : operador.Nome,
                    IdItemDeImobilizado = atividade.IdItemDeImobilizado,
                    CodigoDeFrotaDoItemDeImobilizado = imobilizado == null ? null : imobilizado.CodigoDeFrota,
                    NomeDoItemDeImobilizado = imobilizado == null ? null : imobilizado.Descricao,
                    IdItemDeImobilizado2 = atividade.IdItemDeImobilizado2,
                    CodigoDeFrotaDoItemDeImobilizado2 = imobilizado2 == null ? null : imobilizado2.CodigoDeFrota,
                    NomeDoItemDeImobilizado2 = imobilizado2 == null ? null : imobilizado2.Descricao
                };
            }).ToList();

            foreach (var lavoura in lavouras)
            {
                // Level 0 marks the field row; activities placed under it get level 1 and their
                // descendants start at 2.
                var itemLavoura = new ItemDTO
                {
                    Nivel = 0,
                    IdLavoura = lavoura.Id,
                    Descricao = lavoura.Caption
                };

                // Only activities of this field with no parent are roots; the rest are reached
                // through loadAtividadesFilhas.
                foreach (var atividade in atividades.Where(c => c.IdLavoura == lavoura.Id && c.IdAtividadeMae == null))
                {
                    atividade.Nivel = 1;
                    atividade.ItemMae = itemLavoura;
                    itemLavoura.Itens.Add(atividade);
                    // IdAtividade comes from the stored activity's Id, so Value is read on an id
                    // that was taken from a saved row.
                    loadAtividadesFilhas(atividade, 2, atividade.IdAtividade.Value, atividades);
                }

                dto.Itens.Add(itemLavoura);
            }
        }
    }
}
