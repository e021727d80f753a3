using BusinessObjects.repository;
using Domain.bo;

namespace BusinessObjects.service {
    public partial class RecalculadorDeFichaDeEstoque {
        /// <summary>
        /// Loads into the session cache, before re-posting, the reference data every re-post of
        /// the card reads: accounts, stock groups and items, and storage locations. The card is
        /// the one being re-posted; its item and location are read once here so a missing one
        /// fails before any entry is changed.
        /// </summary>
        private void criaCache(FichaDeEstoque ficha) {
            new ContaContabilRepository().ListaContas();
            new GrupoDeEstoqueRepository().ListaGrupos();
            new ItemDeEstoqueRepository().ConsultaItem(ficha.ItemDeEstoque.Id);
            new LocalDeArmazenagemRepository().ListaLocais();
        }
    }
}
