/*
 * Builds a new stock adjustment dated today from an optional storage location and stock item,
 * using 0, empty text or false for any field whose source is null. It then attaches an accounting
 * entry with two partidas. One is on the stock account of the item's group; the other is left at
 * account 0 with a placeholder description.
 */
using Domain.bo;

namespace Domain.factory {
    public class AjusteDeEstoqueFactory {
        public AjusteDeEstoque Cria(LocalDeArmazenagemBO local, ItemDeEstoqueBO item, int idAnoAgricola, string natureza) {
            var ajuste = new AjusteDeEstoque();

            ajuste.Local = new AjusteDeEstoque.TLocalDeArmazenagem();
            ajuste.Item = new AjusteDeEstoque.TItemDeEstoque();

            ajuste.DataReferencia = System.DateTime.Today;
            ajuste.Local.Id = (local == null ? 0 : local.Id);
            ajuste.Local.Nome = (local == null ? string.Empty : local.Nome);
            ajuste.Item.Id = (item == null ? 0 : item.Id);
            ajuste.Item.Nome = (item == null ? string.Empty : item.Nome);
            ajuste.Item.IdUnidade = (item == null ? 0 : item.IdUnidade);
            ajuste.Item.ControlarEstoquePorLote = (item == null ? false : item.ControlarEstoquePorLote);
            ajuste.Natureza = natureza;
            ajuste.IdAnoAgricola = idAnoAgricola;
            // When item is present, both its Grupo and Grupo.ContaDeEstoque are dereferenced, so
            // both must be set. The description is CodigoReduzido, then " - ", then Nome.
            var idContaContabil = (item == null ? 0 : item.Grupo.IdContaContabil);
            var descricaoContaContabil = (item == null ? string.Empty : string.Format("{0} - {1}", item.Grupo.ContaDeEstoque.CodigoReduzido, item.Grupo.ContaDeEstoque.Nome));

            ajuste.LancamentoContabil = new LancamentoContabilBO { Origem = "MovimentoDeEstoque" };
            // Natureza "ENTRADA" debits the stock account and credits the other partida; any other
            // value, including null or different casing, does the reverse. Valor is not set in
            // this method, so both partidas take whatever value the new AjusteDeEstoque already
            // holds.
            var partidaEstoque = new factory.LancamentoContabilFactory().CriaPartida((ajuste.Natureza == "ENTRADA" ? "DEBITO" : "CREDITO"), ajuste.Valor, idContaContabil, descricaoContaContabil);
            var partidaOutraConta = new factory.LancamentoContabilFactory().CriaPartida((ajuste.Natureza == "ENTRADA" ? "CREDITO" : "DEBITO"), ajuste.Valor, 0, "<INFORME A CONTA>");
            ajuste.LancamentoContabil.Partidas.Add(partidaEstoque);
            ajuste.LancamentoContabil.Partidas.Add(partidaOutraConta);

            return ajuste;
        }
    }
}
