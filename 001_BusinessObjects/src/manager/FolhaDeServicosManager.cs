/*
 * Loads service sheets with their items and fills in two derived values, status and total, before
 * returning them; saving writes a sheet and then its items, and deletion goes through the generic
 * DAO. The list and single-lookup paths share one order: attach Itens first, then call
 * atribuiSituacao, then calculaValores, because both helpers read only Itens. A status already
 * stored on the sheet is kept, and the total is always recomputed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager {
    public class FolhaDeServicosManager {
        public List<ResumoDeFolhaDeServicosDTO> ListaResumo() {
            return new FolhaDeServicosDAO().ListaResumo();
        }

        public List<FolhaDeServicos> Lista(int idEmpresa, int ano, int mes) {
            var folhas = new FolhaDeServicosDAO().Lista(idEmpresa, ano, mes);
            var idsFolha = folhas.Select(folha => folha.Id).ToList();
            // Items for every listed sheet come back from one DAO call and are grouped by
            // IdFolhaDeServicos. A sheet with no items gets an empty BindingList, so the helpers
            // below never see a null Itens.
            var itensPorFolha = new ItemDeFolhaDeServicosDAO().Lista(idsFolha).ToLookup(item => item.IdFolhaDeServicos);
            foreach (var folha in folhas) {
                folha.Itens = itensPorFolha.Contains(folha.Id) ? new BindingList<ItemDeFolhaDeServicos>(itensPorFolha[folha.Id].ToList()) : new BindingList<ItemDeFolhaDeServicos>();
                atribuiSituacao(folha);
                calculaValores(folha);
            }
            return folhas;
        }

        public List<FolhaDeServicos> Lista(List<int> idsFolhas) {
            var folhas = new FolhaDeServicosDAO().Lista(idsFolhas);
            var itensPorFolha = new ItemDeFolhaDeServicosDAO().Lista(idsFolhas).ToLookup(item => item.IdFolhaDeServicos);
            foreach (var folha in folhas) {
                folha.Itens = itensPorFolha.Contains(folha.Id) ? new BindingList<ItemDeFolhaDeServicos>(itensPorFolha[folha.Id].ToList()) : new BindingList<ItemDeFolhaDeServicos>();
                atribuiSituacao(folha);
                calculaValores(folha);
            }
            return folhas;
        }

        public FolhaDeServicos Consulta(int idFolha) {
            var folha = new FolhaDeServicosDAO().Consulta(idFolha);
            if (folha == null)
                return null;

            var itensDeFolha = new ItemDeFolhaDeServicosDAO().Lista(idFolha);
            folha.Itens = new BindingList<ItemDeFolhaDeServicos>(itensDeFolha);

            atribuiSituacao(folha);
            calculaValores(folha);

            return folha;
        }

        public FolhaDeServicos SalvaFolhaDeServicos(FolhaDeServicos folha) {
            new FolhaDeServicosDAO().Salva(folha);
            // The sheet is saved before its items, and the items are written under folha.Id as it
            // stands after that first call.
            new ItemDeFolhaDeServicosDAO().Salva(folha.Itens, folha.Id);
            return folha;
        }

        public void Exclui(FolhaDeServicos nota) {
            DAO<FolhaDeServicos>.Delete(nota);
        }

        private void calculaValores(FolhaDeServicos folha) {
            // Sums Valor over every item, including IsTotal ones; an empty list gives 0.
            folha.ValorTotal = folha.Itens.Select(item => item.Valor).Sum();
        }

        private void atribuiSituacao(FolhaDeServicos folha) {
            // A stored status wins; the rules below only fill a missing one.
            if (folha.Situacao != null)
                return;

            // Only items without IsTotal count toward the total here, but the billed count on the
            // next line counts every item. Example: 3 normal items all "Faturado" or "Compensado"
            // makes the sheet "Faturado". A sheet with no items fails the > 0 test and, having
            // nothing authorized, ends as "Aguardando autorização".
            var quantidadeItensNormais = folha.Itens.Where(i => !i.IsTotal).Count();
            var subTotalItensFaturados = folha.Itens.Where(i => i.Situacao == "Faturado" || i.Situacao == "Compensado").Count();

            if (quantidadeItensNormais > 0 && subTotalItensFaturados == quantidadeItensNormais) {
                folha.Situacao = "Faturado";
                return;
            }

            var subTotalItensAutorizados = folha.Itens.Where(i => i.Situacao == "Faturamento autorizado");

            // A single authorized item is enough when the sheet is not fully billed.
            if (subTotalItensAutorizados.Any()) {
                folha.Situacao = "Faturamento autorizado";
                return;
            }

            folha.Situacao = "Aguardando autorização";
        }
    }
}
